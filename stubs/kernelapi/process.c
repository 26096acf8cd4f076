/*
 * process.c - part of the stand-in for the closed kernelapi engine, built for this project's
 * tests and example: image processing and analysis of a page, done with Leptonica.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>
#include <math.h>

#include "page.h"

/* C# ArgTypes.IMG_CONVERSION, IMG_RESENH, ERO_DIL_TYPE, PHOLE_FLAGS. */
enum { CNV_AUTO = 0, CNV_GLOBAL = 1 };
enum { RE_NO = 0, RE_DOUBLE = 1 };
enum { ED_SQUARE = 0, ED_HORZ = 1, ED_VERT = 2 };
enum { PHOLE_DETECT = 1, PHOLE_REMOVE = 2, SPP_GET_PH_LOC = 4 };

#define WHITE 0x00FFFFFFu

/* The pixel value of pix for a color 0x00BBGGRR. */
static l_uint32 value_of(PIX *pix, uint32_t color)
{
	int r = color & 0xff, g = (color >> 8) & 0xff, b = (color >> 16) & 0xff, lum = (r * 30 + g * 59 + b * 11) / 100;
	l_int32 index = 0;
	switch (pixGetDepth(pix))
	{
	case 1:
		return lum < 128;
	case 32:
		return (l_uint32)r << 24 | (l_uint32)g << 16 | (l_uint32)b << 8 | 0xff;
	default:
		if (pixGetColormap(pix) == NULL)
			return lum >> (8 - pixGetDepth(pix));
		pixcmapGetNearestIndex(pixGetColormap(pix), r, g, b, &index);
		return index;
	}
}

/* Sets the pixels of img under the 1-bit mask (same size) to color. */
static void paint(PIX *img, PIX *mask, uint32_t color)
{
	if (pixGetDepth(img) == 1)
	{
		if (value_of(img, color))
			pixOr(img, img, mask);
		else
			pixSubtract(img, img, mask);
	}
	else
		pixSetMasked(img, mask, pixGetDepth(img) == 32 ? value_of(img, color) : value_of(img, color));
}

/* The speck size of an image: a hundredth of an inch, at least 2 pixels. */
static int speck_size(PIX *pix)
{
	return L_MAX(2, pixGetXRes(pix) / 100);
}

/* The black pixels of bw that belong to components no larger than size in both directions. */
static PIX *specks(PIX *bw, int size)
{
	PIX *kept = pixSelectBySize(bw, size, size, 8, L_SELECT_IF_EITHER, L_SELECT_IF_GT, NULL);
	PIX *s = pixXor(NULL, bw, kept);
	pixDestroy(&kept);
	return s;
}

/* ---- fill, clear, invert ---- */

static RECERR fill(int sid, void *h, const RECT *rect, uint32_t color, int flags, const char *func)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = kapi_page_image(sid, h, II_CURRENT, &p, func, &rc);
	BOX *box;
	if (pix == NULL)
		return rc;
	if (flags != 0)
		return kapi_error(RECERR_InvalidArgument, "%s: the stand-in knows no fill flags (%d)", func, flags);
	if ((box = kapi_box(pix, rect)) == NULL)
		return kapi_error(RECERR_InvalidArgument, "%s: the rectangle is outside the image", func);
	pixSetInRectArbitrary(pix, box, value_of(pix, color));
	boxDestroy(&box);
	kapi_page_set(p, II_CURRENT, pix, NULL);
	return RECERR_OK;
}

/* RECERR kRecFillImgArea(int sid, HIMG page, const RECT *rect, UINT32 color, FILLAREA_FLAGS flags)
   Fills the rectangle (NULL: the image) with the color (0x00BBGGRR) as the image depth allows. */
KAPI_EXPORT RECERR kRecFillImgArea(int32_t sid, void *h, const RECT *rect, uint32_t color, int32_t flags)
{
	LOCKED(fill(sid, h, rect, color, flags, "kRecFillImgArea"));
}

/* RECERR kRecClearImgArea(int sid, HIMG page, const RECT *rect) - fills the rectangle with white. */
KAPI_EXPORT RECERR kRecClearImgArea(int32_t sid, void *h, const RECT *rect)
{
	LOCKED(fill(sid, h, rect, WHITE, 0, "kRecClearImgArea"));
}

static RECERR invert(int sid, void *h, const RECT *rect)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = kapi_page_image(sid, h, II_CURRENT, &p, "kRecInvertImgArea", &rc);
	BOX *box;
	l_int32 x, y, w, hh;
	if (pix == NULL)
		return rc;
	if ((box = kapi_box(pix, rect)) == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecInvertImgArea: the rectangle is outside the image");
	boxGetGeometry(box, &x, &y, &w, &hh);
	boxDestroy(&box);
	if (pixGetColormap(pix) != NULL)
		pix = pixRemoveColormap(pix, REMOVE_CMAP_BASED_ON_SRC);
	if (pixGetDepth(pix) == 32)
		for (int j = y; j < y + hh; j++)
			for (int i = x; i < x + w; i++)
				pixGetData(pix)[(size_t)j * pixGetWpl(pix) + i] ^= 0xffffff00;
	else
		pixRasterop(pix, x, y, w, hh, PIX_NOT(PIX_DST), NULL, 0, 0);
	kapi_page_set(p, II_CURRENT, pix, NULL);
	return RECERR_OK;
}

/* RECERR kRecInvertImgArea(int sid, HIMG page, const RECT *rect) - inverts the rectangle (NULL: all). */
KAPI_EXPORT RECERR kRecInvertImgArea(int32_t sid, void *h, const RECT *rect)
{
	LOCKED(invert(sid, h, rect));
}

/* ---- analysis ---- */

static RECERR blank_page(int sid, void *h, BOOL *blank)
{
	RECERR rc;
	PIX *bw = kapi_page_image(sid, h, II_BW, NULL, "kRecDetectBlankPage", &rc), *s;
	l_int32 all = 0, small = 0;
	*blank = FALSE;
	if (bw == NULL)
		return rc;
	s = specks(bw, speck_size(bw));
	pixCountPixels(bw, &all, NULL);
	pixCountPixels(s, &small, NULL);
	pixDestroy(&s);
	*blank = all == small;
	return RECERR_OK;
}

/* RECERR kRecDetectBlankPage(int sid, HIMG page, BOOL *blank)
   Blank when the black-and-white image holds nothing larger than specks. */
KAPI_EXPORT RECERR kRecDetectBlankPage(int32_t sid, void *h, BOOL *blank)
{
	LOCKED(blank_page(sid, h, blank));
}
