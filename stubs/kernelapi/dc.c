/*
 * dc.c - stand-in for the closed kernelapi OCR engine library, built for this project's tests and
 * example: document classification projects, their classes and training documents.
 *
 * A project is its file (the stand-in's own tab-separated text, see write_project) and a folder
 * beside it, "<file>.files", where each class has a folder (class<id>) holding a copy of the image
 * file of each of its documents (doc<id><ext>). Projects live in memory from create or open to
 * close; file names may be disk paths or '*' engine memory files.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>
#include <leptonica/allheaders.h>

#include "dc.h"

static dcproject *g_projects = NULL;

/* ---- objects and handles ---- */

dcproject *dc_find_project(void *h)
{
	dcproject *p;
	for (p = g_projects; p != NULL && p != h; p = p->next)
		;
	return h != NULL ? p : NULL;
}

/* The classes of p, the alien class first. */
static dcclass *next_class(const dcproject *p, const dcclass *c)
{
	return c == NULL ? p->alien : c == p->alien ? p->classes : c->next;
}

dcclass *dc_find_class(void *h)
{
	dcproject *p;
	dcclass *c;
	for (p = g_projects; p != NULL && h != NULL; p = p->next)
		for (c = next_class(p, NULL); c != NULL; c = next_class(p, c))
			if (c == h)
				return c;
	return NULL;
}

dcdoc *dc_find_doc(void *h)
{
	dcproject *p;
	dcclass *c;
	dcdoc *d;
	for (p = g_projects; p != NULL && h != NULL; p = p->next)
		for (c = next_class(p, NULL); c != NULL; c = next_class(p, c))
			for (d = c->docs; d != NULL; d = d->next)
				if (d == h)
					return d;
	return NULL;
}


/* A change to the project; one that changes what training learns from also drops the model. */
static void touch(dcproject *p, int untrain)
{
	p->changed = TRUE;
	if (untrain)
		p->trained = FALSE;
}

static void doc_free(dcdoc *d)
{
	kapi_attrs_clear(&d->attrs);
	free(d->orig);
	free(d->file);
	free(d->text);
	dc_vec_free(&d->vec);
	free(d);
}

static void class_free(dcclass *c)
{
	while (c->docs != NULL)
	{
		dcdoc *d = c->docs;
		c->docs = d->next;
		doc_free(d);
	}
	kapi_attrs_clear(&c->attrs);
	dc_vocab_clear(&c->ngrams, -1);
	dc_vec_free(&c->vec);
	free(c->name);
	free(c);
}

static void project_free(dcproject *p)
{
	dcproject **pp;
	for (pp = &g_projects; *pp != NULL; pp = &(*pp)->next)
		if (*pp == p)
		{
			*pp = p->next;
			break;
		}
	while (p->classes != NULL)
	{
		dcclass *c = p->classes;
		p->classes = c->next;
		class_free(c);
	}
	if (p->alien != NULL)
		class_free(p->alien);
	dc_vocab_clear(&p->meta, -1);
	dc_vocab_clear(&p->stop, -1);
	kapi_attrs_clear(&p->seen);
	free(p->path);
	free(p);
}

static dcproject *project_new(const char *path, uint32_t flags)
{
	dcproject *p = calloc(1, sizeof(dcproject));
	if (p == NULL || (p->path = kapi_strdup(path)) == NULL)
	{
		free(p);
		return NULL;
	}
	p->flags = flags;
	p->threshold = 50;
	p->nextid = 1;
	p->next = g_projects;
	g_projects = p;
	return p;
}

static dcclass *class_new(dcproject *p, int id, const char *name, int alien)
{
	dcclass **pc = &p->classes, *c = calloc(1, sizeof(dcclass));
	if (c == NULL || (c->name = kapi_strdup(name)) == NULL)
	{
		free(c);
		return NULL;
	}
	c->id = id;
	c->alien = alien;
	c->proj = p;
	if (p->nextid <= id)
		p->nextid = id + 1;
	if (alien)
		pc = &p->alien;
	while (*pc != NULL)
		pc = &(*pc)->next;
	*pc = c;
	return c;
}

static void doc_append(dcclass *c, dcdoc *d)
{
	dcdoc **pd = &c->docs;
	while (*pd != NULL)
		pd = &(*pd)->next;
	d->next = NULL;
	d->cls = c;
	*pd = d;
}

static void doc_unlink(dcdoc *d)
{
	dcdoc **pd = &d->cls->docs;
	while (*pd != d)
		pd = &(*pd)->next;
	*pd = d->next;
}

/* ---- the project folder ---- */

static char *class_folder(const char *base, const dcclass *c)
{
	char *s = NULL;
	return asprintf(&s, "%s.files/class%d", base, c->id) < 0 ? NULL : s;
}

/* The copy of d's image file in class c's folder of the project file base; it keeps the extension. */
static char *doc_path(const char *base, const dcclass *c, const dcdoc *d)
{
	const char *b = strrchr(d->orig, '/'), *e;
	char *s = NULL;
	b = b != NULL ? b + 1 : d->orig;
	e = strrchr(b, '.');
	if (e == NULL || strlen(e) > 6)
		e = "";
	return asprintf(&s, "%s.files/class%d/doc%d%s", base, c->id, d->id, e) < 0 ? NULL : s;
}

