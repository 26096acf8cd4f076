/*
 * findtext.c - part of the stand-in for the closed kernelapi engine, built for this project's
 * tests and example: text search (HFIND) over the recognised letters of a document's pages,
 * and the redaction of found texts.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <stdlib.h>
#include <string.h>

#include "doc.h"

/* C# ArgTypes.FindTextFlags. */
enum { FTF_WHOLEWORD = 1, FTF_MATCHCASE = 2 };

#pragma pack(push, 2)
/* C# ArgTypes.FoundText (CharSet.Unicode). */
typedef struct FoundText
{
	int32_t pageIndex, position, length;
	RECT rect;
	WCHR text[64];
	WCHR environment[256];
} FoundText;
#pragma pack(pop)

/* A search: the words, the pages still to search and the letter where it goes on. */
typedef struct kfind
{
	kapi_doc *doc;
	int page, last, pos, flags, env, nwords;
	WCHR **words;
} kfind;

static kfind **g_finds;
static int g_nfinds, g_cap;

void kapi_find_forget(kapi_doc *d)
{
	for (int i = 0; i < g_nfinds; i++)
		if (g_finds[i]->doc == d)
			g_finds[i]->doc = NULL;
}

/* The search of h with a document still open, or NULL with the error recorded. */
static kfind *find_get(void *h, const char *func, RECERR *rc)
{
	for (int i = 0; h != NULL && i < g_nfinds; i++)
		if (g_finds[i] == h)
		{
			if (g_finds[i]->doc != NULL)
				return h;
			*rc = kapi_error(RECERR_InvalidHandle, "%s: the document of the search is closed", func);
			return NULL;
		}
	*rc = kapi_error(RECERR_InvalidHandle, "%s: %p is not an open search", func, h);
	return NULL;
}

static void find_free(kfind *f)
{
	for (int i = 0; i < g_nfinds; i++)
		if (g_finds[i] == f)
			g_finds[i] = g_finds[--g_nfinds];
	for (int i = 0; i < f->nwords; i++)
		free(f->words[i]);
	free(f->words);
	free(f);
}

static int isword(WCHR c)
{
	return c < 128 ? isalnum(c) || c == '_' : c > 0xBF && (c < 0x2000 || c > 0x206F);
}

static WCHR fold(WCHR c)
{
	return (c >= 'A' && c <= 'Z') || (c >= 0xC0 && c <= 0xDE && c != 0xD7) ? c + 32 : c;
}

/* The length of word w when it matches the text t at s, else 0. */
static int match_at(const WCHR *t, int len, int s, const WCHR *w, int flags)
{
	int n = (int)kapi_wcslen(w);
	if (s + n > len)
		return 0;
	for (int i = 0; i < n; i++)
		if (flags & FTF_MATCHCASE ? t[s + i] != w[i] : fold(t[s + i]) != fold(w[i]))
			return 0;
	if ((flags & FTF_WHOLEWORD) && ((s > 0 && isword(t[s - 1])) || (s + n < len && isword(t[s + n]))))
		return 0;
	return n;
}

/* The bounding box of letters pos to pos + len - 1 of p. */
static RECT letters_box(const kapi_page *p, int pos, int len)
{
	RECT r = p->letters[pos].rect;
	for (int i = pos + 1; i < pos + len; i++)
	{
		const RECT *l = &p->letters[i].rect;
		r.left = L_MIN(r.left, l->left), r.top = L_MIN(r.top, l->top);
		r.right = L_MAX(r.right, l->right), r.bottom = L_MAX(r.bottom, l->bottom);
	}
	return r;
}

static RECERR found(kfind *f, const WCHR *t, const int *map, int len, int s, int m, FoundText **out)
{
	const kapi_page *p = f->doc->pages[f->page];
	FoundText *ft = calloc(1, sizeof(*ft));
	int a = L_MAX(0, s - f->env), b = L_MIN(len, s + m + f->env);
	if (ft == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "RecFindText: no memory");
	ft->pageIndex = f->page;
	ft->position = map[s];
	ft->length = map[s + m - 1] - map[s] + 1;
	ft->rect = letters_box(p, map[s], ft->length);
	memcpy(ft->text, t + s, L_MIN(m, 63) * sizeof(WCHR));
	for (int i = a; i < b && i - a < 255; i++)
		ft->environment[i - a] = t[i] == '\n' ? ' ' : t[i];
	*out = ft;
	return RECERR_OK;
}

