/*
 * zones.c - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: user zones (kept in engine order), anchor zones and OCR zones of a page.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>
#include <math.h>

#include "zones.h"
#include "recog.h"

/* C# ArgTypes.ZONEDATA. */
#pragma pack(push, 2)
typedef struct ZONEDATA { int32_t type; RECT rectBBox; int32_t firstLetter, letterCount; } ZONEDATA;
#pragma pack(pop)


/* ---- helpers ---- */

kapi_zone *kapi_zone_at(void *h, int n, int ocr, kapi_page **pp, const char *func, RECERR *rc)
{
	kapi_page *p = *pp = kapi_page_get(h, func, rc);
	kapi_zones *zs = p ? (ocr ? &p->ocrzones : &p->zones) : NULL;
	if (zs != NULL && (n < 0 || n >= zs->count))
		*rc = kapi_error(RECERR_InvalidArgument, "%s: the page has no %s zone %d (it has %d)", func, ocr ? "OCR" : "user", n, zs->count);
	return zs != NULL && n >= 0 && n < zs->count ? &zs->items[n] : NULL;
}

RECERR kapi_ii_check(int ii, const char *func)
{
	return ii >= 0 && ii < KAPI_II_COUNT ? RECERR_OK : kapi_error(RECERR_InvalidArgument, "%s: there is no image index %d", func, ii);
}

/* The matrix from image ii to the current image (to_current) or back; FALSE for none. */
static int ii_matrix(const kapi_page *p, int ii, int to_current, double *m)
{
	if (ii != II_ORIGINAL)
		return FALSE;
	memcpy(m, p->xf, 9 * sizeof(double));
	return to_current || kapi_xf_invert(p->xf, m);
}

/* r through the matrix m: the bounding box of its corners. */
static void rect_through(const double *m, RECT *r)
{
	double x0 = 1e18, y0 = 1e18, x1 = -1e18, y1 = -1e18, x, y;
	for (int i = 0; i < 4; i++)
	{
		kapi_xf_apply(m, i & 1 ? r->right : r->left, i & 2 ? r->bottom : r->top, &x, &y);
		x0 = fmin(x0, x), y0 = fmin(y0, y), x1 = fmax(x1, x), y1 = fmax(y1, y);
	}
	*r = (RECT){ (int32_t)lround(x0), (int32_t)lround(y0), (int32_t)lround(x1), (int32_t)lround(y1) };
}

void kapi_map_point(const kapi_page *p, int ii, int to_current, double *x, double *y)
{
	double m[9];
	if (ii_matrix(p, ii, to_current, m))
		kapi_xf_apply(m, *x, *y, x, y);
}

void kapi_map_rect(const kapi_page *p, int ii, int to_current, RECT *r)
{
	double m[9];
	if (ii_matrix(p, ii, to_current, m))
		rect_through(m, r);
}

RECT *kapi_rects_out(const kapi_page *p, int ii, const RECT *s, int n)
{
	RECT *d = n > 0 ? malloc(n * sizeof(RECT)) : NULL;
	for (int i = 0; d != NULL && i < n; i++)
	{
		d[i] = s[i];
		kapi_map_rect(p, ii, FALSE, &d[i]);
	}
	return d;
}

int kapi_rect_empty(const RECT *r)
{
	return r->right <= r->left || r->bottom <= r->top;
}

int kapi_rect_meets(const RECT *a, const RECT *b)
{
	return a->left < b->right && b->left < a->right && a->top < b->bottom && b->top < a->bottom;
}

/* The parts of a outside b (at most 4). */
static int rect_minus(const RECT *a, const RECT *b, RECT *out)
{
	int n = 0, top, bottom;
	if (!kapi_rect_meets(a, b))
	{
		out[0] = *a;
		return 1;
	}
	top = a->top > b->top ? a->top : b->top;
	bottom = a->bottom < b->bottom ? a->bottom : b->bottom;
	if (b->top > a->top)
		out[n++] = (RECT){ a->left, a->top, a->right, b->top };
	if (b->bottom < a->bottom)
		out[n++] = (RECT){ a->left, b->bottom, a->right, a->bottom };
	if (b->left > a->left)
		out[n++] = (RECT){ a->left, top, b->left, bottom };
	if (b->right < a->right)
		out[n++] = (RECT){ b->right, top, a->right, bottom };
	return n;
}

/* rs minus r in a new array with room for extra more; NULL when out of memory. */
static RECT *minus_all(const RECT *rs, int n, const RECT *r, int extra, int *count)
{
	RECT *o = malloc((4 * n + extra + 1) * sizeof(RECT));
	*count = 0;
	for (int i = 0; o != NULL && i < n; i++)
		*count += rect_minus(&rs[i], r, o + *count);
	return o;
}

static void set_layout(kapi_zone *z, RECT *rs, int n)
{
	RECT b = { 0, 0, 0, 0 };
	free(z->x.rects);
	z->x.rects = rs;
	z->x.nrects = n;
	for (int i = 0; i < n; i++)
		if (i == 0)
			b = rs[0];
		else
			b = (RECT){ rs[i].left < b.left ? rs[i].left : b.left, rs[i].top < b.top ? rs[i].top : b.top,
			            rs[i].right > b.right ? rs[i].right : b.right, rs[i].bottom > b.bottom ? rs[i].bottom : b.bottom };
	z->z.rectBBox = b;
}

/* The layout of z: its rectangles, or its bounding box when it was made without them (as the
   OCR zones of recognition may be). */
static const RECT *layout_of(const kapi_zone *z, int *n)
{
	*n = z->x.nrects > 0 ? z->x.nrects : !kapi_rect_empty(&z->z.rectBBox);
	return z->x.nrects > 0 ? z->x.rects : &z->z.rectBBox;
}

int kapi_zone_layout(kapi_zone *z, const RECT *r, int n, int add)
{
	int nc = 0;
	const RECT *cur = add ? layout_of(z, &nc) : NULL;
	RECT *own = NULL, *o;
	for (int i = 0; i < n; i++)
	{
		if (kapi_rect_empty(&r[i]))
			continue;
		if ((o = minus_all(cur, nc, &r[i], 1, &nc)) == NULL)
		{
			free(own);
			return FALSE;
		}
		o[nc++] = r[i];
		free(own);
		cur = own = o;
	}
	if (own != NULL || !add)
		set_layout(z, own, nc);
	return TRUE;
}