/* Makes class c's folder of the project file base (engine memory files need none). */
static void make_folder(const char *base, const dcclass *c)
{
	char *s = NULL;
	if (kapi_is_memfile_name(base) || asprintf(&s, "%s.files", base) < 0)
		return;
	mkdir(s, 0777);
	free(s);
	if ((s = class_folder(base, c)) != NULL)
		mkdir(s, 0777);
	free(s);
}

static RECERR copy_file(const char *from, const char *to)
{
	unsigned char *data;
	size_t size;
	RECERR rc = kapi_file_read_all(from, &data, &size);
	if (rc == RECERR_OK)
		rc = kapi_file_write_all(to, data, size, FALSE);
	free(data);
	return rc;
}

/* ---- the project file ---- */

static void write_attrs(FILE *f, const kapi_attrs *a)
{
	for (int i = 0; i < a->count; i++)
	{
		char *k = kapi_utf16_to_utf8(a->items[i].key), *v = kapi_utf16_to_utf8(a->items[i].value);
		fputs("attr", f);
		dc_field(f, k ? k : "");
		dc_field(f, v ? v : "");
		fputc('\n', f);
		free(k), free(v);
	}
}

static RECERR write_project(const dcproject *p, const char *path)
{
	char *buf = NULL;
	size_t len = 0;
	const dcclass *c;
	const dcdoc *d;
	RECERR rc;
	FILE *f = open_memstream(&buf, &len);
	if (f == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "no memory to write '%s'", path);
	fprintf(f, "KAPIDC\t1\nproject\t%u\t%d\t%d\t%d\n", p->flags, p->threshold, p->classifier, p->nextid);
	dc_vocab_write(f, p->meta, DCV_META);
	dc_vocab_write(f, p->stop, DCV_STOP);
	dc_model_write(f, p, NULL);
	for (c = next_class(p, NULL); c != NULL; c = next_class(p, c))
	{
		fprintf(f, "class\t%d\t%d\t%d", c->id, c->alien, c->hidden);
		dc_field(f, c->name);
		fputc('\n', f);
		write_attrs(f, &c->attrs);
		dc_vocab_write(f, c->ngrams, DCV_NGRAM);
		for (d = c->docs; d != NULL; d = d->next)
		{
			fprintf(f, "doc\t%d\t%d\t%d", d->id, d->page, d->hidden);
			dc_field(f, d->orig);
			fputc('\n', f);
			write_attrs(f, &d->attrs);
			dc_model_write(f, p, d);
		}
	}
	fclose(f);
	rc = buf != NULL ? kapi_file_write_all(path, buf, len, FALSE) : kapi_error(RECERR_OutOfMemoryError, "no memory to write '%s'", path);
	free(buf);
	return rc;
}

static void unescape(char *s)
{
	char *o = s;
	for (; *s != 0; s++)
	{
		if (*s == '\\' && s[1] != 0)
		{
			s++;
			*o++ = *s == 't' ? '\t' : *s == 'n' ? '\n' : *s == 'r' ? '\r' : *s;
		}
		else
			*o++ = *s;
	}
	*o = 0;
}

/* Sets the attribute key of list to value (UTF-8); FALSE when it cannot. */
static int attr_put(kapi_attrs *list, const char *key, const char *value)
{
	WCHR *k = kapi_utf8_to_utf16(key), *v = kapi_utf8_to_utf16(value);
	int ok = k != NULL && v != NULL && set_attr(list, k, v) == RECERR_OK;
	free(k), free(v);
	return ok;
}

/* Reads the project file text into p (which has no classes yet); FALSE at the first bad line. */
static int read_project(dcproject *p, char *text)
{
	char *line, *next, *fields[16];
	dcclass *c = NULL;
	dcdoc *d = NULL;
	kapi_attrs *attrs = NULL;
	int n, lineno = 0, ok = TRUE;
	for (line = text; line != NULL && ok; line = next)
	{
		char *s = line;
		next = strchr(line, '\n');
		if (next != NULL)
			*next++ = 0;
		if (*line == 0)
			continue;
		for (n = 0; n < 16 && s != NULL; n++)
		{
			fields[n] = s;
			if ((s = strchr(s, '\t')) != NULL)
				*s++ = 0;
			unescape(fields[n]);
		}
		if (lineno++ == 0)
			ok = n == 2 && strcmp(fields[0], "KAPIDC") == 0 && strcmp(fields[1], "1") == 0;
		else if (strcmp(fields[0], "project") == 0 && n == 5)
		{
			p->flags = (uint32_t)strtoul(fields[1], NULL, 10);
			p->threshold = atoi(fields[2]);
			p->classifier = atoi(fields[3]);
			p->nextid = atoi(fields[4]);
		}
		else if (strcmp(fields[0], "class") == 0 && n == 5)
		{
			ok = (atoi(fields[2]) == 0 || p->alien == NULL) && (c = class_new(p, atoi(fields[1]), fields[4], atoi(fields[2]) != 0)) != NULL;
			if (ok)
			{
				c->hidden = atoi(fields[3]);
				attrs = &c->attrs;
				d = NULL;
			}
		}
		else if (strcmp(fields[0], "doc") == 0 && n == 5 && c != NULL)
		{
			ok = (d = calloc(1, sizeof(dcdoc))) != NULL;
			if (ok)
			{
				d->id = atoi(fields[1]);
				d->page = atoi(fields[2]);
				d->hidden = atoi(fields[3]);
				d->orig = kapi_strdup(fields[4]);
				doc_append(c, d);
				d->file = doc_path(p->path, c, d);
				attrs = &d->attrs;
				if (p->nextid <= d->id)
					p->nextid = d->id + 1;
			}
		}
		else if (strcmp(fields[0], "attr") == 0 && n == 3 && attrs != NULL)
			ok = attr_put(attrs, fields[1], fields[2]);
		else if (strcmp(fields[0], "text") == 0 || strcmp(fields[0], "trained") == 0)
			ok = dc_model_read(p, d, fields, n);
		else if ((ok = dc_vocab_read(&p->meta, DCV_META, fields, n)) < 0 && (ok = dc_vocab_read(&p->stop, DCV_STOP, fields, n)) < 0)
			ok = c != NULL && dc_vocab_read(&c->ngrams, DCV_NGRAM, fields, n) > 0;
	}
	return ok && p->alien != NULL;
}

