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
	if (pixGetColormap(img) != NULL)
		pixSetMaskedCmap(img, mask, 0, 0, color & 0xff, (color >> 8) & 0xff, (color >> 16) & 0xff);
	else if (pixGetDepth(img) > 1)
		pixSetMasked(img, mask, value_of(img, color));
	else if (value_of(img, color))
		pixOr(img, img, mask);
	else
		pixSubtract(img, img, mask);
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

/* The current image of page h, for an edit. */
static PIX *current(int sid, void *h, kapi_page **p, const char *func, RECERR *rc)
{
	return kapi_page_image(sid, h, II_CURRENT, p, func, rc);
}

/* Makes pix (a new image) the current one, with the coordinate matrix t. */
static RECERR replace(kapi_page *p, PIX *pix, const double *t, const char *func)
{
	if (pix == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "%s: no memory for the new image", func);
	pixCopyResolution(pix, p->img[II_CURRENT]);
	kapi_page_set(p, II_CURRENT, pix, t);
	return RECERR_OK;
}

/* The matrix of a rotation by angle (radians, clockwise) about the center of a w x h image. */
static void rotation_matrix(double angle, int w, int h, double *t)
{
	double c = cos(angle), s = sin(angle), cx = w / 2.0, cy = h / 2.0;
	double m[9] = { c, -s, cx - c * cx + s * cy, s, c, cy - s * cx - c * cy, 0, 0, 1 };
	memcpy(t, m, sizeof(m));
}

/* pix turned by angle (radians, clockwise) about its center, white brought in. */
static PIX *turn(PIX *pix, double angle)
{
	PIX *r = pixRotate(pix, (l_float32)angle, pixGetDepth(pix) == 1 ? L_ROTATE_SHEAR : L_ROTATE_AREA_MAP, L_BRING_IN_WHITE, 0, 0);
	if (r != NULL && pixGetDepth(pix) == 32)
		pixSetSpp(r, pixGetSpp(pix));
	return r;
}

/* ---- rotation and skew ---- */

static RECERR rotate(int sid, void *h, int rotation)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(sid, h, &p, "kRecRotateImg", &rc), *r;
	double t[9];
	if (pix == NULL)
		return rc;
	if (rotation < ROT_NO || rotation > ROT_LEFT)
		return kapi_error(RECERR_InvalidArgument, "kRecRotateImg: unknown rotation %d", rotation);
	kapi_rotation_xf(rotation, pixGetWidth(pix), pixGetHeight(pix), t);
	if ((r = pixRotateOrth(pix, rotation)) != NULL)
		pixSetSpp(r, pixGetSpp(pix));
	rc = replace(p, r, t, "kRecRotateImg");
	if (r != NULL && rotation % 2)
		pixSetResolution(r, pixGetYRes(r), pixGetXRes(r));
	return rc;
}

/* RECERR kRecRotateImg(int sid, HIMG page, IMG_ROTATE rotation) - turns the image by quarter turns. */
KAPI_EXPORT RECERR kRecRotateImg(int32_t sid, void *h, int32_t rotation)
{
	LOCKED(rotate(sid, h, rotation));
}

/* The skew of the black-and-white image as a slope (1000 * tan of the angle the lines fall by to
   the right) and the rotation that sets its text upright. */
static RECERR detect_skew(int sid, void *h, int32_t *slope, int32_t *rotation, const char *func)
{
	RECERR rc;
	PIX *bw = kapi_page_image(sid, h, II_BW, NULL, func, &rc), *up;
	l_float32 angle = 0, conf = 0;
	l_int32 degrees = 0;
	*slope = 0, *rotation = ROT_NO;
	if (bw == NULL)
		return rc;
	if (pixFindSkew(bw, &angle, &conf) == 0 && conf > 0)
		*slope = (int32_t)lround(-1000 * tan(angle * M_PI / 180));
	if ((up = pixOrientCorrect(bw, 0, 0, NULL, NULL, &degrees, 0)) != NULL)
		*rotation = (degrees / 90) & 3;
	pixDestroy(&up);
	return RECERR_OK;
}

/* RECERR kRecDetectImgSkew(int sid, HIMG page, int *slope, IMG_ROTATE *rotation) */
KAPI_EXPORT RECERR kRecDetectImgSkew(int32_t sid, void *h, int32_t *slope, int32_t *rotation)
{
	LOCKED(detect_skew(sid, h, slope, rotation, "kRecDetectImgSkew"));
}

static RECERR deskew(int sid, void *h, int slope)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(sid, h, &p, "kRecDeskewImg", &rc);
	double angle = -atan(slope / 1000.0), t[9];
	if (pix == NULL || slope == 0)
		return rc;
	rotation_matrix(angle, pixGetWidth(pix), pixGetHeight(pix), t);
	return replace(p, turn(pix, angle), t, "kRecDeskewImg");
}

/* RECERR kRecDeskewImg(int sid, HIMG page, int slope) - turns the image back by the slope. */
KAPI_EXPORT RECERR kRecDeskewImg(int32_t sid, void *h, int32_t slope)
{
	LOCKED(deskew(sid, h, slope));
}

static RECERR deskew3d(int sid, void *h)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(sid, h, &p, "kRec3DDeskewImg", &rc), *d = NULL;
	L_DEWARPA *dewa = NULL;
	if (pix == NULL)
		return rc;
	if (dewarpSinglePage(pix, 0, 1, 1, 1, &d, &dewa, 0) != 0 || d == NULL)
		rc = kapi_error(RECERR_IP217, "kRec3DDeskewImg: the page has too few text lines to model its curvature");
	dewarpaDestroy(&dewa);
	if (d == NULL)
		return rc;
	if (pixGetDepth(pix) == 32)
		pixSetSpp(d, pixGetSpp(pix));
	return replace(p, d, NULL, "kRec3DDeskewImg");
}

/* RECERR kRec3DDeskewImg(int sid, HIMG page) - straightens curved text lines (Leptonica dewarping). */
KAPI_EXPORT RECERR kRec3DDeskewImg(int32_t sid, void *h)
{
	LOCKED(deskew3d(sid, h));
}

/* ---- cleaning ---- */

/* Sets to white the pixels of image ii of page h under the mask made from its black-and-white
   image by make (inside rect; NULL rect: all). */
static RECERR clean(int sid, void *h, int ii, const RECT *rect, PIX *(*make)(PIX *, int), int arg, const char *func)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = kapi_page_image(sid, h, ii, &p, func, &rc), *bw, *mask;
	BOX *box;
	if (pix == NULL)
		return rc;
	if ((box = kapi_box(pix, rect)) == NULL)
		return kapi_error(RECERR_InvalidArgument, "%s: the rectangle is outside the image", func);
	bw = kapi_pix_binarize(pix, 0);
	mask = bw ? make(bw, arg) : NULL;
	if (mask != NULL)
	{
		PIX *inside = pixCreateTemplate(mask);
		pixRasterop(inside, box->x, box->y, box->w, box->h, PIX_SRC, mask, box->x, box->y);
		paint(pix, inside, WHITE);
		kapi_page_set(p, ii, pix, NULL);
		pixDestroy(&inside);
	}
	else
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
	boxDestroy(&box);
	pixDestroy(&bw);
	pixDestroy(&mask);
	return rc;
}

