/*
 * formtmpl.c - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: form templates (taken from a page, saved, loaded, applied, adapted and checked),
 * template libraries, finding the templates a page fits, and a page's template attributes.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>
#include <math.h>

#include "zones.h"
#include "imgfile.h"

#define FT_G 16          /* the fingerprint: a FT_G x FT_G grid of ink density */
#define FT_MATCH 500     /* the confidence (of 1000) from which a page fits a template */
#define FT_FOUND 0.5     /* the correlation from which an anchor counts as found */

/* A form template (HFORMTEMPLATE): in pg the user zones, template attributes and name of the page
   it was taken from; that page's size and resolution, its fingerprint, and the black-and-white
   pixels of each anchor zone. A template file holds it in this order. */
typedef struct ftmpl
{
	kapi_page pg;
	int32_t w, h, xres, yres;
	unsigned char grid[FT_G * FT_G];
	PIX **patch;        /* per user zone: an anchor's pixels, else NULL */
	WCHR *path;         /* the file it was loaded from, or its library */
	int32_t index;      /* its place in its library */
} ftmpl;

/* The templates a page fits (HFTCOLLECTION), best first, each a match (HFTMATCH). */
typedef struct ftmatch { ftmpl *t; int32_t id, conf; } ftmatch;
typedef struct ftcoll { ftmatch *m; int n; WCHR *info; } ftcoll;

static const char g_magic[8] = "KAPIFT1\n";

/* ---- live handles ---- */

static void **g_tmpls, **g_colls;
static int g_ntmpls, g_ncolls;

static int reg_find(void **list, int n, const void *h)
{
	for (int i = 0; h != NULL && i < n; i++)
		if (list[i] == h)
			return i;
	return -1;
}

static int reg_add(void ***list, int *n, void *h)
{
	void **l = realloc(*list, (*n + 1) * sizeof(void *));
	if (l == NULL)
		return FALSE;
	l[(*n)++] = h;
	*list = l;
	return TRUE;
}

static void reg_del(void **list, int *n, const void *h)
{
	int i = reg_find(list, *n, h);
	if (i >= 0)
		list[i] = list[--*n];
}

static ftmpl *tmpl_get(void *h, const char *func, RECERR *rc)
{
	if (reg_find(g_tmpls, g_ntmpls, h) >= 0)
		return h;
	*rc = kapi_error(RECERR_InvalidHandle, "%s: %p is not a live form template", func, h);
	return NULL;
}

static ftcoll *coll_get(void *h, const char *func, RECERR *rc)
{
	if (reg_find(g_colls, g_ncolls, h) >= 0)
		return h;
	*rc = kapi_error(RECERR_InvalidHandle, "%s: %p is not a live form template collection", func, h);
	return NULL;
}

/* The match h, in *c its collection; with live, its template must not have been freed. */
static ftmatch *match_get(void *h, int live, ftcoll **c, const char *func, RECERR *rc)
{
	for (int i = 0; i < g_ncolls; i++)
	{
		ftcoll *k = g_colls[i];
		if ((uintptr_t)h >= (uintptr_t)k->m && (uintptr_t)h < (uintptr_t)(k->m + k->n))
		{
			*c = k;
			if (!live || reg_find(g_tmpls, g_ntmpls, ((ftmatch *)h)->t) >= 0)
				return h;
			*rc = kapi_error(RECERR_InvalidHandle, "%s: the template of the match was freed", func);
			return NULL;
		}
	}
	*rc = kapi_error(RECERR_InvalidHandle, "%s: %p is not a match of a live collection", func, h);
	return NULL;
}

/* ---- templates in memory and in files ---- */

static void ft_free(ftmpl *t)
{
	if (t == NULL)
		return;
	for (int i = 0; t->patch != NULL && i < t->pg.zones.count; i++)
		pixDestroy(&t->patch[i]);
	free(t->patch);
	kapi_zones_free(&t->pg.zones);
	kapi_attrs_clear(&t->pg.attrs);
	free(t->pg.formname);
	free(t->path);
	reg_del(g_tmpls, &g_ntmpls, t);
	free(t);
}

/* The zone section of a page file into the empty d: user zones, attributes and name; nothing is
   kept when it cannot be read. */
static int read_zones(FILE *f, kapi_page *d)
{
	int ok = kapi_read_zones(f, d);
	if (d->zones.items != NULL && d->zones.count < d->zones.cap)
		kapi_zone_clear(&d->zones.items[d->zones.count]);
	kapi_zones_free(&d->ocrzones);
	for (int i = 0; i < d->zones.count; i++)
		d->zones.items[i].z.chk_fn = NULL;
	if (!ok)
	{
		kapi_zones_free(&d->zones);
		kapi_attrs_clear(&d->attrs);
		free(d->formname);
		d->formname = NULL;
	}
	return ok;
}

/* The user zones, template attributes and name of s copied into the empty d; FALSE when out of memory. */
static int pg_copy(kapi_page *d, const kapi_page *s)
{
	int ok = kapi_zones_copy(&d->zones, &s->zones) & kapi_attrs_copy(&d->attrs, &s->attrs);
	d->formname = kapi_wcsdup(s->formname);
	for (int i = 0; i < d->zones.count; i++)
		d->zones.items[i].z.chk_fn = NULL;
	return ok && (d->formname != NULL || s->formname == NULL);
}

