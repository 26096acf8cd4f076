/*
 * doc.c - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: output documents (HDOC) in a container file of the stand-in's own, their pages,
 * statistics and conversion to the output formats it writes.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#include "doc.h"

/* C# ArgTypes.DOCOPENMODE. */
enum { DOC_CREATE = 0, DOC_CREATE_NEW = 1 };

RECERR kRecDuplicateImg(int32_t sid, void *h, void **out);

/* The output formats the stand-in writes (Settings.OutputFormat): plain UTF-8 text. */
static const char *const g_formats[] = { "TEXT" };
static const char g_magic[8] = "KAPIDC1\n";
static kapi_doc **g_docs;
static int g_ndocs, g_cap;

kapi_doc *kapi_doc_get(void *h, const char *func, RECERR *rc)
{
	for (int i = 0; h != NULL && i < g_ndocs; i++)
		if (g_docs[i] == h)
			return h;
	*rc = kapi_error(RECERR_InvalidHandle, "%s: %p is not an open document", func, h);
	return NULL;
}

kapi_page *kapi_doc_page(kapi_doc *d, int i, const char *func, RECERR *rc)
{
	if (i >= 0 && i < d->n)
		return d->pages[i];
	*rc = kapi_error(RECERR_InvalidArgument, "%s: page %d asked of a document of %d pages", func, i, d->n);
	return NULL;
}

static kapi_doc *doc_new(const char *name)
{
	kapi_doc *d = calloc(1, sizeof(*d));
	if (d == NULL || (d->file = kapi_strdup(name)) == NULL)
	{
		free(d);
		return NULL;
	}
	if (g_ndocs == g_cap)
	{
		kapi_doc **n = realloc(g_docs, (g_cap * 2 + 8) * sizeof(*n));
		if (n == NULL)
		{
			free(d->file);
			free(d);
			return NULL;
		}
		g_docs = n;
		g_cap = g_cap * 2 + 8;
	}
	g_docs[g_ndocs++] = d;
	return d;
}

static void doc_free(kapi_doc *d)
{
	for (int i = 0; i < g_ndocs; i++)
		if (g_docs[i] == d)
			g_docs[i] = g_docs[--g_ndocs];
	kapi_find_forget(d);
	for (int i = 0; i < d->n; i++)
		if (d->pages[i] != NULL)
			kapi_page_free(d->pages[i]);
	free(d->pages);
	free(d->marks);
	free(d->file);
	free(d);
}

/* Drops the marks of a page that leaves the document. */
static void drop_marks(kapi_doc *d, kapi_page *p)
{
	int k = 0;
	for (int i = 0; i < d->nmarks; i++)
		if (d->marks[i].page != p)
			d->marks[k++] = d->marks[i];
	d->nmarks = k;
}

static RECERR doc_write(kapi_doc *d, const char *name, const char *func)
{
	FILE *f = kapi_file_open(name, "wb");
	if (f == NULL)
		return kapi_error(RECERR_FileIOError, "%s: the document %s cannot be written", func, name);
	fwrite(g_magic, 1, sizeof(g_magic), f);
	kapi_put_int(f, d->n);
	for (int i = 0; i < d->n; i++)
		kapi_write_page(f, d->pages[i]);
	return fclose(f) == 0 ? RECERR_OK : kapi_error(RECERR_FileIOError, "%s: the document %s cannot be written", func, name);
}

/* TRUE when f starts with the document magic. */
static int is_doc(FILE *f)
{
	char magic[8];
	return fread(magic, 1, 8, f) == 8 && memcmp(magic, g_magic, 8) == 0;
}

