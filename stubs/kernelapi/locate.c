/*
 * locate.c - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: finding zones, filling methods and handwriting from the image's layout, through
 * Leptonica.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>

#include "zones.h"

/* C# ArgTypes.LOCATEHANDWRITINGMODE, CREATEHANDWRINGPAGEMODE. */
enum { LHM_SEARCH_IN_RECT = 0, LHM_MERGE_IN_RECT = 1 };
enum { CMF_CROP_FIXED = 0, CMF_CROP_FIXED_HW = 1 };

/* The blocks of ink of the black-and-white image within r (NULL: all), top to bottom, as
   rectangles with a margin of 1/30 inch (malloc'd, count in *n); NULL with *n 0 for none. */
static RECT *ink_blocks(PIX *bw, const RECT *r, int *n)
{
	BOX *box = kapi_box(bw, r);
	int res = pixGetXRes(bw) > 0 ? pixGetXRes(bw) : 300, bx = 0, by = 0, x, y, w, h, count, m = res / 30;
	int W = pixGetWidth(bw), H = pixGetHeight(bw);
	PIX *part = box ? pixClipRectangle(bw, box, NULL) : NULL;
	/* ink closer than about 1/6 inch across or 1/8 inch down belongs to one block */
	PIX *closed = part ? pixCloseSafeBrick(NULL, part, res / 6, res / 8) : NULL;
	BOXA *cc = closed ? pixConnCompBB(closed, 8) : NULL, *merged = cc ? boxaCombineOverlaps(cc, NULL) : NULL;
	BOXA *sorted = merged && boxaGetCount(merged) > 0 ? boxaSort(merged, L_SORT_BY_Y, L_SORT_INCREASING, NULL) : NULL;
	RECT *out = sorted && (count = boxaGetCount(sorted)) > 0 ? malloc(count * sizeof(RECT)) : NULL;
	*n = 0;
	if (box != NULL)
		boxGetGeometry(box, &bx, &by, NULL, NULL);
	for (int i = 0; out != NULL && i < count; i++)
		if (boxaGetBoxGeometry(sorted, i, &x, &y, &w, &h) == 0 && (long long)w * h * 900 >= (long long)res * res)
			out[(*n)++] = (RECT){ L_MAX(bx + x - m, 0), L_MAX(by + y - m, 0), L_MIN(bx + x + w + m, W), L_MIN(by + y + h + m, H) };
	boxaDestroy(&sorted), boxaDestroy(&merged), boxaDestroy(&cc), pixDestroy(&closed), pixDestroy(&part), boxDestroy(&box);
	if (*n == 0)
	{
		free(out);
		out = NULL;
	}
	return out;
}

/* ---- zones from the layout ---- */

/* FM_BARCODE for ink made of at least 8 bars of one height, FM_OMNIFONT for other ink,
   FM_DEFAULT for none. */
static int classify(PIX *bw, const RECT *r)
{
	BOX *box = kapi_box(bw, r);
	PIX *part = box ? pixClipRectangle(bw, box, NULL) : NULL;
	BOXA *cc = part ? pixConnCompBB(part, 8) : NULL;
	int n = cc ? boxaGetCount(cc) : 0, bars = 0, lo = 1 << 30, hi = 0, w, h, fm;
	for (int i = 0; i < n; i++)
		if (boxaGetBoxGeometry(cc, i, NULL, NULL, &w, &h) == 0 && h >= 3 * w)
			bars++, lo = h < lo ? h : lo, hi = h > hi ? h : hi;
	fm = n == 0 ? FM_DEFAULT : bars >= 8 && bars * 10 >= n * 8 && (hi - lo) * 5 <= hi ? FM_BARCODE : FM_OMNIFONT;
	boxaDestroy(&cc), pixDestroy(&part), boxDestroy(&box);
	return fm;
}