static PIX *specks_of(PIX *bw, int size)
{
	return specks(bw, size > 0 ? size : speck_size(bw));
}

/* RECERR kRecDespeckleImg(int sid, HIMG page) - removes specks up to a hundredth of an inch. */
KAPI_EXPORT RECERR kRecDespeckleImg(int32_t sid, void *h)
{
	LOCKED(clean(sid, h, II_CURRENT, NULL, specks_of, 0, "kRecDespeckleImg"));
}

/* RECERR kRecForceDespeckleImg(int sid, HIMG page, const RECT *rect, DESPECKLE_METHOD method, int level)
   Removes in the rectangle the specks no larger than level pixels (method 0, the only one). */
static RECERR force_despeckle(int sid, void *h, const RECT *rect, int method, int level)
{
	if (method != 0 || level <= 0)
		return kapi_error(RECERR_InvalidArgument, "kRecForceDespeckleImg: method %d, level %d", method, level);
	return clean(sid, h, II_CURRENT, rect, specks_of, level, "kRecForceDespeckleImg");
}

KAPI_EXPORT RECERR kRecForceDespeckleImg(int32_t sid, void *h, const RECT *rect, int32_t method, int32_t level)
{
	LOCKED(force_despeckle(sid, h, rect, method, level));
}

/* The straight horizontal and vertical lines of bw, at least a quarter inch long. */
static PIX *lines_of(PIX *bw, int unused)
{
	int len = L_MAX(20, (pixGetXRes(bw) ? pixGetXRes(bw) : 72) / 4);
	PIX *hor = pixOpenBrick(NULL, bw, len, 1), *ver = pixOpenBrick(NULL, bw, 1, len);
	pixOr(hor, hor, ver);
	pixDestroy(&ver);
	return hor;
}

/* RECERR kRecLineRemoval(int sid, HIMG page, const RECT *rect) - removes ruling lines in the rectangle. */
KAPI_EXPORT RECERR kRecLineRemoval(int32_t sid, void *h, const RECT *rect)
{
	LOCKED(clean(sid, h, II_CURRENT, rect, lines_of, 0, "kRecLineRemoval"));
}

/* RECERR kRecRemoveLines(int sid, HIMG page, IMAGEINDEX ii, const RECT *rect) - the same on image ii. */
KAPI_EXPORT RECERR kRecRemoveLines(int32_t sid, void *h, int32_t ii, const RECT *rect)
{
	LOCKED(clean(sid, h, ii, rect, lines_of, 0, "kRecRemoveLines"));
}

/* The parts within width of the edges of the components of bw that touch the edges. */
static PIX *borders_of(PIX *bw, int width)
{
	PIX *comps = pixExtractBorderConnComps(bw, 8), *band;
	int w = pixGetWidth(bw), h = pixGetHeight(bw);
	if (comps == NULL || width <= 0 || 2 * width >= w || 2 * width >= h)
		return comps;
	band = pixCreateTemplate(bw);
	pixSetAll(band);
	pixRasterop(band, width, width, w - 2 * width, h - 2 * width, PIX_CLR, NULL, 0, 0);
	pixAnd(comps, comps, band);
	pixDestroy(&band);
	return comps;
}

/* RECERR kRecRemoveBorders(int sid, HIMG page, UINT maxWidth)
   Removes the dark borders that touch the image edges, up to maxWidth pixels in (0: all of them). */
KAPI_EXPORT RECERR kRecRemoveBorders(int32_t sid, void *h, uint32_t maxwidth)
{
	LOCKED(clean(sid, h, II_CURRENT, NULL, borders_of, (int)L_MIN(maxwidth, 1u << 30), "kRecRemoveBorders"));
}

static int intersects(const BOX *b, const RECT *r)
{
	return b->x < r->right && r->left < b->x + b->w && b->y < r->bottom && r->top < b->y + b->h;
}

static const RECT *g_keep;
static int g_nkeep;

/* The components of bw that meet none of the rectangles g_keep. */
static PIX *outer_of(PIX *bw, int unused)
{
	PIXA *pa = NULL;
	BOXA *boxes = pixConnComp(bw, &pa, 8);
	PIX *mask = pixCreateTemplate(bw);
	for (int i = 0; boxes != NULL && i < boxaGetCount(boxes); i++)
	{
		BOX *b = boxaGetBox(boxes, i, L_CLONE);
		int inside = FALSE;
		for (int k = 0; k < g_nkeep && !inside; k++)
			inside = intersects(b, &g_keep[k]);
		if (!inside)
		{
			PIX *c = pixaGetPix(pa, i, L_CLONE);
			pixRasterop(mask, b->x, b->y, b->w, b->h, PIX_PAINT, c, 0, 0);
			pixDestroy(&c);
		}
		boxDestroy(&b);
	}
	boxaDestroy(&boxes);
	pixaDestroy(&pa);
	return mask;
}

static RECERR erase_outer(int sid, void *h, const RECT *rects, int n)
{
	if (n < 0 || (n > 0 && rects == NULL))
		return kapi_error(RECERR_InvalidArgument, "kRecEraseOuterObjects: %d rectangles", n);
	g_keep = rects, g_nkeep = n;
	return clean(sid, h, II_CURRENT, NULL, outer_of, 0, "kRecEraseOuterObjects");
}

/* RECERR kRecEraseOuterObjects(int sid, HIMG page, const RECT *rects, int n)
   Erases every object (connected component) that meets none of the rectangles. */
KAPI_EXPORT RECERR kRecEraseOuterObjects(int32_t sid, void *h, const RECT *rects, int32_t n)
{
	LOCKED(erase_outer(sid, h, rects, n));
}

/* ---- conversions ---- */

/* pix at bpp (1, 4, 8, 24 or 32) as a new PIX; NULL for another depth. */
static PIX *to_bpp(PIX *pix, int bpp)
{
	PIX *g, *n = NULL;
	switch (bpp)
	{
	case 1:
		return kapi_pix_binarize(pix, 0);
	case 4:
		if ((g = kapi_pix_gray(pix)) != NULL)
			n = pixThreshold8(g, 4, 16, TRUE);
		pixDestroy(&g);
		break;
	case 8:
		return kapi_pix_gray(pix);
	case 24:
	case 32:
		if ((n = pixConvertTo32(pix)) != NULL && bpp == 32 && (pixGetDepth(pix) != 32 || pixGetSpp(pix) != 4))
			pixSetComponentArbitrary(n, L_ALPHA_CHANNEL, 255);
		if (n != NULL)
			pixSetSpp(n, bpp / 8);
		break;
	}
	if (n != NULL)
		pixCopyResolution(n, pix);
	return n;
}