static RECERR create_doc(int sid, const char *name, void **out, int mode)
{
	kapi_doc *d;
	RECERR rc = kapi_check_sid(sid, "RecCreateDoc");
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	if (name == NULL || *name == 0 || mode < DOC_CREATE || mode > DOC_CREATE_NEW)
		return kapi_error(RECERR_InvalidArgument, "RecCreateDoc: no file name given, or open mode %d unknown", mode);
	if (mode == DOC_CREATE_NEW && kapi_file_exists(name))
		return kapi_error(RECERR_FileIOError, "RecCreateDoc: the file %s exists", name);
	if ((d = doc_new(name)) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "RecCreateDoc: no memory");
	if ((rc = doc_write(d, name, "RecCreateDoc")) != RECERR_OK)
		doc_free(d);
	else
		*out = d;
	return rc;
}

/* RECERR RecCreateDoc(int sid, const char *file, HDOC *doc, DOCOPENMODE mode)
   A new, empty document, written to its file at once. */
KAPI_EXPORT RECERR RecCreateDoc(int32_t sid, const char *name, void **out, int32_t mode)
{
	LOCKED(create_doc(sid, name, out, mode));
}

static RECERR open_doc(int sid, const char *name, void **out)
{
	int32_t n;
	int ok;
	kapi_doc *d;
	FILE *f;
	RECERR rc = kapi_check_sid(sid, "RecOpenDoc");
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	if ((f = kapi_file_open(name, "rb")) == NULL)
		return kapi_error(RECERR_FileNotFound, "RecOpenDoc: the document %s cannot be opened", name);
	d = doc_new(name);
	ok = d != NULL && is_doc(f) && kapi_get_int(f, &n) && n >= 0 && n < (1 << 20) && (d->pages = calloc(n + 1, sizeof(kapi_page *))) != NULL;
	for (; ok && d->n < n; d->n++)
		ok = kapi_read_page(f, &d->pages[d->n]);
	fclose(f);
	if (ok)
	{
		*out = d;
		return RECERR_OK;
	}
	if (d != NULL)
		doc_free(d);
	return kapi_error(RECERR_FileIOError, "RecOpenDoc: %s is not a document", name);
}

/* RECERR RecOpenDoc(int sid, const char *file, HDOC *doc) */
KAPI_EXPORT RECERR RecOpenDoc(int32_t sid, const char *name, void **out)
{
	LOCKED(open_doc(sid, name, out));
}

static RECERR close_doc(void *h)
{
	RECERR rc = RECERR_OK;
	kapi_doc *d = kapi_doc_get(h, "RecCloseDoc", &rc);
	if (d != NULL)
		doc_free(d);
	return rc;
}

/* RECERR RecCloseDoc(int sid, HDOC doc) - closes the document without saving it; the
   collection is not needed for that, so a finalizer may close it after the collection is gone. */
KAPI_EXPORT RECERR RecCloseDoc(int32_t sid, void *h)
{
	LOCKED(close_doc(h));
}

static RECERR save_doc(int sid, void *h, const char *name)
{
	RECERR rc = kapi_check_sid(sid, "RecSaveDoc");
	kapi_doc *d = rc == RECERR_OK ? kapi_doc_get(h, "RecSaveDoc", &rc) : NULL;
	return d == NULL ? rc : doc_write(d, name != NULL && *name ? name : d->file, "RecSaveDoc");
}

/* RECERR RecSaveDoc(int sid, HDOC doc, const char *file) - file NULL or empty: the document's own. */
KAPI_EXPORT RECERR RecSaveDoc(int32_t sid, void *h, const char *name)
{
	LOCKED(save_doc(sid, h, name));
}

static RECERR delete_doc(const char *name)
{
	FILE *f = name != NULL ? kapi_file_open(name, "rb") : NULL;
	int ok;
	if (f == NULL)
		return kapi_error(RECERR_FileNotFound, "RecDeleteDoc: the document %s cannot be opened", name ? name : "(null)");
	ok = is_doc(f);
	fclose(f);
	return ok ? kapi_file_remove(name) : kapi_error(RECERR_InvalidArgument, "RecDeleteDoc: %s is not a document", name);
}

/* RECERR RecDeleteDoc(const char *file) - removes a document file (and nothing else). */
KAPI_EXPORT RECERR RecDeleteDoc(const char *name)
{
	LOCKED(delete_doc(name));
}