/* Appends (or with replace, replaces the user zones with) one zone per rectangle. */
static RECERR add_zones(int sid, kapi_page *p, const RECT *r, int n, int fm, int replace, const char *func)
{
	kapi_zones zs = { NULL, 0, 0 }, *to = replace ? &zs : &p->zones;
	int rm = 0, filter = 0;
	kapi_setting_int(sid, "Kernel.OcrMgr.DefaultRecognitionModule", &rm);
	kapi_setting_int(sid, "Kernel.Chr.DefaultFilter", &filter);
	for (int i = 0; i < n; i++)
	{
		kapi_zone *z = kapi_zone_insert(p, to, -1);
		if (z == NULL || !kapi_zone_layout(z, &r[i], 1, FALSE))
		{
			kapi_zones_free(&zs);
			return kapi_error(RECERR_OutOfMemoryError, "%s: no memory for the zones", func);
		}
		z->z.fm = fm, z->z.rm = rm, z->z.filter = filter;
	}
	if (replace)
	{
		kapi_zones_free(&p->zones);
		p->zones = zs;
	}
	return RECERR_OK;
}

static RECERR locate(int sid, void *h, int fm, int ex)
{
	const char *func = ex ? "kRecLocateZonesEx" : "kRecLocateZones";
	RECERR rc = kapi_check_sid(sid, func);
	kapi_page *p = rc == RECERR_OK ? kapi_page_get(h, func, &rc) : NULL;
	PIX *bw = p ? kapi_page_pix(p, II_BW, func, &rc) : NULL;
	RECT *blocks;
	int n;
	if (bw == NULL)
		return rc;
	if (!ex || fm == FM_DEFAULT)
		kapi_setting_int(sid, "Kernel.OcrMgr.DefaultFillingMethod", &fm);
	blocks = ink_blocks(bw, NULL, &n);
	rc = add_zones(sid, p, blocks, n, fm, TRUE, func);
	free(blocks);
	return rc;
}

/* RECERR kRecLocateZones(int sid, HIMG page)
   Replaces the user zones with one zone per block of text (ink) found on the page, top to bottom,
   with the session's default filling method, recognition module and filter. */
KAPI_EXPORT RECERR kRecLocateZones(int32_t sid, void *h)
{
	LOCKED(locate(sid, h, FM_DEFAULT, FALSE));
}

/* RECERR kRecLocateZonesEx(int sid, HIMG page, int fm_mode) - as kRecLocateZones, the zones having filling method fm_mode. */
KAPI_EXPORT RECERR kRecLocateZonesEx(int32_t sid, void *h, int32_t fm)
{
	LOCKED(locate(sid, h, fm, TRUE));
}

static RECERR detect_fm(int sid, void *h, int32_t *fm)
{
	RECERR rc = kapi_check_sid(sid, "kRecDetectFillingMethod");
	kapi_page *p = rc == RECERR_OK ? kapi_page_get(h, "kRecDetectFillingMethod", &rc) : NULL;
	PIX *bw = p ? kapi_page_pix(p, II_BW, "kRecDetectFillingMethod", &rc) : NULL;
	if (bw == NULL)
		return rc;
	for (int i = 0, m; i < p->zones.count; i++)
		if ((m = classify(bw, &p->zones.items[i].z.rectBBox)) != FM_DEFAULT)
			p->zones.items[i].z.fm = m;
	if (fm != NULL)
		*fm = classify(bw, NULL);
	return RECERR_OK;
}

/* RECERR kRecDetectFillingMethod(int sid, HIMG page, FILLINGMETHOD *fm)
   Sets each user zone's filling method from its ink (bar codes or print; zones without ink
   keep theirs) and gives that of the whole page in fm (may be NULL). */
KAPI_EXPORT RECERR kRecDetectFillingMethod(int32_t sid, void *h, int32_t *fm)
{
	LOCKED(detect_fm(sid, h, fm));
}

/* ---- handwriting ---- */