int kapi_distinct(int32_t *v, int n)
{
	int k = 0;
	for (int i = 1, j, t; i < n; i++)
		for (j = i; j > 0 && v[j - 1] > v[j]; j--)
			t = v[j], v[j] = v[j - 1], v[j - 1] = t;
	for (int i = 0; i < n; i++)
		if (k == 0 || v[k - 1] != v[i])
			v[k++] = v[i];
	return k;
}

/* The outline of a union of rectangles: its corners walked clockwise from the top-left one, on
   the grid of the rectangles' edges (the first loop when there are several). */
static POINT *outline(const RECT *rs, int n, int *np)
{
	int nx, ny, ne = 0, i, j, k, cur, pdx = 0, pdy = 0, *gx = malloc(2 * n * sizeof(int) + 1), *gy = malloc(2 * n * sizeof(int) + 1);
	int (*e)[5] = NULL;
	POINT *pts = NULL;
	char *cov = NULL;
	*np = 0;
	for (i = 0; gx != NULL && gy != NULL && i < n; i++)
		gx[2 * i] = rs[i].left, gx[2 * i + 1] = rs[i].right, gy[2 * i] = rs[i].top, gy[2 * i + 1] = rs[i].bottom;
	if (gx == NULL || gy == NULL || (nx = kapi_distinct(gx, 2 * n)) < 2 || (ny = kapi_distinct(gy, 2 * n)) < 2
	    || (cov = calloc(nx * ny, 1)) == NULL || (e = malloc(2 * nx * ny * sizeof(*e))) == NULL || (pts = malloc(2 * nx * ny * sizeof(POINT))) == NULL)
		goto done;
	for (j = 0; j < ny - 1; j++)
		for (i = 0; i < nx - 1; i++)
			for (k = 0; k < n; k++)
				if (rs[k].left <= gx[i] && gx[i + 1] <= rs[k].right && rs[k].top <= gy[j] && gy[j + 1] <= rs[k].bottom)
					cov[j * nx + i] = 1;
#define COV(a, b) ((a) >= 0 && (b) >= 0 && (a) < nx - 1 && (b) < ny - 1 && cov[(b) * nx + (a)])
#define EDGE(a, b, c, d) (e[ne][0] = a, e[ne][1] = b, e[ne][2] = c, e[ne][3] = d, e[ne++][4] = 0)
	/* the cells' sides on the boundary, directed clockwise */
	for (j = 0; j < ny - 1; j++)
		for (i = 0; i < nx - 1; i++)
			if (COV(i, j))
			{
				if (!COV(i, j - 1))
					EDGE(i, j, i + 1, j);
				if (!COV(i + 1, j))
					EDGE(i + 1, j, i + 1, j + 1);
				if (!COV(i, j + 1))
					EDGE(i + 1, j + 1, i, j + 1);
				if (!COV(i - 1, j))
					EDGE(i, j + 1, i, j);
			}
#undef COV
#undef EDGE
	for (cur = 0; ne > 0 && !e[cur][4]; cur = i)
	{
		int dx = e[cur][2] - e[cur][0], dy = e[cur][3] - e[cur][1];
		e[cur][4] = 1;
		if (dx != pdx || dy != pdy)
			pts[(*np)++] = (POINT){ gx[e[cur][0]], gy[e[cur][1]] };
		pdx = dx, pdy = dy;
		for (i = 0; i < ne && (e[i][4] || e[i][0] != e[cur][2] || e[i][1] != e[cur][3]); i++)
			;
		if (i == ne)
			break;
	}
done:
	free(gx), free(gy), free(cov), free(e);
	if (*np == 0)
	{
		free(pts);
		pts = NULL;
	}
	return pts;
}

static int nrefs(int mode)
{
	return mode == REF_ANCHOR_4 ? 4 : mode == REF_ANCHOR_1 || mode == REF_ANCHOR_2 ? mode : 0;
}

/* Reference anchors follow a change of the user zone list: a zone inserted at or deleted from
   index at, or the new order. A zone whose anchor is deleted loses its anchors. */
static void refs_follow(kapi_page *p, int at, int del, const int32_t *order)
{
	for (int i = 0; i < p->zones.count; i++)
	{
		kapi_zx *x = &p->zones.items[i].x;
		for (int j = 0, k, r; j < nrefs(x->refmode); j++)
		{
			r = x->refs[j];
			if (order != NULL)
			{
				for (k = 0; k < p->zones.count && order[k] != r; k++)
					;
				x->refs[j] = k;
			}
			else if (del && r == at)
				x->refmode = REF_ANCHOR_NONE, memset(x->refs, 0, sizeof(x->refs));
			else if (r >= at)
				x->refs[j] = r + (del ? -1 : 1);
		}
	}
}

kapi_zone *kapi_zone_insert(kapi_page *p, kapi_zones *zs, int at)
{
	if (zs->count >= zs->cap)
	{
		kapi_zone *n = realloc(zs->items, (zs->cap * 2 + 9) * sizeof(kapi_zone));
		if (n == NULL)
			return NULL;
		zs->items = n;
		zs->cap = zs->cap * 2 + 8;
	}
	if (at < 0 || at > zs->count)
		at = zs->count;
	memmove(&zs->items[at + 1], &zs->items[at], (zs->count - at) * sizeof(kapi_zone));
	memset(&zs->items[at], 0, sizeof(kapi_zone));
	zs->count++;
	if (zs == &p->zones)
		refs_follow(p, at, FALSE, NULL);
	return &zs->items[at];
}

static void delete_zone(kapi_page *p, int n)
{
	kapi_zone_clear(&p->zones.items[n]);
	memmove(&p->zones.items[n], &p->zones.items[n + 1], (p->zones.count - n - 1) * sizeof(kapi_zone));
	p->zones.count--;
	refs_follow(p, n, TRUE, NULL);
}

static void *mdup(const void *s, size_t n)
{
	void *d = s != NULL && n > 0 ? malloc(n) : NULL;
	if (d != NULL)
		memcpy(d, s, n);
	return d;
}

