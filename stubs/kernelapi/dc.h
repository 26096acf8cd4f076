/*
 * dc.h - stand-in for the closed kernelapi OCR engine library, built for this project's tests and
 * example: the document classification projects shared by dc.c and dcvocab.c.
 */
#ifndef DC_H
#define DC_H

#include "zones.h"

#define DC_LANGUAGES 127        /* languages 0 .. _LAST_LANGUAGES_ - 1 */
#define DC_CLASSIFIERS 2        /* 0: class centroids, 1: nearest document */
#define DC_OVERWRITE 1          /* kRecCreateDCProject flag: replace an existing project file */
#define DC_MAXVAL 10            /* attributes of a vocabulary entry at most */

/* A meta word (value, pattern), stop word (value) or class n-gram (see dcvocab.c), per language. */
typedef struct dcword
{
	int lang;
	char *v[DC_MAXVAL];
	struct dcword *next;
} dcword;

enum { DCV_META, DCV_STOP, DCV_NGRAM };

struct dcclass;
struct dcproject;

/* A unit vector of word weights, sorted by word (dctrain.c). */
typedef struct dcterm { char *w; double v; } dcterm;
typedef struct dcvec { dcterm *t; int n; } dcvec;

/* A training document: a copy of its image file (file) kept in its class's folder, and the page. */
typedef struct dcdoc
{
	int id, page, hidden;
	char *orig, *file;
	char *text;                 /* the recognised text, read once and kept in the project file */
	dcvec vec;
	kapi_attrs attrs;
	struct dcclass *cls;
	struct dcdoc *next;
} dcdoc;

typedef struct dcclass
{
	int id, hidden, alien;
	char *name;
	kapi_attrs attrs;
	dcdoc *docs;
	dcword *ngrams;
	dcvec vec;                  /* the centroid of its documents */
	struct dcproject *proj;
	struct dcclass *next;
} dcclass;

typedef struct dcproject
{
	char *path;
	uint32_t flags;
	int sid, threshold, classifier, cache, changed, trained, nextid;
	unsigned char langs[DC_LANGUAGES];  /* the languages whose vocabulary training applied */
	dcclass *alien, *classes;
	dcword *meta, *stop;
	kapi_attrs seen;            /* cache mode 1: "page\tfile" -> recognised text of classified files */
	struct dcproject *next;
} dcproject;

/* dcvocab.c: the vocabulary lists and the XML they are exchanged as; the tab-separated lines
   of the project file. Callers hold the lock. */
RECERR dc_vocab_set(dcword **list, int kind, int lang, const WCHR *xml, const char *func);
RECERR dc_vocab_get(const dcword *list, int kind, int lang, WCHR **xml);
void dc_vocab_clear(dcword **list, int lang);      /* lang < 0: every language */
void dc_vocab_write(FILE *f, const dcword *list, int kind);
int dc_vocab_read(dcword **list, int kind, char **fields, int n);
void dc_field(FILE *f, const char *s);             /* a tab and s with \\ \t \n \r escaped */

/* dc.c: the objects of live handles (NULL for others); the log file of a classified file. */
dcproject *dc_find_project(void *h);
dcclass *dc_find_class(void *h);
dcdoc *dc_find_doc(void *h);
char *dc_log_name(const dcproject *p, const char *file, int page);

/* dctrain.c: the model's lines of the project file (the trained line when d is NULL, else d's
   text); reading one back (-1 for another tag, 0 for a bad line); building the model from the
   documents' texts (FALSE when one is missing); freeing a vector. Callers hold the lock. */
void dc_model_write(FILE *f, const dcproject *p, const dcdoc *d);
int dc_model_read(dcproject *p, dcdoc *d, char **fields, int n);
int dc_model_build(dcproject *p);
void dc_vec_free(dcvec *v);

/* Runs the body under the lock with v the object the handle h names, or fails; rc is the result. */
#define WITH(type, v, find, h, ...) \
	do { RECERR rc = RECERR_OK; type *v; kapi_lock(); v = find(h); \
		if (v == NULL) rc = kapi_error(RECERR_InvalidHandle, "%s: the handle is not valid", __func__); \
		else { __VA_ARGS__ } \
		kapi_unlock(); return rc; } while (0)

#endif /* DC_H */