static RECERR convert(int sid, void *h, int bpp, int flags)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(sid, h, &p, "kRecConvertImg", &rc), *n;
	if (pix == NULL)
		return rc;
	if (flags != 0)
		return kapi_error(RECERR_InvalidArgument, "kRecConvertImg: the stand-in knows no conversion flags (%d)", flags);
	if ((n = to_bpp(pix, bpp)) == NULL)
		return kapi_error(RECERR_UnsupportedBitsPerPixel, "kRecConvertImg: %d bits per pixel", bpp);
	return replace(p, n, NULL, "kRecConvertImg");
}

/* RECERR kRecConvertImg(int sid, HIMG page, USHORT bpp, CONVIMG_FLAGS flags) - 1, 4, 8, 24 or 32 bits. */
KAPI_EXPORT RECERR kRecConvertImg(int32_t sid, void *h, uint16_t bpp, int32_t flags)
{
	LOCKED(convert(sid, h, bpp, flags));
}

static RECERR to_bw(int sid, void *h, int conv, int brightness, int threshold, int resenh, void **out)
{
	RECERR rc;
	PIX *pix = kapi_page_image(sid, h, II_CURRENT, NULL, "kRecConvertImg2BW", &rc), *g, *bw;
	*out = NULL;
	if (pix == NULL)
		return rc;
	if ((conv != CNV_AUTO && conv != CNV_GLOBAL) || (resenh != RE_NO && resenh != RE_DOUBLE) || (conv == CNV_GLOBAL && (threshold < 1 || threshold > 255)))
		return kapi_error(RECERR_InvalidArgument, "kRecConvertImg2BW: conversion %d, threshold %d, enhancement %d", conv, threshold, resenh);
	if ((g = kapi_pix_gray(pix)) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecConvertImg2BW: no memory");
	if (conv == CNV_AUTO)
		threshold = L_MIN(255, L_MAX(1, kapi_auto_threshold(g) - brightness));
	bw = resenh == RE_DOUBLE ? pixScaleGray2xLIThresh(g, threshold) : pixThresholdToBinary(g, threshold);
	if (bw != NULL)
		pixSetResolution(bw, pixGetXRes(pix) * (resenh ? 2 : 1), pixGetYRes(pix) * (resenh ? 2 : 1));
	pixDestroy(&g);
	return bw ? kapi_page_out(bw, out, "kRecConvertImg2BW") : kapi_error(RECERR_OutOfMemoryError, "kRecConvertImg2BW: no memory");
}

/* RECERR kRecConvertImg2BW(int sid, HIMG page, IMG_CONVERSION conv, int brightness, int threshold, IMG_RESENH resenh, HIMG *bw)
   A new black-and-white page: CNV_AUTO finds the threshold (brightness lowers it), CNV_GLOBAL
   takes threshold (1 to 255: darker grey levels become black); RE_DOUBLE doubles the resolution. */
KAPI_EXPORT RECERR kRecConvertImg2BW(int32_t sid, void *h, int32_t conv, int32_t brightness, int32_t threshold, int32_t resenh, void **out)
{
	LOCKED(to_bw(sid, h, conv, brightness, threshold, resenh, out));
}

static RECERR transform_img(int sid, void *h, int ii, const RECT *rect, const SIZE *size, int bpp, void **out, const char *func)
{
	RECERR rc;
	PIX *pix = kapi_page_image(sid, h, ii, NULL, func, &rc), *area, *n = NULL, *g;
	*out = NULL;
	if (pix == NULL || (area = kapi_area(pix, rect, size, STRETCH_AVG, FALSE, func, &rc)) == NULL)
		return rc;
	if (bpp > 0)
		n = to_bpp(area, bpp);
	else if (pixGetColormap(area) != NULL)
		n = pixClone(area);
	else if (pixGetDepth(area) == 32)
		n = pixOctreeColorQuant(area, 240, 0);
	else if ((g = kapi_pix_gray(area)) != NULL)
	{
		n = pixConvertGrayToColormap(g);
		pixDestroy(&g);
	}
	if (n != NULL)
		pixCopyResolution(n, area);
	pixDestroy(&area);
	if (n == NULL)
		return kapi_error(bpp > 0 ? RECERR_UnsupportedBitsPerPixel : RECERR_OutOfMemoryError, "%s: %d bits per pixel", func, bpp);
	return kapi_page_out(n, out, func);
}

/* RECERR kRecTransformImg(int sid, HIMG page, IMAGEINDEX ii, const RECT *rect, const SIZE *size, USHORT bpp, HIMG *out)
   A new page of the area scaled to size at bpp bits per pixel. */
KAPI_EXPORT RECERR kRecTransformImg(int32_t sid, void *h, int32_t ii, const RECT *rect, const SIZE *size, uint16_t bpp, void **out)
{
	if (bpp == 0)
		return kapi_error(RECERR_UnsupportedBitsPerPixel, "kRecTransformImg: 0 bits per pixel");
	LOCKED(transform_img(sid, h, ii, rect, size, bpp, out, "kRecTransformImg"));
}

/* RECERR kRecTransformImgPalette(int sid, HIMG page, IMAGEINDEX ii, const RECT *rect, const SIZE *size, HIMG *out)
   A new palette page of the area scaled to size. */
KAPI_EXPORT RECERR kRecTransformImgPalette(int32_t sid, void *h, int32_t ii, const RECT *rect, const SIZE *size, void **out)
{
	LOCKED(transform_img(sid, h, ii, rect, size, 0, out, "kRecTransformImgPalette"));
}

/* ---- morphology, crop, enhancement ---- */

static RECERR morph(int sid, void *h, int type, int erode, const char *func)
{
	static const int sizes[3][2] = { { 3, 3 }, { 3, 1 }, { 1, 3 } };
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(sid, h, &p, func, &rc), *n;
	int w, hh;
	if (pix == NULL)
		return rc;
	if (type < ED_SQUARE || type > ED_VERT)
		return kapi_error(RECERR_InvalidArgument, "%s: unknown structuring element %d", func, type);
	w = sizes[type][0], hh = sizes[type][1];
	if (pixGetColormap(pix) != NULL && (pix = pixRemoveColormap(pix, REMOVE_CMAP_BASED_ON_SRC)) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
	/* Erosion thins the dark foreground, dilation thickens it. */
	if (pixGetDepth(pix) == 1)
		n = erode ? pixErodeBrick(NULL, pix, w, hh) : pixDilateBrick(NULL, pix, w, hh);
	else if (pixGetDepth(pix) == 8)
		n = erode ? pixDilateGray(pix, w, hh) : pixErodeGray(pix, w, hh);
	else
		n = pixColorMorph(pix, erode ? L_MORPH_DILATE : L_MORPH_ERODE, w, hh);
	if (n != NULL && pixGetDepth(pix) == 32)
		pixSetSpp(n, pixGetSpp(pix));
	if (pix != p->img[II_CURRENT])
		pixDestroy(&pix);
	return replace(p, n, NULL, func);
}

/* RECERR kRecImgErosion(int sid, HIMG page, ERO_DIL_TYPE type) - thins the dark parts by one pixel. */
KAPI_EXPORT RECERR kRecImgErosion(int32_t sid, void *h, int32_t type)
{
	LOCKED(morph(sid, h, type, TRUE, "kRecImgErosion"));
}

/* RECERR kRecImgDilatation(int sid, HIMG page, ERO_DIL_TYPE type) - thickens the dark parts by one pixel. */
KAPI_EXPORT RECERR kRecImgDilatation(int32_t sid, void *h, int32_t type)
{
	LOCKED(morph(sid, h, type, FALSE, "kRecImgDilatation"));
}

static RECERR auto_crop(int sid, void *h, int lr, int tb, int flags)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(sid, h, &p, "kRecAutoCropImg", &rc), *bw;
	BOX *box = NULL;
	RECT r;
	double t[9] = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
	if (pix == NULL || (bw = kapi_page_pix(p, II_BW, "kRecAutoCropImg", &rc)) == NULL)
		return rc;
	if (flags != 0 || lr < 0 || tb < 0)
		return kapi_error(RECERR_InvalidArgument, "kRecAutoCropImg: margins %d, %d, flags %d", lr, tb, flags);
	if (pixClipToForeground(bw, NULL, &box) != 0 || box == NULL)
		return kapi_error(RECERR_IP217, "kRecAutoCropImg: the image holds nothing to crop to");
	r.left = box->x - lr, r.top = box->y - tb, r.right = box->x + box->w + lr, r.bottom = box->y + box->h + tb;
	boxDestroy(&box);
	box = kapi_box(pix, &r);
	t[2] = -box->x, t[5] = -box->y;
	rc = replace(p, pixClipRectangle(pix, box, NULL), t, "kRecAutoCropImg");
	boxDestroy(&box);
	return rc;
}

/* RECERR kRecAutoCropImg(int sid, HIMG page, int lrMargin, int tbMargin, CROP_FLAGS flags)
   Crops the image to its content plus the margins. */
KAPI_EXPORT RECERR kRecAutoCropImg(int32_t sid, void *h, int32_t lr, int32_t tb, int32_t flags)
{
	LOCKED(auto_crop(sid, h, lr, tb, flags));
}

static RECERR whiteboard(void *h)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(-1, h, &p, "kRecEnhanceWhiteboardImg", &rc), *src, *n;
	if (pix == NULL)
		return rc;
	if (pixGetDepth(pix) == 1)
		return kapi_error(RECERR_IP217, "kRecEnhanceWhiteboardImg: a black-and-white image has no background to even out");
	src = pixGetColormap(pix) ? pixRemoveColormap(pix, REMOVE_CMAP_BASED_ON_SRC) : pixClone(pix);
	n = pixBackgroundNorm(src, NULL, NULL, 10, 15, 60, 40, 250, 2, 1);
	if (n != NULL && pixGetDepth(n) == 32)
		pixSetSpp(n, pixGetSpp(pix));
	pixDestroy(&src);
	return replace(p, n, NULL, "kRecEnhanceWhiteboardImg");
}