static void ft_write(FILE *f, const ftmpl *t)
{
	fwrite(g_magic, 1, sizeof(g_magic), f);
	kapi_put_int(f, t->w), kapi_put_int(f, t->h), kapi_put_int(f, t->xres), kapi_put_int(f, t->yres);
	fwrite(t->grid, 1, sizeof(t->grid), f);
	kapi_write_zones(f, &t->pg);
	for (int i = 0; i < t->pg.zones.count; i++)
	{
		l_uint8 *data = NULL;
		size_t size = 0;
		if (t->patch[i] == NULL || pixWriteMem(&data, &size, t->patch[i], IFF_PNG) != 0)
			size = 0;
		kapi_put_int(f, (int32_t)size);
		fwrite(data, 1, size, f);
		lept_free(data);
	}
}

/* A template read from f (not yet a handle); NULL when f holds none. */
static ftmpl *ft_read(FILE *f)
{
	char magic[8];
	int32_t n;
	ftmpl *t = calloc(1, sizeof(*t));
	int ok = t != NULL && fread(magic, 1, 8, f) == 8 && memcmp(magic, g_magic, 8) == 0 && kapi_get_int(f, &t->w)
	         && kapi_get_int(f, &t->h) && kapi_get_int(f, &t->xres) && kapi_get_int(f, &t->yres)
	         && fread(t->grid, 1, sizeof(t->grid), f) == sizeof(t->grid) && read_zones(f, &t->pg)
	         && (t->patch = calloc(t->pg.zones.count + 1, sizeof(PIX *))) != NULL;
	for (int i = 0; ok && i < t->pg.zones.count; i++)
	{
		l_uint8 *data = NULL;
		ok = kapi_get_int(f, &n) && n >= 0 && n < (1 << 26) && (n == 0 || (data = malloc(n)) != NULL);
		if (ok && n > 0)
			ok = fread(data, 1, n, f) == (size_t)n && (t->patch[i] = pixReadMem(data, n)) != NULL && pixGetDepth(t->patch[i]) == 1;
		free(data);
	}
	if (!ok)
		ft_free(t);
	return ok ? t : NULL;
}

static ftmpl *ft_copy(const ftmpl *s)
{
	char *buf = NULL;
	size_t len = 0;
	ftmpl *t = NULL;
	FILE *f = open_memstream(&buf, &len);
	if (f == NULL)
		return NULL;
	ft_write(f, s);
	fclose(f);
	if ((f = fmemopen(buf, len, "rb")) != NULL)
	{
		t = ft_read(f);
		fclose(f);
	}
	free(buf);
	if (t != NULL)
		t->path = kapi_wcsdup(s->path), t->index = s->index;
	return t;
}

/* A page's template (kapi_page.ftmpl): freed, copied, and its part of the page record. */
void kapi_ftmpl_free(void *t)
{
	ft_free(t);
}

void *kapi_ftmpl_copy(const void *t)
{
	return t != NULL ? ft_copy(t) : NULL;
}

void kapi_ftmpl_put(FILE *f, const void *t)
{
	kapi_put_int(f, t != NULL);
	if (t != NULL)
		ft_write(f, t);
}

int kapi_ftmpl_get(FILE *f, void **t)
{
	int32_t has;
	*t = NULL;
	return kapi_get_int(f, &has) && (!has || (*t = ft_read(f)) != NULL);
}

/* A template read from a file, its path that of the file or of its library (lib). */
static RECERR ft_load(const char *name, const WCHR *lib, int index, ftmpl **out, const char *func)
{
	unsigned char *data;
	size_t size;
	FILE *f;
	RECERR rc = kapi_file_read_all(name, &data, &size);
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	if ((f = fmemopen(data, size ? size : 1, "rb")) != NULL)
	{
		*out = ft_read(f);
		fclose(f);
	}
	free(data);
	if (*out == NULL)
		return kapi_error(RECERR_FileIOError, "%s: %s is not a form template file", func, name);
	(*out)->path = lib ? kapi_wcsdup(lib) : kapi_utf8_to_utf16(name);
	(*out)->index = lib ? index : 0;
	return RECERR_OK;
}

/* ---- the image part: fingerprint and anchors ---- */

/* The ink density (its square root, 0 to 255) around each cell of a FT_G x FT_G grid over bw,
   each cell taken with half of its neighbours so that a small shift changes little. */
static void fingerprint(PIX *bw, unsigned char *grid)
{
	int w = pixGetWidth(bw), h = pixGetHeight(bw);
	l_int32 *tab = makePixelSumTab8();
	for (int j = 0; j < FT_G; j++)
		for (int i = 0; i < FT_G; i++)
		{
			int x0 = (2 * i - 1) * w / (2 * FT_G), x1 = (2 * i + 3) * w / (2 * FT_G), y0 = (2 * j - 1) * h / (2 * FT_G), y1 = (2 * j + 3) * h / (2 * FT_G);
			BOX *b;
			l_int32 ink = 0;
			x0 = x0 < 0 ? 0 : x0, y0 = y0 < 0 ? 0 : y0, x1 = x1 > w ? w : x1, y1 = y1 > h ? h : y1;
			if ((b = boxCreate(x0, y0, x1 - x0, y1 - y0)) != NULL)
				pixCountPixelsInRect(bw, b, &ink, tab);
			boxDestroy(&b);
			grid[j * FT_G + i] = (unsigned char)lround(255 * sqrt((double)ink / ((x1 - x0) * (y1 - y0) + 1)));
		}
	lept_free(tab);
}

