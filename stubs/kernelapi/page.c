/*
 * page.c - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: pages (HIMG), loading and creating them, page files, zone and letter records.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>

#include "page.h"
#include "imgfile.h"
#include "zones.h"

/* ---- page registry ---- */

static kapi_page **g_pages;
static int g_npages, g_cap;

kapi_page *kapi_page_new(PIX *pix)
{
	kapi_page *p;
	if (pix == NULL || (p = calloc(1, sizeof(*p))) == NULL)
		return NULL;
	if (g_npages == g_cap)
	{
		kapi_page **n = realloc(g_pages, (g_cap * 2 + 16) * sizeof(*n));
		if (n == NULL)
		{
			free(p);
			return NULL;
		}
		g_pages = n;
		g_cap = g_cap * 2 + 16;
	}
	g_pages[g_npages++] = p;
	p->img[II_CURRENT] = pix;
	p->img[II_ORIGINAL] = pixCopy(NULL, pix);
	p->xf[0] = p->xf[4] = p->xf[8] = 1;
	return p;
}

void kapi_attrs_clear(kapi_attrs *a)
{
	for (int i = 0; i < a->count; i++)
	{
		free(a->items[i].key);
		free(a->items[i].value);
	}
	free(a->items);
	memset(a, 0, sizeof(*a));
}

void kapi_zone_clear(kapi_zone *z)
{
	free(z->name);
	free(z->formfield);
	kapi_attrs_clear(&z->attrs);
	kapi_zx_clear(&z->x);
	memset(z, 0, sizeof(*z));
}

void kapi_page_free(kapi_page *p)
{
	for (int i = 0; i < g_npages; i++)
		if (g_pages[i] == p)
			g_pages[i] = g_pages[--g_npages];
	for (int i = 0; i < KAPI_II_COUNT; i++)
	{
		pixDestroy(&p->img[i]);
		free(p->lockbuf[i]);
	}
	kapi_zones_free(&p->zones);
	kapi_zones_free(&p->ocrzones);
	kapi_attrs_clear(&p->attrs);
	kapi_ftmpl_free(p->ftmpl);
	free(p->formname);
	free(p->letters);
	free(p->choices);
	free(p->stream);
	free(p->pagefile);
	free(p);
}

kapi_page *kapi_page_get(void *h, const char *func, RECERR *rc)
{
	for (int i = 0; i < g_npages; i++)
		if (g_pages[i] == h)
			return h;
	*rc = kapi_error(RECERR_InvalidHandle, "%s: %p is not a live image handle", func, h);
	return NULL;
}

PIX *kapi_page_pix(kapi_page *p, int ii, const char *func, RECERR *rc)
{
	PIX *cur = p->img[II_CURRENT];
	if (ii < 0 || ii >= KAPI_II_COUNT)
	{
		*rc = kapi_error(RECERR_InvalidArgument, "%s: there is no image index %d", func, ii);
		return NULL;
	}
	if (ii == II_BW && p->img[II_BW] == NULL)
		return pixGetDepth(cur) == 1 ? cur : (p->img[II_BW] = kapi_pix_binarize(cur, 0));
	if (p->img[ii] == NULL)
		*rc = kapi_error(RECERR_InvalidArgument, "%s: the page no longer holds image %d", func, ii);
	return p->img[ii];
}

void kapi_page_set(kapi_page *p, int ii, PIX *pix, const double *t)
{
	if (ii == II_BW && p->img[II_BW] == NULL && pixGetDepth(p->img[II_CURRENT]) == 1)
		ii = II_CURRENT;
	if (ii == II_CURRENT && p->img[II_BW] != pix)
		pixDestroy(&p->img[II_BW]);
	if (p->img[ii] != pix)
		pixDestroy(&p->img[ii]);
	p->img[ii] = pix;
	p->flags |= IF_MODIFIED;
	if (t != NULL)
	{
		double n[9];
		for (int i = 0; i < 9; i++)
			n[i] = t[i / 3 * 3] * p->xf[i % 3] + t[i / 3 * 3 + 1] * p->xf[3 + i % 3] + t[i / 3 * 3 + 2] * p->xf[6 + i % 3];
		memcpy(p->xf, n, sizeof(n));
		kapi_zones_follow(p, t);
	}
}

RECERR kapi_page_out(PIX *pix, void **out, const char *func)
{
	kapi_page *p = kapi_page_new(pix);
	*out = p;
	if (p == NULL)
	{
		pixDestroy(&pix);
		return kapi_error(RECERR_OutOfMemoryError, "%s: no memory for the new image", func);
	}
	return RECERR_OK;
}

/* ---- image format of a session ---- */

void kapi_img_format(int sid, int *lineorder, int *padding, int *rgborder)
{
	*lineorder = *padding = *rgborder = 0;
	kapi_setting_int(sid, "Kernel.Img.LineOrder", lineorder);
	kapi_setting_int(sid, "Kernel.Img.Padding", padding);
	kapi_setting_int(sid, "Kernel.Img.RGBOrder", rgborder);
}

