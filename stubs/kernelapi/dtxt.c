/*
 * dtxt.c - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: direct text export, searchable PDF files and one-touch processing of image files.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <errno.h>

#include "recog.h"
#include "imgfile.h"

/* C# ArgTypes.ONETOUCH_CB.CallBackDelegate: TRUE to go on with the next page. */
typedef BOOL (*ONETOUCH_CB)(int32_t page, RECERR rc, void *context);

/* Exports used here. */
RECERR kRecSettingLoadW(int32_t sid, const WCHR *filename);
int32_t kRecCreateSettingsCollection(int32_t source_sid);
RECERR kRecDeleteSettingsCollection(int32_t sid);

static RECERR check_format(int sid, const char *func)
{
	int format = DTXT_TXT;
	kapi_setting_int(sid, "Kernel.DTXT.DirectTxtFormat", &format);
	return format == DTXT_TXT ? RECERR_OK
	       : kapi_error(RECERR_InvalidArgument, "%s: the engine writes plain text (DTXT_TXT) only, not format %d", func, format);
}

/* Appends the text of a page to f; pages after the first start with a form feed. */
static void put_page(FILE *f, const kapi_page *p, int first)
{
	char *s = kapi_letters_text(p);
	if (!first)
		fputc('\f', f);
	fputs(s != NULL ? s : "", f);
	free(s);
}