/* The next match from where the search stands, or RecWordNotFound. */
static RECERR next(kfind *f, FoundText **out)
{
	*out = NULL;
	for (; f->page <= f->last && f->page < f->doc->n; f->page++, f->pos = 0)
	{
		int len, *map = NULL;
		WCHR *t = kapi_page_text(f->doc->pages[f->page], TRUE, &map, &len);
		if (t == NULL)
			return kapi_error(RECERR_OutOfMemoryError, "RecFindText: no memory");
		for (int s = 0; s < len; s++)
			for (int k = 0, m; map[s] >= f->pos && k < f->nwords; k++)
				if ((m = match_at(t, len, s, f->words[k], f->flags)) > 0 && map[s + m - 1] >= 0)
				{
					RECERR rc = found(f, t, map, len, s, m, out);
					f->pos = map[s + m - 1] + 1;
					free(t);
					free(map);
					return rc;
				}
		free(t);
		free(map);
	}
	return RecWordNotFound;
}

static RECERR find_first(void *hd, int page, int pos, const WCHR *const *words, int flags, int env, void **out, FoundText **ft)
{
	RECERR rc = RECERR_OK;
	kapi_doc *d = kapi_doc_get(hd, "RecFindTextFirst", &rc);
	kfind *f;
	int n = 0;
	if (d == NULL || (page != -1 && kapi_doc_page(d, page, "RecFindTextFirst", &rc) == NULL))
		return rc;
	while (words != NULL && words[n] != NULL && words[n][0] != 0)
		n++;
	if (n == 0 || words[n] != NULL || pos < 0 || (flags & ~(FTF_WHOLEWORD | FTF_MATCHCASE)))
		return kapi_error(RECERR_InvalidArgument, "RecFindTextFirst: no words, an empty word, position %d or flags %d", pos, flags);
	if (g_nfinds == g_cap)
	{
		kfind **m = realloc(g_finds, (g_cap * 2 + 8) * sizeof(*m));
		if (m == NULL)
			return kapi_error(RECERR_OutOfMemoryError, "RecFindTextFirst: no memory");
		g_finds = m;
		g_cap = g_cap * 2 + 8;
	}
	if ((f = calloc(1, sizeof(*f))) == NULL || (f->words = calloc(n, sizeof(WCHR *))) == NULL)
	{
		free(f);
		return kapi_error(RECERR_OutOfMemoryError, "RecFindTextFirst: no memory");
	}
	g_finds[g_nfinds++] = f;
	for (f->nwords = 0; f->nwords < n; f->nwords++)
		if ((f->words[f->nwords] = kapi_wcsdup(words[f->nwords])) == NULL)
		{
			find_free(f);
			return kapi_error(RECERR_OutOfMemoryError, "RecFindTextFirst: no memory");
		}
	f->doc = d;
	f->page = page == -1 ? 0 : page;
	f->last = page == -1 ? d->n - 1 : page;
	f->pos = pos;
	f->flags = flags;
	f->env = L_MAX(env, 0);
	*out = f;
	return next(f, ft);
}

/* RECERR RecFindTextFirst(HDOC doc, int page, int position, const WCHAR *const *words, FindTextFlags flags, int env, HFIND *find, FoundText **found)
   Starts a search for any of the words (the list ends with NULL) on page (-1: every page) from
   its letter position on, and gives the first match with env characters around it (kRecFree),
   or NULL and RecWordNotFound. Words match in any case and inside longer words unless flags
   say otherwise; a word may hold spaces to match words that follow each other. */