/* RECERR kRecGetImgFormat(int sid, IMG_LINEORDER*, IMG_PADDING*, IMG_RGBORDER*)
   The memory layout of image lines that the session's pixel transfers use. */
static RECERR get_img_format(int sid, int32_t *lo, int32_t *pad, int32_t *rgb)
{
	int lineorder, padding, rgborder;
	RECERR rc = kapi_check_sid(sid, "kRecGetImgFormat");
	if (rc != RECERR_OK)
		return rc;
	kapi_img_format(sid, &lineorder, &padding, &rgborder);
	*lo = lineorder, *pad = padding, *rgb = rgborder;
	return RECERR_OK;
}

KAPI_EXPORT RECERR kRecGetImgFormat(int32_t sid, int32_t *lineorder, int32_t *padding, int32_t *rgborder)
{
	LOCKED(get_img_format(sid, lineorder, padding, rgborder));
}

/* RECERR kRecSetImgFormat(int sid, IMG_LINEORDER, IMG_PADDING, IMG_RGBORDER) */
static RECERR set_img_format(int sid, int lo, int pad, int rgb)
{
	RECERR rc = kapi_check_sid(sid, "kRecSetImgFormat");
	if (rc != RECERR_OK)
		return rc;
	if (lo < TOP_DOWN || lo > BOTTOM_UP || pad < PAD_DWORDBOUNDARY || pad > PAD_BYTEBOUNDARY || rgb < COLOR_BGR || rgb > COLOR_RGB)
		return kapi_error(RECERR_InvalidArgument, "kRecSetImgFormat: unknown image format %d/%d/%d", lo, pad, rgb);
	kapi_setting_set_int(sid, "Kernel.Img.LineOrder", lo);
	kapi_setting_set_int(sid, "Kernel.Img.Padding", pad);
	kapi_setting_set_int(sid, "Kernel.Img.RGBOrder", rgb);
	return RECERR_OK;
}

KAPI_EXPORT RECERR kRecSetImgFormat(int32_t sid, int32_t lineorder, int32_t padding, int32_t rgborder)
{
	LOCKED(set_img_format(sid, lineorder, padding, rgborder));
}

/* ---- loading ---- */

/* Page n of encoded image data (a TIFF may hold several). */
static PIX *decode(const unsigned char *data, size_t size, int n, const char *func, RECERR *rc)
{
	int count = kapi_data_page_count(data, size);
	PIX *pix;
	if (count <= 0)
	{
		*rc = kapi_error(RECERR_FileIOError, "%s: the data is not an image the engine can read", func);
		return NULL;
	}
	if (n < 0)
		n = 0;
	if (n >= count)
	{
		*rc = kapi_error(RECERR_InvalidArgument, "%s: page %d asked of an image file of %d pages", func, n, count);
		return NULL;
	}
	pix = kapi_data_page(data, size, n);
	if (pix == NULL)
		*rc = kapi_error(RECERR_FileIOError, "%s: page %d could not be decoded", func, n);
	return pix;
}

static RECERR load_file(int sid, const char *name, void **out, int n, int stream, const char *func)
{
	unsigned char *data;
	size_t size;
	PIX *pix;
	RECERR rc = kapi_check_sid(sid, func);
	*out = NULL;
	if (rc == RECERR_OK)
		rc = kapi_file_read_all(name, &data, &size);
	if (rc != RECERR_OK)
		return rc;
	pix = decode(data, size, n, func, &rc);
	if (pix != NULL && (rc = kapi_page_out(pix, out, func)) == RECERR_OK && stream)
	{
		((kapi_page *)*out)->stream = data;
		((kapi_page *)*out)->stream_size = size;
		return RECERR_OK;
	}
	free(data);
	return rc;
}

/* RECERR kRecLoadImgF(int sid, const char *file, HIMG *page, int n)
   Loads page n (IMGF_NEXTPAGE -1: the first) of an image file. */
KAPI_EXPORT RECERR kRecLoadImgF(int32_t sid, const char *name, void **out, int32_t n)
{
	LOCKED(load_file(sid, name, out, n, FALSE, "kRecLoadImgF"));
}

/* RECERR kRecLoadImgDataStreamF(...) - as kRecLoadImgF, keeping the compressed data. */
KAPI_EXPORT RECERR kRecLoadImgDataStreamF(int32_t sid, const char *name, void **out, int32_t n)
{
	LOCKED(load_file(sid, name, out, n, TRUE, "kRecLoadImgDataStreamF"));
}