/* ---- projects ---- */

/* RECERR kRecCreateDCProject(int sid, LPCSTR file, UINT flags, HDCPROJECT *project)
   Creates an empty project (with its alien class) to be saved as file. A file that exists is
   replaced only with the flag DC_OVERWRITE (1); other flags are not known. */
KAPI_EXPORT RECERR kRecCreateDCProject(int32_t sid, const char *file, uint32_t flags, void **project)
{
	dcproject *p;
	RECERR rc;
	*project = NULL;
	kapi_lock();
	if ((rc = kapi_check_sid(sid, __func__)) != RECERR_OK)
		;
	else if (file == NULL || *file == 0 || (flags & ~(uint32_t)DC_OVERWRITE) != 0)
		rc = kapi_error(RECERR_InvalidArgument, "%s: no file name, or flags 0x%X other than DC_OVERWRITE (1)", __func__, flags);
	else if (kapi_file_exists(file) && !(flags & DC_OVERWRITE))
		rc = kapi_error(RECERR_InvalidArgument, "%s: the file '%s' exists and the flag DC_OVERWRITE (1) is not given", __func__, file);
	else if ((p = project_new(file, flags)) == NULL || class_new(p, p->nextid, "Alien", TRUE) == NULL)
	{
		if (p != NULL)
			project_free(p);
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", __func__);
	}
	else
	{
		p->changed = TRUE;
		p->sid = sid;
		*project = p;
	}
	kapi_unlock();
	return rc;
}

/* RECERR kRecOpenDCProject(int sid, LPCSTR file, HDCPROJECT *project)
   Opens a project saved by kRecSaveDCProject or kRecExportDCProject. */
KAPI_EXPORT RECERR kRecOpenDCProject(int32_t sid, const char *file, void **project)
{
	unsigned char *text = NULL;
	size_t size;
	dcproject *p;
	RECERR rc;
	*project = NULL;
	kapi_lock();
	if ((rc = kapi_check_sid(sid, __func__)) == RECERR_OK && (rc = kapi_file_read_all(file, &text, &size)) == RECERR_OK)
	{
		if ((p = project_new(file, 0)) == NULL)
			rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", __func__);
		else if (!read_project(p, (char *)text))
		{
			project_free(p);
			rc = kapi_error(RECERR_FileIOError, "%s: '%s' is not a document classification project file", __func__, file);
		}
		else
		{
			p->sid = sid;
			p->trained = p->trained && dc_model_build(p);
			*project = p;
		}
	}
	free(text);
	kapi_unlock();
	return rc;
}

/* RECERR kRecSaveDCProject(int sid, HDCPROJECT project)
   Writes the project to its file. */
KAPI_EXPORT RECERR kRecSaveDCProject(int32_t sid, void *project)
{
	WITH(dcproject, p, dc_find_project, project,
		if ((rc = kapi_check_sid(sid, __func__)) == RECERR_OK && (rc = write_project(p, p->path)) == RECERR_OK)
			p->changed = FALSE;
	);
}

/* RECERR kRecExportDCProject(int sid, HDCPROJECT project, LPCSTR file)
   Writes the project as another project file with its own folder of document copies; the open
   project keeps its file and its changed state. */
KAPI_EXPORT RECERR kRecExportDCProject(int32_t sid, void *project, const char *file)
{
	WITH(dcproject, p, dc_find_project, project,
		dcclass *c;
		dcdoc *d;
		if ((rc = kapi_check_sid(sid, __func__)) == RECERR_OK && file == NULL)
			rc = kapi_error(RECERR_InvalidArgument, "%s: no file name", __func__);
		if (rc == RECERR_OK)
			rc = write_project(p, file);
		for (c = next_class(p, NULL); c != NULL && rc == RECERR_OK; c = next_class(p, c))
		{
			make_folder(file, c);
			for (d = c->docs; d != NULL && rc == RECERR_OK; d = d->next)
			{
				char *to = doc_path(file, c, d);
				rc = to != NULL ? copy_file(d->file, to) : RECERR_OutOfMemoryError;
				free(to);
			}
		}
	);
}

/* RECERR kRecCloseDCProject(HDCPROJECT project)
   Releases the project; its handles and those of its classes and documents become invalid. */
KAPI_EXPORT RECERR kRecCloseDCProject(void *project)
{
	WITH(dcproject, p, dc_find_project, project, project_free(p););
}

/* RECERR kRecIsDCProjectChanged(HDCPROJECT project, BOOL *changed) */
KAPI_EXPORT RECERR kRecIsDCProjectChanged(void *project, BOOL *changed)
{
	*changed = FALSE;
	WITH(dcproject, p, dc_find_project, project, *changed = p->changed;);
}

