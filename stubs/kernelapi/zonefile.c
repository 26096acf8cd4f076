/*
 * zonefile.c - part of the stand-in for the closed kernelapi engine, built for this project's
 * tests and example: the zone part's section of page files, zone files and the form template name.
 */
#include <stdlib.h>
#include <string.h>

#include "zones.h"

/* ---- the page file section: each zone's kapi_zx with its arrays, then the form template name ---- */

#define PUT(ptr, size, n) do { if ((n) > 0) fwrite(ptr, size, n, f); } while (0)

static void put_zx(FILE *f, const kapi_zone *z)
{
	const kapi_zx *x = &z->x;
	fwrite(x, sizeof(*x), 1, f);
	PUT(x->rects, sizeof(RECT), x->nrects);
	kapi_put_wstr(f, x->text);
	kapi_put_wstr(f, x->regexp);
	PUT(x->xs, sizeof(int32_t), x->nx);
	PUT(x->ys, sizeof(int32_t), x->ny);
	PUT(x->cells, sizeof(kapi_cell), x->ncells);
	for (int i = 0; i < x->ncells; i++)
		kapi_put_wstr(f, x->cells[i].name);
	PUT(x->combcells, sizeof(RECT), x->ncomb);
	fwrite(&z->z.chk_fn, sizeof(void *), 1, f);
}

/* n items of size read into a new array; the count is set only once they are in. */
static int get_arr(FILE *f, void *pp, int32_t *count, int32_t n, size_t size)
{
	void **p = pp;
	*p = NULL;
	if (n < 0 || n > (1 << 20))
		return FALSE;
	if (n > 0 && ((*p = malloc(n * size)) == NULL || fread(*p, size, n, f) != (size_t)n))
		return FALSE;
	*count = n;
	return TRUE;
}

/* A zone's kapi_zx; its cells must lie within its grid and its anchors among the nzones user zones. */
static int get_zx(FILE *f, kapi_zone *z, int nzones)
{
	kapi_zx *x = &z->x, in;
	int32_t nc = 0, ok;
	if (fread(&in, sizeof(in), 1, f) != 1)
		return FALSE;
	*x = in;
	x->rects = x->combcells = NULL, x->text = x->regexp = NULL, x->xs = x->ys = NULL, x->cells = NULL;
	x->nrects = x->nx = x->ny = x->ncells = x->ncomb = 0;
	ok = get_arr(f, &x->rects, &x->nrects, in.nrects, sizeof(RECT)) && kapi_get_wstr(f, &x->text) && kapi_get_wstr(f, &x->regexp)
	     && get_arr(f, &x->xs, &x->nx, in.nx, sizeof(int32_t)) && get_arr(f, &x->ys, &x->ny, in.ny, sizeof(int32_t))
	     && get_arr(f, &x->cells, &nc, in.ncells, sizeof(kapi_cell));
	for (int i = 0; i < nc; i++)
		x->cells[i].name = NULL;
	x->ncells = nc;
	for (int i = 0; ok && i < nc; i++)
	{
		kapi_cell *c = &x->cells[i];
		ok = kapi_get_wstr(f, &c->name) && c->c0 >= 0 && c->c0 < c->c1 && c->c1 < x->nx && c->r0 >= 0 && c->r0 < c->r1 && c->r1 < x->ny;
	}
	ok = ok && x->refmode >= REF_ANCHOR_NONE && x->refmode <= REF_ANCHOR_4;
	for (int i = 0; ok && i < (x->refmode == REF_ANCHOR_4 ? 4 : x->refmode); i++)
		ok = x->refs[i] >= 0 && x->refs[i] < nzones;
	return ok && get_arr(f, &x->combcells, &x->ncomb, in.ncomb, sizeof(RECT)) && fread(&z->z.chk_fn, sizeof(void *), 1, f) == 1;
}

void kapi_zx_write(FILE *f, const kapi_page *p)
{
	for (int i = 0; i < p->zones.count; i++)
		put_zx(f, &p->zones.items[i]);
	for (int i = 0; i < p->ocrzones.count; i++)
		put_zx(f, &p->ocrzones.items[i]);
	kapi_put_wstr(f, p->formname);
}