KAPI_EXPORT RECERR RecFindTextFirst(void *hd, int32_t page, int32_t pos, const WCHR *const *words, int32_t flags, int32_t env, void **out, FoundText **ft)
{
	*out = NULL;
	*ft = NULL;
	LOCKED(find_first(hd, page, pos, words, flags, env, out, ft));
}

static RECERR find_next(void *h, FoundText **ft)
{
	RECERR rc = RECERR_OK;
	kfind *f = find_get(h, "RecFindTextNext", &rc);
	return f == NULL ? rc : next(f, ft);
}

/* RECERR RecFindTextNext(HFIND find, FoundText **found) - the next match, as RecFindTextFirst. */
KAPI_EXPORT RECERR RecFindTextNext(void *h, FoundText **ft)
{
	*ft = NULL;
	LOCKED(find_next(h, ft));
}

static RECERR find_close(void *h)
{
	for (int i = 0; h != NULL && i < g_nfinds; i++)
		if (g_finds[i] == h)
		{
			find_free(h);
			return RECERR_OK;
		}
	return kapi_error(RECERR_InvalidHandle, "RecFindTextClose: %p is not an open search", h);
}

/* RECERR RecFindTextClose(HFIND find) */
KAPI_EXPORT RECERR RecFindTextClose(void *h)
{
	LOCKED(find_close(h));
}

static RECERR process(void *h, const FoundText *ft, int action, int set, const char *func)
{
	RECERR rc = RECERR_OK;
	kfind *f = find_get(h, func, &rc);
	kapi_page *p = f != NULL && ft != NULL ? kapi_doc_page(f->doc, ft->pageIndex, func, &rc) : NULL;
	kapi_doc *d = f != NULL ? f->doc : NULL;
	kapi_mark *m = NULL;
	if (p == NULL)
		return f != NULL && ft == NULL ? kapi_error(RECERR_InvalidArgument, "%s: no found text given", func) : rc;
	if (action == 0 || (action & ~FTA_REDACT) || ft->position < 0 || ft->length <= 0 || ft->length > p->nletters - ft->position)
		return kapi_error(RECERR_InvalidArgument, "%s: action %d, or letters %d to %d of a page of %d letters", func, action,
		                  ft->position, ft->position + ft->length, p->nletters);
	for (int i = 0; i < d->nmarks && m == NULL; i++)
		if (d->marks[i].page == p && d->marks[i].pos == ft->position && d->marks[i].len == ft->length)
			m = &d->marks[i];
	if (m == NULL && set)
	{
		kapi_mark *n = realloc(d->marks, (d->nmarks + 1) * sizeof(*n));
		if (n == NULL)
			return kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
		d->marks = n;
		m = &d->marks[d->nmarks++];
		*m = (kapi_mark){ p, ft->position, ft->length, 0 };
	}
	if (m != NULL && (m->actions = set ? m->actions | action : m->actions & ~action) == 0)
		*m = d->marks[--d->nmarks];
	return RECERR_OK;
}

/* RECERR RecProcessText(HFIND find, const FoundText *found, FindTextAction action, BOOL set)
   Sets or clears actions of a text found by the search; RecExecuteRedaction applies them. */
KAPI_EXPORT RECERR RecProcessText(void *h, const FoundText *ft, int32_t action, BOOL set)
{
	LOCKED(process(h, ft, action, set, "RecProcessText"));
}

/* RECERR RecRedactText(HFIND find, const FoundText *found) - marks the found text for redaction. */
KAPI_EXPORT RECERR RecRedactText(void *h, const FoundText *ft)
{
	LOCKED(process(h, ft, FTA_REDACT, TRUE, "RecRedactText"));
}

/* Fills rect r of pix with black. */
static void black_out(PIX *pix, const RECT *r)
{
	BOX *box = pix != NULL ? kapi_box(pix, r) : NULL;
	PIXCMAP *cm = pix != NULL ? pixGetColormap(pix) : NULL;
	l_int32 v = 0;
	if (box == NULL)
		return;
	if (cm != NULL)
		pixcmapGetRankIntensity(cm, 0.0, &v);
	else if (pixGetDepth(pix) == 1)
		v = 1;
	else if (pixGetDepth(pix) == 32)
		v = 0xff;
	pixSetInRectArbitrary(pix, box, (l_uint32)v);
	boxDestroy(&box);
}