/* RECERR kRecEnhanceWhiteboardImg(HIMG page) - evens out the background to white (pixBackgroundNorm). */
KAPI_EXPORT RECERR kRecEnhanceWhiteboardImg(void *h)
{
	LOCKED(whiteboard(h));
}

static int level(int v, int black, int white)
{
	return v <= black ? 0 : v >= white ? 255 : (v - black) * 255 / (white - black);
}

static RECERR auto_enhance(void *h, const unsigned char *bw)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(-1, h, &p, "kRecImgAutoEnhance", &rc);
	PIXCMAP *cmap;
	if (pix == NULL)
		return rc;
	for (int c = 0; c < 3; c++)
		if (bw[2 * c] >= bw[2 * c + 1])
			return kapi_error(RECERR_InvalidArgument, "kRecImgAutoEnhance: black point %d is not below white point %d", bw[2 * c], bw[2 * c + 1]);
	if (pixGetDepth(pix) == 1)
		return kapi_error(RECERR_IP217, "kRecImgAutoEnhance: a black-and-white image has no levels to stretch");
	if ((cmap = pixGetColormap(pix)) != NULL)
		for (int i = 0; i < pixcmapGetCount(cmap); i++)
		{
			l_int32 r, g, b;
			pixcmapGetColor(cmap, i, &r, &g, &b);
			pixcmapResetColor(cmap, i, level(r, bw[0], bw[1]), level(g, bw[2], bw[3]), level(b, bw[4], bw[5]));
		}
	else
		for (int y = 0; y < pixGetHeight(pix); y++)
		{
			l_uint32 *line = pixGetData(pix) + (size_t)y * pixGetWpl(pix);
			for (int x = 0; x < pixGetWidth(pix); x++)
				if (pixGetDepth(pix) == 8)
					SET_DATA_BYTE(line, x, level(GET_DATA_BYTE(line, x), (bw[0] + bw[2] + bw[4]) / 3, (bw[1] + bw[3] + bw[5]) / 3));
				else
				{
					l_int32 r, g, b, a;
					extractRGBAValues(line[x], &r, &g, &b, &a);
					composeRGBAPixel(level(r, bw[0], bw[1]), level(g, bw[2], bw[3]), level(b, bw[4], bw[5]), a, &line[x]);
				}
		}
	kapi_page_set(p, II_CURRENT, pix, NULL);
	return RECERR_OK;
}

/* RECERR kRecImgAutoEnhance(HIMG page, BYTE blackRed, BYTE whiteRed, BYTE blackGreen, BYTE whiteGreen, BYTE blackBlue, BYTE whiteBlue)
   Stretches each channel so that its black point becomes 0 and its white point 255. */
KAPI_EXPORT RECERR kRecImgAutoEnhance(void *h, uint8_t br, uint8_t wr, uint8_t bg, uint8_t wg, uint8_t bb, uint8_t wb)
{
	unsigned char v[6] = { br, wr, bg, wg, bb, wb };
	LOCKED(auto_enhance(h, v));
}