/* The correlation (0 to 1) of two fingerprints; 0 when either is blank. */
static double grid_fit(const unsigned char *a, const unsigned char *b)
{
	double ma = 0, mb = 0, ab = 0, aa = 0, bb = 0;
	for (int i = 0; i < FT_G * FT_G; i++)
		ma += a[i], mb += b[i];
	ma /= FT_G * FT_G, mb /= FT_G * FT_G;
	for (int i = 0; i < FT_G * FT_G; i++)
		ab += (a[i] - ma) * (b[i] - mb), aa += (a[i] - ma) * (a[i] - ma), bb += (b[i] - mb) * (b[i] - mb);
	return aa > 0 && bb > 0 && ab > 0 ? ab / sqrt(aa * bb) : 0;
}

/* The size, resolution, fingerprint and anchor pixels of t taken from bw (in the zones' coordinates). */
static int take_image(ftmpl *t, PIX *bw)
{
	for (int i = 0; t->patch != NULL && i < t->pg.zones.count; i++)
		pixDestroy(&t->patch[i]);
	free(t->patch);
	t->w = pixGetWidth(bw), t->h = pixGetHeight(bw), t->xres = pixGetXRes(bw), t->yres = pixGetYRes(bw);
	fingerprint(bw, t->grid);
	if ((t->patch = calloc(t->pg.zones.count + 1, sizeof(PIX *))) == NULL)
		return FALSE;
	for (int k = 0; k < t->pg.zones.count; k++)
		if (t->pg.zones.items[k].x.content != ANCHORCONTENT_INT64)
		{
			BOX *b = kapi_box(bw, &t->pg.zones.items[k].z.rectBBox);
			PIX *pat = b ? pixClipRectangle(bw, b, NULL) : NULL;
			l_int32 ink = 0;
			if (pat != NULL)
				pixCountPixels(pat, &ink, NULL);
			if (ink > 0)
				t->patch[k] = pat;
			else
				pixDestroy(&pat);
			boxDestroy(&b);
		}
	return TRUE;
}

/* Where the pixels of anchor k lie on bw, searched within its drift (else 1/8 inch) of its place:
   their offset in *d, and their correlation there (0 to 1). */
static double find_anchor(const ftmpl *t, int k, PIX *bw, POINT *d)
{
	const kapi_zone *z = &t->pg.zones.items[k];
	PIX *pat = t->patch[k], *win = NULL, *at = NULL;
	int m = z->x.drift.cx > z->x.drift.cy ? z->x.drift.cx : z->x.drift.cy, x = z->z.rectBBox.left, y = z->z.rectBBox.top;
	int pw = pixGetWidth(pat), ph = pixGetHeight(pat), bx = 0, by = 0, dx = 0, dy = 0;
	l_int32 pat_ink = 0, win_ink = 0, *tab = makePixelSumTab8();
	l_float32 s = 0;
	RECT r;
	BOX *box;
	m = m > 0 ? m : (t->xres > 0 ? t->xres : 300) / 8;
	x = x < 0 ? 0 : x, y = y < 0 ? 0 : y;
	r = (RECT){ x - m, y - m, x + pw + m, y + ph + m };
	if ((box = kapi_box(bw, &r)) != NULL && (win = pixClipRectangle(bw, box, NULL)) != NULL)
	{
		boxGetGeometry(box, &bx, &by, NULL, NULL);
		pixCountPixels(pat, &pat_ink, tab), pixCountPixels(win, &win_ink, tab);
		if (win_ink > 0 && pixBestCorrelation(pat, win, pat_ink, win_ink, bx - x, by - y, m, tab, &dx, &dy, NULL, 0) == 0)
			dx = bx - x - dx, dy = by - y - dy;
	}
	boxDestroy(&box);
	r = (RECT){ x + dx, y + dy, x + dx + pw, y + dy + ph };
	if ((box = kapi_box(bw, &r)) != NULL && (at = pixClipRectangle(bw, box, NULL)) != NULL)
	{
		int ax = 0, ay = 0;
		boxGetGeometry(box, &ax, &ay, NULL, NULL);
		pixCountPixels(at, &win_ink, tab);
		if (win_ink > 0)
			pixCorrelationScoreShifted(pat, at, pat_ink, win_ink, ax - r.left, ay - r.top, tab, &s);
	}
	*d = (POINT){ dx, dy };
	boxDestroy(&box), pixDestroy(&win), pixDestroy(&at), lept_free(tab);
	return s;
}

/* How well bw fits t: a confidence of 1000 from the fingerprints' correlation, averaged with the
   anchors' mean correlation when t has anchors; off and found (per user zone of t, may be NULL)
   get each anchor's offset and whether it was found. */
static int fit(const ftmpl *t, PIX *bw, POINT *off, char *found)
{
	unsigned char grid[FT_G * FT_G];
	double a = 0, g;
	int na = 0;
	POINT d;
	fingerprint(bw, grid);
	g = grid_fit(t->grid, grid);
	for (int k = 0; t->patch != NULL && k < t->pg.zones.count; k++)
		if (t->patch[k] != NULL)
		{
			double s = find_anchor(t, k, bw, &d);
			a += s, na++;
			if (off != NULL)
				off[k] = d, found[k] = s >= FT_FOUND;
		}
	return (int)lround(1000 * (na > 0 ? (g + a / na) / 2 : g));
}