void kapi_zx_clear(kapi_zx *x)
{
	kapi_zone_drop_cells(x, TRUE, TRUE);
	free(x->rects), free(x->text), free(x->regexp);
	memset(x, 0, sizeof(*x));
}

int kapi_zx_copy(kapi_zx *d, const kapi_zx *s)
{
	kapi_zx c = *s;
	int ok;
	c.rects = mdup(s->rects, s->nrects * sizeof(RECT));
	c.text = kapi_wcsdup(s->text), c.regexp = kapi_wcsdup(s->regexp);
	c.xs = mdup(s->xs, s->nx * sizeof(int32_t)), c.ys = mdup(s->ys, s->ny * sizeof(int32_t));
	c.cells = mdup(s->cells, s->ncells * sizeof(kapi_cell));
	c.combcells = mdup(s->combcells, s->ncomb * sizeof(RECT));
	for (int i = 0; c.cells != NULL && i < c.ncells; i++)
		c.cells[i].name = kapi_wcsdup(s->cells[i].name);
	ok = (c.rects || !s->nrects) && (c.xs || !s->nx) && (c.ys || !s->ny) && (c.cells || !s->ncells) && (c.combcells || !s->ncomb);
	if (!ok)
	{
		c.ncells = c.cells ? c.ncells : 0;
		kapi_zx_clear(&c);
	}
	*d = c;
	return ok;
}

int kapi_wcseq(const WCHR *a, const WCHR *b)
{
	size_t n = kapi_wcslen(a);
	return a && b && n == kapi_wcslen(b) && memcmp(a, b, n * sizeof(WCHR)) == 0;
}

int kapi_attrs_copy(kapi_attrs *d, const kapi_attrs *s)
{
	d->items = calloc(s->count + 1, sizeof(kapi_attr));
	d->count = d->items ? s->count : 0;
	for (int i = 0; i < d->count; i++)
	{
		d->items[i].key = kapi_wcsdup(s->items[i].key);
		d->items[i].value = kapi_wcsdup(s->items[i].value);
	}
	return d->items != NULL;
}

int kapi_zone_copy(kapi_zone *d, const kapi_zone *s)
{
	int attrs;
	*d = *s;
	d->name = kapi_wcsdup(s->name), d->formfield = kapi_wcsdup(s->formfield);
	attrs = kapi_attrs_copy(&d->attrs, &s->attrs);
	return kapi_zx_copy(&d->x, &s->x) && attrs;
}

int kapi_zones_copy(kapi_zones *d, const kapi_zones *s)
{
	int ok = (d->items = calloc(s->count + 1, sizeof(kapi_zone))) != NULL;
	for (d->count = 0, d->cap = s->count; ok && d->count < s->count; d->count++)
		ok = kapi_zone_copy(&d->items[d->count], &s->items[d->count]);
	if (!ok)
		kapi_zones_free(d);
	return ok;
}

void kapi_zones_free(kapi_zones *zs)
{
	for (int i = 0; i < zs->count; i++)
		kapi_zone_clear(&zs->items[i]);
	free(zs->items);
	memset(zs, 0, sizeof(*zs));
}

static int dropout_index(const kapi_page *p)
{
	for (int i = 0; i < p->zones.count; i++)
		if (p->zones.items[i].x.dropout)
			return i;
	return -1;
}

void kapi_zones_follow(kapi_page *p, const double *t)
{
	for (int i = 0; i < p->zones.count + p->ocrzones.count; i++)
	{
		kapi_zone *z = i < p->zones.count ? &p->zones.items[i] : &p->ocrzones.items[i - p->zones.count];
		int n;
		RECT *r = (RECT *)layout_of(z, &n);
		for (int k = 0; k < n; k++)
			rect_through(t, &r[k]);
		if (z->x.nrects > 0)
			kapi_zone_layout(z, z->x.rects, z->x.nrects, FALSE);
		kapi_zone_drop_cells(&z->x, TRUE, TRUE);
	}
}

/* ---- inserting, updating and deleting user zones ---- */

static RECERR insert_zone(void *h, int ii, const _ZONE *src, RECT *rect, int n, const char *func)
{
	RECERR rc = kapi_ii_check(ii, func);
	kapi_page *p = rc == RECERR_OK ? kapi_page_get(h, func, &rc) : NULL;
	kapi_zone *z;
	RECT r;
	if (p == NULL)
		return rc;
	if (src == NULL && rect == NULL)
		return kapi_error(RECERR_InvalidArgument, "%s: no zone given", func);
	r = src ? src->rectBBox : *rect;
	kapi_map_rect(p, ii, TRUE, &r);
	if (rect != NULL)
	{
		if (dropout_index(p) >= 0)
			return kapi_error(RECERR_InvalidArgument, "%s: the page already has a drop-out colour zone", func);
		r.left = r.left < 0 ? 0 : r.left, r.top = r.top < 0 ? 0 : r.top;
		r.right = r.right > (int)pixGetWidth(p->img[II_CURRENT]) ? (int)pixGetWidth(p->img[II_CURRENT]) : r.right;
		r.bottom = r.bottom > (int)pixGetHeight(p->img[II_CURRENT]) ? (int)pixGetHeight(p->img[II_CURRENT]) : r.bottom;
	}
	if (kapi_rect_empty(&r))
		return kapi_error(RECERR_InvalidArgument, "%s: the zone rectangle (%d,%d)-(%d,%d) is empty", func, r.left, r.top, r.right, r.bottom);
	if ((z = kapi_zone_insert(p, &p->zones, n)) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "%s: no memory for the zone", func);
	if (src != NULL)
		z->z = *src;
	z->z.chk_sect[15] = 0;
	z->x.dropout = rect != NULL;
	if (!kapi_zone_layout(z, &r, 1, FALSE))
	{
		delete_zone(p, (int)(z - p->zones.items));
		return kapi_error(RECERR_OutOfMemoryError, "%s: no memory for the zone", func);
	}
	if (rect != NULL)
	{
		*rect = r;
		kapi_map_rect(p, ii, FALSE, rect);
	}
	return RECERR_OK;
}

/* RECERR kRecInsertZone(HIMG page, IMAGEINDEX ii, const _ZONE *zone, int n)
   Inserts a user zone at index n (n < 0 or past the end: at the end), keeping its check-word
   callback; its layout is its bounding box. */