/* RECERR kRecIsDCProjectTrained(HDCPROJECT project, BOOL *trained) */
KAPI_EXPORT RECERR kRecIsDCProjectTrained(void *project, BOOL *trained)
{
	*trained = FALSE;
	WITH(dcproject, p, dc_find_project, project, *trained = p->trained;);
}

/* RECERR kRecGetDCConfidenceThreshold(HDCPROJECT project, int *confidence) */
KAPI_EXPORT RECERR kRecGetDCConfidenceThreshold(void *project, int32_t *confidence)
{
	*confidence = 0;
	WITH(dcproject, p, dc_find_project, project, *confidence = p->threshold;);
}

/* RECERR kRecSetDCConfidenceThreshold(HDCPROJECT project, int confidence)
   The confidence (0 to 100) a best match needs to count as confident. */
KAPI_EXPORT RECERR kRecSetDCConfidenceThreshold(void *project, int32_t confidence)
{
	WITH(dcproject, p, dc_find_project, project,
		if (confidence < 0 || confidence > 100)
			rc = kapi_error(RECERR_InvalidArgument, "%s: the confidence %d is not within 0 to 100", __func__, confidence);
		else if (p->threshold != confidence)
		{
			p->threshold = confidence;
			touch(p, FALSE);
		}
	);
}

/* RECERR kRecGetDCClassifier(HDCPROJECT project, int *classifier) */
KAPI_EXPORT RECERR kRecGetDCClassifier(void *project, int32_t *classifier)
{
	*classifier = 0;
	WITH(dcproject, p, dc_find_project, project, *classifier = p->classifier;);
}

/* RECERR kRecSetDCClassifier(HDCPROJECT project, int classifier)
   0: each class is scored by the centroid of its documents; 1: by its nearest document. Another
   classifier needs the project trained again. */
KAPI_EXPORT RECERR kRecSetDCClassifier(void *project, int32_t classifier)
{
	WITH(dcproject, p, dc_find_project, project,
		if (classifier < 0 || classifier >= DC_CLASSIFIERS)
			rc = kapi_error(RECERR_InvalidArgument, "%s: there is no classifier %d", __func__, classifier);
		else if (p->classifier != classifier)
		{
			p->classifier = classifier;
			touch(p, TRUE);
		}
	);
}

/* RECERR kRecSetDCCacheMode(HDCPROJECT project, int mode)
   1 keeps the recognised text of the pages classified by file (kRecClassifyDocument,
   kRecGetDCTextProcessorResultW) for the next call on the same page, 0 does not. The texts of
   training documents are always kept. */
KAPI_EXPORT RECERR kRecSetDCCacheMode(void *project, int32_t mode)
{
	WITH(dcproject, p, dc_find_project, project,
		if (mode != 0 && mode != 1)
			rc = kapi_error(RECERR_InvalidArgument, "%s: the mode %d is neither 0 nor 1", __func__, mode);
		else if (!(p->cache = mode))
			kapi_attrs_clear(&p->seen);
	);
}

char *dc_log_name(const dcproject *p, const char *file, int page)
{
	const char *b = strrchr(file, '/');
	char *s = NULL;
	return asprintf(&s, "%s.files/log/%s.%d.log", p->path, b != NULL ? b + 1 : file, page) < 0 ? NULL : s;
}

/* RECERR kRecGetDCLogFileName(HDCPROJECT project, LPCSTR file, int page, LPWSTR *name)
   The log file that classifying the page of a test document writes, in the project folder. */
KAPI_EXPORT RECERR kRecGetDCLogFileName(void *project, const char *file, int32_t page, WCHR **name)
{
	*name = NULL;
	WITH(dcproject, p, dc_find_project, project,
		char *s = NULL;
		if (file == NULL || page < 0)
			rc = kapi_error(RECERR_InvalidArgument, "%s: no file name or a negative page", __func__);
		else if ((s = dc_log_name(p, file, page)) == NULL || (*name = kapi_utf8_to_utf16(s)) == NULL)
			rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", __func__);
		free(s);
	);
}

/* ---- warnings ---- */

static void doc_warnings(FILE *f, const char *prefix, const dcdoc *d)
{
	if (!kapi_file_exists(d->file))
		fprintf(f, "%sThe copy '%s' of the document's image file is missing.\n", prefix, d->file);
}

static void class_warnings(FILE *f, const char *prefix, const dcclass *c)
{
	const dcdoc *d;
	for (d = c->docs; d != NULL && d->hidden; d = d->next)
		;
	if (d == NULL && !c->alien)
		fprintf(f, "%sThe class has no documents to train on.\n", prefix);
}

static void project_warnings(FILE *f, const dcproject *p)
{
	const dcclass *c;
	const dcdoc *d;
	int n = 0;
	for (c = p->classes; c != NULL; c = c->next)
	{
		for (d = c->docs; d != NULL && d->hidden; d = d->next)
			;
		n += !c->hidden && d != NULL;
	}
	if (n < 2)
		fprintf(f, "The project has %d classes with documents; training needs two at least.\n", n);
}

/* Hands the text written to f (one line per warning) to the caller as *text. */
static RECERR text_out(FILE *f, char **buf, size_t *len, WCHR **text)
{
	fclose(f);
	if (*buf == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "out of memory");
	if (*len > 0 && (*buf)[*len - 1] == '\n')
		(*buf)[*len - 1] = 0;
	*text = kapi_utf8_to_utf16(*buf);
	free(*buf);
	return *text != NULL ? RECERR_OK : kapi_error(RECERR_OutOfMemoryError, "out of memory");
}