/* The mean offset of the found anchors among ids (n of them; NULL: all user zones of t); its count. */
static int mean_offset(const ftmpl *t, const int32_t *ids, int n, const POINT *off, const char *found, POINT *d)
{
	int k = 0, sx = 0, sy = 0;
	for (int i = 0; i < (ids ? n : t->pg.zones.count); i++)
		if (found[ids ? ids[i] : i])
			sx += off[ids ? ids[i] : i].x, sy += off[ids ? ids[i] : i].y, k++;
	*d = k > 0 ? (POINT){ sx / k, sy / k } : (POINT){ 0, 0 };
	return k;
}

/* Zone k of t moves as the anchor it is, else as its reference anchors, else as all found anchors. */
static POINT zone_offset(const ftmpl *t, int k, const POINT *off, const char *found)
{
	const kapi_zx *x = &t->pg.zones.items[k].x;
	POINT d = off[k];
	if (!found[k] && !mean_offset(t, x->refs, x->refmode == REF_ANCHOR_4 ? 4 : x->refmode, off, found, &d))
		mean_offset(t, NULL, 0, off, found, &d);
	return d;
}

static void move(RECT *r, POINT d)
{
	r->left += d.x, r->right += d.x, r->top += d.y, r->bottom += d.y;
}

static void shift_zone(kapi_zone *z, POINT d)
{
	kapi_zx *x = &z->x;
	move(&z->z.rectBBox, d);
	for (int i = 0; i < x->nrects; i++)
		move(&x->rects[i], d);
	for (int i = 0; i < x->ncomb; i++)
		move(&x->combcells[i], d);
	for (int i = 0; i < x->nx; i++)
		x->xs[i] += d.x;
	for (int i = 0; i < x->ny; i++)
		x->ys[i] += d.y;
}

/* ---- creating, applying, adapting, checking, saving, loading ---- */

/* RECERR kRecCreateFormTemplate(int sid, HIMG page)
   The page's form template becomes one taken from it: its user zones with their names, form field
   names and anchors, its template attributes and name, and its image's size, resolution,
   fingerprint and anchor pixels. */
static RECERR create(int sid, void *h)
{
	RECERR rc;
	kapi_page *p;
	PIX *bw = kapi_page_image(sid, h, II_BW, &p, "kRecCreateFormTemplate", &rc);
	ftmpl *t = bw ? calloc(1, sizeof(*t)) : NULL;
	if (bw == NULL)
		return rc;
	if (t == NULL || !pg_copy(&t->pg, p) || !take_image(t, bw))
	{
		ft_free(t);
		return kapi_error(RECERR_OutOfMemoryError, "kRecCreateFormTemplate: no memory");
	}
	ft_free(p->ftmpl);
	p->ftmpl = t;
	return RECERR_OK;
}

KAPI_EXPORT RECERR kRecCreateFormTemplate(int32_t sid, void *h)
{
	LOCKED(create(sid, h));
}

/* The template's user zones, attributes and name replace the page's; each zone moved by the offset
   its anchors are found at; the page keeps a copy of the template for kRecCheckFormTemplate. */
static RECERR apply(int sid, void *h, const ftmpl *t, const char *func)
{
	RECERR rc;
	kapi_page *p, tmp;
	PIX *bw = kapi_page_image(sid, h, II_BW, &p, func, &rc);
	int n = t->pg.zones.count;
	POINT *off = calloc(n + 1, sizeof(POINT));
	char *found = calloc(n + 1, 1);
	ftmpl *c = NULL;
	memset(&tmp, 0, sizeof(tmp));
	if (bw != NULL && (off == NULL || found == NULL || !pg_copy(&tmp, &t->pg) || (c = ft_copy(t)) == NULL))
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
	if (bw != NULL && rc == RECERR_OK)
	{
		fit(t, bw, off, found);
		for (int k = 0; k < n; k++)
			shift_zone(&tmp.zones.items[k], zone_offset(t, k, off, found));
		kapi_zones_free(&p->zones), kapi_attrs_clear(&p->attrs), free(p->formname), ft_free(p->ftmpl);
		p->zones = tmp.zones, p->attrs = tmp.attrs, p->formname = tmp.formname, p->ftmpl = c;
		c = NULL;
	}
	else
		kapi_zones_free(&tmp.zones), kapi_attrs_clear(&tmp.attrs), free(tmp.formname);
	ft_free(c), free(off), free(found);
	return rc;
}

static RECERR apply_handle(int sid, void *h, void *ht)
{
	RECERR rc = RECERR_OK;
	ftmpl *t = tmpl_get(ht, "kRecApplyFormTemplate", &rc);
	return t ? apply(sid, h, t, "kRecApplyFormTemplate") : rc;
}

/* RECERR kRecApplyFormTemplate(int sid, HIMG page, HFORMTEMPLATE t) */
KAPI_EXPORT RECERR kRecApplyFormTemplate(int32_t sid, void *h, void *ht)
{
	LOCKED(apply_handle(sid, h, ht));
}

static RECERR apply_file(int sid, void *h, const char *name)
{
	ftmpl *t;
	RECERR rc = ft_load(name, NULL, 0, &t, "kRecApplyFormTemplateFile");
	if (rc == RECERR_OK)
		rc = apply(sid, h, t, "kRecApplyFormTemplateFile");
	ft_free(t);
	return rc;
}

/* RECERR kRecApplyFormTemplateFile(int sid, HIMG page, const char *file) */
KAPI_EXPORT RECERR kRecApplyFormTemplateFile(int32_t sid, void *h, const char *name)
{
	LOCKED(apply_file(sid, h, name));
}