/* The document of h for a call of session sid, or NULL with the error recorded. */
static kapi_doc *doc_of(int sid, void *h, const char *func, RECERR *rc)
{
	*rc = kapi_check_sid(sid, func);
	return *rc == RECERR_OK ? kapi_doc_get(h, func, rc) : NULL;
}

static RECERR page_count(int sid, void *h, int32_t *n)
{
	RECERR rc;
	kapi_doc *d = doc_of(sid, h, "RecGetPageCount", &rc);
	*n = d != NULL ? d->n : 0;
	return rc;
}

/* RECERR RecGetPageCount(int sid, HDOC doc, int *count) */
KAPI_EXPORT RECERR RecGetPageCount(int32_t sid, void *h, int32_t *n)
{
	LOCKED(page_count(sid, h, n));
}

/* A copy of page h for the document; the page itself is freed when the session's
   APIPlus.FreehPageAfterInsert says so. The copy keeps its letters in the document file. */
static RECERR take_page(int sid, void *h, kapi_page **out, const char *func)
{
	int freeh = 0;
	void *copy = NULL;
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, func, &rc);
	if (p == NULL || (rc = kRecDuplicateImg(sid, h, &copy)) != RECERR_OK)
		return rc;
	*out = copy;
	(*out)->sflags |= SFLAGS_SAVELETTERS;
	if (kapi_setting_int(sid, "APIPlus.FreehPageAfterInsert", &freeh) == RECERR_OK && freeh)
		kapi_page_free(p);
	return RECERR_OK;
}

static RECERR put_page(int sid, void *hd, void *h, int at, int update)
{
	const char *func = update ? "RecUpdatePage" : "RecInsertPage";
	RECERR rc;
	kapi_doc *d = doc_of(sid, hd, func, &rc);
	kapi_page *p = NULL;
	if (d == NULL)
		return rc;
	if (at < 0 || at > d->n - update)
		return kapi_error(RECERR_InvalidArgument, "%s: page index %d in a document of %d pages", func, at, d->n);
	if (!update)
	{
		kapi_page **n = realloc(d->pages, (d->n + 1) * sizeof(*n));
		if (n == NULL)
			return kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
		d->pages = n;
	}
	if ((rc = take_page(sid, h, &p, func)) != RECERR_OK)
		return rc;
	if (update)
	{
		drop_marks(d, d->pages[at]);
		kapi_page_free(d->pages[at]);
	}
	else
		memmove(&d->pages[at + 1], &d->pages[at], (d->n++ - at) * sizeof(*d->pages));
	d->pages[at] = p;
	return RECERR_OK;
}

/* RECERR RecInsertPage(int sid, HDOC doc, HIMG page, int n) - a copy of the page becomes page n
   (0 to the page count). */
KAPI_EXPORT RECERR RecInsertPage(int32_t sid, void *hd, void *h, int32_t n)
{
	LOCKED(put_page(sid, hd, h, n, FALSE));
}

/* RECERR RecUpdatePage(int sid, HDOC doc, int n, HIMG page) - a copy of the page replaces page n. */
KAPI_EXPORT RECERR RecUpdatePage(int32_t sid, void *hd, int32_t n, void *h)
{
	LOCKED(put_page(sid, hd, h, n, TRUE));
}

static RECERR delete_page(int sid, void *h, int i)
{
	RECERR rc;
	kapi_doc *d = doc_of(sid, h, "RecDeletePage", &rc);
	kapi_page *p = d != NULL ? kapi_doc_page(d, i, "RecDeletePage", &rc) : NULL;
	if (p == NULL)
		return rc;
	drop_marks(d, p);
	kapi_page_free(p);
	memmove(&d->pages[i], &d->pages[i + 1], (--d->n - i) * sizeof(*d->pages));
	return RECERR_OK;
}