KAPI_EXPORT RECERR kRecInsertZone(void *h, int32_t ii, const _ZONE *zone, int32_t n)
{
	LOCKED(insert_zone(h, ii, zone, NULL, n, "kRecInsertZone"));
}

/* RECERR kRecInsertDropOutColorZone(HIMG page, IMAGEINDEX ii, RECT *rect, int n)
   Inserts the page's one drop-out colour zone; rect is clipped to the image. */
KAPI_EXPORT RECERR kRecInsertDropOutColorZone(void *h, int32_t ii, RECT *rect, int32_t n)
{
	LOCKED(insert_zone(h, ii, NULL, rect, n, "kRecInsertDropOutColorZone"));
}

/* RECERR kRecGetDropOutColorZoneIndex(HIMG page, int *n) - -1 when the page has none. */
PFUNC(kRecGetDropOutColorZoneIndex, (void *h, int32_t *n), *n = dropout_index(p);)

static RECERR update_zone(void *h, int ii, const _ZONE *src, int n, int ocr, const char *func)
{
	RECERR rc = kapi_ii_check(ii, func);
	kapi_page *p;
	kapi_zone *z = rc == RECERR_OK ? kapi_zone_at(h, n, ocr, &p, func, &rc) : NULL;
	RECT r;
	if (z == NULL)
		return rc;
	if (src == NULL)
		return kapi_error(RECERR_InvalidArgument, "%s: no zone given", func);
	r = src->rectBBox;
	kapi_map_rect(p, ii, TRUE, &r);
	if (kapi_rect_empty(&r))
		return kapi_error(RECERR_InvalidArgument, "%s: the zone rectangle is empty", func);
	if (memcmp(&r, &z->z.rectBBox, sizeof(r)) != 0 && !kapi_zone_layout(z, &r, 1, FALSE))
		return kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
	r = z->z.rectBBox;
	z->z = *src;
	z->z.rectBBox = r;
	z->z.chk_sect[15] = 0;
	return RECERR_OK;
}

/* RECERR kRecUpdateZone(HIMG page, IMAGEINDEX ii, const _ZONE *zone, int n)
   Takes the zone's settings; a new bounding box replaces the layout. */
KAPI_EXPORT RECERR kRecUpdateZone(void *h, int32_t ii, const _ZONE *zone, int32_t n)
{
	LOCKED(update_zone(h, ii, zone, n, FALSE, "kRecUpdateZone"));
}

/* RECERR kRecUpdateOCRZone(HIMG page, IMAGEINDEX ii, const _ZONE *zone, int n) */
KAPI_EXPORT RECERR kRecUpdateOCRZone(void *h, int32_t ii, const _ZONE *zone, int32_t n)
{
	LOCKED(update_zone(h, ii, zone, n, TRUE, "kRecUpdateOCRZone"));
}

static RECERR edit_layout(void *h, int ii, const RECT *r, int nr, int n, int how, const char *func)
{
	RECERR rc = kapi_ii_check(ii, func);
	kapi_page *p;
	kapi_zone *z = rc == RECERR_OK ? kapi_zone_at(h, n, FALSE, &p, func, &rc) : NULL;
	RECT *m = z != NULL && nr > 0 && r != NULL ? malloc(nr * sizeof(RECT)) : NULL, *o;
	int k = 0;
	for (int i = 0; m != NULL && i < nr; i++)
	{
		m[i] = r[i];
		kapi_map_rect(p, ii, TRUE, &m[i]);
		k += !kapi_rect_empty(&m[i]);
	}
	if (z == NULL || m == NULL || k == 0)
		rc = z == NULL ? rc : kapi_error(m == NULL && nr > 0 && r != NULL ? RECERR_OutOfMemoryError : RECERR_InvalidArgument, "%s: no rectangle given", func);
	else if (how < 0)
	{
		const RECT *cur = layout_of(z, &k);
		if ((o = minus_all(cur, k, m, 0, &k)) == NULL)
			rc = kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
		else if (k == 0)
		{
			free(o);
			rc = kapi_error(RECERR_InvalidArgument, "%s: the rectangle would leave the zone empty", func);
		}
		else
			set_layout(z, o, k);
	}
	else if (!kapi_zone_layout(z, m, nr, how))
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
	free(m);
	return rc;
}

/* RECERR kRecAddZoneRect(HIMG page, IMAGEINDEX ii, const RECT *rect, int n) - adds rect to the layout of zone n. */
KAPI_EXPORT RECERR kRecAddZoneRect(void *h, int32_t ii, const RECT *rect, int32_t n)
{
	LOCKED(edit_layout(h, ii, rect, 1, n, 1, "kRecAddZoneRect"));
}

/* RECERR kRecSubZoneRect(HIMG page, IMAGEINDEX ii, const RECT *rect, int n) - takes rect away from zone n. */
KAPI_EXPORT RECERR kRecSubZoneRect(void *h, int32_t ii, const RECT *rect, int32_t n)
{
	LOCKED(edit_layout(h, ii, rect, 1, n, -1, "kRecSubZoneRect"));
}

/* RECERR kRecSetZoneLayout(HIMG page, IMAGEINDEX ii, const RECT *rects, int count, int n) - the union of rects. */
KAPI_EXPORT RECERR kRecSetZoneLayout(void *h, int32_t ii, const RECT *rects, int32_t count, int32_t n)
{
	LOCKED(edit_layout(h, ii, rects, count, n, 0, "kRecSetZoneLayout"));
}

/* RECERR kRecDeleteZone(HIMG page, int n) */
ZFUNC(kRecDeleteZone, (void *h, int32_t n), delete_zone(p, n);)

/* RECERR kRecDeleteAllZones(HIMG page) */
PFUNC(kRecDeleteAllZones, (void *h), kapi_zones_free(&p->zones);)