static RECERR red_eye(void *h, const RECT *rect)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(-1, h, &p, "kRecRemoveRedEye", &rc);
	BOX *box;
	if (pix == NULL)
		return rc;
	if (pixGetDepth(pix) != 32)
		return kapi_error(RECERR_UnsupportedBitsPerPixel, "kRecRemoveRedEye: a %d-bit image has no red eyes", kapi_pix_bpp(pix));
	if ((box = kapi_box(pix, rect)) == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecRemoveRedEye: the rectangle is outside the image");
	for (int y = box->y; y < box->y + box->h; y++)
		for (int x = box->x; x < box->x + box->w; x++)
		{
			l_uint32 *px = pixGetData(pix) + (size_t)y * pixGetWpl(pix) + x;
			l_int32 r, g, b, a;
			extractRGBAValues(*px, &r, &g, &b, &a);
			if (r > 80 && 2 * r > 3 * L_MAX(g, b))
				composeRGBAPixel((g + b) / 2, g, b, a, px);
		}
	boxDestroy(&box);
	kapi_page_set(p, II_CURRENT, pix, NULL);
	return RECERR_OK;
}

/* RECERR kRecRemoveRedEye(HIMG page, const RECT *rect) - tones down the strongly red pixels of the rectangle. */
KAPI_EXPORT RECERR kRecRemoveRedEye(void *h, const RECT *rect)
{
	LOCKED(red_eye(h, rect));
}

/* ---- geometric transforms ---- */

/* Applies the matrix m (source to target coordinates) on a canvas of size (NULL: unchanged). */
static RECERR warp(kapi_page *p, PIX *pix, const double *m, const SIZE *size, const char *func)
{
	double inv[9];
	l_float32 vc[8];
	int w = size && size->cx > 0 ? size->cx : pixGetWidth(pix), h = size && size->cy > 0 ? size->cy : pixGetHeight(pix);
	PIX *canvas, *out, *n;
	BOX *box;
	if (!kapi_xf_invert(m, inv) || fabs(inv[8]) < 1e-12)
		return kapi_error(RECERR_InvalidArgument, "%s: the transform cannot be inverted", func);
	for (int i = 0; i < 8; i++)
		vc[i] = (l_float32)(inv[i] / inv[8]);
	canvas = pixAddBorderGeneral(pix, 0, L_MAX(0, w - pixGetWidth(pix)), 0, L_MAX(0, h - pixGetHeight(pix)), 0);
	if (canvas != NULL && pixGetDepth(pix) > 1)
		pixSetBlackOrWhite(canvas, L_SET_WHITE), pixRasterop(canvas, 0, 0, pixGetWidth(pix), pixGetHeight(pix), PIX_SRC, pix, 0, 0);
	out = canvas ? pixProjective(canvas, vc, L_BRING_IN_WHITE) : NULL;
	box = boxCreate(0, 0, w, h);
	n = out ? pixClipRectangle(out, box, NULL) : NULL;
	if (n != NULL && pixGetDepth(pix) == 32)
		pixSetSpp(n, pixGetSpp(pix));
	boxDestroy(&box);
	pixDestroy(&canvas);
	pixDestroy(&out);
	return replace(p, n, m, func);
}

static RECERR by_matrix(int sid, void *h, const SIZE *size, const double *mx)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(sid, h, &p, "kRecTransformImgByMatrix", &rc);
	double m[9];
	if (pix == NULL)
		return rc;
	if (mx == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecTransformImgByMatrix: no matrix given");
	memcpy(m, mx, 8 * sizeof(double));
	m[8] = 1;
	return warp(p, pix, m, size, "kRecTransformImgByMatrix");
}

/* RECERR kRecTransformImgByMatrix(int sid, HIMG page, const SIZE *size, const double *matrix)
   Maps each pixel (x, y) to ((m0 x + m1 y + m2) / w, (m3 x + m4 y + m5) / w), w = m6 x + m7 y + 1,
   on a canvas of size (NULL: the image's). */
KAPI_EXPORT RECERR kRecTransformImgByMatrix(int32_t sid, void *h, const SIZE *size, const double *m)
{
	LOCKED(by_matrix(sid, h, size, m));
}