/* RECERR RecDeletePage(int sid, HDOC doc, int n) */
KAPI_EXPORT RECERR RecDeletePage(int32_t sid, void *h, int32_t n)
{
	LOCKED(delete_page(sid, h, n));
}

static RECERR move_page(int sid, void *h, int from, int to)
{
	RECERR rc;
	kapi_doc *d = doc_of(sid, h, "RecMovePage", &rc);
	kapi_page *p = d != NULL ? kapi_doc_page(d, from, "RecMovePage", &rc) : NULL;
	if (p == NULL || kapi_doc_page(d, to, "RecMovePage", &rc) == NULL)
		return rc;
	if (from < to)
		memmove(&d->pages[from], &d->pages[from + 1], (to - from) * sizeof(*d->pages));
	else
		memmove(&d->pages[to + 1], &d->pages[to], (from - to) * sizeof(*d->pages));
	d->pages[to] = p;
	return RECERR_OK;
}

/* RECERR RecMovePage(int sid, HDOC doc, int from, int to) - page from becomes page to. */
KAPI_EXPORT RECERR RecMovePage(int32_t sid, void *h, int32_t from, int32_t to)
{
	LOCKED(move_page(sid, h, from, to));
}

static RECERR get_page(int sid, void *h, int i, void **out)
{
	RECERR rc;
	kapi_doc *d = doc_of(sid, h, "RecGetPage", &rc);
	kapi_page *p = d != NULL ? kapi_doc_page(d, i, "RecGetPage", &rc) : NULL;
	*out = NULL;
	return p == NULL ? rc : kRecDuplicateImg(sid, p, out);
}

/* RECERR RecGetPage(int sid, HDOC doc, int n, HIMG *page) - a copy of page n for the caller. */
KAPI_EXPORT RECERR RecGetPage(int32_t sid, void *h, int32_t n, void **out)
{
	LOCKED(get_page(sid, h, n, out));
}

static RECERR page_statistics(int sid, void *h, int i, STATISTIC *st)
{
	int rejected = 0xFFFD;
	RECERR rc;
	kapi_doc *d = doc_of(sid, h, "RecGetPageStatistics", &rc);
	kapi_page *p = d != NULL ? kapi_doc_page(d, i, "RecGetPageStatistics", &rc) : NULL;
	if (p == NULL)
		return rc;
	kapi_setting_int(sid, "Kernel.Chr.Rejected", &rejected);
	kapi_page_stats(p, rejected, st);
	return RECERR_OK;
}

/* RECERR RecGetPageStatistics(int sid, HDOC doc, int n, STATISTIC *stat)
   Counted from the page's letters: the letters other than spaces, the suspect ones among them
   (error level from RE_SUSPECT_THR), the rejected ones and the word ends. */
KAPI_EXPORT RECERR RecGetPageStatistics(int32_t sid, void *h, int32_t n, STATISTIC *st)
{
	LOCKED(page_statistics(sid, h, n, st));
}

static RECERR all_formats(int32_t *n, WCHR **names)
{
	size_t len = 0, k = 0;
	int count = sizeof(g_formats) / sizeof(*g_formats);
	for (int i = 0; i < count; i++)
		len += strlen(g_formats[i]) + 1;
	*n = 0;
	if ((*names = malloc(len * sizeof(WCHR))) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "RecGetAllOutputFormats: no memory");
	for (int i = 0; i < count; i++)
		for (size_t j = 0; j <= strlen(g_formats[i]); j++)
			(*names)[k++] = (unsigned char)g_formats[i][j];
	*n = count;
	return RECERR_OK;
}

/* RECERR RecGetAllOutputFormats(int *count, WCHAR **names)
   The names of the output formats the stand-in writes, back to back, each ended by a 0 (kRecFree). */
KAPI_EXPORT RECERR RecGetAllOutputFormats(int32_t *n, WCHR **names)
{
	LOCKED(all_formats(n, names));
}

/* Writes pages[idx[0..n-1]] of d in the session's output format to the file name: the text of
   each page, a form feed between pages. */
