/*
 * doc.h - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: output documents (HDOC) and the text of their pages, shared by doc.c and findtext.c.
 */
#ifndef KAPI_DOC_H
#define KAPI_DOC_H

#include "recog.h"

/* C# ArgTypes.FindTextAction. */
enum { FTA_REDACT = 1 };

/* A found text with the actions asked for it (RecProcessText), applied by RecExecuteRedaction. */
typedef struct kapi_mark { kapi_page *page; int32_t pos, len, actions; } kapi_mark;

/* A document: its file and its pages, each a copy the document owns. */
typedef struct kapi_doc
{
	char *file;
	kapi_page **pages;
	int n;
	kapi_mark *marks;
	int nmarks;
} kapi_doc;

/* The open document of handle h, or NULL with the error recorded in *rc. */
kapi_doc *kapi_doc_get(void *h, const char *func, RECERR *rc);
/* Page i of d, or NULL with the error recorded in *rc. */
kapi_page *kapi_doc_page(kapi_doc *d, int i, const char *func, RECERR *rc);
/* findtext.c: the searches in a document that is closed forget it. */
void kapi_find_forget(kapi_doc *d);

#endif /* KAPI_DOC_H */