static RECERR apply_match(int sid, void *h, void *hm)
{
	RECERR rc = RECERR_OK;
	ftcoll *c;
	ftmatch *m = match_get(hm, TRUE, &c, "kRecApplyFormTemplateEx", &rc);
	return m ? apply(sid, h, m->t, "kRecApplyFormTemplateEx") : rc;
}

/* RECERR kRecApplyFormTemplateEx(int sid, HIMG page, HFTMATCH match) - the template of a match. */
KAPI_EXPORT RECERR kRecApplyFormTemplateEx(int32_t sid, void *h, void *hm)
{
	LOCKED(apply_match(sid, h, hm));
}

/* The template takes the page's user zones and attributes (its name stays), moved back by the
   offset its anchors are found at on the page, and its image part from the original form's
   black-and-white image oribw, or else from the page's moved back. */
static RECERR adapt(int sid, void *h, ftmpl *t, PIX *oribw, const char *func)
{
	RECERR rc;
	kapi_page *p, tmp;
	PIX *bw = kapi_page_image(sid, h, II_BW, &p, func, &rc), *own = NULL;
	POINT *off = calloc(t->pg.zones.count + 1, sizeof(POINT)), d;
	char *found = calloc(t->pg.zones.count + 1, 1);
	memset(&tmp, 0, sizeof(tmp));
	if (bw != NULL && (off == NULL || found == NULL || !pg_copy(&tmp, p)))
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
	if (bw != NULL && rc == RECERR_OK)
	{
		fit(t, bw, off, found);
		mean_offset(t, NULL, 0, off, found, &d);
		for (int k = 0; k < tmp.zones.count; k++)
			shift_zone(&tmp.zones.items[k], (POINT){ -d.x, -d.y });
		free(tmp.formname);
		tmp.formname = t->pg.formname;
		for (int i = 0; i < t->pg.zones.count; i++)
			pixDestroy(&t->patch[i]);
		free(t->patch);
		t->patch = NULL;
		kapi_zones_free(&t->pg.zones), kapi_attrs_clear(&t->pg.attrs);
		t->pg = tmp;
		if (oribw == NULL)
			oribw = own = pixTranslate(NULL, bw, -d.x, -d.y, L_BRING_IN_WHITE);
		if (oribw == NULL || !take_image(t, oribw))
			rc = kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
	}
	else
		kapi_zones_free(&tmp.zones), kapi_attrs_clear(&tmp.attrs), free(tmp.formname);
	pixDestroy(&own), free(off), free(found);
	return rc;
}

static RECERR adapt_handle(int sid, void *h, void *ht, void *hori)
{
	RECERR rc = RECERR_OK;
	ftmpl *t = tmpl_get(ht, "kRecAdaptFormTemplate", &rc);
	PIX *oribw = t && hori ? kapi_page_image(-1, hori, II_BW, NULL, "kRecAdaptFormTemplate", &rc) : NULL;
	return t && (!hori || oribw) ? adapt(sid, h, t, oribw, "kRecAdaptFormTemplate") : rc;
}

/* RECERR kRecAdaptFormTemplate(int sid, HIMG page, HFORMTEMPLATE t, HIMG oriform)
   Updates t from the page; oriform (may be NULL) is the page of the original, blank form. */
KAPI_EXPORT RECERR kRecAdaptFormTemplate(int32_t sid, void *h, void *ht, void *hori)
{
	LOCKED(adapt_handle(sid, h, ht, hori));
}

static RECERR adapt_file(int sid, void *h, const char *name, const char *ori)
{
	ftmpl *t;
	unsigned char *data = NULL;
	size_t size;
	PIX *pix = NULL, *bw = NULL;
	FILE *f;
	RECERR rc = ft_load(name, NULL, 0, &t, "kRecAdaptFormTemplateFile");
	if (rc == RECERR_OK && ori != NULL && (rc = kapi_file_read_all(ori, &data, &size)) == RECERR_OK
	    && ((pix = kapi_data_page(data, size, 0)) == NULL || (bw = kapi_pix_binarize(pix, 0)) == NULL))
		rc = kapi_error(RECERR_FileIOError, "kRecAdaptFormTemplateFile: %s is not an image the engine can read", ori);
	if (rc == RECERR_OK && (rc = adapt(sid, h, t, bw, "kRecAdaptFormTemplateFile")) == RECERR_OK)
	{
		if ((f = kapi_file_open(name, "wb")) == NULL)
			rc = kapi_error(RECERR_FileIOError, "kRecAdaptFormTemplateFile: %s cannot be written", name);
		else
		{
			ft_write(f, t);
			if (fclose(f) != 0)
				rc = kapi_error(RECERR_FileIOError, "kRecAdaptFormTemplateFile: %s cannot be written", name);
		}
	}
	ft_free(t), free(data), pixDestroy(&pix), pixDestroy(&bw);
	return rc;
}

/* RECERR kRecAdaptFormTemplateFile(int sid, HIMG page, const char *file, const char *oriformfile)
   Updates the template file from the page; oriformfile (may be NULL) is an image of the original form. */
KAPI_EXPORT RECERR kRecAdaptFormTemplateFile(int32_t sid, void *h, const char *name, const char *ori)
{
	LOCKED(adapt_file(sid, h, name, ori));
}