static RECERR by_points(int sid, void *h, const SIZE *size, const POINT *from, const POINT *to, int n)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(sid, h, &p, "kRecTransformImgByPoints", &rc);
	PTA *ps, *pd;
	l_float32 *vc = NULL;
	double m[9] = { 0, 0, 0, 0, 0, 0, 0, 0, 1 };
	if (pix == NULL)
		return rc;
	if ((n != 3 && n != 4) || from == NULL || to == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecTransformImgByPoints: %d point pairs (3 or 4 are taken)", n);
	ps = ptaCreate(n), pd = ptaCreate(n);
	for (int i = 0; i < n; i++)
		ptaAddPt(ps, from[i].x, from[i].y), ptaAddPt(pd, to[i].x, to[i].y);
	if ((n == 3 ? getAffineXformCoeffs(ps, pd, &vc) : getProjectiveXformCoeffs(ps, pd, &vc)) == 0)
		for (int i = 0; i < (n == 3 ? 6 : 8); i++)
			m[i] = vc[i];
	ptaDestroy(&ps);
	ptaDestroy(&pd);
	if (vc == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecTransformImgByPoints: the points give no transform");
	lept_free(vc);
	return warp(p, pix, m, size, "kRecTransformImgByPoints");
}

/* RECERR kRecTransformImgByPoints(int sid, HIMG page, const SIZE *size, const POINT *from, const POINT *to, int n)
   The affine (3 pairs) or projective (4 pairs) transform that takes each point of from to its
   pair in to. */
KAPI_EXPORT RECERR kRecTransformImgByPoints(int32_t sid, void *h, const SIZE *size, const POINT *from, const POINT *to, int32_t n)
{
	LOCKED(by_points(sid, h, size, from, to, n));
}

/* ---- copy and merge between pages ---- */

static RECERR copy_area(int sid, void *hdst, const RECT *rdst, void *hsrc, const RECT *rsrc, int merge, uint32_t color, const char *func)
{
	kapi_page *p;
	RECERR rc;
	PIX *dst = current(sid, hdst, &p, func, &rc), *src, *area, *conv = NULL, *mask = NULL;
	SIZE size;
	if (dst == NULL || (src = kapi_page_image(sid, hsrc, II_CURRENT, NULL, func, &rc)) == NULL)
		return rc;
	size.cx = rdst ? rdst->right - rdst->left : 0, size.cy = rdst ? rdst->bottom - rdst->top : 0;
	if ((area = kapi_area(src, rsrc, &size, STRETCH_AVG, FALSE, func, &rc)) == NULL)
		return rc;
	if ((conv = kapi_pix_like(area, dst)) != NULL && merge)
	{
		l_uint32 v, skip = value_of(conv, color);
		mask = pixCreate(pixGetWidth(conv), pixGetHeight(conv), 1);
		for (int y = 0; y < pixGetHeight(conv); y++)
			for (int x = 0; x < pixGetWidth(conv); x++)
				if (pixGetPixel(conv, x, y, &v) == 0 && (pixGetDepth(conv) == 32 ? (v | 0xff) != (skip | 0xff) : v != skip))
					pixSetPixel(mask, x, y, 1);
	}
	if (conv == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: the area could not be converted", func);
	else
	{
		int x = rdst ? rdst->left : 0, y = rdst ? rdst->top : 0;
		if (merge)
			pixCombineMaskedGeneral(dst, conv, mask, x, y);
		else
			pixRasterop(dst, x, y, pixGetWidth(conv), pixGetHeight(conv), PIX_SRC, conv, 0, 0);
		kapi_page_set(p, II_CURRENT, dst, NULL);
	}
	pixDestroy(&area);
	pixDestroy(&conv);
	pixDestroy(&mask);
	return rc;
}

/* RECERR kRecCopyImgArea(int sid, HIMG dst, const RECT *rdst, HIMG src, const RECT *rsrc)
   Copies the source area (NULL: all) into the target rectangle (scaled to it; NULL: at 0, 0). */
KAPI_EXPORT RECERR kRecCopyImgArea(int32_t sid, void *hdst, const RECT *rdst, void *hsrc, const RECT *rsrc)
{
	LOCKED(copy_area(sid, hdst, rdst, hsrc, rsrc, FALSE, 0, "kRecCopyImgArea"));
}

/* RECERR kRecMergeImgArea(int sid, HIMG dst, const RECT *rdst, HIMG src, const RECT *rsrc, UINT32 color)
   As kRecCopyImgArea, leaving the target where the source has the color (0x00BBGGRR). */
KAPI_EXPORT RECERR kRecMergeImgArea(int32_t sid, void *hdst, const RECT *rdst, void *hsrc, const RECT *rsrc, uint32_t color)
{
	LOCKED(copy_area(sid, hdst, rdst, hsrc, rsrc, TRUE, color, "kRecMergeImgArea"));
}

/* ---- punch holes ---- */

/* A roughly round component of a size between lo and hi. */
static int round_hole(const BOX *b, PIX *comp, uint32_t lo, uint32_t hi)
{
	l_int32 n = 0;
	if ((uint32_t)b->w < lo || (uint32_t)b->h < lo || (uint32_t)b->w > hi || (uint32_t)b->h > hi || 4 * abs(b->w - b->h) > L_MAX(b->w, b->h))
		return FALSE;
	pixCountPixels(comp, &n, NULL);
	return n * 100 >= 60 * b->w * b->h && n * 100 <= 95 * b->w * b->h;
}

/* Inside one of the regions, or without regions in the outer fifth of the page. */
static int hole_place(const BOX *b, int w, int h, const RECT *rois, int n)
{
	for (int k = 0; k < n; k++)
		if (b->x >= rois[k].left && b->y >= rois[k].top && b->x + b->w <= rois[k].right && b->y + b->h <= rois[k].bottom)
			return TRUE;
	return n == 0 && (b->x + b->w <= w / 5 || b->x >= w - w / 5 || b->y + b->h <= h / 5 || b->y >= h - h / 5);
}

static RECERR punch_holes(int sid, void *h, const RECT *rois, int nrois, RECT **holes, int32_t *nholes, int flags, uint32_t lo, uint32_t hi)
{
	kapi_page *p;
	RECERR rc;
	PIX *pix = current(sid, h, &p, "kRecRemovePunchHoles", &rc), *bw, *mask;
	PIXA *pa = NULL;
	BOXA *boxes;
	RECT *found;
	int k = 0;
	if (pix == NULL)
		return rc;
	if (holes == NULL || nholes == NULL || (nrois > 0 && rois == NULL))
		return kapi_error(RECERR_InvalidArgument, "kRecRemovePunchHoles: no hole list given");
	if (flags & SPP_GET_PH_LOC)
	{
		for (int i = 0; i < *nholes; i++)
		{
			BOX *b = kapi_box(pix, &(*holes)[i]);
			if (b != NULL)
				pixSetInRectArbitrary(pix, b, value_of(pix, WHITE));
			boxDestroy(&b);
		}
		kapi_page_set(p, II_CURRENT, pix, NULL);
		return RECERR_OK;
	}
	*holes = NULL, *nholes = 0;
	if (!(flags & PHOLE_DETECT))
		return kapi_error(RECERR_InvalidArgument, "kRecRemovePunchHoles: flags %d ask for nothing", flags);
	if ((bw = kapi_page_pix(p, II_BW, "kRecRemovePunchHoles", &rc)) == NULL)
		return rc;
	boxes = pixConnComp(bw, &pa, 8);
	found = calloc(boxaGetCount(boxes) + 1, sizeof(RECT));
	mask = pixCreateTemplate(bw);
	for (int i = 0; found != NULL && i < boxaGetCount(boxes); i++)
	{
		BOX *b = boxaGetBox(boxes, i, L_CLONE);
		PIX *c = pixaGetPix(pa, i, L_CLONE);
		if (round_hole(b, c, lo, hi) && hole_place(b, pixGetWidth(bw), pixGetHeight(bw), rois, nrois))
		{
			found[k].left = b->x, found[k].top = b->y, found[k].right = b->x + b->w, found[k++].bottom = b->y + b->h;
			pixRasterop(mask, b->x, b->y, b->w, b->h, PIX_PAINT, c, 0, 0);
		}
		pixDestroy(&c);
		boxDestroy(&b);
	}
	if ((flags & PHOLE_REMOVE) && k > 0)
	{
		paint(pix, mask, WHITE);
		kapi_page_set(p, II_CURRENT, pix, NULL);
	}
	pixDestroy(&mask);
	boxaDestroy(&boxes);
	pixaDestroy(&pa);
	if (k == 0)
		free(found);
	else
		*holes = found, *nholes = k;
	return found || k ? RECERR_OK : kapi_error(RECERR_OutOfMemoryError, "kRecRemovePunchHoles: no memory");
}

/* RECERR kRecRemovePunchHoles(int sid, HIMG page, const RECT *rois, int nrois, RECT **holes, int *nholes, PHOLE_FLAGS flags, UINT min, UINT max)
   PHOLE_DETECT finds round black holes of min to max pixels in the regions (none: the outer fifth
   of the page) and returns them (freed with kRecFree); PHOLE_REMOVE also whitens them;
   SPP_GET_PH_LOC whitens the rectangles given in *holes. */
KAPI_EXPORT RECERR kRecRemovePunchHoles(int32_t sid, void *h, const RECT *rois, int32_t nrois, RECT **holes, int32_t *nholes,
                                        int32_t flags, uint32_t lo, uint32_t hi)
{
	LOCKED(punch_holes(sid, h, rois, nrois, holes, nholes, flags, lo, hi));
}

/* ---- books ---- */

static RECERR detect_book(int sid, void *h, CUT_INFO *info)
{
	RECERR rc;
	PIX *bw = kapi_page_image(sid, h, II_BW, NULL, "kRecDetectBook", &rc);
	NUMA *cols;
	int w, hh, best = -1, run = 0, bestrun = 0;
	l_float32 v, min = 1e30f, sum = 0;
	memset(info, 0, sizeof(*info));
	if (bw == NULL)
		return rc;
	w = pixGetWidth(bw), hh = pixGetHeight(bw);
	info->rectLeft.right = w, info->rectLeft.bottom = hh;
	if (w <= hh || (cols = pixCountPixelsByColumn(bw)) == NULL)
		return RECERR_OK;
	numaGetSum(cols, &sum);
	for (int x = w / 3; x < 2 * w / 3; x++)
		if (numaGetFValue(cols, x, &v), v < min)
			min = v;
	/* The gutter: the widest run of the emptiest columns of the middle third. */
	for (int x = w / 3; x <= 2 * w / 3; x++)
	{
		run = x < 2 * w / 3 && (numaGetFValue(cols, x, &v), v <= min) ? run + 1 : 0;
		if (run > bestrun)
			bestrun = run, best = x - run / 2;
	}
	numaDestroy(&cols);
	if (best < 0 || min * 10 * w > sum)
		return RECERR_OK;
	info->rectLeft.right = info->rectRight.left = best;
	info->rectRight.right = w, info->rectRight.bottom = hh;
	return RECERR_OK;
}

/* RECERR kRecDetectBook(int sid, HIMG page, CUT_INFO *info)
   The two pages of a landscape image split at the emptiest column run of its middle third; a
   page that is no book gets all of it as the left page and an empty right page. */
KAPI_EXPORT RECERR kRecDetectBook(int32_t sid, void *h, CUT_INFO *info)
{
	LOCKED(detect_book(sid, h, info));
}

static RECERR book_pages(int sid, void *h, void **out1, void **out2, const CUT_INFO *info)
{
	RECERR rc;
	PIX *pix = kapi_page_image(sid, h, II_CURRENT, NULL, "kRecCreateBookPages", &rc), *half[2] = { NULL, NULL };
	*out1 = *out2 = NULL;
	if (pix == NULL)
		return rc;
	for (int i = 0; i < 2; i++)
	{
		BOX *b = info ? kapi_box(pix, i ? &info->rectRight : &info->rectLeft) : NULL;
		if (b == NULL)
		{
			pixDestroy(&half[0]);
			return kapi_error(RECERR_InvalidArgument, "kRecCreateBookPages: the %s page is empty", i ? "right" : "left");
		}
		half[i] = pixClipRectangle(pix, b, NULL);
		boxDestroy(&b);
	}
	if ((rc = kapi_page_out(half[0], out1, "kRecCreateBookPages")) != RECERR_OK)
	{
		pixDestroy(&half[1]);
		return rc;
	}
	return kapi_page_out(half[1], out2, "kRecCreateBookPages");
}

/* RECERR kRecCreateBookPages(int sid, HIMG page, HIMG *left, HIMG *right, const CUT_INFO *info)
   Two new pages of the left and the right rectangles. */
KAPI_EXPORT RECERR kRecCreateBookPages(int32_t sid, void *h, void **out1, void **out2, const CUT_INFO *info)
{
	LOCKED(book_pages(sid, h, out1, out2, info));
}

/* ---- dropout color, preprocessing ---- */

static RECERR dropout_weights(int sid, void *h, int ii, const RECT *rect, int32_t *red, int32_t *green, int32_t *blue)
{
	RECERR rc;
	PIX *pix = kapi_page_image(sid, h, ii, NULL, "kRecDetectDropoutColorWeights", &rc);
	BOX *box;
	double sum[3] = { 0, 0, 0 }, n = 0;
	*red = *green = *blue = 0;
	if (pix == NULL)
		return rc;
	if (pixGetDepth(pix) != 32)
		return kapi_error(RECERR_UnsupportedBitsPerPixel, "kRecDetectDropoutColorWeights: a %d-bit image has no colors", kapi_pix_bpp(pix));
	if ((box = kapi_box(pix, rect)) == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecDetectDropoutColorWeights: the rectangle is outside the image");
	for (int y = box->y; y < box->y + box->h; y++)
		for (int x = box->x; x < box->x + box->w; x++)
		{
			l_int32 r, g, b;
			extractRGBValues(pixGetData(pix)[(size_t)y * pixGetWpl(pix) + x], &r, &g, &b);
			if (L_MAX(r, L_MAX(g, b)) - L_MIN(r, L_MIN(g, b)) > 60)
				sum[0] += r, sum[1] += g, sum[2] += b, n++;
		}
	boxDestroy(&box);
	if (n == 0 || sum[0] + sum[1] + sum[2] == 0)
		return kapi_error(RECERR_IP217, "kRecDetectDropoutColorWeights: the area holds no color");
	/* Grey = the weighted channels: the dropout color itself becomes the brightest. */
	*red = (int32_t)lround(100 * sum[0] / (sum[0] + sum[1] + sum[2]));
	*green = (int32_t)lround(100 * sum[1] / (sum[0] + sum[1] + sum[2]));
	*blue = 100 - *red - *green;
	return RECERR_OK;
}

/* RECERR kRecDetectDropoutColorWeights(int sid, HIMG page, IMAGEINDEX ii, RECT *rect, int *red, int *green, int *blue)
   Grey-level weights (summing to 100) that turn the main color of the area white. */
KAPI_EXPORT RECERR kRecDetectDropoutColorWeights(int32_t sid, void *h, int32_t ii, RECT *rect, int32_t *red, int32_t *green, int32_t *blue)
{
	LOCKED(dropout_weights(sid, h, ii, rect, red, green, blue));
}

static RECERR preprocess(int sid, void *h)
{
	int32_t slope, rot, ignored;
	int tolerance = 50;
	kapi_page *p;
	RECERR rc;
	/* Kernel.Img.Deskew.Slope: the slope up to which the image is deskewed; 0 deskews none */
	kapi_setting_int(sid, "Kernel.Img.Deskew.Slope", &tolerance);
	if (current(sid, h, &p, "kRecPreprocessImg", &rc) == NULL || (rc = detect_skew(sid, h, &slope, &rot, "kRecPreprocessImg")) != RECERR_OK
	    || (rot != ROT_NO && (rc = rotate(sid, h, rot)) != RECERR_OK) || (rc = detect_skew(sid, h, &slope, &ignored, "kRecPreprocessImg")) != RECERR_OK)
		return rc;
	if (abs(slope) > tolerance)
		slope = 0;
	if ((rc = deskew(sid, h, slope)) != RECERR_OK)
		return rc;
	p->preproc.rotation = rot;
	p->preproc.slope = slope;
	return RECERR_OK;
}

/* RECERR kRecPreprocessImg(int sid, HIMG page) - turns the text upright and deskews it. */
KAPI_EXPORT RECERR kRecPreprocessImg(int32_t sid, void *h)
{
	LOCKED(preprocess(sid, h));
}

static RECERR preprocess_info(void *h, PREPROC_INFO *info)
{
	RECERR rc;
	kapi_page *p = kapi_page_get(h, "kRecGetPreprocessInfo", &rc);
	if (p != NULL)
		*info = p->preproc;
	return p ? RECERR_OK : rc;
}

/* RECERR kRecGetPreprocessInfo(HIMG page, PREPROC_INFO *info) - what kRecPreprocessImg did last. */
KAPI_EXPORT RECERR kRecGetPreprocessInfo(void *h, PREPROC_INFO *info)
{
	LOCKED(preprocess_info(h, info));
}

/* ---- ruling lines and frames ---- */

#pragma pack(push, 2)
typedef struct RLINE { POINT start, end; int32_t width, style; } RLINE;
typedef struct CELL_INFO { RECT rect; int32_t lineWidth, lineStyle, lineColor; } CELL_INFO;
#pragma pack(pop)

/* The horizontal (0), vertical (1) lines or frames (2) of image ii of page h. */
static BOXA *rulings(void *h, int ii, int kind, const char *func, RECERR *rc)
{
	PIX *pix = kapi_page_image(-1, h, ii, NULL, func, rc), *bw, *m;
	int len;
	BOXA *all, *out;
	if (pix == NULL || (bw = kapi_pix_binarize(pix, 0)) == NULL)
		return NULL;
	len = L_MAX(20, (pixGetXRes(bw) ? pixGetXRes(bw) : 72) / 4);
	m = kind == 2 ? lines_of(bw, 0) : pixOpenBrick(NULL, bw, kind ? 1 : len, kind ? len : 1);
	all = pixConnComp(m, NULL, 8);
	out = kind == 2 ? boxaSelectBySize(all, len, len, L_SELECT_IF_BOTH, L_SELECT_IF_GTE, NULL) : boxaCopy(all, L_COPY);
	boxaDestroy(&all);
	pixDestroy(&m);
	pixDestroy(&bw);
	return out;
}

static RECERR ruling_count(void *h, int frames, int32_t *n)
{
	RECERR rc;
	const char *func = frames ? "kRecGetFrameCount" : "kRecGetLineCount";
	BOXA *a = rulings(h, II_CURRENT, frames ? 2 : 0, func, &rc), *b = frames || !a ? NULL : rulings(h, II_CURRENT, 1, func, &rc);
	*n = boxaGetCount(a) + (b ? boxaGetCount(b) : 0);
	boxaDestroy(&a);
	boxaDestroy(&b);
	return rc;
}

/* RECERR kRecGetLineCount(HIMG page, int *count) - the ruling lines (at least a quarter inch long). */
KAPI_EXPORT RECERR kRecGetLineCount(void *h, int32_t *n)
{
	LOCKED(ruling_count(h, FALSE, n));
}

/* RECERR kRecGetFrameCount(HIMG page, int *count) - the frames: boxes drawn with ruling lines. */
KAPI_EXPORT RECERR kRecGetFrameCount(void *h, int32_t *n)
{
	LOCKED(ruling_count(h, TRUE, n));
}

static RECERR line_info(void *h, int ii, RLINE *line, int n)
{
	RECERR rc;
	BOXA *hor = rulings(h, ii, 0, "kRecGetLineInfo", &rc), *ver = hor ? rulings(h, ii, 1, "kRecGetLineInfo", &rc) : NULL;
	int nh = boxaGetCount(hor), vertical = n > nh;
	BOX *b = n >= 1 && n <= nh + boxaGetCount(ver) ? boxaGetBox(vertical ? ver : hor, vertical ? n - nh - 1 : n - 1, L_CLONE) : NULL;
	if (ver != NULL && b == NULL)
		rc = kapi_error(RECERR_InvalidArgument, "kRecGetLineInfo: there is no line %d of %d", n, nh + boxaGetCount(ver));
	if (b != NULL)
	{
		line->start.x = b->x + (vertical ? b->w / 2 : 0), line->start.y = b->y + (vertical ? 0 : b->h / 2);
		line->end.x = vertical ? line->start.x : b->x + b->w - 1, line->end.y = vertical ? b->y + b->h - 1 : line->start.y;
		line->width = vertical ? b->w : b->h, line->style = 0;
	}
	boxDestroy(&b);
	boxaDestroy(&hor);
	boxaDestroy(&ver);
	return rc;
}

/* RECERR kRecGetLineInfo(HIMG page, IMAGEINDEX ii, RLINE *line, int n) - line n (from 1): the horizontal ones first. */
KAPI_EXPORT RECERR kRecGetLineInfo(void *h, int32_t ii, RLINE *line, int32_t n)
{
	LOCKED(line_info(h, ii, line, n));
}

static RECERR frame_info(void *h, int ii, CELL_INFO *frame, int n)
{
	RECERR rc;
	BOXA *frames = rulings(h, ii, 2, "kRecGetFrameInfo", &rc);
	BOX *b = frames && n >= 0 && n < boxaGetCount(frames) ? boxaGetBox(frames, n, L_CLONE) : NULL;
	if (frames != NULL && b == NULL)
		rc = kapi_error(RECERR_InvalidArgument, "kRecGetFrameInfo: there is no frame %d of %d", n, boxaGetCount(frames));
	if (b != NULL)
	{
		PIX *pix = kapi_page_image(-1, h, ii, NULL, "kRecGetFrameInfo", &rc), *bw = kapi_pix_binarize(pix, 0);
		l_int32 count = 0;
		pixCountPixelsInRect(bw, b, &count, NULL);
		frame->rect.left = b->x, frame->rect.top = b->y, frame->rect.right = b->x + b->w, frame->rect.bottom = b->y + b->h;
		frame->lineWidth = L_MAX(1, count / (2 * (b->w + b->h)));
		frame->lineStyle = 0, frame->lineColor = 0;
		pixDestroy(&bw);
	}
	boxDestroy(&b);
	boxaDestroy(&frames);
	return rc;
}

/* RECERR kRecGetFrameInfo(HIMG page, IMAGEINDEX ii, CELL_INFO *frame, int n) - frame n (from 0). */
KAPI_EXPORT RECERR kRecGetFrameInfo(void *h, int32_t ii, CELL_INFO *frame, int32_t n)
{
	LOCKED(frame_info(h, ii, frame, n));
}