/* The blocks of ink within rect on the current page (merged into one with merge). */
static RECT *hand_blocks(int sid, void *h, const RECT *rect, int merge, kapi_page **pp, int *n, const char *func, RECERR *rc)
{
	PIX *bw;
	RECT *b;
	*n = 0;
	if ((*rc = kapi_check_sid(sid, func)) != RECERR_OK || (*pp = kapi_page_get(h, func, rc)) == NULL
	    || (bw = kapi_page_pix(*pp, II_BW, func, rc)) == NULL)
		return NULL;
	if (rect == NULL || kapi_rect_empty(rect))
	{
		*rc = kapi_error(RECERR_InvalidArgument, "%s: no area given", func);
		return NULL;
	}
	if ((b = ink_blocks(bw, rect, n)) == NULL)
		*rc = kapi_error(RECERR_IP217, "%s: there is no writing in the area", func);
	for (int i = 1; merge && i < *n; i++)
		b[0] = (RECT){ b[i].left < b[0].left ? b[i].left : b[0].left, b[i].top < b[0].top ? b[i].top : b[0].top,
		               b[i].right > b[0].right ? b[i].right : b[0].right, b[i].bottom > b[0].bottom ? b[i].bottom : b[0].bottom };
	*n = merge && *n > 0 ? 1 : *n;
	return b;
}

static RECERR locate_hand(int sid, void *h, int mode, const RECT *rect)
{
	RECERR rc;
	kapi_page *p;
	int n;
	RECT *b = hand_blocks(sid, h, rect, mode == LHM_MERGE_IN_RECT, &p, &n, "kRecLocateHandwriting", &rc);
	if (b != NULL && mode != LHM_SEARCH_IN_RECT && mode != LHM_MERGE_IN_RECT)
		rc = kapi_error(RECERR_InvalidArgument, "kRecLocateHandwriting: mode %d", mode);
	if (b != NULL && rc == RECERR_OK)
		rc = add_zones(sid, p, b, n, FM_HANDPRINT, FALSE, "kRecLocateHandwriting");
	free(b);
	return rc;
}

/* RECERR kRecLocateHandwriting(int sid, HIMG page, LOCATEHANDWRITINGMODE mode, const RECT *rect)
   Adds a handprint user zone for each block of writing within rect, or with LHM_MERGE_IN_RECT
   one zone around them all. */
KAPI_EXPORT RECERR kRecLocateHandwriting(int32_t sid, void *h, int32_t mode, const RECT *rect)
{
	LOCKED(locate_hand(sid, h, mode, rect));
}

static RECERR hand_page(int sid, void *h, void **out, int mode, const RECT *rect)
{
	RECERR rc;
	kapi_page *p;
	int n;
	RECT *b = hand_blocks(sid, h, rect, TRUE, &p, &n, "kRecCreateHandwritingPage", &rc), r;
	BOX *box;
	*out = NULL;
	if (b != NULL && mode != CMF_CROP_FIXED && mode != CMF_CROP_FIXED_HW)
		rc = kapi_error(RECERR_InvalidArgument, "kRecCreateHandwritingPage: mode %d", mode);
	r = b != NULL ? (mode == CMF_CROP_FIXED ? *rect : b[0]) : (RECT){ 0, 0, 0, 0 };
	free(b);
	if (rc != RECERR_OK)
		return rc;
	if ((box = kapi_box(p->img[II_CURRENT], &r)) == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecCreateHandwritingPage: the area lies outside the image");
	rc = kapi_page_out(pixClipRectangle(p->img[II_CURRENT], box, NULL), out, "kRecCreateHandwritingPage");
	boxDestroy(&box);
	return rc;
}

/* RECERR kRecCreateHandwritingPage(int sid, HIMG page, HIMG *newpage, CREATEHANDWRINGPAGEMODE mode, const RECT *rect)
   A new page of the area rect (CMF_CROP_FIXED) or of the writing within it (CMF_CROP_FIXED_HW). */
KAPI_EXPORT RECERR kRecCreateHandwritingPage(int32_t sid, void *h, void **out, int32_t mode, const RECT *rect)
{
	LOCKED(hand_page(sid, h, out, mode, rect));
}