static RECERR check(int sid, void *h)
{
	RECERR rc;
	kapi_page *p;
	PIX *bw = kapi_page_image(sid, h, II_BW, &p, "kRecCheckFormTemplate", &rc);
	int conf;
	if (bw == NULL)
		return rc;
	if (p->ftmpl == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecCheckFormTemplate: the page has no form template (create or apply one)");
	conf = fit(p->ftmpl, bw, NULL, NULL);
	return conf >= FT_MATCH ? RECERR_OK
	       : kapi_error(RECERR_FormTemplateMismatch, "kRecCheckFormTemplate: the page fits its form template with a confidence of %d of 1000", conf);
}

/* RECERR kRecCheckFormTemplate(int sid, HIMG page)
   Whether the page fits the form template it was created from or last had applied. */
KAPI_EXPORT RECERR kRecCheckFormTemplate(int32_t sid, void *h)
{
	LOCKED(check(sid, h));
}

static RECERR save(int sid, void *h, const char *name)
{
	RECERR rc = kapi_check_sid(sid, "kRecSaveFormTemplate");
	kapi_page *p = rc == RECERR_OK ? kapi_page_get(h, "kRecSaveFormTemplate", &rc) : NULL;
	FILE *f;
	if (p == NULL)
		return rc;
	if (p->ftmpl == NULL || name == NULL || *name == 0)
		return kapi_error(RECERR_InvalidArgument, "kRecSaveFormTemplate: %s", name && *name ? "the page has no form template" : "no file name given");
	if ((f = kapi_file_open(name, "wb")) == NULL)
		return kapi_error(RECERR_FileIOError, "kRecSaveFormTemplate: %s cannot be written", name);
	ft_write(f, p->ftmpl);
	return fclose(f) == 0 ? RECERR_OK : kapi_error(RECERR_FileIOError, "kRecSaveFormTemplate: %s cannot be written", name);
}

/* RECERR kRecSaveFormTemplate(int sid, HIMG page, const char *file) - the page's form template
   into a template file (a disk file or a '*' engine file). */
KAPI_EXPORT RECERR kRecSaveFormTemplate(int32_t sid, void *h, const char *name)
{
	LOCKED(save(sid, h, name));
}

static RECERR load(int sid, void **out, const char *name)
{
	ftmpl *t = NULL;
	RECERR rc = kapi_check_sid(sid, "kRecLoadFormTemplate");
	*out = NULL;
	if (rc == RECERR_OK && (rc = ft_load(name, NULL, 0, &t, "kRecLoadFormTemplate")) == RECERR_OK && !reg_add(&g_tmpls, &g_ntmpls, t))
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecLoadFormTemplate: no memory");
	if (rc != RECERR_OK)
		ft_free(t);
	else
		*out = t;
	return rc;
}

/* RECERR kRecLoadFormTemplate(int sid, HFORMTEMPLATE *t, const char *file) */
KAPI_EXPORT RECERR kRecLoadFormTemplate(int32_t sid, void **out, const char *name)
{
	LOCKED(load(sid, out, name));
}

static RECERR free_tmpl(void *h)
{
	RECERR rc = RECERR_OK;
	ftmpl *t = tmpl_get(h, "kRecFreeFormTemplate", &rc);
	ft_free(t);
	return rc;
}

/* RECERR kRecFreeFormTemplate(HFORMTEMPLATE t) */
KAPI_EXPORT RECERR kRecFreeFormTemplate(void *h)
{
	LOCKED(free_tmpl(h));
}

static RECERR tmpl_info(void *h, WCHR **name, WCHR **path, int32_t *page)
{
	RECERR rc = RECERR_OK;
	ftmpl *t = tmpl_get(h, "kRecGetFormTemplateInfoW", &rc);
	*name = *path = NULL;
	if (t == NULL)
		return rc;
	*name = kapi_wcsdup(t->pg.formname), *path = kapi_wcsdup(t->path), *page = t->index;
	return RECERR_OK;
}

/* RECERR kRecGetFormTemplateInfoW(HFORMTEMPLATE t, WCHAR **name, WCHAR **path, int *page)
   Its name, the file or library it was loaded from and its place there (kRecFree). */
KAPI_EXPORT RECERR kRecGetFormTemplateInfoW(void *h, WCHR **name, WCHR **path, int32_t *page)
{
	LOCKED(tmpl_info(h, name, path, page));
}

/* ---- libraries and finding ---- */

/* RECERR kRecLoadFormTemplateLibraryW(int sid, const WCHAR *lib, BOOL loadsts, HFORMTEMPLATE **array, int *count)
   A library is a text file naming a template file on each line (a name that is not absolute nor
   an engine file is taken from the library's folder; empty lines and lines starting with '#' are
   skipped). The stand-in's templates hold no settings: loadsts changes nothing. The array is
   malloc'd (kRecFree); kRecFreeFormTemplateArray frees the templates. */
static RECERR load_library(int sid, const WCHR *wlib, void ***out, int32_t *count)
{
	char *lib = kapi_utf16_to_utf8(wlib), *save = NULL, *line, *name;
	unsigned char *data = NULL;
	size_t size = 0;
	void **ts = malloc(sizeof(void *));
	int n = 0, dir = lib && strrchr(lib, '/') ? (int)(strrchr(lib, '/') - lib + 1) : 0;
	RECERR rc = kapi_check_sid(sid, "kRecLoadFormTemplateLibraryW");
	*out = NULL, *count = 0;
	if (rc == RECERR_OK && lib == NULL)
		rc = kapi_error(RECERR_InvalidArgument, "kRecLoadFormTemplateLibraryW: no library given");
	if (rc == RECERR_OK && (rc = kapi_file_read_all(lib, &data, &size)) == RECERR_OK && ts == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecLoadFormTemplateLibraryW: no memory");
	for (line = rc == RECERR_OK ? strtok_r((char *)data, "\r\n", &save) : NULL; line != NULL; line = strtok_r(NULL, "\r\n", &save))
	{
		ftmpl *t = NULL;
		void **more;
		size_t len;
		while (*line == ' ' || *line == '\t')
			line++;
		for (len = strlen(line); len > 0 && (line[len - 1] == ' ' || line[len - 1] == '\t'); len--)
			line[len - 1] = 0;
		if (*line == 0 || *line == '#')
			continue;
		name = NULL;
		if (asprintf(&name, "%.*s%s", *line == '/' || *line == '*' ? 0 : dir, lib, line) < 0 || (more = realloc(ts, (n + 1) * sizeof(void *))) == NULL)
			rc = kapi_error(RECERR_OutOfMemoryError, "kRecLoadFormTemplateLibraryW: no memory");
		else
		{
			ts = more;
			if ((rc = ft_load(name, wlib, n, &t, "kRecLoadFormTemplateLibraryW")) == RECERR_OK)
				ts[n++] = t;
		}
		free(name);
		if (rc != RECERR_OK)
			break;
	}
	for (int i = 0; rc == RECERR_OK && i < n; i++)
		if (!reg_add(&g_tmpls, &g_ntmpls, ts[i]))
			rc = kapi_error(RECERR_OutOfMemoryError, "kRecLoadFormTemplateLibraryW: no memory");
	if (rc != RECERR_OK)
	{
		for (int i = 0; i < n; i++)
			ft_free(ts[i]);
		free(ts);
		ts = NULL, n = 0;
	}
	*out = ts, *count = n;
	free(lib), free(data);
	return rc;
}

KAPI_EXPORT RECERR kRecLoadFormTemplateLibraryW(int32_t sid, const WCHR *lib, BOOL loadsts, void ***out, int32_t *count)
{
	LOCKED(load_library(sid, lib, out, count));
}

static RECERR free_array(void **arr, int n, BOOL freearray)
{
	RECERR rc = n > 0 && arr == NULL ? kapi_error(RECERR_InvalidArgument, "kRecFreeFormTemplateArray: no array given") : RECERR_OK;
	for (int i = 0; arr != NULL && i < n; i++)
		ft_free(tmpl_get(arr[i], "kRecFreeFormTemplateArray", &rc));
	if (freearray)
		free(arr);
	return rc;
}

/* RECERR kRecFreeFormTemplateArray(HFORMTEMPLATE *array, int n, BOOL freearray)
   Frees the n templates, and with freearray the array kRecLoadFormTemplateLibraryW gave. */
KAPI_EXPORT RECERR kRecFreeFormTemplateArray(void **arr, int32_t n, BOOL freearray)
{
	LOCKED(free_array(arr, n, freearray));
}

static int by_conf(const void *a, const void *b)
{
	const ftmatch *x = a, *y = b;
	return x->conf != y->conf ? y->conf - x->conf : x->id - y->id;
}

static RECERR find(int sid, void *h, void **arr, int n, const WCHR *path, int first, int last, void **out, void **best, int32_t *conf, int32_t *nmatch)
{
	RECERR rc;
	kapi_page *p;
	PIX *bw = kapi_page_image(sid, h, II_BW, &p, "kRecFindFormTemplateW", &rc);
	ftcoll *c = NULL;
	char *info = NULL;
	size_t len = 0;
	FILE *f = NULL;
	int k = 0;
	*out = *best = NULL, *conf = *nmatch = 0;
	if (bw != NULL && (n < 0 || (n > 0 && arr == NULL)))
		rc = kapi_error(RECERR_InvalidArgument, "kRecFindFormTemplateW: no template array given");
	for (int i = 0; bw != NULL && rc == RECERR_OK && i < n; i++)
		tmpl_get(arr[i], "kRecFindFormTemplateW", &rc);
	if (bw == NULL || rc != RECERR_OK)
		return rc;
	if ((c = calloc(1, sizeof(*c))) == NULL || (c->m = calloc(n + 1, sizeof(ftmatch))) == NULL || (f = open_memstream(&info, &len)) == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecFindFormTemplateW: no memory");
	for (int i = 0; rc == RECERR_OK && i < n; i++)
	{
		ftmpl *t = arr[i];
		if ((path == NULL || kapi_wcseq(path, t->path)) && (first < 0 || t->index >= first) && (last < 0 || t->index <= last))
			c->m[k++] = (ftmatch){ t, i, fit(t, bw, NULL, NULL) };
	}
	if (rc == RECERR_OK)
		qsort(c->m, k, sizeof(ftmatch), by_conf);
	for (int i = 0; rc == RECERR_OK && i < k; i++)
	{
		char *name = kapi_utf16_to_utf8(c->m[i].t->pg.formname);
		fprintf(f, "%d %d %s\n", c->m[i].conf, c->m[i].id, name ? name : "");
		free(name);
		c->n += c->m[i].conf >= FT_MATCH;
	}
	if (f != NULL)
		fclose(f);
	if (rc == RECERR_OK && ((c->info = kapi_utf8_to_utf16(info)) == NULL || !reg_add(&g_colls, &g_ncolls, c)))
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecFindFormTemplateW: no memory");
	free(info);
	if (rc != RECERR_OK)
	{
		if (c != NULL)
			free(c->m), free(c->info);
		free(c);
		return rc;
	}
	*out = c, *best = c->n > 0 ? &c->m[0] : NULL, *conf = k > 0 ? c->m[0].conf : 0, *nmatch = c->n;
	return RECERR_OK;
}

/* RECERR kRecFindFormTemplateW(int sid, HIMG page, const HFORMTEMPLATE *array, int n, const WCHAR *path,
   int first, int last, HFTCOLLECTION *coll, HFTMATCH *best, int *confidence, int *nmatching)
   Scores the page against each template of the array (those of library path and of library
   places first to last, when given; -1: any) from their fingerprints and anchors. The collection
   holds those with a confidence of at least 500 of 1000, best first (nmatching of them, the
   template id of each its index in the array); confidence is the best score even when none fits.
   The collection's info lists every template scored, best first, a line each: "confidence id name". */
KAPI_EXPORT RECERR kRecFindFormTemplateW(int32_t sid, void *h, void **arr, int32_t n, const WCHR *path, int32_t first, int32_t last,
                                         void **out, void **best, int32_t *conf, int32_t *nmatch)
{
	LOCKED(find(sid, h, arr, n, path, first, last, out, best, conf, nmatch));
}

static RECERR next_match(void *hprev, void **next, int32_t *id)
{
	RECERR rc = RECERR_OK;
	ftcoll *c;
	ftmatch *m = match_get(hprev, FALSE, &c, "kRecGetNextMatchingTemplate", &rc);
	*next = NULL, *id = -1;
	if (m != NULL && m + 1 < c->m + c->n)
		*next = m + 1, *id = m[1].id;
	return rc;
}

/* RECERR kRecGetNextMatchingTemplate(HFTMATCH prev, HFTMATCH *next, int *templateid)
   The match after prev in its collection and its template id; NULL after the last. */
KAPI_EXPORT RECERR kRecGetNextMatchingTemplate(void *hprev, void **next, int32_t *id)
{
	LOCKED(next_match(hprev, next, id));
}

static RECERR match_info(void *hm, WCHR **name, WCHR **path, int32_t *page, int32_t *count)
{
	RECERR rc = RECERR_OK;
	ftcoll *c;
	ftmatch *m = match_get(hm, TRUE, &c, "kRecGetMatchingInfoW", &rc);
	*name = NULL;
	if (path != NULL)
		*path = NULL;
	if (m == NULL)
		return rc;
	*name = kapi_wcsdup(m->t->pg.formname);
	if (path != NULL)
		*path = kapi_wcsdup(m->t->path);
	if (page != NULL)
		*page = m->t->index;
	if (count != NULL)
		*count = 1;
	return RECERR_OK;
}

/* RECERR kRecGetMatchingInfoW(HFTMATCH match, WCHAR **name, WCHAR **path, int *page, int *pagecount)
   As kRecGetFormTemplateInfoW for the match's template; a stand-in form has one page. path, page
   and pagecount may be NULL. */
KAPI_EXPORT RECERR kRecGetMatchingInfoW(void *hm, WCHR **name, WCHR **path, int32_t *page, int32_t *count)
{
	LOCKED(match_info(hm, name, path, page, count));
}

static RECERR coll_info(void *h, WCHR **info)
{
	RECERR rc = RECERR_OK;
	ftcoll *c = coll_get(h, "kRecGetFindFormTemplateInfoW", &rc);
	*info = c ? kapi_wcsdup(c->info) : NULL;
	return rc;
}

/* RECERR kRecGetFindFormTemplateInfoW(HFTCOLLECTION coll, WCHAR **info) (kRecFree) */
KAPI_EXPORT RECERR kRecGetFindFormTemplateInfoW(void *h, WCHR **info)
{
	LOCKED(coll_info(h, info));
}

static RECERR free_coll(void *h)
{
	RECERR rc = RECERR_OK;
	ftcoll *c = coll_get(h, "kRecFreeFormTemplateCollection", &rc);
	if (c != NULL)
	{
		reg_del(g_colls, &g_ncolls, c);
		free(c->m), free(c->info), free(c);
	}
	return rc;
}

/* RECERR kRecFreeFormTemplateCollection(HFTCOLLECTION coll) - its matches go with it. */
KAPI_EXPORT RECERR kRecFreeFormTemplateCollection(void *h)
{
	LOCKED(free_coll(h));
}

/* ---- a page's template attributes (kept in its page file and taken into its template) ---- */

/* RECERR kRecSetTemplateAttribute(HIMG page, const WCHAR *key, const WCHAR *value)
   Sets, replaces or (value NULL) removes an attribute. */
PFUNC(kRecSetTemplateAttribute, (void *h, const WCHR *key, const WCHR *value), rc = set_attr(&p->attrs, key, value);)

/* RECERR kRecGetTemplateAttributeW(HIMG page, const WCHAR *key, WCHAR **value) - NULL when not set (kRecFree). */
PFUNC(kRecGetTemplateAttributeW, (void *h, const WCHR *key, WCHR **value),
	int i = attr_find(&p->attrs, key); *value = i >= 0 ? kapi_wcsdup(p->attrs.items[i].value) : NULL;)

/* RECERR kRecGetNextTemplateAttributeW(HIMG page, const WCHAR *prevkey, WCHAR **key, WCHAR **value)
   The attribute after prevkey (NULL: the first); key NULL after the last. */
PFUNC(kRecGetNextTemplateAttributeW, (void *h, const WCHR *prev, WCHR **key, WCHR **value),
	rc = next_attr(&p->attrs, prev, key, value, __func__);)