static RECERR convert(int sid, kapi_doc *d, const int32_t *idx, int n, const char *name, const char *func)
{
	const char *format = "";
	RECERR rc = RECERR_OK;
	FILE *f;
	kapi_setting_string(sid, "APIPlus.Output.TextFormat", &format);
	if (format == NULL || strcasecmp(format, g_formats[0]) != 0)
		return kapi_error(RECERR_InvalidArgument, "%s: the output format \"%s\" is not one the engine writes", func, format ? format : "");
	for (int i = 0; i < n; i++)
		if (kapi_doc_page(d, idx != NULL ? idx[i] : i, func, &rc) == NULL)
			return rc;
	if (name == NULL || *name == 0 || (f = kapi_file_open(name, "wb")) == NULL)
		return kapi_error(RECERR_FileIOError, "%s: the output file %s cannot be written", func, name ? name : "(null)");
	for (int i = 0; i < n && rc == RECERR_OK; i++)
	{
		WCHR *t = kapi_page_text(d->pages[idx != NULL ? idx[i] : i], TRUE, NULL, NULL);
		char *s = kapi_utf16_to_utf8(t);
		if (s == NULL)
			rc = kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
		else
			fprintf(f, "%s%s", i > 0 ? "\f" : "", s);
		free(t);
		free(s);
	}
	if (fclose(f) != 0 && rc == RECERR_OK)
		rc = kapi_error(RECERR_FileIOError, "%s: the output file %s cannot be written", func, name);
	return rc;
}

static RECERR convert_doc(int sid, void *h, const char *name)
{
	RECERR rc;
	kapi_doc *d = doc_of(sid, h, "RecConvert2Doc", &rc);
	return d == NULL ? rc : convert(sid, d, NULL, d->n, name, "RecConvert2Doc");
}

/* RECERR RecConvert2Doc(int sid, HDOC doc, const char *file)
   Writes the document's recognised text in the output format of the session's settings. */
KAPI_EXPORT RECERR RecConvert2Doc(int32_t sid, void *h, const char *name)
{
	LOCKED(convert_doc(sid, h, name));
}

static RECERR set_call(int sid, void *h, const int32_t *pages, int n, const WCHR *tmpl, WCHR **out, const char *func)
{
	RECERR rc;
	kapi_doc *d = doc_of(sid, h, func, &rc);
	char *name;
	if (d == NULL)
		return rc;
	for (int i = 0; i < n; i++)
		if (pages == NULL || kapi_doc_page(d, pages[i], func, &rc) == NULL)
			return pages == NULL ? kapi_error(RECERR_InvalidArgument, "%s: no page list given", func) : rc;
	if (out != NULL)
	{
		*out = kapi_wcsdup(tmpl);
		return RECERR_OK;
	}
	name = kapi_utf16_to_utf8(tmpl);
	rc = convert(sid, d, pages, n, name, func);
	free(name);
	return rc;
}

/* RECERR RecSETDialog(HWND wnd, int sid, HDOC doc, const int *pages, int n, const WCHAR *template, WCHAR **newtemplate)
   The stand-in can show no dialog: the template comes back unchanged (kRecFree). */
KAPI_EXPORT RECERR RecSETDialog(void *wnd, int32_t sid, void *h, const int32_t *pages, int32_t n, const WCHR *tmpl, WCHR **out)
{
	*out = NULL;
	LOCKED(set_call(sid, h, pages, n, tmpl, out, "RecSETDialog"));
}

/* RECERR RecExecuteSET(int sid, HDOC doc, const int *pages, int n, const WCHAR *template)
   The stand-in's export template is the name of the output file: the pages given, in that order,
   are written there as RecConvert2Doc writes a document. */
KAPI_EXPORT RECERR RecExecuteSET(int32_t sid, void *h, const int32_t *pages, int32_t n, const WCHR *tmpl)
{
	LOCKED(set_call(sid, h, pages, n, tmpl, NULL, "RecExecuteSET"));
}
