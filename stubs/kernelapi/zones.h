/*
 * zones.h - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: the helpers of the zone sources (zones.c, tables.c, locate.c, zonefile.c), some
 * of them (coordinates, zone copies, attribute lists, page-call macros) used by other parts too.
 */
#ifndef KAPI_ZONES_H
#define KAPI_ZONES_H

#include "page.h"

/* C# ArgTypes.ANCHORCONTENT_INT64 (an input zone), ANCHOR_REF_POINT, REF_ANCHOR_MODE,
   FTE_ZONE_STATE, FORMRECOGNITIONSTATE, BAR_ENA_TYPE.BECount, FILLINGMETHOD. */
enum { ANCHORCONTENT_INT64 = 0 };
enum { ANCHOR_REF_TOPLEFT = 0, ANCHOR_REF_TOPRIGHT, ANCHOR_REF_BOTTOMLEFT, ANCHOR_REF_BOTTOMRIGHT, ANCHOR_REF_CENTER };
enum { REF_ANCHOR_NONE = 0, REF_ANCHOR_1 = 1, REF_ANCHOR_2 = 2, REF_ANCHOR_4 = 3 };
enum { FTE_ZONE_STATE_NONE = 1 };
enum { FORMRECOGNITIONSTATE_NOTREADABLE = 0, FORMRECOGNITIONSTATE_RECOGNIZED = 1, FORMRECOGNITIONSTATE_EMPTY = 2 };
enum { BECount = 41 };
enum { FM_DEFAULT = 0, FM_OMNIFONT = 1, FM_HANDPRINT = 2, FM_BARCODE = 3 };

/* Calls that name a zone: the page of h (in *pp) and its user zone n, or its OCR zone n when
   ocr; NULL with the error recorded in *rc. */
kapi_zone *kapi_zone_at(void *h, int n, int ocr, kapi_page **pp, const char *func, RECERR *rc);
/* Zone macros: declare an export taking (h, ..., n) whose body runs under the lock with p, z
   and rc set (rc returned); ZFUNC for user zones, ZOFUNC for OCR zones. */
#define ZCALL(name, ocr, params, n, ...) KAPI_EXPORT RECERR name params \
	{ RECERR rc = RECERR_OK; kapi_page *p; kapi_zone *z; kapi_lock(); \
	  if ((z = kapi_zone_at(h, n, ocr, &p, #name, &rc)) != NULL) { __VA_ARGS__ } \
	  kapi_unlock(); return rc; }
#define ZFUNC(name, params, ...) ZCALL(name, 0, params, n, __VA_ARGS__)
#define ZOFUNC(name, params, ...) ZCALL(name, 1, params, n, __VA_ARGS__)
/* The same for an export taking the page h: p and rc set. */
#define PFUNC(name, params, ...) KAPI_EXPORT RECERR name params \
	{ RECERR rc = RECERR_OK; kapi_page *p; kapi_lock(); \
	  if ((p = kapi_page_get(h, #name, &rc)) != NULL) { __VA_ARGS__ } \
	  kapi_unlock(); return rc; }
/* In such a body: field becomes a copy of s (kRecFree'd strings; rc set when out of memory). */
#define SETSTR(field, s) \
	{ WCHR *d_ = kapi_wcsdup(s); if (s != NULL && d_ == NULL) rc = kapi_error(RECERR_OutOfMemoryError, "no memory"); else { free(field); field = d_; } }

/* Coordinates between image ii and the current image the zones are kept in (II_ORIGINAL goes
   through the page's transformation). kapi_ii_check records the error for an unknown ii. */
RECERR kapi_ii_check(int ii, const char *func);
void kapi_map_point(const kapi_page *p, int ii, int to_current, double *x, double *y);
void kapi_map_rect(const kapi_page *p, int ii, int to_current, RECT *r);
/* A copy of s malloc'd in the caller's image coordinates (n items; NULL for none). */
RECT *kapi_rects_out(const kapi_page *p, int ii, const RECT *s, int n);

/* Rectangles (right and bottom exclusive). */
int kapi_rect_empty(const RECT *r);
int kapi_rect_meets(const RECT *a, const RECT *b);
/* The layout of z becomes (add: takes in) the union of n rectangles; the bounding box follows.
   FALSE when out of memory. */
int kapi_zone_layout(kapi_zone *z, const RECT *r, int n, int add);

/* A new zeroed zone at index at of zs (at < 0 or past the end appends); NULL when out of
   memory. The reference anchors of the page's user zones follow the move. */
kapi_zone *kapi_zone_insert(kapi_page *p, kapi_zones *zs, int at);
/* A deep copy of s into d (FALSE when out of memory, d then safe to clear): a zone, a zone
   list (left empty when out of memory), an attribute list. */
int kapi_zone_copy(kapi_zone *d, const kapi_zone *s);
int kapi_zones_copy(kapi_zones *d, const kapi_zones *s);
int kapi_attrs_copy(kapi_attrs *d, const kapi_attrs *s);
void kapi_zones_free(kapi_zones *zs);
/* An attribute's index in a (-1: none); set_attr sets, replaces or (value NULL) removes one,
   recording the error it returns; next_attr copies the one after prev (NULL: the first) into
   key and value (NULL after the last), an error for a prev that a does not hold. */
int attr_find(const kapi_attrs *a, const WCHR *key);
RECERR set_attr(kapi_attrs *a, const WCHR *key, const WCHR *value);
RECERR next_attr(const kapi_attrs *a, const WCHR *prev, WCHR **key, WCHR **value, const char *func);
/* TRUE when both strings are given and equal. */
int kapi_wcseq(const WCHR *a, const WCHR *b);
/* The text of the letters of OCR zone n (within cell when not NULL): their codes, a line break
   between lines, no leading or trailing spaces (malloc'd, length in *len; NULL: out of memory). */
WCHR *kapi_zone_text(const kapi_page *p, int n, const RECT *cell, int32_t *len);
/* Drops the table and (or) the comb of a zone (tables.c). */
void kapi_zone_drop_cells(kapi_zx *x, int table, int comb);
/* The sorted distinct values of v (n of them, in place); their count. */
int kapi_distinct(int32_t *v, int n);

#endif /* KAPI_ZONES_H */