/* Blacks out letters pos to pos + len - 1 of p in its current and original images. */
static void black_letters(kapi_page *p, int pos, int len)
{
	RECT r = letters_box(p, pos, len), o;
	double inv[9], x[4], y[4];
	black_out(p->img[II_CURRENT], &r);
	if (!kapi_xf_invert(p->xf, inv))
		return;
	for (int i = 0; i < 4; i++)
		kapi_xf_apply(inv, i & 1 ? r.right : r.left, i & 2 ? r.bottom : r.top, &x[i], &y[i]);
	o.left = (int)L_MIN(L_MIN(x[0], x[1]), L_MIN(x[2], x[3])), o.right = (int)L_MAX(L_MAX(x[0], x[1]), L_MAX(x[2], x[3])) + 1;
	o.top = (int)L_MIN(L_MIN(y[0], y[1]), L_MIN(y[2], y[3])), o.bottom = (int)L_MAX(L_MAX(y[0], y[1]), L_MAX(y[2], y[3])) + 1;
	black_out(p->img[II_ORIGINAL], &o);
}

/* Removes the letters del marks and a space beside each run of them; the line and zone ends
   they held pass to the letter before them. */
static void remove_letters(kapi_page *p, char *del)
{
	int n = p->nletters, k = 0, carry = 0;
	for (int a = 0, b; a < n; a = b + 1)
	{
		for (b = a; b < n && del[b] == 1; b++)
			;
		if (b == a)
			continue;
		if (b < n && p->letters[b].code == ' ')
			del[b] = 2;
		else if (a > 0 && p->letters[a - 1].code == ' ')
			del[a - 1] = 2;
	}
	for (int i = 0; i <= n; i++)
	{
		if (i < n && del[i])
		{
			carry |= p->letters[i].info & (R_ENDOFLINE | R_ENDOFZONE);
			continue;
		}
		if (carry && k > 0)
			p->letters[k - 1].info |= p->letters[k - 1].info & R_ENDOFLINE ? carry & R_ENDOFZONE : carry | R_ENDOFWORD;
		carry = 0;
		if (i < n)
			p->letters[k++] = p->letters[i];
	}
	p->nletters = k;
}

static RECERR execute_redaction(void *h)
{
	RECERR rc = RECERR_OK;
	kapi_doc *d = kapi_doc_get(h, "RecExecuteRedaction", &rc);
	if (d == NULL)
		return rc;
	for (int i = 0; i < d->n; i++)
	{
		kapi_page *p = d->pages[i];
		char *del = calloc(p->nletters + 1, 1);
		int any = FALSE;
		if (del == NULL)
			return kapi_error(RECERR_OutOfMemoryError, "RecExecuteRedaction: no memory");
		for (int k = 0; k < d->nmarks; k++)
			if (d->marks[k].page == p && (d->marks[k].actions & FTA_REDACT) && d->marks[k].pos + d->marks[k].len <= p->nletters)
			{
				black_letters(p, d->marks[k].pos, d->marks[k].len);
				memset(del + d->marks[k].pos, 1, d->marks[k].len);
				any = TRUE;
			}
		if (any)
		{
			remove_letters(p, del);
			kapi_page_set(p, II_CURRENT, p->img[II_CURRENT], NULL);
			free(p->stream);
			p->stream = NULL;
			p->stream_size = 0;
		}
		free(del);
	}
	for (int k = d->nmarks - 1; k >= 0; k--)
		if ((d->marks[k].actions &= ~FTA_REDACT) == 0)
			d->marks[k] = d->marks[--d->nmarks];
	return RECERR_OK;
}

/* RECERR RecExecuteRedaction(HDOC doc)
   Blacks out the texts marked for redaction in the page images and removes their letters. */
KAPI_EXPORT RECERR RecExecuteRedaction(void *h)
{
	LOCKED(execute_redaction(h));
}