#define TEXT_OUT(text, ...) \
	char *buf_ = NULL; size_t len_ = 0; FILE *f = open_memstream(&buf_, &len_); \
	if (f == NULL) rc = kapi_error(RECERR_OutOfMemoryError, "out of memory"); \
	else { __VA_ARGS__ rc = text_out(f, &buf_, &len_, text); }

/* RECERR kRecGetDCProjectWarningsW(HDCPROJECT project, LPWSTR *text)
   What keeps the project from being trained, one warning a line (empty when nothing). */
KAPI_EXPORT RECERR kRecGetDCProjectWarningsW(void *project, WCHR **text)
{
	*text = NULL;
	WITH(dcproject, p, dc_find_project, project, TEXT_OUT(text, project_warnings(f, p);));
}

/* RECERR kRecGetDCClassWarningsW(HDCCLASS cls, LPWSTR *text) */
KAPI_EXPORT RECERR kRecGetDCClassWarningsW(void *cls, WCHR **text)
{
	*text = NULL;
	WITH(dcclass, c, dc_find_class, cls, TEXT_OUT(text, class_warnings(f, "", c);));
}

/* RECERR kRecGetDCDocumentWarningsW(HDCDOCUMENT doc, LPWSTR *text) */
KAPI_EXPORT RECERR kRecGetDCDocumentWarningsW(void *doc, WCHR **text)
{
	*text = NULL;
	WITH(dcdoc, d, dc_find_doc, doc, TEXT_OUT(text, doc_warnings(f, "", d);));
}

/* RECERR kRecCheckDCProject(int sid, HDCPROJECT project, LPWSTR *info)
   The warnings of the project, its classes and their documents, each line naming its object. */
KAPI_EXPORT RECERR kRecCheckDCProject(int32_t sid, void *project, WCHR **info)
{
	*info = NULL;
	WITH(dcproject, p, dc_find_project, project,
		if ((rc = kapi_check_sid(sid, __func__)) == RECERR_OK)
		{
			TEXT_OUT(info,
				const dcclass *c;
				const dcdoc *d;
				char *pre;
				project_warnings(f, p);
				for (c = next_class(p, NULL); c != NULL; c = next_class(p, c))
				{
					if (asprintf(&pre, "Class '%s': ", c->name) >= 0)
					{
						class_warnings(f, pre, c);
						free(pre);
					}
					for (d = c->docs; d != NULL; d = d->next)
						if (asprintf(&pre, "Document '%s' page %d of class '%s': ", d->orig, d->page, c->name) >= 0)
						{
							doc_warnings(f, pre, d);
							free(pre);
						}
				}
			)
		}
	);
}

/* ---- classes ---- */

static RECERR check_name(const dcproject *p, const dcclass *self, const char *name, const char *func)
{
	const dcclass *c;
	if (name == NULL || *name == 0)
		return kapi_error(RECERR_InvalidArgument, "%s: a class needs a name", func);
	for (c = next_class(p, NULL); c != NULL; c = next_class(p, c))
		if (c != self && strcmp(c->name, name) == 0)
			return kapi_error(RECERR_InvalidArgument, "%s: the project has a class '%s' already", func, name);
	return RECERR_OK;
}

/* RECERR kRecGetFirstDCClass(HDCPROJECT project, HDCCLASS *cls)
   The first class (NULL for none); the alien class is not in this list. */
KAPI_EXPORT RECERR kRecGetFirstDCClass(void *project, void **cls)
{
	*cls = NULL;
	WITH(dcproject, p, dc_find_project, project, *cls = p->classes;);
}

/* RECERR kRecGetNextDCClass(HDCCLASS cls, HDCCLASS *next) */
KAPI_EXPORT RECERR kRecGetNextDCClass(void *cls, void **next)
{
	*next = NULL;
	WITH(dcclass, c, dc_find_class, cls, *next = c->alien ? NULL : c->next;);
}

/* RECERR kRecGetDCAlienClassHandle(HDCPROJECT project, HDCCLASS *cls)
   The class of the documents that belong to no class of the project. */
KAPI_EXPORT RECERR kRecGetDCAlienClassHandle(void *project, void **cls)
{
	*cls = NULL;
	WITH(dcproject, p, dc_find_project, project, *cls = p->alien;);
}

/* RECERR kRecAddDCClass(HDCPROJECT project, LPCWSTR name, HDCCLASS *cls)
   Adds a class with a name no other class of the project has. */
KAPI_EXPORT RECERR kRecAddDCClass(void *project, const WCHR *name, void **cls)
{
	*cls = NULL;
	WITH(dcproject, p, dc_find_project, project,
		char *s = kapi_utf16_to_utf8(name);
		if ((rc = check_name(p, NULL, s, __func__)) == RECERR_OK)
		{
			if ((*cls = class_new(p, p->nextid, s, FALSE)) == NULL)
				rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", __func__);
			else
				touch(p, TRUE);
		}
		free(s);
	);
}

/* RECERR kRecDeleteDCClass(HDCCLASS cls)
   Deletes a class (not the alien class), its documents and their copies. */
KAPI_EXPORT RECERR kRecDeleteDCClass(void *cls)
{
	WITH(dcclass, c, dc_find_class, cls,
		dcclass **pc = &c->proj->classes;
		char *folder = class_folder(c->proj->path, c);
		const dcdoc *d;
		if (c->alien)
			rc = kapi_error(RECERR_InvalidArgument, "%s: the alien class cannot be deleted", __func__);
		else
		{
			for (d = c->docs; d != NULL; d = d->next)
				if (kapi_file_exists(d->file))
					kapi_file_remove(d->file);
			if (folder != NULL && !kapi_is_memfile_name(folder))
				rmdir(folder);
			while (*pc != c)
				pc = &(*pc)->next;
			*pc = c->next;
			touch(c->proj, TRUE);
			class_free(c);
		}
		free(folder);
	);
}

