/*
 * image.c - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: image pixels to and from memory, palettes, flags and resolution of a page.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>
#include <math.h>

#include "page.h"

/* ---- helpers ---- */

uint32_t kapi_stride(int width, int bpp, int padding)
{
	uint32_t b = ((uint32_t)width * bpp + 7) / 8;
	return padding == PAD_BYTEBOUNDARY ? b : (b + 3) & ~3u;
}

int kapi_pix_bpp(PIX *pix)
{
	int d = pixGetDepth(pix);
	return d == 32 ? (pixGetSpp(pix) == 4 ? 32 : 24) : d;
}

void kapi_pix_info(PIX *pix, int padding, IMG_INFO *info)
{
	memset(info, 0, sizeof(*info));
	info->Size.cx = pixGetWidth(pix);
	info->Size.cy = pixGetHeight(pix);
	info->DPI.cx = pixGetXRes(pix);
	info->DPI.cy = pixGetYRes(pix);
	info->BitsPerPixel = (uint16_t)kapi_pix_bpp(pix);
	info->BytesPerLine = kapi_stride(info->Size.cx, info->BitsPerPixel, padding);
	info->IsPalette = pixGetColormap(pix) != NULL && pixGetDepth(pix) > 1;
}

unsigned char *kapi_pix_to_bits(PIX *pix, int lineorder, int padding, int rgborder, IMG_INFO *info)
{
	int w = pixGetWidth(pix), h = pixGetHeight(pix), d = pixGetDepth(pix), bpp = kapi_pix_bpp(pix), wpl = pixGetWpl(pix);
	unsigned char *bits;
	kapi_pix_info(pix, padding, info);
	if ((bits = calloc(h ? h : 1, info->BytesPerLine)) == NULL)
		return NULL;
	for (int y = 0; y < h; y++)
	{
		l_uint32 *line = pixGetData(pix) + (size_t)y * wpl;
		unsigned char *dst = bits + (size_t)(lineorder == BOTTOM_UP ? h - 1 - y : y) * info->BytesPerLine;
		if (d <= 8)
			for (int j = 0; j < (w * d + 7) / 8; j++)
				dst[j] = GET_DATA_BYTE(line, j);
		else
			for (int x = 0; x < w; x++, dst += bpp / 8)
			{
				l_int32 r, g, b, a;
				extractRGBAValues(line[x], &r, &g, &b, &a);
				dst[0] = rgborder == COLOR_RGB ? r : b;
				dst[1] = g;
				dst[2] = rgborder == COLOR_RGB ? b : r;
				if (bpp == 32)
					dst[3] = a;
			}
	}
	return bits;
}

PIX *kapi_bits_to_pix(const IMG_INFO *info, const unsigned char *bits, const unsigned char *pal, int palstep,
                      int lineorder, int padding, int rgborder)
{
	int w = info->Size.cx, h = info->Size.cy, bpp = info->BitsPerPixel, d = bpp >= 24 ? 32 : bpp;
	uint32_t stride;
	PIX *pix;
	if (w <= 0 || h <= 0 || (bpp != 1 && bpp != 4 && bpp != 8 && bpp != 24 && bpp != 32) || (pix = pixCreate(w, h, d)) == NULL)
		return NULL;
	stride = info->BytesPerLine ? info->BytesPerLine : kapi_stride(w, bpp, padding);
	if (d == 32)
		pixSetSpp(pix, bpp / 8);
	if (d == 4 || (d == 8 && info->IsPalette))
	{
		PIXCMAP *cmap = pixcmapCreate(d);
		for (int i = 0; i < (1 << d); i++)
			if (pal != NULL)
				pixcmapAddColor(cmap, pal[i * palstep], pal[i * palstep + 1], pal[i * palstep + 2]);
			else
				pixcmapAddColor(cmap, i * 255 / ((1 << d) - 1), i * 255 / ((1 << d) - 1), i * 255 / ((1 << d) - 1));
		pixSetColormap(pix, cmap);
	}
	for (int y = 0; y < h; y++)
	{
		l_uint32 *line = pixGetData(pix) + (size_t)y * pixGetWpl(pix);
		const unsigned char *src = bits + (size_t)(lineorder == BOTTOM_UP ? h - 1 - y : y) * stride;
		if (d <= 8)
		{
			int n = (w * d + 7) / 8, rest = (w * d) % 8;
			for (int j = 0; j < n; j++)
				SET_DATA_BYTE(line, j, j == n - 1 && rest ? src[j] & (0xff << (8 - rest)) : src[j]);
		}
		else
			for (int x = 0; x < w; x++, src += bpp / 8)
				composeRGBAPixel(rgborder == COLOR_RGB ? src[0] : src[2], src[1], rgborder == COLOR_RGB ? src[2] : src[0],
				                 bpp == 32 ? src[3] : 255, &line[x]);
	}
	pixSetResolution(pix, info->DPI.cx, info->DPI.cy);
	return pix;
}

static int lum(PIXCMAP *cmap, int i)
{
	l_int32 r = 255, g = 255, b = 255;
	pixcmapGetColor(cmap, i, &r, &g, &b);
	return r * 30 + g * 59 + b * 11;
}

PIX *kapi_pix_normalize(PIX *pix)
{
	PIX *n = NULL;
	int d;
	if (pix == NULL)
		return NULL;
	d = pixGetDepth(pix);
	if (d == 1 && pixGetColormap(pix) != NULL)
	{
		if (pixcmapGetCount(pixGetColormap(pix)) > 1 && lum(pixGetColormap(pix), 0) < lum(pixGetColormap(pix), 1))
			pixInvert(pix, pix);
		pixDestroyColormap(pix);
	}
	else if (d == 2 || d == 16)
		n = pixConvertTo8(pix, d == 2);
	else if (d == 4 && pixGetColormap(pix) == NULL)
		pixSetColormap(pix, pixcmapCreateLinear(4, 16));
	if (n != NULL)
	{
		pixCopyResolution(n, pix);
		pixCopyInputFormat(n, pix);
		pixDestroy(&pix);
		pix = n;
	}
	return pix;
}

PIX *kapi_pix_gray(PIX *pix)
{
	PIX *g = pixGetDepth(pix) == 32 ? pixConvertRGBToLuminance(pix) : pixConvertTo8(pix, FALSE);
	if (g != NULL)
		pixCopyResolution(g, pix);
	return g;
}

PIX *kapi_pix_binarize(PIX *pix, int threshold)
{
	PIX *g, *bw;
	if (pixGetDepth(pix) == 1)
		return pixCopy(NULL, pix);
	if ((g = kapi_pix_gray(pix)) == NULL)
		return NULL;
	if (threshold <= 0)
	{
		NUMA *hist = pixGetGrayHistogram(g, 1);
		l_int32 split = 127;
		numaSplitDistribution(hist, 0.1f, &split, NULL, NULL, NULL, NULL, NULL);
		numaDestroy(&hist);
		threshold = split + 1;
	}
	bw = pixThresholdToBinary(g, threshold);
	pixDestroy(&g);
	if (bw != NULL)
		pixCopyResolution(bw, pix);
	return bw;
}

BOX *kapi_box(PIX *pix, const RECT *rect)
{
	int w = pixGetWidth(pix), h = pixGetHeight(pix), l = 0, t = 0, r = w, b = h;
	if (rect != NULL)
	{
		l = L_MAX(rect->left, 0), t = L_MAX(rect->top, 0);
		r = L_MIN(rect->right, w), b = L_MIN(rect->bottom, h);
	}
	return r > l && b > t ? boxCreate(l, t, r - l, b - t) : NULL;
}
