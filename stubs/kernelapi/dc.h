/*
 * dc.h - stand-in for the closed kernelapi OCR engine library, built for this project's tests and
 * example: the document classification projects shared by dc.c and dcvocab.c.
 */
#ifndef DC_H
#define DC_H

#include "kernelapi.h"

#define DC_LANGUAGES 127        /* languages 0 .. _LAST_LANGUAGES_ - 1 */
#define DC_CLASSIFIERS 2        /* 0: class centroids, 1: nearest document */
#define DC_OVERWRITE 1          /* kRecCreateDCProject flag: replace an existing project file */
#define DC_MAXVAL 10            /* attributes of a vocabulary entry at most */

typedef struct dcattr
{
	char *key, *value;
	struct dcattr *next;
} dcattr;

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

/* A training document: a copy of its image file (file) kept in its class's folder, and the page. */
typedef struct dcdoc
{
	int id, page, hidden;
	char *orig, *file;
	dcattr *attrs;
	struct dcclass *cls;
	struct dcdoc *next;
} dcdoc;

typedef struct dcclass
{
	int id, hidden, alien;
	char *name;
	dcattr *attrs;
	dcdoc *docs;
	dcword *ngrams;
	struct dcproject *proj;
	struct dcclass *next;
} dcclass;

typedef struct dcproject
{
	char *path;
	uint32_t flags;
	int threshold, classifier, cache, changed, trained, nextid;
	dcclass *alien, *classes;
	dcword *meta, *stop;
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

#endif /* DC_H */