/* RECERR kRecGetDCClassName(HDCCLASS cls, LPWSTR *name) */
KAPI_EXPORT RECERR kRecGetDCClassName(void *cls, WCHR **name)
{
	*name = NULL;
	WITH(dcclass, c, dc_find_class, cls, *name = kapi_utf8_to_utf16(c->name););
}

/* RECERR kRecSetDCClassName(HDCCLASS cls, LPCWSTR name) */
KAPI_EXPORT RECERR kRecSetDCClassName(void *cls, const WCHR *name)
{
	WITH(dcclass, c, dc_find_class, cls,
		char *s = kapi_utf16_to_utf8(name);
		if ((rc = check_name(c->proj, c, s, __func__)) == RECERR_OK)
		{
			free(c->name);
			c->name = s;
			s = NULL;
			touch(c->proj, FALSE);
		}
		free(s);
	);
}

/* RECERR kRecGetDCClassFolder(HDCCLASS cls, LPWSTR *folder)
   The folder holding the copies of the class's document images. */
KAPI_EXPORT RECERR kRecGetDCClassFolder(void *cls, WCHR **folder)
{
	*folder = NULL;
	WITH(dcclass, c, dc_find_class, cls,
		char *s = class_folder(c->proj->path, c);
		*folder = kapi_utf8_to_utf16(s);
		free(s);
	);
}

static RECERR set_hidden(dcproject *p, int *hidden, int value)
{
	if (*hidden != value)
	{
		*hidden = value;
		touch(p, TRUE);
	}
	return RECERR_OK;
}

/* RECERR kRecIsDCClassHidden(HDCCLASS cls, BOOL *hidden)
   A hidden class is left out of training and classification. */
KAPI_EXPORT RECERR kRecIsDCClassHidden(void *cls, BOOL *hidden)
{
	*hidden = FALSE;
	WITH(dcclass, c, dc_find_class, cls, *hidden = c->hidden;);
}

/* RECERR kRecHideDCClass(HDCCLASS cls) */
KAPI_EXPORT RECERR kRecHideDCClass(void *cls)
{
	WITH(dcclass, c, dc_find_class, cls, rc = set_hidden(c->proj, &c->hidden, TRUE););
}

/* RECERR kRecUnhideDCClass(HDCCLASS cls) */
KAPI_EXPORT RECERR kRecUnhideDCClass(void *cls)
{
	WITH(dcclass, c, dc_find_class, cls, rc = set_hidden(c->proj, &c->hidden, FALSE););
}

/* ---- attributes of classes and documents ---- */

static RECERR attr_set(dcproject *p, kapi_attrs *list, const WCHR *key, const WCHR *value)
{
	RECERR rc = set_attr(list, key, value);
	if (rc == RECERR_OK)
		touch(p, FALSE);
	return rc;
}

static RECERR attr_get(const kapi_attrs *a, const WCHR *key, WCHR **value, const char *func)
{
	int i = attr_find(a, key);
	if (i < 0)
		return kapi_error(RECERR_InvalidArgument, "%s: there is no such attribute", func);
	*value = kapi_wcsdup(a->items[i].value);
	return RECERR_OK;
}

/* RECERR kRecSetDCClassAttribute(HDCCLASS cls, LPCWSTR key, LPCWSTR value)
   Sets an attribute; a NULL value removes it. */
KAPI_EXPORT RECERR kRecSetDCClassAttribute(void *cls, const WCHR *key, const WCHR *value)
{
	WITH(dcclass, c, dc_find_class, cls, rc = attr_set(c->proj, &c->attrs, key, value););
}

/* RECERR kRecGetDCClassAttribute(HDCCLASS cls, LPCWSTR key, LPWSTR *value) */
KAPI_EXPORT RECERR kRecGetDCClassAttribute(void *cls, const WCHR *key, WCHR **value)
{
	*value = NULL;
	WITH(dcclass, c, dc_find_class, cls, rc = attr_get(&c->attrs, key, value, __func__););
}

/* RECERR kRecGetNextDCClassAttribute(HDCCLASS cls, LPCWSTR prev, LPWSTR *key, LPWSTR *value) */
KAPI_EXPORT RECERR kRecGetNextDCClassAttribute(void *cls, const WCHR *prev, WCHR **key, WCHR **value)
{
	*key = *value = NULL;
	WITH(dcclass, c, dc_find_class, cls, rc = next_attr(&c->attrs, prev, key, value, __func__););
}

/* RECERR kRecSetDCDocumentAttribute(HDCDOCUMENT doc, LPCWSTR key, LPCWSTR value) */
KAPI_EXPORT RECERR kRecSetDCDocumentAttribute(void *doc, const WCHR *key, const WCHR *value)
{
	WITH(dcdoc, d, dc_find_doc, doc, rc = attr_set(d->cls->proj, &d->attrs, key, value););
}

/* RECERR kRecGetDCDocumentAttribute(HDCDOCUMENT doc, LPCWSTR key, LPWSTR *value) */
KAPI_EXPORT RECERR kRecGetDCDocumentAttribute(void *doc, const WCHR *key, WCHR **value)
{
	*value = NULL;
	WITH(dcdoc, d, dc_find_doc, doc, rc = attr_get(&d->attrs, key, value, __func__););
}