int kapi_zx_read(FILE *f, kapi_page *p)
{
	for (int i = 0; i < p->zones.count; i++)
		if (!get_zx(f, &p->zones.items[i], p->zones.count))
			return FALSE;
	for (int i = 0; i < p->ocrzones.count; i++)
		if (!get_zx(f, &p->ocrzones.items[i], p->zones.count))
			return FALSE;
	return kapi_get_wstr(f, &p->formname);
}

/* ---- zone files: a magic line, then the page file's zone section holding the zones as user
   zones and the form template name ---- */

static const char g_zmagic[8] = "KAPIZN1\n";

static RECERR save_zones(void *h, const char *name, int ocr, const char *func)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, func, &rc), tmp;
	FILE *f;
	if (p == NULL)
		return rc;
	if (name == NULL || *name == 0)
		return kapi_error(RECERR_InvalidArgument, "%s: no file name given", func);
	if ((f = kapi_file_open(name, "wb")) == NULL)
		return kapi_error(RECERR_FileIOError, "%s: %s cannot be written", func, name);
	memset(&tmp, 0, sizeof(tmp));
	tmp.zones = ocr ? p->ocrzones : p->zones;
	tmp.formname = p->formname;
	fwrite(g_zmagic, 1, sizeof(g_zmagic), f);
	kapi_write_zones(f, &tmp);
	return fclose(f) == 0 ? RECERR_OK : kapi_error(RECERR_FileIOError, "%s: %s cannot be written", func, name);
}

/* RECERR kRecSaveZones(HIMG page, const char *file) - the user zones and the form template name
   into a zone file (a disk file or a '*' engine file). */
KAPI_EXPORT RECERR kRecSaveZones(void *h, const char *name)
{
	LOCKED(save_zones(h, name, FALSE, "kRecSaveZones"));
}

/* RECERR kRecSaveOCRZones(HIMG page, const char *file) - the OCR zones into a zone file, as user zones. */
KAPI_EXPORT RECERR kRecSaveOCRZones(void *h, const char *name)
{
	LOCKED(save_zones(h, name, TRUE, "kRecSaveOCRZones"));
}

static RECERR load_zones(void *h, const char *name)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, "kRecLoadZones", &rc), tmp;
	char magic[8];
	int ok;
	FILE *f = p && name ? kapi_file_open(name, "rb") : NULL;
	if (p == NULL || f == NULL)
		return p == NULL ? rc : kapi_error(RECERR_FileNotFound, "kRecLoadZones: the zone file %s cannot be opened", name ? name : "(none)");
	memset(&tmp, 0, sizeof(tmp));
	ok = fread(magic, 1, 8, f) == 8 && memcmp(magic, g_zmagic, 8) == 0 && kapi_read_zones(f, &tmp);
	fclose(f);
	if (tmp.zones.items != NULL && tmp.zones.count < tmp.zones.cap)
		kapi_zone_clear(&tmp.zones.items[tmp.zones.count]);
	kapi_zones_free(&tmp.ocrzones);
	kapi_attrs_clear(&tmp.attrs);
	if (!ok)
	{
		kapi_zones_free(&tmp.zones);
		free(tmp.formname);
		return kapi_error(RECERR_FileIOError, "kRecLoadZones: %s is not a zone file", name);
	}
	for (int i = 0; i < tmp.zones.count; i++)
		tmp.zones.items[i].z.chk_fn = NULL;
	kapi_zones_free(&p->zones);
	p->zones = tmp.zones;
	free(p->formname);
	p->formname = tmp.formname;
	return RECERR_OK;
}

/* RECERR kRecLoadZones(HIMG page, const char *file)
   Replaces the user zones and the form template name with those of a zone file. */
KAPI_EXPORT RECERR kRecLoadZones(void *h, const char *name)
{
	LOCKED(load_zones(h, name));
}

/* RECERR kRecGetFormTemplateNameW(HIMG page, WCHAR **name) - a copy (kRecFree; NULL for none). */
PFUNC(kRecGetFormTemplateNameW, (void *h, WCHR **name), *name = kapi_wcsdup(p->formname);)

/* RECERR kRecSetFormTemplateName(HIMG page, const WCHAR *name) */
PFUNC(kRecSetFormTemplateName, (void *h, const WCHR *name), SETSTR(p->formname, name))