static RECERR convert(int sid, void *const *pages, int n, int ii, const char *name, const char *func)
{
	RECERR rc = kapi_check_sid(sid, func);
	char *buf = NULL;
	size_t size = 0;
	FILE *f;
	if (rc != RECERR_OK || (rc = check_format(sid, func)) != RECERR_OK)
		return rc;
	if (name == NULL || *name == 0 || pages == NULL || n <= 0 || ii < II_BW || ii > II_ORIGINAL)
		return kapi_error(RECERR_InvalidArgument, "%s: no file name, no page or no image index %d", func, ii);
	for (int i = 0; i < n; i++)
		if (kapi_page_get(pages[i], func, &rc) == NULL)
			return rc;
	if ((f = open_memstream(&buf, &size)) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
	for (int i = 0; i < n; i++)
		put_page(f, pages[i], i == 0);
	fclose(f);
	rc = kapi_file_write_all(name, buf, size, FALSE);
	free(buf);
	return rc;
}

/* RECERR kRecConvert2DTXT(int sid, const HIMG *pages, int n, const char *file)
   Writes the recognised text of the pages into a file in the session's DTXT format: plain
   UTF-8 text, a line per text line, an empty line between zones, a form feed between pages. */
KAPI_EXPORT RECERR kRecConvert2DTXT(int32_t sid, void *const *pages, int32_t n, const char *name)
{
	LOCKED(convert(sid, pages, n, II_CURRENT, name, "kRecConvert2DTXT"));
}

/* RECERR kRecConvert2DTXTEx(int sid, const HIMG *pages, int n, IMAGEINDEX ii, const char *file)
   As kRecConvert2DTXT; the text is the same whichever image ii names. */
KAPI_EXPORT RECERR kRecConvert2DTXTEx(int32_t sid, void *const *pages, int32_t n, int32_t ii, const char *name)
{
	LOCKED(convert(sid, pages, n, ii, name, "kRecConvert2DTXTEx"));
}

static RECERR searchable(int sid, const char *name, int from, void *const *pages, int n, int ii)
{
	const char *func = "kRecMakePagesSearchable";
	char base[] = "/tmp/kapi-pdf-XXXXXX", pdf[40];
	RECERR rc = kapi_check_sid(sid, func);
	TessBaseAPI *api;
	TessResultRenderer *r;
	unsigned char *data;
	size_t size;
	int fd, ok, stop = FALSE;
	if (rc != RECERR_OK)
		return rc;
	if (name == NULL || *name == 0 || pages == NULL || n <= 0)
		return kapi_error(RECERR_InvalidArgument, "%s: no file name or no page given", func);
	if (from != 0)
		return kapi_error(RECERR_InvalidArgument, "%s: the engine writes whole files, from page 0, not from page %d", func, from);
	for (int i = 0; i < n; i++)
	{
		kapi_page *p = kapi_page_get(pages[i], func, &rc);
		if (p == NULL || kapi_page_pix(p, ii, func, &rc) == NULL)
			return rc;
	}
	if ((api = kapi_tess(sid, NULL, func, &rc)) == NULL)
		return rc;
	if ((fd = mkstemp(base)) < 0)
		return kapi_error_ext(RECERR_FileIOError, errno, "%s: no temporary file", func);
	close(fd);
	snprintf(pdf, sizeof(pdf), "%s.pdf", base);
	r = TessPDFRendererCreate(base, TessBaseAPIGetDatapath(api), FALSE);
	ok = r != NULL && TessResultRendererBeginDocument(r, "");
	for (int i = 0; ok && !stop && i < n; i++)
	{
		PIX *pix = kapi_page_pix(pages[i], ii, func, &rc);
		TessBaseAPISetPageSegMode(api, PSM_AUTO);
		TessBaseAPISetImage2(api, pix);
		ok = TessBaseAPIRecognize(api, NULL) == 0 && TessResultRendererAddImage(r, api);
		stop = !kapi_progress(sid, (i + 1) * 100 / n);
	}
	ok = ok && TessResultRendererEndDocument(r);
	if (r != NULL)
		TessDeleteResultRenderer(r);
	TessBaseAPIClear(api);
	if (stop)
		rc = kapi_error(RECERR_Canceled, "%s: the progress monitor stopped the work", func);
	else if (!ok || kapi_file_read_all(pdf, &data, &size) != RECERR_OK)
		rc = kapi_error(RECERR_FileIOError, "%s: Tesseract could not write the PDF file", func);
	else
	{
		rc = kapi_file_write_all(name, data, size, FALSE);
		free(data);
	}
	unlink(base);
	unlink(pdf);
	return rc;
}

/* RECERR kRecMakePagesSearchable(int sid, const char *file, int fromPage, const HIMG *pages, int n, IMAGEINDEX ii)
   Writes the images ii of the pages as a PDF file with their text, as Tesseract reads it, laid
   invisibly over them. The stand-in writes whole files: fromPage must be 0. */
KAPI_EXPORT RECERR kRecMakePagesSearchable(int32_t sid, const char *name, int32_t from, void *const *pages, int32_t n, int32_t ii)
{
	LOCKED(searchable(sid, name, from, pages, n, ii));
}

/* C# ArgTypes._RPPERRORS: the calling thread's list of the page errors of its last
   kRecProcessPages(Ex); obj is -1, the errors being those of whole pages. */
#pragma pack(push, 2)
typedef struct RPPERRORS { struct RPPERRORS *next; int32_t rc, obj, page; } RPPERRORS;
#pragma pack(pop)
static __thread RPPERRORS *t_rpp;

/* RECERR kRecGetRPPErrorList(RPPERRORS **list): the list stays the engine's. */
KAPI_EXPORT RECERR kRecGetRPPErrorList(RPPERRORS **list)
{
	*list = t_rpp;
	return RECERR_OK;
}

/* Recognises every page of one image file, appending its text to out and its errors to *rpp. */
static RECERR process_file(int sid, const char *name, FILE *out, int *pageno, ONETOUCH_CB cb, void *ctx, int *stop, RPPERRORS ***rpp, const char *func)
{
	unsigned char *data;
	size_t size;
	RECERR first, rc = kapi_file_read_all(name, &data, &size);
	int count = rc == RECERR_OK ? kapi_data_page_count(data, size) : 0;
	RPPERRORS *e;
	if (rc == RECERR_OK && count <= 0)
		rc = kapi_error(RECERR_FileIOError, "%s: %s is not an image the engine can read", func, name);
	first = rc;
	for (int i = 0; i < (rc == RECERR_OK ? count : 1) && !*stop; i++)
	{
		PIX *pix = rc == RECERR_OK ? kapi_data_page(data, size, i) : NULL;
		kapi_page *p = pix != NULL ? kapi_page_new(pix) : NULL;
		RECERR prc = rc != RECERR_OK ? rc : p == NULL ? kapi_error(RECERR_FileIOError, "%s: page %d of %s cannot be read", func, i, name)
		                                              : kapi_recognize(sid, p, NULL, func);
		if (prc == RECERR_OK)
			put_page(out, p, *pageno == 0);
		if (p != NULL)
			kapi_page_free(p);
		else
			pixDestroy(&pix);
		if (first == RECERR_OK)
			first = prc;
		if (prc != RECERR_OK && (e = calloc(1, sizeof(*e))) != NULL)
		{
			e->rc = prc;
			e->obj = -1;
			e->page = *pageno;
			**rpp = e;
			*rpp = &e->next;
		}
		*stop = prc == RECERR_Canceled || (cb != NULL && !cb(*pageno, prc, ctx));
		(*pageno)++;
	}
	if (rc == RECERR_OK)
		free(data);
	return first;
}

static RECERR process(int sid, const WCHR *doc, const WCHR *const *files, ONETOUCH_CB cb, void *ctx, const WCHR *tmpl, const char *func)
{
	RECERR rc = kapi_check_sid(sid, func), first = RECERR_OK;
	int use = sid, pageno = 0, stop = FALSE;
	char *buf = NULL, *name;
	size_t size = 0;
	FILE *out = NULL;
	RPPERRORS **tail = &t_rpp;
	while (t_rpp != NULL)
	{
		RPPERRORS *e = t_rpp;
		t_rpp = e->next;
		free(e);
	}
	if (rc != RECERR_OK)
		return rc;
	if (doc == NULL || *doc == 0)
		return kapi_error(RECERR_InvalidArgument, "%s: no document file given", func);
	if (files == NULL || files[0] == NULL)
		return kapi_error(RECERR_IP217, "%s: no image file given", func);
	if (tmpl != NULL && *tmpl && ((use = kRecCreateSettingsCollection(sid)) < 0 || (rc = kRecSettingLoadW(use, tmpl)) != RECERR_OK))
	{
		if (use >= 0)
			kRecDeleteSettingsCollection(use);
		return use < 0 ? RECERR_NoMoreSID : rc;
	}
	if ((rc = check_format(use, func)) == RECERR_OK && (out = open_memstream(&buf, &size)) == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
	for (int f = 0; rc == RECERR_OK && files[f] != NULL && !stop; f++)
	{
		RECERR frc;
		name = kapi_utf16_to_utf8(files[f]);
		frc = process_file(use, name, out, &pageno, cb, ctx, &stop, &tail, func);
		first = first != RECERR_OK ? first : frc;
		free(name);
	}
	if (rc == RECERR_OK)
	{
		fclose(out);
		name = kapi_utf16_to_utf8(doc);
		rc = kapi_file_write_all(name, buf, size, FALSE);
		free(name);
		free(buf);
	}
	if (use != sid)
		kRecDeleteSettingsCollection(use);
	return rc != RECERR_OK ? rc : first;
}

/* RECERR kRecProcessPages(int sid, const WCHAR *doc, const WCHAR **images, ONETOUCH_CB cb, void *ctx, const WCHAR *template)
   Loads every page of the image files (a NULL-ended list), recognises it and writes the text
   of all of them into doc as kRecConvert2DTXT does; cb hears of each page and may stop the
   work. A template is a settings file, loaded into a copy of the session for this work. */
KAPI_EXPORT RECERR kRecProcessPages(int32_t sid, const WCHR *doc, const WCHR *const *files, ONETOUCH_CB cb, void *ctx, const WCHR *tmpl)
{
	LOCKED(process(sid, doc, files, cb, ctx, tmpl, "kRecProcessPages"));
}

/* RECERR kRecProcessPagesEx(...) - as kRecProcessPages. */
KAPI_EXPORT RECERR kRecProcessPagesEx(int32_t sid, const WCHR *doc, const WCHR *const *files, ONETOUCH_CB cb, void *ctx, const WCHR *tmpl)
{
	LOCKED(process(sid, doc, files, cb, ctx, tmpl, "kRecProcessPagesEx"));
}