/* RECERR kRecGetNextDCDocumentAttribute(HDCDOCUMENT doc, LPCWSTR prev, LPWSTR *key, LPWSTR *value) */
KAPI_EXPORT RECERR kRecGetNextDCDocumentAttribute(void *doc, const WCHR *prev, WCHR **key, WCHR **value)
{
	*key = *value = NULL;
	WITH(dcdoc, d, dc_find_doc, doc, rc = next_attr(&d->attrs, prev, key, value, __func__););
}

/* ---- documents ---- */

/* RECERR kRecAddDCDocument(int sid, HDCCLASS cls, LPCSTR file, int page, HDCDOCUMENT *doc)
   Adds page (0-based) of an image file to the class; the file is copied to the class's folder. */
KAPI_EXPORT RECERR kRecAddDCDocument(int32_t sid, void *cls, const char *file, int32_t page, void **doc)
{
	*doc = NULL;
	WITH(dcclass, c, dc_find_class, cls,
		unsigned char *data = NULL;
		size_t size = 0;
		int format = IFF_UNKNOWN, width;
		dcdoc *d = NULL;
		if ((rc = kapi_check_sid(sid, __func__)) == RECERR_OK)
			rc = kapi_file_read_all(file, &data, &size);
		if (rc == RECERR_OK && size >= 12)
			findFileFormatBuffer(data, &format);
		if (rc == RECERR_OK && (format == IFF_UNKNOWN || page < 0 || (L_FORMAT_IS_TIFF(format)
				? readHeaderMemTiff(data, size, page, &width, NULL, NULL, NULL, NULL, NULL, NULL) != 0 : page > 0)))
			rc = kapi_error(RECERR_InvalidArgument, "%s: '%s' is not an image file with a page %d", __func__, file, page);
		if (rc == RECERR_OK && ((d = calloc(1, sizeof(dcdoc))) == NULL || (d->orig = kapi_strdup(file)) == NULL))
			rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", __func__);
		if (rc == RECERR_OK)
		{
			d->id = c->proj->nextid;
			d->page = page;
			make_folder(c->proj->path, c);
			d->file = doc_path(c->proj->path, c, d);
			rc = d->file != NULL ? kapi_file_write_all(d->file, data, size, FALSE) : RECERR_OutOfMemoryError;
		}
		if (rc == RECERR_OK)
		{
			c->proj->nextid++;
			doc_append(c, d);
			touch(c->proj, TRUE);
			*doc = d;
		}
		else if (d != NULL)
			doc_free(d);
		free(data);
	);
}

/* RECERR kRecGetFirstDCDocument(HDCCLASS cls, HDCDOCUMENT *doc) */
KAPI_EXPORT RECERR kRecGetFirstDCDocument(void *cls, void **doc)
{
	*doc = NULL;
	WITH(dcclass, c, dc_find_class, cls, *doc = c->docs;);
}

/* RECERR kRecGetNextDCDocument(HDCDOCUMENT doc, HDCDOCUMENT *next) */
KAPI_EXPORT RECERR kRecGetNextDCDocument(void *doc, void **next)
{
	*next = NULL;
	WITH(dcdoc, d, dc_find_doc, doc, *next = d->next;);
}

/* RECERR kRecDeleteDCDocument(HDCDOCUMENT doc)
   Removes the document from its class and deletes its copy. */
KAPI_EXPORT RECERR kRecDeleteDCDocument(void *doc)
{
	WITH(dcdoc, d, dc_find_doc, doc,
		if (kapi_file_exists(d->file))
			kapi_file_remove(d->file);
		doc_unlink(d);
		touch(d->cls->proj, TRUE);
		doc_free(d);
	);
}

/* RECERR kRecMoveDCDocument(HDCDOCUMENT doc, HDCCLASS cls)
   Moves the document (and its copy) to the end of another class of the same project. */
KAPI_EXPORT RECERR kRecMoveDCDocument(void *doc, void *cls)
{
	WITH(dcdoc, d, dc_find_doc, doc,
		dcclass *c = dc_find_class(cls);
		char *to = NULL;
		if (c == NULL || c->proj != d->cls->proj)
			rc = kapi_error(RECERR_InvalidHandle, "%s: the class handle is not a class of the document's project", __func__);
		else if (c != d->cls)
		{
			make_folder(c->proj->path, c);
			to = doc_path(c->proj->path, c, d);
			rc = to != NULL ? copy_file(d->file, to) : RECERR_OutOfMemoryError;
		}
		if (to != NULL && rc == RECERR_OK)
		{
			kapi_file_remove(d->file);
			free(d->file);
			d->file = to;
			to = NULL;
			doc_unlink(d);
			doc_append(c, d);
			touch(c->proj, TRUE);
		}
		free(to);
	);
}

/* RECERR kRecGetDCDocumentOriginalPath(HDCDOCUMENT doc, LPWSTR *path, int *page)
   The image file the document was added from, and its page. */
KAPI_EXPORT RECERR kRecGetDCDocumentOriginalPath(void *doc, WCHR **path, int32_t *page)
{
	*path = NULL;
	*page = 0;
	WITH(dcdoc, d, dc_find_doc, doc,
		*path = kapi_utf8_to_utf16(d->orig);
		*page = d->page;
	);
}

/* RECERR kRecIsDCDocumentHidden(HDCDOCUMENT doc, BOOL *hidden)
   A hidden document is left out of training. */