static RECERR set_order(void *h, const int32_t *order)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, "kRecSetZoneOrder", &rc);
	int n = p ? p->zones.count : 0;
	kapi_zone *items = n > 0 ? malloc((n + 1) * sizeof(kapi_zone)) : NULL;
	char *seen = calloc(n + 1, 1);
	if (rc == RECERR_OK && n > 0 && (items == NULL || seen == NULL))
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecSetZoneOrder: no memory");
	for (int i = 0; rc == RECERR_OK && i < n; i++)
		if (order == NULL || order[i] < 0 || order[i] >= n || seen[order[i]]++)
			rc = kapi_error(RECERR_InvalidArgument, "kRecSetZoneOrder: the order is not a permutation of the %d zones", n);
	if (rc == RECERR_OK && n > 0)
	{
		for (int i = 0; i < n; i++)
			items[i] = p->zones.items[order[i]];
		free(p->zones.items);
		p->zones.items = items;
		p->zones.cap = n;
		items = NULL;
		refs_follow(p, 0, FALSE, order);
	}
	free(items);
	free(seen);
	return rc;
}

/* RECERR kRecSetZoneOrder(HIMG page, const int *order)
   order[i] is the index of the zone that is to come i-th; one entry per user zone. */
KAPI_EXPORT RECERR kRecSetZoneOrder(void *h, const int32_t *order)
{
	LOCKED(set_order(h, order));
}

/* RECERR kRecCopyOCRZones(HIMG page) - replaces the user zones with copies of the OCR zones. */
static RECERR copy_ocr(void *h)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, "kRecCopyOCRZones", &rc);
	kapi_zones zs;
	if (p == NULL)
		return rc;
	if (!kapi_zones_copy(&zs, &p->ocrzones))
		return kapi_error(RECERR_OutOfMemoryError, "kRecCopyOCRZones: no memory");
	for (int i = 0; i < zs.count; i++)
		zs.items[i].x.dropout = 0, zs.items[i].x.refmode = REF_ANCHOR_NONE, memset(zs.items[i].x.refs, 0, sizeof(zs.items[i].x.refs));
	kapi_zones_free(&p->zones);
	p->zones = zs;
	return RECERR_OK;
}

KAPI_EXPORT RECERR kRecCopyOCRZones(void *h)
{
	LOCKED(copy_ocr(h));
}

/* ---- zone info, layout, names, attributes, bar types (user: ZFUNC, OCR: ZOFUNC) ---- */

#define INFO(z, ii, out) \
	if ((rc = kapi_ii_check(ii, "kRecGetZoneInfo")) == RECERR_OK) { *out = z->z; kapi_map_rect(p, ii, FALSE, &out->rectBBox); }
/* RECERR kRecGetZoneInfo(HIMG page, IMAGEINDEX ii, _ZONE *zone, int n) - the zone in the coordinates of image ii. */
ZFUNC(kRecGetZoneInfo, (void *h, int32_t ii, _ZONE *out, int32_t n), INFO(z, ii, out))
ZOFUNC(kRecGetOCRZoneInfo, (void *h, int32_t ii, _ZONE *out, int32_t n), INFO(z, ii, out))

#define LAYOUT(z, ii, out, count) \
	if ((rc = kapi_ii_check(ii, "kRecGetZoneLayout")) == RECERR_OK) { int n_; const RECT *r_ = layout_of(z, &n_); \
	  *out = kapi_rects_out(p, ii, r_, n_); *count = *out ? n_ : 0; if (*out == NULL && n_ > 0) rc = kapi_error(RECERR_OutOfMemoryError, "no memory"); }
/* RECERR kRecGetZoneLayout(HIMG page, IMAGEINDEX ii, RECT **rects, int *count, int n) - the rectangles (kRecFree). */
ZFUNC(kRecGetZoneLayout, (void *h, int32_t ii, RECT **out, int32_t *count, int32_t n), LAYOUT(z, ii, out, count))
ZOFUNC(kRecGetOCRZoneLayout, (void *h, int32_t ii, RECT **out, int32_t *count, int32_t n), LAYOUT(z, ii, out, count))

#define NODES(z, ii, out, count) \
	if ((rc = kapi_ii_check(ii, "kRecGetZoneNodeArray")) == RECERR_OK) { int np_; const RECT *r_ = layout_of(z, &np_); *out = outline(r_, np_, &np_); \
	  for (int i_ = 0; i_ < np_; i_++) { double x_ = (*out)[i_].x, y_ = (*out)[i_].y; kapi_map_point(p, ii, FALSE, &x_, &y_); \
	    (*out)[i_] = (POINT){ (int32_t)lround(x_), (int32_t)lround(y_) }; } *count = np_; }
/* RECERR kRecGetZoneNodeArray(HIMG page, IMAGEINDEX ii, POINT **points, int *count, int n)
   The corners of the zone's outline, clockwise from the top-left one (kRecFree). */
ZFUNC(kRecGetZoneNodeArray, (void *h, int32_t ii, POINT **out, int32_t *count, int32_t n), NODES(z, ii, out, count))
ZOFUNC(kRecGetOCRZoneNodeArray, (void *h, int32_t ii, POINT **out, int32_t *count, int32_t n), NODES(z, ii, out, count))

/* Names and form field names: getters return a copy (kRecFree; NULL for none). */
ZFUNC(kRecGetZoneNameW, (void *h, int32_t n, WCHR **out), *out = kapi_wcsdup(z->name);)
ZOFUNC(kRecGetOCRZoneNameW, (void *h, int32_t n, WCHR **out), *out = kapi_wcsdup(z->name);)
ZFUNC(kRecSetZoneName, (void *h, int32_t n, const WCHR *s), SETSTR(z->name, s))
ZOFUNC(kRecSetOCRZoneName, (void *h, int32_t n, const WCHR *s), SETSTR(z->name, s))
ZFUNC(kRecGetZoneFormFieldName, (void *h, int32_t n, WCHR **out), *out = kapi_wcsdup(z->formfield);)
ZOFUNC(kRecGetOCRZoneFormFieldName, (void *h, int32_t n, WCHR **out), *out = kapi_wcsdup(z->formfield);)
ZFUNC(kRecSetZoneFormFieldName, (void *h, int32_t n, const WCHR *s), SETSTR(z->formfield, s))
ZOFUNC(kRecSetOCRZoneFormFieldName, (void *h, int32_t n, const WCHR *s), SETSTR(z->formfield, s))

int attr_find(const kapi_attrs *a, const WCHR *key)
{
	for (int i = 0; key != NULL && i < a->count; i++)
		if (kapi_wcseq(a->items[i].key, key))
			return i;
	return -1;
}

/* Sets, replaces or (value NULL) removes an attribute of a zone, page template, DC class or DC
   document (kRecSetZoneAttribute and the like); attributes keep their insertion order. */