static RECERR load_imgfile(int sid, void *hfile, void **out, int n, int stream, const char *func)
{
	PIX *pix = NULL;
	RECERR rc = kapi_check_sid(sid, func);
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	if (hfile == (void *)-1)
	{
		rc = kapi_scanner_next_page(sid, &pix);
		return rc != RECERR_OK ? rc : kapi_page_out(kapi_pix_normalize(pix), out, func);
	}
	rc = kapi_imgfile_page(hfile, n, &pix, func);
	if (rc == RECERR_OK && (rc = kapi_page_out(pix, out, func)) == RECERR_OK && stream)
		rc = kapi_imgfile_stream(hfile, n, &((kapi_page *)*out)->stream, &((kapi_page *)*out)->stream_size);
	return rc;
}

/* RECERR kRecLoadImg(int sid, HIMGFILE file, HIMG *page, int n)
   Loads page n (IMGF_NEXTPAGE -1: the next) of an open image file, or with IMGF_SCANNER the next
   page of the scanner. */
KAPI_EXPORT RECERR kRecLoadImg(int32_t sid, void *hfile, void **out, int32_t n)
{
	LOCKED(load_imgfile(sid, hfile, out, n, FALSE, "kRecLoadImg"));
}

KAPI_EXPORT RECERR kRecLoadImgDataStream(int32_t sid, void *hfile, void **out, int32_t n)
{
	LOCKED(load_imgfile(sid, hfile, out, n, TRUE, "kRecLoadImgDataStream"));
}

