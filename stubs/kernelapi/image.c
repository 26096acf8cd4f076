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

int kapi_auto_threshold(PIX *gray)
{
	NUMA *hist = pixGetGrayHistogram(gray, 1);
	l_int32 split = 127, lo = 0, hi = 255;
	l_float32 v = 0;
	while (lo < 255 && (numaGetFValue(hist, lo, &v), v == 0))
		lo++;
	while (hi > 0 && (numaGetFValue(hist, hi, &v), v == 0))
		hi--;
	if (hi - lo >= 48)
		numaSplitDistribution(hist, 0.1f, &split, NULL, NULL, NULL, NULL, NULL);
	numaDestroy(&hist);
	return split + 1;
}

PIX *kapi_pix_binarize(PIX *pix, int threshold)
{
	PIX *g, *bw;
	if (pixGetDepth(pix) == 1)
		return pixCopy(NULL, pix);
	if ((g = kapi_pix_gray(pix)) == NULL)
		return NULL;
	bw = pixThresholdToBinary(g, threshold > 0 ? threshold : kapi_auto_threshold(g));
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

PIX *kapi_area(PIX *pix, const RECT *rect, const SIZE *size, int stretch, int keep_aspect, const char *func, RECERR *rc)
{
	BOX *box = kapi_box(pix, rect);
	PIX *area, *scaled;
	int w, h;
	if (box == NULL)
	{
		*rc = kapi_error(RECERR_InvalidArgument, "%s: the rectangle is outside the image", func);
		return NULL;
	}
	area = pixClipRectangle(pix, box, NULL);
	boxDestroy(&box);
	if (area == NULL || size == NULL || (size->cx <= 0 && size->cy <= 0))
		return area;
	w = size->cx > 0 ? size->cx : pixGetWidth(area) * size->cy / pixGetHeight(area);
	h = size->cy > 0 ? size->cy : pixGetHeight(area) * size->cx / pixGetWidth(area);
	if (keep_aspect && size->cx > 0 && size->cy > 0)
	{
		if ((double)w / pixGetWidth(area) < (double)h / pixGetHeight(area))
			h = L_MAX(1, pixGetHeight(area) * w / pixGetWidth(area));
		else
			w = L_MAX(1, pixGetWidth(area) * h / pixGetHeight(area));
	}
	scaled = stretch == STRETCH_AVG && pixGetDepth(area) >= 8 && !pixGetColormap(area) ? pixScaleToSize(area, w, h)
	         : pixScaleBySamplingToSize(area, w, h);
	if (scaled != NULL && pixGetDepth(area) == 32)
		pixSetSpp(scaled, pixGetSpp(area));
	pixDestroy(&area);
	return scaled;
}

void kapi_rotation_xf(int quads, int w, int h, double *t)
{
	static const int c[4][4] = { { 1, 0, 0, 1 }, { 0, -1, 1, 0 }, { -1, 0, 0, -1 }, { 0, 1, -1, 0 } };
	const int *m = c[quads & 3];
	t[0] = m[0], t[1] = m[1], t[3] = m[2], t[4] = m[3];
	t[2] = quads == 1 ? h - 1 : quads == 2 ? w - 1 : 0;
	t[5] = quads == 2 ? h - 1 : quads == 3 ? w - 1 : 0;
	t[6] = t[7] = 0, t[8] = 1;
}

void kapi_xf_apply(const double *m, double x, double y, double *tx, double *ty)
{
	double w = m[6] * x + m[7] * y + m[8];
	*tx = (m[0] * x + m[1] * y + m[2]) / w;
	*ty = (m[3] * x + m[4] * y + m[5]) / w;
}

int kapi_xf_invert(const double *m, double *r)
{
	double det;
	r[0] = m[4] * m[8] - m[5] * m[7], r[1] = m[2] * m[7] - m[1] * m[8], r[2] = m[1] * m[5] - m[2] * m[4];
	r[3] = m[5] * m[6] - m[3] * m[8], r[4] = m[0] * m[8] - m[2] * m[6], r[5] = m[2] * m[3] - m[0] * m[5];
	r[6] = m[3] * m[7] - m[4] * m[6], r[7] = m[1] * m[6] - m[0] * m[7], r[8] = m[0] * m[4] - m[1] * m[3];
	det = m[0] * r[0] + m[1] * r[3] + m[2] * r[6];
	if (fabs(det) < 1e-12)
		return FALSE;
	for (int i = 0; i < 9; i++)
		r[i] /= det;
	return TRUE;
}

PIX *kapi_page_image(int sid, void *h, int ii, kapi_page **page, const char *func, RECERR *rc)
{
	kapi_page *p;
	*rc = RECERR_OK;
	if ((sid >= 0 && (*rc = kapi_check_sid(sid, func)) != RECERR_OK) || (p = kapi_page_get(h, func, rc)) == NULL)
		return NULL;
	if (page != NULL)
		*page = p;
	return kapi_page_pix(p, ii, func, rc);
}

/* ---- image areas ---- */

static RECERR get_area(int sid, void *h, int ii, const RECT *rect, const SIZE *size, int stretch, int lo, int rgb, int strict,
                       int pad, IMG_INFO *info, unsigned char **bits, const char *func)
{
	RECERR rc;
	PIX *pix = kapi_page_image(sid, h, ii, NULL, func, &rc), *area;
	*bits = NULL;
	if (pix == NULL || (area = kapi_area(pix, rect, size, stretch, !strict, func, &rc)) == NULL)
		return rc;
	*bits = kapi_pix_to_bits(area, lo, pad, rgb, info);
	pixDestroy(&area);
	return *bits ? RECERR_OK : kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
}

static RECERR get_area_sid(int sid, void *h, int ii, const RECT *rect, const SIZE *size, IMG_INFO *info, unsigned char **bits)
{
	int lo, pad, rgb, stretch = STRETCH_DELETE;
	RECERR rc = kapi_check_sid(sid, "kRecGetImgArea");
	*bits = NULL;
	if (rc != RECERR_OK)
		return rc;
	kapi_img_format(sid, &lo, &pad, &rgb);
	kapi_setting_int(sid, "Kernel.Img.StretchMode", &stretch);
	return get_area(sid, h, ii, rect, size, stretch, lo, rgb, TRUE, pad, info, bits, "kRecGetImgArea");
}

/* RECERR kRecGetImgArea(int sid, HIMG page, IMAGEINDEX ii, const RECT *rect, const SIZE *size, IMG_INFO *info, BYTE **bits)
   The area (NULL: all) scaled to size (NULL: unchanged), in the session's image format and
   stretch mode; the caller frees bits with kRecFree. */
KAPI_EXPORT RECERR kRecGetImgArea(int32_t sid, void *h, int32_t ii, const RECT *rect, const SIZE *size, IMG_INFO *info, unsigned char **bits)
{
	LOCKED(get_area_sid(sid, h, ii, rect, size, info, bits));
}

/* RECERR kRecGetImgAreaEx(int sid, HIMG page, IMAGEINDEX ii, const RECT *rect, const SIZE *size, IMG_STRETCHMODE,
   IMG_LINEORDER, IMG_RGBORDER, BOOL strict, IMG_PADDING, IMG_INFO *info, BYTE **bits)
   As kRecGetImgArea in the layout given; without strict the area keeps its aspect within size. */
KAPI_EXPORT RECERR kRecGetImgAreaEx(int32_t sid, void *h, int32_t ii, const RECT *rect, const SIZE *size, int32_t stretch,
                                    int32_t lo, int32_t rgb, BOOL strict, int32_t pad, IMG_INFO *info, unsigned char **bits)
{
	LOCKED(get_area(sid, h, ii, rect, size, stretch, lo, rgb, strict, pad, info, bits, "kRecGetImgAreaEx"));
}

static RECERR rotate_area(int sid, void *h, int ii, const RECT *rect, int rotation, IMG_INFO *info, unsigned char **bits)
{
	int lo, pad, rgb;
	RECERR rc;
	PIX *pix = kapi_page_image(sid, h, ii, NULL, "kRecRotateImgArea", &rc), *area, *turned;
	*bits = NULL;
	if (pix == NULL || (area = kapi_area(pix, rect, NULL, 0, FALSE, "kRecRotateImgArea", &rc)) == NULL)
		return rc;
	if (rotation < ROT_NO || rotation > ROT_LEFT)
		rc = kapi_error(RECERR_InvalidArgument, "kRecRotateImgArea: unknown rotation %d", rotation);
	else if ((turned = pixRotateOrth(area, rotation)) == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecRotateImgArea: no memory");
	else
	{
		kapi_img_format(sid, &lo, &pad, &rgb);
		pixSetSpp(turned, pixGetSpp(area));
		*bits = kapi_pix_to_bits(turned, lo, pad, rgb, info);
		pixDestroy(&turned);
	}
	pixDestroy(&area);
	return rc;
}

/* RECERR kRecRotateImgArea(int sid, HIMG page, IMAGEINDEX ii, const RECT *rect, IMG_ROTATE rotation, IMG_INFO *info, BYTE **bits)
   The area turned by the rotation, in the session's image format; the page is unchanged. */
KAPI_EXPORT RECERR kRecRotateImgArea(int32_t sid, void *h, int32_t ii, const RECT *rect, int32_t rotation, IMG_INFO *info, unsigned char **bits)
{
	LOCKED(rotate_area(sid, h, ii, rect, rotation, info, bits));
}

PIX *kapi_pix_like(PIX *src, PIX *dst)
{
	int d = pixGetDepth(dst);
	PIX *n, *rgb;
	if (d == 1)
		return kapi_pix_binarize(src, 0);
	if (pixGetColormap(dst) != NULL)
	{
		rgb = pixConvertTo32(src);
		n = rgb ? pixOctcubeQuantFromCmap(rgb, pixGetColormap(dst), d, 4, L_EUCLIDEAN_DISTANCE) : NULL;
		pixDestroy(&rgb);
		return n;
	}
	if (d == 8)
		return kapi_pix_gray(src);
	n = pixConvertTo32(src);
	if (n != NULL && pixGetDepth(src) == 32 && pixGetSpp(src) == 4 && pixGetSpp(dst) == 4)
		pixSetSpp(n, 4);
	return n;
}

static RECERR put_area(int sid, const IMG_INFO *info, const unsigned char *bits, void *h, int x, int y, const SIZE *size)
{
	int lo, pad, rgb;
	kapi_page *p;
	RECERR rc;
	PIX *dst = kapi_page_image(sid, h, II_CURRENT, &p, "kRecPutImgArea", &rc), *src, *area, *conv;
	if (dst == NULL)
		return rc;
	if (info == NULL || bits == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecPutImgArea: no image given");
	kapi_img_format(sid, &lo, &pad, &rgb);
	if ((src = kapi_bits_to_pix(info, bits, NULL, 0, lo, pad, rgb)) == NULL)
		return kapi_error(RECERR_UnsupportedBitsPerPixel, "kRecPutImgArea: %d bits per pixel cannot be read", info->BitsPerPixel);
	area = kapi_area(src, NULL, size, STRETCH_AVG, FALSE, "kRecPutImgArea", &rc);
	conv = area ? kapi_pix_like(area, dst) : NULL;
	if (area != NULL && conv == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecPutImgArea: the image could not be converted");
	if (conv != NULL)
	{
		pixRasterop(dst, x, y, pixGetWidth(conv), pixGetHeight(conv), PIX_SRC, conv, 0, 0);
		kapi_page_set(p, II_CURRENT, dst, NULL);
	}
	pixDestroy(&src);
	pixDestroy(&area);
	pixDestroy(&conv);
	return rc;
}

/* RECERR kRecPutImgArea(int sid, const IMG_INFO *info, const BYTE *bits, HIMG page, int x, int y, const SIZE *size)
   Writes the image (in the session's image format, scaled to size when given) at (x, y),
   converted to the depth of the page image. */
KAPI_EXPORT RECERR kRecPutImgArea(int32_t sid, const IMG_INFO *info, const unsigned char *bits, void *h, int32_t x, int32_t y, const SIZE *size)
{
	LOCKED(put_area(sid, info, bits, h, x, y, size));
}

/* ---- palette, flags, resolution ---- */

static RECERR get_palette(int sid, void *h, int ii, unsigned char *pal)
{
	RECERR rc;
	PIX *pix = kapi_page_image(sid, h, ii, NULL, "kRecGetImgPalette", &rc);
	PIXCMAP *cmap;
	int d;
	if (pix == NULL)
		return rc;
	if ((d = pixGetDepth(pix)) == 32)
		return kapi_error(RECERR_UnsupportedBitsPerPixel, "kRecGetImgPalette: a %d-bit image has no palette", kapi_pix_bpp(pix));
	memset(pal, 0, 768);
	cmap = pixGetColormap(pix);
	for (int i = 0; i < (1 << d); i++)
	{
		l_int32 r, g, b;
		if (cmap != NULL)
			pixcmapGetColor(cmap, i, &r, &g, &b);
		else
			r = g = b = d == 1 ? 255 * (1 - i) : i * 255 / ((1 << d) - 1);
		pal[i * 3] = r, pal[i * 3 + 1] = g, pal[i * 3 + 2] = b;
	}
	return RECERR_OK;
}

/* RECERR kRecGetImgPalette(int sid, HIMG page, IMAGEINDEX ii, BYTE *pal)
   768 bytes: red, green, blue of each index (a grey image: its grey levels). */
KAPI_EXPORT RECERR kRecGetImgPalette(int32_t sid, void *h, int32_t ii, unsigned char *pal)
{
	LOCKED(get_palette(sid, h, ii, pal));
}

static RECERR set_palette(void *h, const unsigned char *pal)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = kapi_page_image(-1, h, II_CURRENT, &p, "kRecSetImgPalette", &rc);
	int d;
	if (pix == NULL)
		return rc;
	if ((d = pixGetDepth(pix)) == 32)
		return kapi_error(RECERR_UnsupportedBitsPerPixel, "kRecSetImgPalette: a %d-bit image takes no palette", kapi_pix_bpp(pix));
	if (d == 1)
	{
		if (pal != NULL && pal[0] + pal[1] + pal[2] < pal[3] + pal[4] + pal[5])
			pixInvert(pix, pix);
	}
	else if (pal == NULL && d == 8)
		pixDestroyColormap(pix);
	else
	{
		PIXCMAP *cmap = pal ? pixcmapCreate(d) : pixcmapCreateLinear(d, 1 << d);
		for (int i = 0; pal != NULL && i < (1 << d); i++)
			pixcmapAddColor(cmap, pal[i * 3], pal[i * 3 + 1], pal[i * 3 + 2]);
		pixSetColormap(pix, cmap);
	}
	kapi_page_set(p, II_CURRENT, pix, NULL);
	return RECERR_OK;
}

/* RECERR kRecSetImgPalette(HIMG page, const BYTE *pal)
   Gives the image the 768-byte palette (NULL: grey levels). On a 1-bit image the palette tells
   which value is black: one whose index 0 is the darker makes the pixels inverted. */
KAPI_EXPORT RECERR kRecSetImgPalette(void *h, const unsigned char *pal)
{
	LOCKED(set_palette(h, pal));
}

static RECERR is_palette(int sid, void *h, int ii, BOOL *b)
{
	RECERR rc;
	PIX *pix = kapi_page_image(sid, h, ii, NULL, "kRecIsImgPalette", &rc);
	*b = pix && pixGetColormap(pix) && pixGetDepth(pix) > 1;
	return pix ? RECERR_OK : rc;
}

/* RECERR kRecIsImgPalette(int sid, HIMG page, IMAGEINDEX ii, BOOL *palette) */
KAPI_EXPORT RECERR kRecIsImgPalette(int32_t sid, void *h, int32_t ii, BOOL *b)
{
	LOCKED(is_palette(sid, h, ii, b));
}

static RECERR img_flags(void *h, int flag, BOOL *get, BOOL set)
{
	RECERR rc;
	kapi_page *p = kapi_page_get(h, get ? "kRecGetImgFlags" : "kRecSetImgFlags", &rc);
	if (p == NULL)
		return rc;
	if (flag != IF_MODIFIED)
		return kapi_error(RECERR_InvalidArgument, "%s: unknown image flag %d", get ? "kRecGetImgFlags" : "kRecSetImgFlags", flag);
	if (get != NULL)
		*get = (p->flags & flag) != 0;
	else
		p->flags = set ? p->flags | flag : p->flags & ~flag;
	return RECERR_OK;
}

/* RECERR kRecGetImgFlags(HIMG page, IMG_FLAGS flag, BOOL *value) */
KAPI_EXPORT RECERR kRecGetImgFlags(void *h, int32_t flag, BOOL *value)
{
	*value = FALSE;
	LOCKED(img_flags(h, flag, value, FALSE));
}

/* RECERR kRecSetImgFlags(HIMG page, IMG_FLAGS flag, BOOL value) */
KAPI_EXPORT RECERR kRecSetImgFlags(void *h, int32_t flag, BOOL value)
{
	LOCKED(img_flags(h, flag, NULL, value));
}

static RECERR set_resolution(void *h, SIZE dpi)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = kapi_page_image(-1, h, II_CURRENT, &p, "kRecSetImgResolution", &rc);
	if (pix == NULL)
		return rc;
	if (dpi.cx <= 0 || dpi.cy <= 0)
		return kapi_error(RECERR_InvalidArgument, "kRecSetImgResolution: %dx%d dpi", dpi.cx, dpi.cy);
	pixSetResolution(pix, dpi.cx, dpi.cy);
	if (p->img[II_BW] != NULL)
		pixSetResolution(p->img[II_BW], dpi.cx, dpi.cy);
	p->flags |= IF_MODIFIED;
	return RECERR_OK;
}

/* RECERR kRecSetImgResolution(HIMG page, SIZE dpi) */
KAPI_EXPORT RECERR kRecSetImgResolution(void *h, SIZE dpi)
{
	LOCKED(set_resolution(h, dpi));
}

/* RECERR kRecGetImgMetaData(HIMG page, void **metadata) - the stand-in keeps no metadata: NULL. */
KAPI_EXPORT RECERR kRecGetImgMetaData(void *h, void **meta)
{
	RECERR rc = RECERR_OK;
	*meta = NULL;
	kapi_lock();
	kapi_page_get(h, "kRecGetImgMetaData", &rc);
	kapi_unlock();
	return rc;
}

/* ---- direct access ---- */

static RECERR lock_bitmap(void *h, int ii, BOOL write, IMG_INFO *info, unsigned char **bits)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = kapi_page_image(-1, h, ii, &p, "kRecLockBitmap", &rc);
	*bits = NULL;
	if (pix == NULL)
		return rc;
	if (p->locked[ii])
		return kapi_error(RECERR_InvalidArgument, "kRecLockBitmap: image %d is already locked", ii);
	if ((*bits = p->lockbuf[ii] = kapi_pix_to_bits(pix, TOP_DOWN, PAD_DWORDBOUNDARY, COLOR_BGR, info)) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecLockBitmap: no memory");
	p->locked[ii] = write ? 2 : 1;
	return RECERR_OK;
}

/* RECERR kRecLockBitmap(HIMG page, IMAGEINDEX ii, BOOL forWrite, IMG_INFO *info, BYTE **bits)
   The image's lines (top down, 4-byte padded, BGR) until kRecUnlockBitmap, which takes back
   what was written when forWrite was set. */
KAPI_EXPORT RECERR kRecLockBitmap(void *h, int32_t ii, BOOL write, IMG_INFO *info, unsigned char **bits)
{
	LOCKED(lock_bitmap(h, ii, write, info, bits));
}

static RECERR unlock_bitmap(void *h, int ii)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = kapi_page_image(-1, h, ii, &p, "kRecUnlockBitmap", &rc), *n;
	IMG_INFO info;
	if (pix == NULL)
		return rc;
	if (!p->locked[ii])
		return kapi_error(RECERR_InvalidArgument, "kRecUnlockBitmap: image %d is not locked", ii);
	if (p->locked[ii] == 2)
	{
		kapi_pix_info(pix, PAD_DWORDBOUNDARY, &info);
		if ((n = kapi_bits_to_pix(&info, p->lockbuf[ii], NULL, 0, TOP_DOWN, PAD_DWORDBOUNDARY, COLOR_BGR)) != NULL)
		{
			if (pixGetColormap(pix))
				pixSetColormap(n, pixcmapCopy(pixGetColormap(pix)));
			kapi_page_set(p, ii, n, NULL);
		}
	}
	free(p->lockbuf[ii]);
	p->lockbuf[ii] = NULL;
	p->locked[ii] = 0;
	return RECERR_OK;
}

/* RECERR kRecUnlockBitmap(HIMG page, IMAGEINDEX ii) */
KAPI_EXPORT RECERR kRecUnlockBitmap(void *h, int32_t ii)
{
	LOCKED(unlock_bitmap(h, ii));
}

static RECERR drop_img(void *h, int ii)
{
	RECERR rc;
	kapi_page *p = kapi_page_get(h, "kRecDropImg", &rc);
	if (p == NULL)
		return rc;
	if (ii != II_BW && ii != II_ORIGINAL)
		return kapi_error(RECERR_InvalidArgument, "kRecDropImg: image %d cannot be dropped", ii);
	pixDestroy(&p->img[ii]);
	return RECERR_OK;
}

/* RECERR kRecDropImg(HIMG page, IMAGEINDEX ii)
   Frees a derived image (II_BW is made again when asked for) or the original image. */
KAPI_EXPORT RECERR kRecDropImg(void *h, int32_t ii)
{
	LOCKED(drop_img(h, ii));
}

static RECERR transform_coords(void *h, int dst, int src, int n, POINT *pts)
{
	RECERR rc;
	kapi_page *p = kapi_page_get(h, "kRecTransformCoordinates", &rc);
	double inv[9];
	if (p == NULL)
		return rc;
	if (dst < 0 || dst >= KAPI_II_COUNT || src < 0 || src >= KAPI_II_COUNT || n < 0 || (n > 0 && pts == NULL))
		return kapi_error(RECERR_InvalidArgument, "kRecTransformCoordinates: image %d to %d, %d points", src, dst, n);
	if ((src == II_ORIGINAL) == (dst == II_ORIGINAL))
		return RECERR_OK;
	if (!kapi_xf_invert(p->xf, inv))
		return kapi_error(RECERR_InvalidArgument, "kRecTransformCoordinates: the image was transformed beyond inversion");
	for (int i = 0; i < n; i++)
	{
		double tx, ty;
		kapi_xf_apply(src == II_ORIGINAL ? p->xf : inv, pts[i].x, pts[i].y, &tx, &ty);
		pts[i].x = (int32_t)lround(tx), pts[i].y = (int32_t)lround(ty);
	}
	return RECERR_OK;
}

/* RECERR kRecTransformCoordinates(HIMG page, IMAGEINDEX dst, IMAGEINDEX src, int n, POINT *points)
   Maps points of image src to image dst, in place, through the rotations, deskews, crops and
   transforms made since loading (II_BW and II_CURRENT share their coordinates). */
KAPI_EXPORT RECERR kRecTransformCoordinates(void *h, int32_t dst, int32_t src, int32_t n, POINT *pts)
{
	LOCKED(transform_coords(h, dst, src, n, pts));
}

static RECERR thumbnail_info(int sid, IMG_INFO *info, uint32_t *color)
{
	static const char *const names[] = { "Kernel.Img.Thumbnail.BitsPerPixel", "Kernel.Img.Thumbnail.Size.X",
		"Kernel.Img.Thumbnail.Size.Y", "Kernel.Img.Thumbnail.Color" };
	int v[4] = { 0, 0, 0, 0 };
	RECERR rc = kapi_check_sid(sid, "kRecGetThumbnailImgInfo");
	for (int i = 0; i < 4 && rc == RECERR_OK; i++)
		if ((rc = kapi_setting_int(sid, names[i], &v[i])) != RECERR_OK)
			kapi_error(rc, "kRecGetThumbnailImgInfo: the setting %s cannot be read", names[i]);
	memset(info, 0, sizeof(*info));
	info->Size.cx = v[1];
	info->Size.cy = v[2];
	info->BitsPerPixel = (uint16_t)v[0];
	info->BytesPerLine = kapi_stride(v[1], v[0], PAD_DWORDBOUNDARY);
	*color = (uint32_t)v[3];
	return rc;
}

/* RECERR kRecGetThumbnailImgInfo(int sid, IMG_INFO *pThumbnail, COLORREF *color)
   The format of the collection's thumbnails (size, bits per pixel, lines padded to 4 bytes)
   and their background colour, as the Kernel.Img.Thumbnail settings give them. */
KAPI_EXPORT RECERR kRecGetThumbnailImgInfo(int32_t sid, IMG_INFO *info, uint32_t *color)
{
	LOCKED(thumbnail_info(sid, info, color));
}