RECERR set_attr(kapi_attrs *a, const WCHR *key, const WCHR *value)
{
	int i = attr_find(a, key);
	WCHR *k = NULL, *v;
	kapi_attr *n;
	if (key == NULL || key[0] == 0)
		return kapi_error(RECERR_InvalidArgument, "no attribute key given");
	if (value == NULL && i >= 0)
	{
		free(a->items[i].key), free(a->items[i].value);
		memmove(&a->items[i], &a->items[i + 1], (--a->count - i) * sizeof(kapi_attr));
	}
	if (value == NULL)
		return RECERR_OK;
	if ((v = kapi_wcsdup(value)) == NULL || (i < 0 && ((k = kapi_wcsdup(key)) == NULL || (n = realloc(a->items, (a->count + 2) * sizeof(kapi_attr))) == NULL)))
	{
		free(v), free(k);
		return kapi_error(RECERR_OutOfMemoryError, "no memory for the attribute");
	}
	if (i < 0)
	{
		a->items = n;
		a->items[i = a->count++].key = k;
		a->items[i].value = NULL;
	}
	free(a->items[i].value);
	a->items[i].value = v;
	return RECERR_OK;
}

ZFUNC(kRecSetZoneAttribute, (void *h, int32_t n, const WCHR *key, const WCHR *value), rc = set_attr(&z->attrs, key, value);)

#define GETATTR(z, key, out) { int i_ = attr_find(&z->attrs, key); *out = i_ >= 0 ? kapi_wcsdup(z->attrs.items[i_].value) : NULL; }
/* RECERR kRecGetZoneAttributeW(HIMG page, int n, const WCHAR *key, WCHAR **value) - NULL when not set. */
ZFUNC(kRecGetZoneAttributeW, (void *h, int32_t n, const WCHR *key, WCHR **out), GETATTR(z, key, out))
ZOFUNC(kRecGetOCRZoneAttributeW, (void *h, int32_t n, const WCHR *key, WCHR **out), GETATTR(z, key, out))

RECERR next_attr(const kapi_attrs *a, const WCHR *prev, WCHR **key, WCHR **value, const char *func)
{
	int i = prev == NULL ? 0 : attr_find(a, prev) + 1;
	*key = *value = NULL;
	if (prev != NULL && i == 0)
		return kapi_error(RECERR_InvalidArgument, "%s: there is no attribute to continue from", func);
	if (i < a->count)
		*key = kapi_wcsdup(a->items[i].key), *value = kapi_wcsdup(a->items[i].value);
	return RECERR_OK;
}

/* RECERR kRecGetNextZoneAttributeW(HIMG page, int n, const WCHAR *prevkey, WCHAR **key, WCHAR **value) */
ZFUNC(kRecGetNextZoneAttributeW, (void *h, int32_t n, const WCHR *prev, WCHR **key, WCHR **value), rc = next_attr(&z->attrs, prev, key, value, __func__);)
ZOFUNC(kRecGetNextOCRZoneAttributeW, (void *h, int32_t n, const WCHR *prev, WCHR **key, WCHR **value), rc = next_attr(&z->attrs, prev, key, value, __func__);)

/* RECERR kRecSetZoneBarTypes(HIMG page, int n, const BAR_ENA *types, BOOL binary) - BECount entries, kept by the zone. */
ZFUNC(kRecSetZoneBarTypes, (void *h, int32_t n, const int32_t *types, BOOL binary),
	if (types == NULL) rc = kapi_error(RECERR_InvalidArgument, "kRecSetZoneBarTypes: no bar types given");
	else { memcpy(z->x.bars, types, sizeof(z->x.bars)); z->x.barzone = TRUE; z->x.barbinary = !!binary; })

/* The zone's own bar types, or else the session's (Kernel.OcrMgr.BarTypes) with zonelevel FALSE. */
static RECERR get_bars(int sid, const kapi_zone *z, int32_t *types, BOOL *binary, BOOL *zonelevel)
{
	const int *v;
	int count;
	RECERR rc = kapi_check_sid(sid, "kRecGetZoneBarTypes");
	if (rc != RECERR_OK || types == NULL)
		return rc != RECERR_OK ? rc : kapi_error(RECERR_InvalidArgument, "kRecGetZoneBarTypes: no array given");
	*zonelevel = z->x.barzone, *binary = z->x.barbinary;
	if (z->x.barzone)
		memcpy(types, z->x.bars, sizeof(z->x.bars));
	else if (kapi_setting_int_array(sid, "Kernel.OcrMgr.BarTypes", &v, &count) == RECERR_OK)
		for (int i = 0; i < BECount; i++)
			types[i] = i < count ? v[i] : 0;
	return RECERR_OK;
}

/* RECERR kRecGetZoneBarTypes(int sid, HIMG page, int n, BAR_ENA *types, BOOL *binary, BOOL *zonelevel) */
ZFUNC(kRecGetZoneBarTypes, (int32_t sid, void *h, int32_t n, int32_t *types, BOOL *binary, BOOL *zonelevel),
	rc = get_bars(sid, z, types, binary, zonelevel);)
ZOFUNC(kRecGetOCRZoneBarTypes, (int32_t sid, void *h, int32_t n, int32_t *types, BOOL *binary, BOOL *zonelevel),
	rc = get_bars(sid, z, types, binary, zonelevel);)

/* ---- reference anchors, FTE state ---- */

static RECERR set_refs(kapi_page *p, kapi_zone *z, int mode, const int32_t *refs)
{
	int k = nrefs(mode), self = (int)(z - p->zones.items);
	if (mode < REF_ANCHOR_NONE || mode > REF_ANCHOR_4 || (k > 0 && refs == NULL))
		return kapi_error(RECERR_InvalidArgument, "kRecSetZoneRefAnchors: reference anchor mode %d is not valid", mode);
	for (int j = 0; j < k; j++)
		if (refs[j] < 0 || refs[j] >= p->zones.count || refs[j] == self || p->zones.items[refs[j]].x.content == ANCHORCONTENT_INT64)
			return kapi_error(RECERR_InvalidArgument, "kRecSetZoneRefAnchors: zone %d is not an anchor zone of the page", refs[j]);
	z->x.refmode = mode;
	memset(z->x.refs, 0, sizeof(z->x.refs));
	memcpy(z->x.refs, refs, k * sizeof(int32_t));
	return RECERR_OK;
}