KAPI_EXPORT RECERR kRecIsDCDocumentHidden(void *doc, BOOL *hidden)
{
	*hidden = FALSE;
	WITH(dcdoc, d, dc_find_doc, doc, *hidden = d->hidden;);
}

/* RECERR kRecHideDCDocument(HDCDOCUMENT doc) */
KAPI_EXPORT RECERR kRecHideDCDocument(void *doc)
{
	WITH(dcdoc, d, dc_find_doc, doc, rc = set_hidden(d->cls->proj, &d->hidden, TRUE););
}

/* RECERR kRecUnhideDCDocument(HDCDOCUMENT doc) */
KAPI_EXPORT RECERR kRecUnhideDCDocument(void *doc)
{
	WITH(dcdoc, d, dc_find_doc, doc, rc = set_hidden(d->cls->proj, &d->hidden, FALSE););
}

/* ---- vocabulary ---- */

/* A vocabulary list of p set from xml, or cleared for one language; either untrains p. */
static RECERR vocab_set(dcproject *p, dcword **list, int kind, int lang, const WCHR *xml, const char *func)
{
	RECERR rc = dc_vocab_set(list, kind, lang, xml, func);
	if (rc == RECERR_OK)
		touch(p, TRUE);
	return rc;
}

static RECERR vocab_clear(dcproject *p, dcword **list, int lang, const char *func)
{
	if (lang < 0 || lang >= DC_LANGUAGES)
		return kapi_error(RECERR_InvalidArgument, "%s: there is no language %d", func, lang);
	dc_vocab_clear(list, lang);
	touch(p, TRUE);
	return RECERR_OK;
}

/* RECERR kRecGetDCMetaWords(HDCPROJECT project, LANGUAGES lang, LPWSTR *xml)
   The meta words of a language: <MetaWord value="..." pattern="..." />... (no root element). */
KAPI_EXPORT RECERR kRecGetDCMetaWords(void *project, int32_t lang, WCHR **xml)
{
	*xml = NULL;
	WITH(dcproject, p, dc_find_project, project, rc = dc_vocab_get(p->meta, DCV_META, lang, xml););
}

/* RECERR kRecSetDCMetaWords(HDCPROJECT project, LANGUAGES lang, LPCWSTR xml)
   Replaces the meta words of a language with the MetaWord elements of xml (no root element). */
KAPI_EXPORT RECERR kRecSetDCMetaWords(void *project, int32_t lang, const WCHR *xml)
{
	WITH(dcproject, p, dc_find_project, project, rc = vocab_set(p, &p->meta, DCV_META, lang, xml, __func__););
}

/* RECERR kRecClearDCMetaWords(HDCPROJECT project, LANGUAGES lang) */
KAPI_EXPORT RECERR kRecClearDCMetaWords(void *project, int32_t lang)
{
	WITH(dcproject, p, dc_find_project, project, rc = vocab_clear(p, &p->meta, lang, __func__););
}

/* RECERR kRecGetDCStopWords(HDCPROJECT project, LANGUAGES lang, LPWSTR *xml)
   The words training and classification skip: <StopWord value="..." />... (no root element). */
KAPI_EXPORT RECERR kRecGetDCStopWords(void *project, int32_t lang, WCHR **xml)
{
	*xml = NULL;
	WITH(dcproject, p, dc_find_project, project, rc = dc_vocab_get(p->stop, DCV_STOP, lang, xml););
}

/* RECERR kRecSetDCStopWords(HDCPROJECT project, LANGUAGES lang, LPCWSTR xml) */
KAPI_EXPORT RECERR kRecSetDCStopWords(void *project, int32_t lang, const WCHR *xml)
{
	WITH(dcproject, p, dc_find_project, project, rc = vocab_set(p, &p->stop, DCV_STOP, lang, xml, __func__););
}

/* RECERR kRecClearDCStopWords(HDCPROJECT project, LANGUAGES lang) */
KAPI_EXPORT RECERR kRecClearDCStopWords(void *project, int32_t lang)
{
	WITH(dcproject, p, dc_find_project, project, rc = vocab_clear(p, &p->stop, lang, __func__););
}

/* RECERR kRecGetDCClassNGrams(HDCCLASS cls, LANGUAGES lang, LPWSTR *xml)
   The n-grams of a class: <ClassNgram value="..." words="..." weight="..." .../>... (no root element). */
KAPI_EXPORT RECERR kRecGetDCClassNGrams(void *cls, int32_t lang, WCHR **xml)
{
	*xml = NULL;
	WITH(dcclass, c, dc_find_class, cls, rc = dc_vocab_get(c->ngrams, DCV_NGRAM, lang, xml););
}

/* RECERR kRecSetDCClassNGrams(HDCCLASS cls, LANGUAGES lang, LPCWSTR xml) */
KAPI_EXPORT RECERR kRecSetDCClassNGrams(void *cls, int32_t lang, const WCHR *xml)
{
	WITH(dcclass, c, dc_find_class, cls, rc = vocab_set(c->proj, &c->ngrams, DCV_NGRAM, lang, xml, __func__););
}

/* RECERR kRecClearDCClassNGrams(HDCCLASS cls, LANGUAGES lang) */
KAPI_EXPORT RECERR kRecClearDCClassNGrams(void *cls, int32_t lang)
{
	WITH(dcclass, c, dc_find_class, cls, rc = vocab_clear(c->proj, &c->ngrams, lang, __func__););
}