static RECERR load_mem(int sid, const void *bits, const IMG_INFO *info, void **out)
{
	int lo, pad, rgb;
	PIX *pix;
	RECERR rc = kapi_check_sid(sid, "kRecLoadImgM");
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	if (bits == NULL || info == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecLoadImgM: no image given");
	kapi_img_format(sid, &lo, &pad, &rgb);
	pix = kapi_bits_to_pix(info, bits, NULL, 0, lo, pad, rgb);
	if (pix == NULL)
		return kapi_error(RECERR_UnsupportedBitsPerPixel, "kRecLoadImgM: %d bits per pixel of size %dx%d cannot be read",
		                  info->BitsPerPixel, info->Size.cx, info->Size.cy);
	return kapi_page_out(pix, out, "kRecLoadImgM");
}

/* RECERR kRecLoadImgM(int sid, const void *bits, const IMG_INFO *info, HIMG *page)
   An image from raw lines laid out as the session's image format says. */
KAPI_EXPORT RECERR kRecLoadImgM(int32_t sid, const void *bits, const IMG_INFO *info, void **out)
{
	LOCKED(load_mem(sid, bits, info, out));
}

static RECERR load_mem_compressed(int sid, const unsigned char *data, int size, const int32_t *format, void **out, int stream, const char *func)
{
	PIX *pix;
	RECERR rc = kapi_check_sid(sid, func);
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	if (data == NULL || size <= 0 || format == NULL)
		return kapi_error(RECERR_InvalidArgument, "%s: no compressed image given", func);
	if (!kapi_format_matches_data(*format, data, size))
		return kapi_error(RECERR_InvalidArgument, "%s: the data is not of image file format %d", func, *format);
	pix = decode(data, size, 0, func, &rc);
	if (pix == NULL || (rc = kapi_page_out(pix, out, func)) != RECERR_OK || !stream)
		return rc;
	((kapi_page *)*out)->stream = malloc(size);
	if (((kapi_page *)*out)->stream != NULL)
		memcpy(((kapi_page *)*out)->stream, data, size);
	((kapi_page *)*out)->stream_size = size;
	return RECERR_OK;
}

/* RECERR kRecLoadImgMC(int sid, const void *data, int size, const COMPRESSED_IMG_INFO *info, HIMG *page)
   An image from compressed data of the file format info names. */
KAPI_EXPORT RECERR kRecLoadImgMC(int32_t sid, const void *data, int32_t size, const int32_t *info, void **out)
{
	LOCKED(load_mem_compressed(sid, data, size, info, out, FALSE, "kRecLoadImgMC"));
}

KAPI_EXPORT RECERR kRecLoadImgDataStreamMC(int32_t sid, const void *data, int32_t size, const int32_t *info, void **out)
{
	LOCKED(load_mem_compressed(sid, data, size, info, out, TRUE, "kRecLoadImgDataStreamMC"));
}

static RECERR stream_call(int sid, void *h, int release, const char *func)
{
	RECERR rc = kapi_check_sid(sid, func);
	kapi_page *p = rc == RECERR_OK ? kapi_page_get(h, func, &rc) : NULL;
	if (p == NULL)
		return rc;
	if (p->stream == NULL)
		return kapi_error(RECERR_IP217, "%s: the image holds no compressed data stream", func);
	if (release)
	{
		free(p->stream);
		p->stream = NULL;
		p->stream_size = 0;
	}
	return RECERR_OK;
}

/* RECERR kRecDecompressImgDataStream(int sid, HIMG page)
   The image of a data-stream page is decoded when it is loaded; this checks that it has one. */
KAPI_EXPORT RECERR kRecDecompressImgDataStream(int32_t sid, void *h)
{
	LOCKED(stream_call(sid, h, FALSE, "kRecDecompressImgDataStream"));
}

/* RECERR kRecFreeImgDataStream(int sid, HIMG page) - releases the kept compressed data. */
KAPI_EXPORT RECERR kRecFreeImgDataStream(int32_t sid, void *h)
{
	LOCKED(stream_call(sid, h, TRUE, "kRecFreeImgDataStream"));
}

static RECERR create_img(int sid, int w, int h, int dpix, int dpiy, int bpp, void **out)
{
	PIX *pix;
	RECERR rc = kapi_check_sid(sid, "kRecCreateImg");
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	if (w <= 0 || h <= 0 || dpix < 0 || dpiy < 0)
		return kapi_error(RECERR_InvalidArgument, "kRecCreateImg: size %dx%d or resolution %dx%d is not valid", w, h, dpix, dpiy);
	if (bpp != 1 && bpp != 4 && bpp != 8 && bpp != 24 && bpp != 32)
		return kapi_error(RECERR_UnsupportedBitsPerPixel, "kRecCreateImg: %d bits per pixel", bpp);
	pix = pixCreate(w, h, bpp >= 24 ? 32 : bpp);
	if (pix == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecCreateImg: no memory for %dx%d pixels", w, h);
	if (bpp == 4)
		pixSetColormap(pix, pixcmapCreateLinear(4, 16));
	if (bpp == 24)
		pixSetSpp(pix, 3);
	if (bpp != 1)
		pixSetAllArbitrary(pix, bpp == 4 ? 15 : bpp == 8 ? 255 : 0xffffffff);
	pixSetResolution(pix, dpix, dpiy);
	return kapi_page_out(pix, out, "kRecCreateImg");
}

/* RECERR kRecCreateImg(int sid, int width, int height, int dpix, int dpiy, USHORT bpp, HIMG *page)
   A white image. */
KAPI_EXPORT RECERR kRecCreateImg(int32_t sid, int32_t w, int32_t h, int32_t dpix, int32_t dpiy, uint16_t bpp, void **out)
{
	LOCKED(create_img(sid, w, h, dpix, dpiy, bpp, out));
}

/* ---- writing line by line ---- */

typedef struct putimg
{
	IMG_INFO info;
	unsigned char *bits;
	unsigned char pal[1024];
	int haspal, lines, lineorder, padding, rgborder;
	uint32_t stride;
} putimg;

static RECERR start_write(int sid, const IMG_INFO *info, int flags, const unsigned char *pal, void **out)
{
	putimg *w;
	RECERR rc = kapi_check_sid(sid, "kRecStartWriteImgEx");
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	if (info == NULL || info->Size.cx <= 0 || info->Size.cy <= 0 || flags != 0)
		return kapi_error(RECERR_InvalidArgument, "kRecStartWriteImgEx: no image size given, or conversion flags %d (the stand-in knows none)", flags);
	if ((w = calloc(1, sizeof(*w))) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecStartWriteImgEx: no memory");
	w->info = *info;
	kapi_img_format(sid, &w->lineorder, &w->padding, &w->rgborder);
	w->stride = info->BytesPerLine ? info->BytesPerLine : kapi_stride(info->Size.cx, info->BitsPerPixel, w->padding);
	w->info.BytesPerLine = w->stride;
	if (pal != NULL && info->IsPalette && info->BitsPerPixel <= 8)
	{
		memcpy(w->pal, pal, 4u << info->BitsPerPixel);
		w->haspal = TRUE;
	}
	if ((w->bits = calloc(info->Size.cy, w->stride)) == NULL)
	{
		free(w);
		return kapi_error(RECERR_OutOfMemoryError, "kRecStartWriteImgEx: no memory for %d lines", info->Size.cy);
	}
	*out = w;
	return RECERR_OK;
}

/* RECERR kRecStartWriteImgEx(int sid, const IMG_INFO *img, START_CONV flags, const void *palette, HPUTIMG *h)
   Starts an image written line by line, lines in the session's image format; a palette image
   takes a palette of 4-byte entries (red, green, blue, unused). The stand-in makes no conversion. */
KAPI_EXPORT RECERR kRecStartWriteImgEx(int32_t sid, const IMG_INFO *info, int32_t flags, const void *pal, void **out)
{
	LOCKED(start_write(sid, info, flags, pal, out));
}

/* RECERR kRecWriteImgEx(HPUTIMG h, const void *line) - writes the next line (BytesPerLine bytes). */
KAPI_EXPORT RECERR kRecWriteImgEx(void *h, const void *line)
{
	putimg *w = h;
	if (w == NULL || line == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecWriteImgEx: no writer or no line given");
	if (w->lines >= w->info.Size.cy)
		return kapi_error(RECERR_InvalidArgument, "kRecWriteImgEx: the image has only %d lines", w->info.Size.cy);
	memcpy(w->bits + (size_t)w->lines++ * w->stride, line, w->stride);
	return RECERR_OK;
}

static RECERR stop_write(putimg *w, void **out)
{
	PIX *pix;
	RECERR rc = RECERR_OK;
	if (w->lines < w->info.Size.cy)
		rc = kapi_error(RECERR_InvalidArgument, "kRecStopWriteImgEx: %d of %d lines were written", w->lines, w->info.Size.cy);
	else if ((pix = kapi_bits_to_pix(&w->info, w->bits, w->haspal ? w->pal : NULL, 4, w->lineorder, w->padding, w->rgborder)) == NULL)
		rc = kapi_error(RECERR_UnsupportedBitsPerPixel, "kRecStopWriteImgEx: %d bits per pixel cannot be read", w->info.BitsPerPixel);
	else
		rc = kapi_page_out(pix, out, "kRecStopWriteImgEx");
	free(w->bits);
	free(w);
	return rc;
}

/* RECERR kRecStopWriteImgEx(HPUTIMG h, HIMG *page) - ends the writing and returns the image. */
KAPI_EXPORT RECERR kRecStopWriteImgEx(void *h, void **out)
{
	*out = NULL;
	if (h == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecStopWriteImgEx: no writer given");
	LOCKED(stop_write(h, out));
}

/* ---- duplicate, free, info ---- */

static RECERR duplicate(int sid, void *h, void **out)
{
	RECERR rc = kapi_check_sid(sid, "kRecDuplicateImg");
	kapi_page *s = rc == RECERR_OK ? kapi_page_get(h, "kRecDuplicateImg", &rc) : NULL, *d;
	*out = NULL;
	if (s == NULL || (rc = kapi_page_out(pixCopy(NULL, s->img[II_CURRENT]), out, "kRecDuplicateImg")) != RECERR_OK)
		return rc;
	d = *out;
	for (int i = 0; i < KAPI_II_COUNT; i++)
		if (i != II_CURRENT)
		{
			pixDestroy(&d->img[i]);
			d->img[i] = s->img[i] ? pixCopy(NULL, s->img[i]) : NULL;
		}
	memcpy(d->xf, s->xf, sizeof(d->xf));
	d->flags = s->flags;
	d->preproc = s->preproc;
	kapi_zones_copy(&d->zones, &s->zones);
	kapi_zones_copy(&d->ocrzones, &s->ocrzones);
	kapi_attrs_copy(&d->attrs, &s->attrs);
	d->formname = kapi_wcsdup(s->formname);
	d->ftmpl = kapi_ftmpl_copy(s->ftmpl);
	if (s->nletters > 0 && (d->letters = malloc(s->nletters * sizeof(LETTER))) != NULL)
	{
		memcpy(d->letters, s->letters, s->nletters * sizeof(LETTER));
		d->nletters = s->nletters;
	}
	if (s->nchoices > 0 && (d->choices = malloc(s->nchoices * sizeof(WCHR))) != NULL)
	{
		memcpy(d->choices, s->choices, s->nchoices * sizeof(WCHR));
		d->nchoices = s->nchoices;
	}
	memcpy(d->langs, s->langs, sizeof(d->langs));
	return RECERR_OK;
}

/* RECERR kRecDuplicateImg(int sid, HIMG page, HIMG *copy) - a copy of the images, zones and letters. */
KAPI_EXPORT RECERR kRecDuplicateImg(int32_t sid, void *h, void **out)
{
	LOCKED(duplicate(sid, h, out));
}

static RECERR free_img(void *h)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, "kRecFreeImg", &rc);
	if (p == NULL)
		return rc;
	kapi_page_free(p);
	return RECERR_OK;
}

/* RECERR kRecFreeImg(HIMG page) */
KAPI_EXPORT RECERR kRecFreeImg(void *h)
{
	LOCKED(free_img(h));
}

static RECERR get_info(int sid, void *h, int ii, IMG_INFO *info)
{
	int lo, pad, rgb;
	RECERR rc = kapi_check_sid(sid, "kRecGetImgInfo");
	kapi_page *p = rc == RECERR_OK ? kapi_page_get(h, "kRecGetImgInfo", &rc) : NULL;
	PIX *pix = p ? kapi_page_pix(p, ii, "kRecGetImgInfo", &rc) : NULL;
	if (pix == NULL)
		return rc;
	kapi_img_format(sid, &lo, &pad, &rgb);
	kapi_pix_info(pix, pad, info);
	return RECERR_OK;
}

/* RECERR kRecGetImgInfo(int sid, HIMG page, IMAGEINDEX ii, IMG_INFO *info)
   BytesPerLine follows the session's padding. */
KAPI_EXPORT RECERR kRecGetImgInfo(int32_t sid, void *h, int32_t ii, IMG_INFO *info)
{
	LOCKED(get_info(sid, h, ii, info));
}

static RECERR zone_count(void *h, int ocr, int32_t *n)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, ocr ? "kRecGetOCRZoneCount" : "kRecGetZoneCount", &rc);
	*n = p ? (ocr ? p->ocrzones.count : p->zones.count) : 0;
	return p ? RECERR_OK : rc;
}

/* RECERR kRecGetZoneCount(HIMG page, int *count) - the number of user zones. */
KAPI_EXPORT RECERR kRecGetZoneCount(void *h, int32_t *n)
{
	LOCKED(zone_count(h, FALSE, n));
}

/* RECERR kRecGetOCRZoneCount(HIMG page, int *count) - the number of OCR zones. */
KAPI_EXPORT RECERR kRecGetOCRZoneCount(void *h, int32_t *n)
{
	LOCKED(zone_count(h, TRUE, n));
}

/* ---- page files ---- */

void kapi_put_int(FILE *f, int32_t v)
{
	fwrite(&v, sizeof(v), 1, f);
}

int kapi_get_int(FILE *f, int32_t *v)
{
	return fread(v, sizeof(*v), 1, f) == 1;
}

void kapi_put_wstr(FILE *f, const WCHR *s)
{
	int32_t n = s ? (int32_t)kapi_wcslen(s) : -1;
	kapi_put_int(f, n);
	if (n > 0)
		fwrite(s, sizeof(WCHR), n, f);
}

int kapi_get_wstr(FILE *f, WCHR **s)
{
	int32_t n;
	*s = NULL;
	if (!kapi_get_int(f, &n) || n < -1 || n > (1 << 24))
		return FALSE;
	if (n < 0)
		return TRUE;
	if ((*s = calloc(n + 1, sizeof(WCHR))) == NULL || fread(*s, sizeof(WCHR), n, f) != (size_t)n)
		return FALSE;
	return TRUE;
}

static void put_attrs(FILE *f, const kapi_attrs *a)
{
	kapi_put_int(f, a->count);
	for (int i = 0; i < a->count; i++)
	{
		kapi_put_wstr(f, a->items[i].key);
		kapi_put_wstr(f, a->items[i].value);
	}
}

static int get_attrs(FILE *f, kapi_attrs *a)
{
	int32_t n;
	if (!kapi_get_int(f, &n) || n < 0 || n > (1 << 20) || (a->items = calloc(n + 1, sizeof(kapi_attr))) == NULL)
		return FALSE;
	for (a->count = 0; a->count < n; a->count++)
		if (!kapi_get_wstr(f, &a->items[a->count].key) || !kapi_get_wstr(f, &a->items[a->count].value))
			return FALSE;
	return TRUE;
}

static void put_zones(FILE *f, const kapi_zones *zs)
{
	kapi_put_int(f, zs->count);
	for (int i = 0; i < zs->count; i++)
	{
		_ZONE z = zs->items[i].z;
		z.chk_fn = NULL;
		fwrite(&z, sizeof(z), 1, f);
		kapi_put_wstr(f, zs->items[i].name);
		kapi_put_wstr(f, zs->items[i].formfield);
		put_attrs(f, &zs->items[i].attrs);
	}
}

static int get_zones(FILE *f, kapi_zones *zs)
{
	int32_t n;
	if (!kapi_get_int(f, &n) || n < 0 || n > (1 << 20) || (zs->items = calloc(n + 1, sizeof(kapi_zone))) == NULL)
		return FALSE;
	zs->cap = n;
	for (zs->count = 0; zs->count < n; zs->count++)
	{
		kapi_zone *z = &zs->items[zs->count];
		if (fread(&z->z, sizeof(z->z), 1, f) != 1 || !kapi_get_wstr(f, &z->name) || !kapi_get_wstr(f, &z->formfield)
		    || !get_attrs(f, &z->attrs))
			return FALSE;
	}
	return TRUE;
}

/* The user zones, the OCR zones and the page's template attributes. */
void kapi_write_zones(FILE *f, const kapi_page *p)
{
	put_zones(f, &p->zones);
	put_zones(f, &p->ocrzones);
	put_attrs(f, &p->attrs);
	kapi_zx_write(f, p);
}

int kapi_read_zones(FILE *f, kapi_page *p)
{
	return get_zones(f, &p->zones) && get_zones(f, &p->ocrzones) && get_attrs(f, &p->attrs) && kapi_zx_read(f, p);
}

/* The letters with their choices and languages, kept only when SFLAGS_SAVELETTERS is set. */
static void write_letters(FILE *f, const kapi_page *p)
{
	int32_t n = (p->sflags & SFLAGS_SAVELETTERS) ? p->nletters : 0, nc = n > 0 ? p->nchoices : 0;
	kapi_put_int(f, n);
	if (n > 0)
		fwrite(p->letters, sizeof(LETTER), n, f);
	kapi_put_int(f, nc);
	if (nc > 0)
		fwrite(p->choices, sizeof(WCHR), nc, f);
	fwrite(p->langs, 1, sizeof(p->langs), f);
}

static int read_letters(FILE *f, kapi_page *p)
{
	int32_t n, nc;
	if (!kapi_get_int(f, &n) || n < 0 || n > (1 << 24))
		return FALSE;
	if (n > 0 && ((p->letters = malloc(n * sizeof(LETTER))) == NULL || fread(p->letters, sizeof(LETTER), n, f) != (size_t)n))
		return FALSE;
	p->nletters = n;
	if (!kapi_get_int(f, &nc) || nc < 0 || nc > (1 << 24))
		return FALSE;
	if (nc > 0 && ((p->choices = malloc(nc * sizeof(WCHR))) == NULL || fread(p->choices, sizeof(WCHR), nc, f) != (size_t)nc))
		return FALSE;
	p->nchoices = nc;
	return fread(p->langs, 1, sizeof(p->langs), f) == sizeof(p->langs);
}

static const char g_magic[8] = "KAPIPG1\n";

/* The compressed data of a data-stream page: its size, -1 for none, then its bytes. */
static int get_stream(FILE *f, kapi_page *p)
{
	int32_t n;
	if (!kapi_get_int(f, &n) || n < -1)
		return FALSE;
	if (n < 0)
		return TRUE;
	p->stream_size = n;
	return (p->stream = malloc(n > 0 ? n : 1)) != NULL && fread(p->stream, 1, n, f) == (size_t)n;
}

static void put_pix(FILE *f, PIX *pix)
{
	l_uint32 *data = NULL;
	size_t size = 0;
	if (pix == NULL || pixSerializeToMemory(pix, &data, &size) != 0)
	{
		kapi_put_int(f, 0);
		return;
	}
	kapi_put_int(f, (int32_t)size);
	kapi_put_int(f, pixGetXRes(pix));
	kapi_put_int(f, pixGetYRes(pix));
	kapi_put_int(f, pixGetSpp(pix));
	kapi_put_int(f, pixGetInputFormat(pix));
	fwrite(data, 1, size, f);
	lept_free(data);
}

static int get_pix(FILE *f, PIX **pix)
{
	int32_t size, xres, yres, spp, informat;
	l_uint32 *data;
	*pix = NULL;
	if (!kapi_get_int(f, &size) || size < 0)
		return FALSE;
	if (size == 0)
		return TRUE;
	if (!kapi_get_int(f, &xres) || !kapi_get_int(f, &yres) || !kapi_get_int(f, &spp) || !kapi_get_int(f, &informat)
	    || (data = malloc(size)) == NULL)
		return FALSE;
	if (fread(data, 1, size, f) == (size_t)size && (*pix = pixDeserializeFromMemory(data, size)) != NULL)
	{
		pixSetResolution(*pix, xres, yres);
		pixSetSpp(*pix, spp);
		pixSetInputFormat(*pix, informat);
	}
	free(data);
	return *pix != NULL;
}

void kapi_write_page(FILE *f, const kapi_page *p)
{
	fwrite(g_magic, 1, sizeof(g_magic), f);
	kapi_put_int(f, p->sflags);
	kapi_put_int(f, p->flags);
	fwrite(p->xf, sizeof(p->xf), 1, f);
	fwrite(&p->preproc, sizeof(p->preproc), 1, f);
	for (int i = 0; i < KAPI_II_COUNT; i++)
		put_pix(f, i == II_BW && pixGetDepth(p->img[II_CURRENT]) == 1 ? NULL : p->img[i]);
	kapi_write_zones(f, p);
	write_letters(f, p);
	kapi_ftmpl_put(f, p->ftmpl);
	kapi_put_int(f, p->stream ? (int32_t)p->stream_size : -1);
	if (p->stream != NULL)
		fwrite(p->stream, 1, p->stream_size, f);
}

static RECERR write_pagefile(kapi_page *p, const char *func)
{
	FILE *f = kapi_file_open(p->pagefile, "wb");
	if (f == NULL)
		return kapi_error(RECERR_FileIOError, "%s: the page file %s cannot be written", func, p->pagefile);
	kapi_write_page(f, p);
	return fclose(f) == 0 ? RECERR_OK : kapi_error(RECERR_FileIOError, "%s: the page file %s cannot be written", func, p->pagefile);
}

int kapi_read_page(FILE *f, kapi_page **out)
{
	char magic[8];
	int32_t sflags, flags;
	PIX *img[KAPI_II_COUNT] = { NULL };
	kapi_page *p = NULL;
	int ok = fread(magic, 1, 8, f) == 8 && memcmp(magic, g_magic, 8) == 0 && kapi_get_int(f, &sflags) && kapi_get_int(f, &flags);
	if (ok)
	{
		double xf[9];
		PREPROC_INFO pi;
		ok = fread(xf, sizeof(xf), 1, f) == 1 && fread(&pi, sizeof(pi), 1, f) == 1;
		for (int i = 0; ok && i < KAPI_II_COUNT; i++)
			ok = get_pix(f, &img[i]);
		if (ok && img[II_CURRENT] != NULL && (p = kapi_page_new(img[II_CURRENT])) != NULL)
		{
			pixDestroy(&p->img[II_ORIGINAL]);
			p->img[II_ORIGINAL] = img[II_ORIGINAL];
			p->img[II_BW] = img[II_BW];
			img[II_CURRENT] = img[II_ORIGINAL] = img[II_BW] = NULL;
			memcpy(p->xf, xf, sizeof(xf));
			p->preproc = pi;
			p->sflags = sflags;
			p->flags = flags;
			ok = kapi_read_zones(f, p) && read_letters(f, p) && kapi_ftmpl_get(f, &p->ftmpl) && get_stream(f, p);
		}
		else
			ok = FALSE;
	}
	for (int i = 0; i < KAPI_II_COUNT; i++)
		pixDestroy(&img[i]);
	if (!ok && p != NULL)
		kapi_page_free(p);
	*out = ok ? p : NULL;
	return ok;
}

static RECERR read_pagefile(const char *name, kapi_page **out)
{
	kapi_page *p;
	int ok;
	FILE *f = kapi_file_open(name, "rb");
	if (f == NULL)
		return kapi_error(RECERR_FileNotFound, "kRecOpenPageFile: the page file %s cannot be opened", name);
	ok = kapi_read_page(f, &p);
	fclose(f);
	if (!ok)
		return kapi_error(RECERR_FileIOError, "kRecOpenPageFile: %s is not a page file", name);
	p->pagefile = kapi_strdup(name);
	*out = p;
	return RECERR_OK;
}

static RECERR create_pagefile(int sid, void *h, const char *name)
{
	RECERR rc = kapi_check_sid(sid, "kRecCreatePageFile");
	kapi_page *p = rc == RECERR_OK ? kapi_page_get(h, "kRecCreatePageFile", &rc) : NULL;
	if (p == NULL)
		return rc;
	if (name == NULL || *name == 0)
		return kapi_error(RECERR_InvalidArgument, "kRecCreatePageFile: no file name given");
	free(p->pagefile);
	p->pagefile = kapi_strdup(name);
	return RECERR_OK;
}

/* RECERR kRecCreatePageFile(int sid, HIMG page, const char *file)
   Binds a page file to the page; kRecClosePageFile saves the page there. */
KAPI_EXPORT RECERR kRecCreatePageFile(int32_t sid, void *h, const char *name)
{
	LOCKED(create_pagefile(sid, h, name));
}

static RECERR open_pagefile(int sid, const char *name, void **out)
{
	RECERR rc = kapi_check_sid(sid, "kRecOpenPageFile");
	*out = NULL;
	return rc != RECERR_OK ? rc : read_pagefile(name, (kapi_page **)out);
}

/* RECERR kRecOpenPageFile(int sid, const char *file, HIMG *page)
   Loads the page saved in the page file into a new handle bound to that file. */
KAPI_EXPORT RECERR kRecOpenPageFile(int32_t sid, const char *name, void **out)
{
	LOCKED(open_pagefile(sid, name, out));
}

static RECERR close_pagefile(int sid, void *h, int save)
{
	const char *func = save ? "kRecClosePageFile" : "kRecClosePageFileNoSave";
	RECERR rc = kapi_check_sid(sid, func);
	kapi_page *p = rc == RECERR_OK ? kapi_page_get(h, func, &rc) : NULL;
	if (p == NULL)
		return rc;
	if (p->pagefile == NULL)
		return kapi_error(RECERR_InvalidArgument, "%s: the page has no page file", func);
	rc = save ? write_pagefile(p, func) : RECERR_OK;
	free(p->pagefile);
	p->pagefile = NULL;
	return rc;
}

/* RECERR kRecClosePageFile(int sid, HIMG page) - saves the page into its page file and unbinds it. */
KAPI_EXPORT RECERR kRecClosePageFile(int32_t sid, void *h)
{
	LOCKED(close_pagefile(sid, h, TRUE));
}

/* RECERR kRecClosePageFileNoSave(int sid, HIMG page) - unbinds the page file without saving. */
KAPI_EXPORT RECERR kRecClosePageFileNoSave(int32_t sid, void *h)
{
	LOCKED(close_pagefile(sid, h, FALSE));
}

static RECERR set_sflag(void *h, int flag, int on)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, "kRecSetSerializationFlag", &rc);
	if (p == NULL)
		return rc;
	if (flag != SFLAGS_SAVELETTERS && flag != SFLAGS_SAVEFRAMES)
		return kapi_error(RECERR_InvalidArgument, "kRecSetSerializationFlag: unknown flag %d", flag);
	p->sflags = on ? p->sflags | flag : p->sflags & ~flag;
	return RECERR_OK;
}

/* RECERR kRecSetSerializationFlag(HIMG page, PAGE_SFLAGS flag, BOOL on)
   What the page file keeps besides the image and the zones. */
KAPI_EXPORT RECERR kRecSetSerializationFlag(void *h, int32_t flag, BOOL on)
{
	LOCKED(set_sflag(h, flag, on));
}