/* RECERR kRecSetZoneRefAnchors(HIMG page, int n, REF_ANCHOR_MODE mode, const int *refs)
   The anchor zones (1, 2 or 4 by the mode) that zone n is placed by. */
ZFUNC(kRecSetZoneRefAnchors, (void *h, int32_t n, int32_t mode, const int32_t *refs), rc = set_refs(p, z, mode, refs);)

/* RECERR kRecGetZoneRefAnchors(HIMG page, int n, REF_ANCHOR_MODE *mode, int refs[4]) */
ZFUNC(kRecGetZoneRefAnchors, (void *h, int32_t n, int32_t *mode, int32_t *refs),
	*mode = z->x.refmode; if (refs != NULL) memcpy(refs, z->x.refs, sizeof(z->x.refs));)

/* RECERR kRecSetUserZoneFTEState(HIMG page, int n, FTE_ZONE_STATE state), kRecGetUserZoneFTEState, kRecGetOCRZoneFTEState */
ZFUNC(kRecSetUserZoneFTEState, (void *h, int32_t n, int32_t state),
	if (state < 0) rc = kapi_error(RECERR_InvalidArgument, "kRecSetUserZoneFTEState: state %d", state); else z->x.fte = state;)
ZFUNC(kRecGetUserZoneFTEState, (void *h, int32_t n, int32_t *state), *state = z->x.fte;)
ZOFUNC(kRecGetOCRZoneFTEState, (void *h, int32_t n, int32_t *state), *state = z->x.fte;)

/* ---- anchor zones ---- */

static RECERR insert_anchor(int sid, void *h, int content, int type, int n)
{
	RECERR rc = kapi_check_sid(sid, "kRecInsertAnchorZone");
	kapi_page *p = rc == RECERR_OK ? kapi_page_get(h, "kRecInsertAnchorZone", &rc) : NULL;
	kapi_zone *z = p ? kapi_zone_insert(p, &p->zones, n) : NULL;
	if (p != NULL && z == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecInsertAnchorZone: no memory");
	if (z != NULL)
		z->x.content = content, z->x.atype = type;
	return rc;
}

/* RECERR kRecInsertAnchorZone(int sid, HIMG page, ANCHORCONTENT content, ANCHORTYPE type, int n)
   A user zone with no area yet (kRecUpdateAnchorZone places it); content other than
   ANCHORCONTENT_INT64 makes it an anchor. */
KAPI_EXPORT RECERR kRecInsertAnchorZone(int32_t sid, void *h, int32_t content, int32_t type, int32_t n)
{
	LOCKED(insert_anchor(sid, h, content, type, n));
}

/* RECERR kRecUpdateAnchorZone(int sid, HIMG page, IMAGEINDEX ii, const RECT *rect, int n) - the anchor's area. */
ZFUNC(kRecUpdateAnchorZone, (int32_t sid, void *h, int32_t ii, const RECT *rect, int32_t n),
	if ((rc = kapi_check_sid(sid, "kRecUpdateAnchorZone")) == RECERR_OK) rc = edit_layout(h, ii, rect, 1, n, 0, "kRecUpdateAnchorZone");)

/* RECERR kRecGetAnchorInfo(HIMG page, int n, ANCHORCONTENT *content, ANCHORTYPE *type) */
ZFUNC(kRecGetAnchorInfo, (void *h, int32_t n, int32_t *content, int32_t *type), *content = z->x.content; *type = z->x.atype;)
ZFUNC(kRecSetAnchorContent, (void *h, int32_t n, int32_t content), z->x.content = content;)
ZFUNC(kRecSetAnchorType, (void *h, int32_t n, int32_t type), z->x.atype = type;)

/* ANCHORFLAG values are single bits. */
#define FLAGCHECK(flag) \
	if (flag <= 0 || (flag & (flag - 1)) != 0) rc = kapi_error(RECERR_InvalidArgument, "anchor flag %d is not a single flag", flag)
/* RECERR kRecGetAnchorFlag(HIMG page, int n, ANCHORFLAG flag, BOOL *value), kRecSetAnchorFlag */
ZFUNC(kRecGetAnchorFlag, (void *h, int32_t n, int32_t flag, BOOL *value), FLAGCHECK(flag); else *value = !!(z->x.aflags & flag);)
ZFUNC(kRecSetAnchorFlag, (void *h, int32_t n, int32_t flag, BOOL value),
	FLAGCHECK(flag); else z->x.aflags = value ? z->x.aflags | flag : z->x.aflags & ~flag;)

/* RECERR kRecGetAnchorText(HIMG page, int n, WCHAR **text) (kRecFree), kRecSetAnchorText, and the regular expression. */
ZFUNC(kRecGetAnchorText, (void *h, int32_t n, WCHR **out), *out = kapi_wcsdup(z->x.text);)
ZFUNC(kRecSetAnchorText, (void *h, int32_t n, const WCHR *s), SETSTR(z->x.text, s))
ZFUNC(kRecGetAnchorRegExp, (void *h, int32_t n, WCHR **out), *out = kapi_wcsdup(z->x.regexp);)
ZFUNC(kRecSetAnchorRegExp, (void *h, int32_t n, const WCHR *s), SETSTR(z->x.regexp, s))

/* The drift, a size, between image ii and the current image. */
static SIZE drift_map(const kapi_page *p, int ii, int to_current, SIZE s)
{
	double x0 = 0, y0 = 0, x1 = s.cx, y1 = s.cy;
	kapi_map_point(p, ii, to_current, &x0, &y0);
	kapi_map_point(p, ii, to_current, &x1, &y1);
	return (SIZE){ (int32_t)lround(fabs(x1 - x0)), (int32_t)lround(fabs(y1 - y0)) };
}

/* RECERR kRecGetAnchorDrift(HIMG page, IMAGEINDEX ii, int n, SIZE *drift), kRecSetAnchorDrift(..., SIZE drift)
   How far the anchor may lie from its place. */
ZFUNC(kRecGetAnchorDrift, (void *h, int32_t ii, int32_t n, SIZE *drift),
	if ((rc = kapi_ii_check(ii, "kRecGetAnchorDrift")) == RECERR_OK) *drift = drift_map(p, ii, FALSE, z->x.drift);)
ZFUNC(kRecSetAnchorDrift, (void *h, int32_t ii, int32_t n, SIZE drift),
	if ((rc = kapi_ii_check(ii, "kRecSetAnchorDrift")) == RECERR_OK && (drift.cx < 0 || drift.cy < 0))
		rc = kapi_error(RECERR_InvalidArgument, "kRecSetAnchorDrift: a drift of %dx%d", drift.cx, drift.cy);
	else if (rc == RECERR_OK) z->x.drift = drift_map(p, ii, TRUE, drift);)

/* RECERR kRecGetAnchorRefPoint(HIMG page, int n, ANCHOR_REF_POINT *point), kRecSetAnchorRefPoint */
ZFUNC(kRecGetAnchorRefPoint, (void *h, int32_t n, int32_t *point), *point = z->x.refpoint;)
ZFUNC(kRecSetAnchorRefPoint, (void *h, int32_t n, int32_t point),
	if (point < ANCHOR_REF_TOPLEFT || point > ANCHOR_REF_CENTER) rc = kapi_error(RECERR_InvalidArgument, "kRecSetAnchorRefPoint: reference point %d", point);
	else z->x.refpoint = point;)

/* ---- OCR zone results ---- */

/* The letters of OCR zone n: their count, the first one's index and the suspect ones. */
static int zone_letters(const kapi_page *p, int n, int *first, int *suspect)
{
	int count = 0;
	*first = -1, *suspect = 0;
	for (int i = 0; i < p->nletters; i++)
		if (p->letters[i].zone == n)
		{
			*first = *first < 0 ? i : *first;
			*suspect += (p->letters[i].err & RE_SUSPECT_THR) != 0;
			count++;
		}
	return count;
}

WCHR *kapi_zone_text(const kapi_page *p, int n, const RECT *cell, int32_t *len)
{
	WCHR *w = malloc((2 * p->nletters + 1) * sizeof(WCHR));
	int k = 0, brk = 0;
	for (int i = 0; w != NULL && i < p->nletters; i++)
	{
		const LETTER *l = &p->letters[i];
		int cx = (l->rect.left + l->rect.right) / 2, cy = (l->rect.top + l->rect.bottom) / 2;
		if (l->zone != n || (cell != NULL && (cx < cell->left || cx >= cell->right || cy < cell->top || cy >= cell->bottom)))
			continue;
		if (brk)
			w[k++] = '\n';
		if (l->code != 0 && (l->code != ' ' || (k > 0 && w[k - 1] != '\n')))
			w[k++] = l->code;
		brk = (l->info & R_ENDOFLINE) != 0;
	}
	while (k > 0 && w[k - 1] == ' ')
		k--;
	if (w != NULL)
		w[k] = 0;
	*len = k;
	return w;
}

static RECERR zone_text(int sid, void *h, int n, WCHR **out, int32_t *nchars)
{
	RECERR rc = kapi_check_sid(sid, "kRecGetOCRZoneText");
	kapi_page *p;
	*out = NULL, *nchars = 0;
	if (rc != RECERR_OK || kapi_zone_at(h, n, TRUE, &p, "kRecGetOCRZoneText", &rc) == NULL)
		return rc;
	if ((*out = kapi_zone_text(p, n, NULL, nchars)) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecGetOCRZoneText: no memory");
	return RECERR_OK;
}

/* RECERR kRecGetOCRZoneText(int sid, HIMG page, int n, WCHAR **text, int *nchars) - the text of OCR zone n (kRecFree). */
KAPI_EXPORT RECERR kRecGetOCRZoneText(int32_t sid, void *h, int32_t n, WCHR **out, int32_t *nchars)
{
	LOCKED(zone_text(sid, h, n, out, nchars));
}

/* RECERR kRecGetOCRZoneData(HIMG page, IMAGEINDEX ii, ZONEDATA *data, int n)
   Type, bounding box, first letter (-1 for none) and letter count of the zone. */
ZOFUNC(kRecGetOCRZoneData, (void *h, int32_t ii, ZONEDATA *data, int32_t n),
	int s_; if ((rc = kapi_ii_check(ii, "kRecGetOCRZoneData")) == RECERR_OK) {
	data->type = z->z.type; data->rectBBox = z->z.rectBBox; kapi_map_rect(p, ii, FALSE, &data->rectBBox);
	data->letterCount = zone_letters(p, n, &data->firstLetter, &s_); })

/* RECERR kRecGetOCRZoneFormRecognitionState(HIMG page, int n, FORMRECOGNITIONSTATE *state, int *nummodchar, WCHAR **datarule)
   Recognized when the zone has letters, not readable when it has ink but no letters, empty
   otherwise; the suspect letters; the zone's data rule (kRecFree). */
static RECERR form_state(kapi_page *p, kapi_zone *z, int n, int32_t *state, int32_t *nummod, WCHR **rule)
{
	int first, suspect, count = zone_letters(p, n, &first, &suspect);
	l_int32 ink = 0;
	RECERR rc = RECERR_OK;
	PIX *bw = count == 0 ? kapi_page_pix(p, II_BW, "kRecGetOCRZoneFormRecognitionState", &rc) : NULL;
	BOX *box = bw ? kapi_box(bw, &z->z.rectBBox) : NULL;
	PIX *part = box ? pixClipRectangle(bw, box, NULL) : NULL;
	if (part != NULL)
		pixCountPixels(part, &ink, NULL);
	pixDestroy(&part);
	boxDestroy(&box);
	*state = count > 0 ? FORMRECOGNITIONSTATE_RECOGNIZED : ink > 0 ? FORMRECOGNITIONSTATE_NOTREADABLE : FORMRECOGNITIONSTATE_EMPTY;
	if (nummod != NULL)
		*nummod = suspect;
	if (rule != NULL)
		*rule = z->z.chk_sect[0] ? kapi_utf8_to_utf16(z->z.chk_sect) : NULL;
	return rc;
}

ZOFUNC(kRecGetOCRZoneFormRecognitionState, (void *h, int32_t n, int32_t *state, int32_t *nummod, WCHR **rule),
	rc = form_state(p, z, n, state, nummod, rule);)
