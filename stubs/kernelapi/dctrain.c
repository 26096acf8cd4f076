/*
 * dctrain.c - stand-in for the closed kernelapi OCR engine library, built for this project's tests
 * and example: training and classification of document classification projects.
 *
 * A text is split into words (at white space, outer punctuation cut, ASCII lower-cased); a word a
 * meta word's pattern (POSIX extended, whole word) matches becomes the meta word's value; the
 * words that are no stop words are counted into a unit vector. A class scores the cosine of that
 * vector with the centroid of its documents' vectors (classifier 0) or with its nearest document's
 * (classifier 1), plus a tenth for each unit of weight of its n-grams whose words follow each other
 * in the text; its confidence is 100 times the score, at most 100. The vocabulary of the languages
 * the training session enables (English when none) applies. The alien class is no model: its
 * documents are the pages kRecCalculateBestDCConfidence wants rejected.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <math.h>
#include <regex.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#include "dc.h"
#include "recog.h"
#include "imgfile.h"

/* C# ArgTypes.CLASSIFY_INFO. */
#pragma pack(push, 2)
typedef struct CLASSIFY_INFO { void *classhandle; int32_t confidency; } CLASSIFY_INFO;
#pragma pack(pop)

/* C# Objects.DCTextProcessorPhase, DCProjectType and DCMatchDecision. */
enum { DCTPP_RECOGNIZED = 0, DCTPP_FILTERED = 1 };
enum { DCPT_OPEN = 0, DCPT_CLOSED = 1 };
enum { DCMD_UNDEFINED = 0, DCMD_CORRECT = 1, DCMD_MISCLASSIFIED = 2, DCMD_FALSE_NEGATIVE = 3, DCMD_FALSE_POSITIVE = 4 };

typedef struct words { char **w; int n; } words;

/* ---- words and vectors ---- */

static void words_free(words *ws)
{
	for (int i = 0; i < ws->n; i++)
		free(ws->w[i]);
	free(ws->w);
	ws->w = NULL;
	ws->n = 0;
}

void dc_vec_free(dcvec *v)
{
	for (int i = 0; i < v->n; i++)
		free(v->t[i].w);
	free(v->t);
	v->t = NULL;
	v->n = 0;
}

/* The languages whose vocabulary applies to a text: those of the training, or before it those
   the project's session enables. */
static const unsigned char *langs_of(dcproject *p)
{
	int en[KAPI_LANG_COUNT], any = FALSE;
	if (p->trained)
		return p->langs;
	memset(p->langs, 0, sizeof(p->langs));
	if (kapi_languages_enabled(__func__, p->sid, en) == RECERR_OK)
		for (int i = 0; i < KAPI_LANG_COUNT; i++)
			any |= p->langs[i] = en[i] != 0;
	if (!any)
		p->langs[LANG_ENG] = 1;
	return p->langs;
}

static int full_match(const char *pattern, const char *w)
{
	char *re = NULL;
	regex_t r;
	int ok = FALSE;
	if (asprintf(&re, "^(%s)$", pattern) >= 0 && regcomp(&r, re, REG_EXTENDED | REG_ICASE | REG_NOSUB) == 0)
	{
		ok = regexec(&r, w, 0, NULL, 0) == 0;
		regfree(&r);
	}
	free(re);
	return ok;
}

/* The words of text, meta words put in; FALSE when out of memory. */
static int split(const dcproject *p, const unsigned char *langs, const char *text, words *ws)
{
	const char *s = text != NULL ? text : "";
	ws->w = malloc((strlen(s) / 2 + 1) * sizeof(char *));
	ws->n = 0;
	while (ws->w != NULL && *s != 0)
	{
		const char *b, *e;
		char *w;
		while (isspace((unsigned char)*s))
			s++;
		for (b = s; *s != 0 && !isspace((unsigned char)*s); s++)
			;
		for (e = s; b < e && ispunct((unsigned char)*b); b++)
			;
		while (e > b && ispunct((unsigned char)e[-1]))
			e--;
		if (b == e)
			continue;
		if ((w = strndup(b, e - b)) == NULL)
			return FALSE;
		for (char *c = w; *c != 0; c++)
			*c = (char)tolower((unsigned char)*c);
		for (const dcword *m = p->meta; m != NULL; m = m->next)
			if (langs[m->lang] && full_match(m->v[1], w))
			{
				free(w);
				if ((w = kapi_strdup(m->v[0])) == NULL)
					return FALSE;
				break;
			}
		ws->w[ws->n++] = w;
	}
	return ws->w != NULL;
}

static int is_stop(const dcproject *p, const unsigned char *langs, const char *w)
{
	for (const dcword *s = p->stop; s != NULL; s = s->next)
		if (langs[s->lang] && strcasecmp(s->v[0], w) == 0)
			return TRUE;
	return FALSE;
}

static int term_cmp(const void *a, const void *b)
{
	return strcmp(((const dcterm *)a)->w, ((const dcterm *)b)->w);
}

/* Sorts v, adds up the weights of equal words and scales it to unit length. */
static void vec_make(dcvec *v)
{
	double len = 0;
	int n = 0;
	if (v->n > 0)
		qsort(v->t, v->n, sizeof(dcterm), term_cmp);
	for (int i = 0; i < v->n; i++)
		if (n > 0 && strcmp(v->t[n - 1].w, v->t[i].w) == 0)
		{
			v->t[n - 1].v += v->t[i].v;
			free(v->t[i].w);
		}
		else
			v->t[n++] = v->t[i];
	v->n = n;
	for (int i = 0; i < n; i++)
		len += v->t[i].v * v->t[i].v;
	for (int i = 0; i < n && len > 0; i++)
		v->t[i].v /= sqrt(len);
}

/* The vector of the words that are no stop words; FALSE when out of memory. */
static int vec_of(const dcproject *p, const unsigned char *langs, const words *ws, dcvec *v)
{
	v->n = 0;
	if ((v->t = malloc((ws->n + 1) * sizeof(dcterm))) == NULL)
		return FALSE;
	for (int i = 0; i < ws->n; i++)
		if (!is_stop(p, langs, ws->w[i]))
		{
			if ((v->t[v->n].w = kapi_strdup(ws->w[i])) == NULL)
				return FALSE;
			v->t[v->n++].v = 1;
		}
	vec_make(v);
	return TRUE;
}

static double cosine(const dcvec *a, const dcvec *b)
{
	double s = 0;
	for (int i = 0, j = 0; i < a->n && j < b->n;)
	{
		int c = strcmp(a->t[i].w, b->t[j].w);
		if (c == 0)
			s += a->t[i++].v * b->t[j++].v;
		else if (c < 0)
			i++;
		else
			j++;
	}
	return s;
}

/* TRUE when the comma-separated words of an n-gram follow each other in ws. */
static int has_ngram(const words *ws, const char *list)
{
	for (int i = 0; i < ws->n; i++)
	{
		const char *s = list, *e;
		for (int j = i; j < ws->n; j++, s = e + 1)
		{
			size_t n;
			e = strchr(s, ',');
			n = e != NULL ? (size_t)(e - s) : strlen(s);
			for (; n > 0 && *s == ' '; n--)
				s++;
			while (n > 0 && s[n - 1] == ' ')
				n--;
			if (n == 0 || strlen(ws->w[j]) != n || strncasecmp(ws->w[j], s, n) != 0)
				break;
			if (e == NULL)
				return TRUE;
		}
	}
	return FALSE;
}

/* ---- the model ---- */

int dc_model_build(dcproject *p)
{
	for (dcclass *c = p->alien; c != NULL; c = c == p->alien ? p->classes : c->next)
	{
		int n = 0;
		dc_vec_free(&c->vec);
		for (dcdoc *d = c->docs; d != NULL; d = d->next)
		{
			words ws = { 0 };
			int ok;
			dc_vec_free(&d->vec);
			if (d->hidden || c->hidden)
				continue;
			if (d->text == NULL)
				return FALSE;
			ok = split(p, p->langs, d->text, &ws) && vec_of(p, p->langs, &ws, &d->vec);
			words_free(&ws);
			if (!ok)
				return FALSE;
			n += d->vec.n;
		}
		if (c->alien || (c->vec.t = malloc((n + 1) * sizeof(dcterm))) == NULL)
			continue;
		for (dcdoc *d = c->docs; d != NULL; d = d->next)
			for (int i = 0; i < d->vec.n; i++)
				if ((c->vec.t[c->vec.n].w = kapi_strdup(d->vec.t[i].w)) != NULL)
					c->vec.t[c->vec.n++].v = d->vec.t[i].v;
		vec_make(&c->vec);
	}
	return TRUE;
}

void dc_model_write(FILE *f, const dcproject *p, const dcdoc *d)
{
	if (d != NULL && d->text != NULL)
	{
		fputs("text", f);
		dc_field(f, d->text);
		fputc('\n', f);
	}
	else if (d == NULL && p->trained)
	{
		fputs("trained\t", f);
		for (int i = 0, first = TRUE; i < DC_LANGUAGES; i++)
			if (p->langs[i])
			{
				fprintf(f, "%s%d", first ? "" : ",", i);
				first = FALSE;
			}
		fputc('\n', f);
	}
}

int dc_model_read(dcproject *p, dcdoc *d, char **fields, int n)
{
	char *s;
	if (strcmp(fields[0], "text") == 0)
		return n == 2 && d != NULL && (d->text = kapi_strdup(fields[1])) != NULL;
	if (strcmp(fields[0], "trained") != 0 || n != 2)
		return strcmp(fields[0], "trained") == 0 ? 0 : -1;
	for (s = fields[1]; *s != 0; s += *s == ',')
	{
		long l = strtol(s, &s, 10);
		if (l < 0 || l >= DC_LANGUAGES || (*s != 0 && *s != ','))
			return 0;
		p->langs[l] = 1;
	}
	p->trained = TRUE;
	return 1;
}

/* ---- texts ---- */

/* Page n of an image file (a new PIX), or NULL with the error recorded. */
static PIX *file_page(const char *file, int page, RECERR *rc, const char *func)
{
	unsigned char *data;
	size_t size;
	PIX *pix = NULL;
	if ((*rc = kapi_file_read_all(file, &data, &size)) != RECERR_OK)
		return NULL;
	if (page >= 0 && page < kapi_data_page_count(data, size))
		pix = kapi_data_page(data, size, page);
	free(data);
	if (pix == NULL)
		*rc = kapi_error(RECERR_InvalidArgument, "%s: '%s' is not an image file with a page %d", func, file, page);
	return pix;
}

/* The text the recognition part reads on pix (taken) as a page of its own. */
static RECERR recognize_pix(int sid, PIX *pix, char **text, const char *func)
{
	kapi_page *pg = kapi_page_new(pix);
	RECERR rc;
	*text = NULL;
	if (pg == NULL)
	{
		pixDestroy(&pix);
		return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	}
	if ((rc = kapi_recognize(sid, pg, NULL, func)) == RECERR_OK && (*text = kapi_letters_text(pg)) == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	kapi_page_free(pg);
	return rc;
}

static RECERR recognize_file(int sid, const char *file, int page, char **text, const char *func)
{
	RECERR rc;
	PIX *pix = file_page(file, page, &rc, func);
	*text = NULL;
	return pix != NULL ? recognize_pix(sid, pix, text, func) : rc;
}

/* The text of page n of a file to classify (malloc'd): kept in cache mode 1. */
static RECERR file_text(int sid, dcproject *p, const char *file, int page, char **text, const char *func)
{
	char *key = NULL;
	WCHR *wkey, *wtext;
	RECERR rc = RECERR_OK;
	int i;
	*text = NULL;
	if (file == NULL || asprintf(&key, "%d\t%s", page, file) < 0)
		return kapi_error(RECERR_InvalidArgument, "%s: no file name", func);
	wkey = kapi_utf8_to_utf16(key);
	if ((i = attr_find(&p->seen, wkey)) >= 0)
		*text = kapi_utf16_to_utf8(p->seen.items[i].value);
	else if ((rc = recognize_file(sid, file, page, text, func)) == RECERR_OK && p->cache && wkey != NULL
	         && (wtext = kapi_utf8_to_utf16(*text)) != NULL)
	{
		set_attr(&p->seen, wkey, wtext);
		free(wtext);
	}
	free(wkey);
	free(key);
	return rc == RECERR_OK && *text == NULL ? kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func) : rc;
}

/* ---- classification ---- */

/* The matches of text (confidence above 0, best first; *m NULL for none). */
static RECERR classify(dcproject *p, const char *text, CLASSIFY_INFO **m, int *k, words *seen, const char *func)
{
	words ws = { 0 };
	dcvec v = { 0 };
	int n = 0;
	*k = 0;
	for (dcclass *c = p->classes; c != NULL; c = c->next)
		n++;
	*m = malloc((n + 1) * sizeof(CLASSIFY_INFO));
	if (*m == NULL || !split(p, p->langs, text, &ws) || !vec_of(p, p->langs, &ws, &v))
	{
		free(*m);
		*m = NULL;
		words_free(&ws);
		dc_vec_free(&v);
		return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	}
	for (dcclass *c = p->classes; c != NULL; c = c->next)
	{
		double s = 0;
		int conf, j;
		if (c->hidden)
			continue;
		if (p->classifier == 0)
			s = cosine(&v, &c->vec);
		for (dcdoc *d = c->docs; d != NULL && p->classifier == 1; d = d->next)
			s = fmax(s, cosine(&v, &d->vec));
		for (dcword *g = c->ngrams; g != NULL; g = g->next)
			if (p->langs[g->lang] && has_ngram(&ws, g->v[1]))
				s += 0.1 * atoi(g->v[2]);
		if ((conf = (int)lround(100 * fmin(1, s))) <= 0)
			continue;
		for (j = *k; j > 0 && (*m)[j - 1].confidency < conf; j--)
			(*m)[j] = (*m)[j - 1];
		(*m)[j] = (CLASSIFY_INFO){ c, conf };
		(*k)++;
	}
	if (*k == 0)
	{
		free(*m);
		*m = NULL;
	}
	if (seen != NULL)
		*seen = ws;
	else
		words_free(&ws);
	dc_vec_free(&v);
	return RECERR_OK;
}

/* Checks the session and the project, which must be trained; the outputs start empty. */
static dcproject *classify_start(int sid, void *project, void **best, uint32_t *conf, void **info, int32_t *n, BOOL *confident, RECERR *rc, const char *func)
{
	dcproject *p = dc_find_project(project);
	*best = *info = NULL;
	*conf = 0;
	*n = 0;
	*confident = FALSE;
	if (p == NULL)
		*rc = kapi_error(RECERR_InvalidHandle, "%s: the handle is not valid", func);
	else if ((*rc = kapi_check_sid(sid, func)) == RECERR_OK && !p->trained)
		*rc = kapi_error(RECERR_DCNotTrained, "%s: the project '%s' is not trained", func, p->path);
	return *rc == RECERR_OK ? p : NULL;
}

/* Classifies text; the best match, its confidence and whether it reaches the threshold. */
static RECERR classify_out(dcproject *p, const char *text, void **best, uint32_t *conf, void **info, int32_t *n, BOOL *confident, words *seen, const char *func)
{
	CLASSIFY_INFO *m;
	int k;
	RECERR rc = classify(p, text, &m, &k, seen, func);
	if (rc == RECERR_OK && k > 0)
	{
		*best = m[0].classhandle;
		*conf = (uint32_t)m[0].confidency;
		*confident = m[0].confidency >= p->threshold;
		*info = m;
		*n = k;
	}
	return rc;
}

/* RECERR kRecClassifyText(int sid, HDCPROJECT project, LPCSTR text, HDCCLASS *best, UINT *confidence,
   CLASSIFY_INFO **matches, int *count, BOOL *confident)
   Scores the text against every class that is not hidden: the classes that share words or n-grams
   with it, best first (none: no best class, confidence 0), and whether the best reaches the
   project's threshold. */
KAPI_EXPORT RECERR kRecClassifyText(int32_t sid, void *project, const char *text, void **best, uint32_t *conf, void **info, int32_t *n, BOOL *confident)
{
	RECERR rc;
	dcproject *p;
	kapi_lock();
	if ((p = classify_start(sid, project, best, conf, info, n, confident, &rc, __func__)) != NULL)
		rc = classify_out(p, text, best, conf, info, n, confident, NULL, __func__);
	kapi_unlock();
	return rc;
}

/* RECERR kRecClassifyPage(int sid, HDCPROJECT project, HIMG page, HDCCLASS *best, UINT *confidence,
   CLASSIFY_INFO **matches, int *count, BOOL *confident)
   Classifies the text of the page's letters, or when it has none what recognition reads on it. */
KAPI_EXPORT RECERR kRecClassifyPage(int32_t sid, void *project, void *page, void **best, uint32_t *conf, void **info, int32_t *n, BOOL *confident)
{
	RECERR rc;
	dcproject *p;
	kapi_page *pg;
	char *text = NULL;
	kapi_lock();
	if ((p = classify_start(sid, project, best, conf, info, n, confident, &rc, __func__)) != NULL && (pg = kapi_page_get(page, __func__, &rc)) != NULL)
	{
		if (pg->nletters > 0)
			rc = (text = kapi_letters_text(pg)) != NULL ? RECERR_OK : kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", __func__);
		else
			rc = recognize_pix(sid, pixClone(pg->img[II_CURRENT]), &text, __func__);
		if (rc == RECERR_OK)
			rc = classify_out(p, text, best, conf, info, n, confident, NULL, __func__);
	}
	free(text);
	kapi_unlock();
	return rc;
}

/* Writes the log of a classified file: the words counted, the matches, the best class. */
static void write_log(const dcproject *p, const char *file, int page, const words *ws, const CLASSIFY_INFO *m, int k, BOOL confident)
{
	char *name = dc_log_name(p, file, page), *buf = NULL, *q;
	size_t len = 0;
	FILE *f;
	if (name == NULL || (f = open_memstream(&buf, &len)) == NULL)
	{
		free(name);
		return;
	}
	fprintf(f, "File: %s\nPage: %d\nWords:", file, page);
	for (int i = 0; i < ws->n; i++)
		if (!is_stop(p, p->langs, ws->w[i]))
			fprintf(f, " %s", ws->w[i]);
	for (int i = 0; i < k; i++)
		fprintf(f, "\nClass: %s, confidence %d", ((dcclass *)m[i].classhandle)->name, m[i].confidency);
	fprintf(f, "\nBest: %s, %s\n", k > 0 ? ((dcclass *)m[0].classhandle)->name : "none", confident ? "confident" : "not confident");
	fclose(f);
	for (q = name + strlen(p->path); !kapi_is_memfile_name(name) && (q = strchr(q + 1, '/')) != NULL;)
	{
		*q = 0;
		mkdir(name, 0777);
		*q = '/';
	}
	if (buf != NULL)
		kapi_file_write_all(name, buf, len, FALSE);
	free(buf);
	free(name);
}

/* RECERR kRecClassifyDocument(int sid, HDCPROJECT project, LPCSTR file, int page, HDCCLASS *best,
   UINT *confidence, CLASSIFY_INFO **matches, int *count, BOOL *confident)
   Classifies what recognition reads on page n of an image file and writes the log that
   kRecGetDCLogFileName names. */
KAPI_EXPORT RECERR kRecClassifyDocument(int32_t sid, void *project, const char *file, int32_t page, void **best, uint32_t *conf, void **info, int32_t *n, BOOL *confident)
{
	RECERR rc;
	dcproject *p;
	char *text = NULL;
	words ws = { 0 };
	kapi_lock();
	if ((p = classify_start(sid, project, best, conf, info, n, confident, &rc, __func__)) != NULL
	    && (rc = file_text(sid, p, file, page, &text, __func__)) == RECERR_OK
	    && (rc = classify_out(p, text, best, conf, info, n, confident, &ws, __func__)) == RECERR_OK)
		write_log(p, file, page, &ws, *info, *n, *confident);
	words_free(&ws);
	free(text);
	kapi_unlock();
	return rc;
}

/* RECERR kRecGetDCTextProcessorResultW(HDCPROJECT project, LPCWSTR file, int page, int phase, LPWSTR *result)
   The text the classifier sees on page n of an image file: DCTPP_RECOGNIZED (0) the recognised
   text, DCTPP_FILTERED (1) the words it counts (meta words put in, stop words left out). */
KAPI_EXPORT RECERR kRecGetDCTextProcessorResultW(void *project, const WCHR *file, int32_t page, int32_t phase, WCHR **result)
{
	*result = NULL;
	WITH(dcproject, p, dc_find_project, project,
		char *name = kapi_utf16_to_utf8(file), *text = NULL;
		words ws = { 0 };
		if (phase != DCTPP_RECOGNIZED && phase != DCTPP_FILTERED)
			rc = kapi_error(RECERR_InvalidArgument, "%s: there is no phase %d", __func__, phase);
		else if ((rc = file_text(p->sid, p, name, page, &text, __func__)) == RECERR_OK && phase == DCTPP_FILTERED)
		{
			const unsigned char *langs = langs_of(p);
			size_t len = 1;
			char *o;
			if (split(p, langs, text, &ws))
				for (int i = 0; i < ws.n; i++)
					len += strlen(ws.w[i]) + 1;
			free(text);
			if ((o = text = ws.w != NULL ? malloc(len) : NULL) == NULL)
				rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", __func__);
			for (int i = 0; i < ws.n && o != NULL; i++)
				if (!is_stop(p, langs, ws.w[i]))
					o += sprintf(o, "%s%s", o > text ? " " : "", ws.w[i]);
			if (o != NULL)
				*o = 0;
		}
		if (rc == RECERR_OK && (*result = kapi_utf8_to_utf16(text)) == NULL)
			rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", __func__);
		words_free(&ws);
		free(text);
		free(name);
	);
}

/* ---- training ---- */

/* The mean confidence that the trained project gives the visible training documents of the classes
   for their own class (0 for a document its class does not match). */
static int32_t train_confidence(dcproject *p)
{
	long sum = 0, n = 0;
	for (dcclass *c = p->classes; c != NULL; c = c->next)
		for (dcdoc *d = c->docs; d != NULL && !c->hidden; d = d->next)
		{
			CLASSIFY_INFO *m;
			int k;
			if (d->hidden || classify(p, d->text, &m, &k, NULL, __func__) != RECERR_OK)
				continue;
			for (int i = 0; i < k; i++)
				sum += m[i].classhandle == c ? m[i].confidency : 0;
			free(m);
			n++;
		}
	return n > 0 ? (int32_t)(sum / n) : 0;
}

/* RECERR kRecTrainDCProject(int sid, HDCPROJECT project, int *confidence)
   Reads the text of every document that is not hidden (recognising only those not read before)
   and builds each class's model with the vocabulary of the languages sid enables; confidence gets
   the training confidence (train_confidence, 0 when training fails). It needs two classes with
   documents. */
KAPI_EXPORT RECERR kRecTrainDCProject(int32_t sid, void *project, int32_t *confidence)
{
	*confidence = 0;
	WITH(dcproject, p, dc_find_project, project,
		int n = 0;
		for (dcclass *c = p->classes; c != NULL; c = c->next)
		{
			dcdoc *d = c->docs;
			while (d != NULL && d->hidden)
				d = d->next;
			n += !c->hidden && d != NULL;
		}
		if ((rc = kapi_check_sid(sid, __func__)) == RECERR_OK && n < 2)
			rc = kapi_error(RECERR_InvalidArgument, "%s: the project has %d classes with documents; training needs two at least", __func__, n);
		for (dcclass *c = p->alien; c != NULL && rc == RECERR_OK; c = c == p->alien ? p->classes : c->next)
			for (dcdoc *d = c->docs; d != NULL && rc == RECERR_OK; d = d->next)
				if (!d->hidden && !c->hidden && d->text == NULL)
					rc = recognize_file(sid, d->file, d->page, &d->text, __func__);
		if (rc == RECERR_OK)
		{
			p->trained = FALSE;
			p->sid = sid;
			langs_of(p);
			if (!dc_model_build(p))
				rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", __func__);
			p->trained = rc == RECERR_OK;
			p->changed = TRUE;
			*confidence = p->trained ? train_confidence(p) : 0;
		}
	);
}

/* The class selected for a prediction (the alien class when an open project rejects it under
   the threshold) and the decision against the target class (NULL: unknown). */
static int decide(int type, dcclass *pred, int conf, dcclass *target, int thr, dcclass **sel)
{
	dcproject *p = pred != NULL ? pred->proj : target != NULL ? target->proj : NULL;
	*sel = pred != NULL && !pred->alien && (type == DCPT_CLOSED || conf >= thr) ? pred : p != NULL ? p->alien : NULL;
	if (target == NULL)
		return DCMD_UNDEFINED;
	if (*sel == target)
		return DCMD_CORRECT;
	return target->alien ? DCMD_FALSE_POSITIVE : *sel == NULL || (*sel)->alien ? DCMD_FALSE_NEGATIVE : DCMD_MISCLASSIFIED;
}

/* RECERR kRecEvalDCMatchInfo(int type, HDCCLASS predicted, int confidence, HDCCLASS target,
   int threshold, int *decision, HDCCLASS *selected)
   DCPT_OPEN (0) rejects a prediction under the threshold to the alien class, DCPT_CLOSED (1)
   keeps it. The decision: DCMD_CORRECT (selected is the target; the alien class for a page of
   no class), DCMD_MISCLASSIFIED (another class), DCMD_FALSE_NEGATIVE (rejected), DCMD_FALSE_POSITIVE
   (a class selected for a page of none), DCMD_UNDEFINED without a target. */
KAPI_EXPORT RECERR kRecEvalDCMatchInfo(int32_t type, void *predicted, int32_t conf, void *target, int32_t thr, int32_t *decision, void **selected)
{
	dcclass *pc, *tc, *sel = NULL;
	RECERR rc = RECERR_OK;
	*decision = DCMD_UNDEFINED;
	*selected = NULL;
	kapi_lock();
	pc = dc_find_class(predicted);
	tc = dc_find_class(target);
	if ((predicted != NULL && pc == NULL) || (target != NULL && tc == NULL) || (pc != NULL && tc != NULL && pc->proj != tc->proj))
		rc = kapi_error(RECERR_InvalidHandle, "%s: the classes are not classes of one project", __func__);
	else if (type != DCPT_OPEN && type != DCPT_CLOSED)
		rc = kapi_error(RECERR_InvalidArgument, "%s: there is no project type %d", __func__, type);
	else
	{
		*decision = decide(type, pc, conf, tc, thr, &sel);
		*selected = sel;
	}
	kapi_unlock();
	return rc;
}

/* RECERR kRecCalculateBestDCConfidence(int sid, HDCPROJECT project, double wMisClassified,
   double wFalseNegative, double wFalsePositive, int *confidence)
   The lowest threshold (0 to 100) at which classifying the training documents of the trained
   project (those of the alien class to be rejected) costs least, each error weighed. */
KAPI_EXPORT RECERR kRecCalculateBestDCConfidence(int32_t sid, void *project, double wmis, double wfn, double wfp, int32_t *confidence)
{
	*confidence = 0;
	WITH(dcproject, p, dc_find_project, project,
		double cost[101] = { 0 };
		if ((rc = kapi_check_sid(sid, __func__)) == RECERR_OK && !p->trained)
			rc = kapi_error(RECERR_DCNotTrained, "%s: the project '%s' is not trained", __func__, p->path);
		for (dcclass *c = p->alien; c != NULL && rc == RECERR_OK; c = c == p->alien ? p->classes : c->next)
			for (dcdoc *d = c->docs; d != NULL && !c->hidden && rc == RECERR_OK; d = d->next)
			{
				CLASSIFY_INFO *m;
				int k;
				if (d->hidden || (rc = classify(p, d->text, &m, &k, NULL, __func__)) != RECERR_OK)
					continue;
				for (int t = 0; t <= 100; t++)
				{
					dcclass *sel;
					int dm = decide(DCPT_OPEN, k > 0 ? m[0].classhandle : NULL, k > 0 ? m[0].confidency : 0, c, t, &sel);
					cost[t] += dm == DCMD_MISCLASSIFIED ? wmis : dm == DCMD_FALSE_NEGATIVE ? wfn : dm == DCMD_FALSE_POSITIVE ? wfp : 0;
				}
				free(m);
			}
		for (int t = 1; t <= 100 && rc == RECERR_OK; t++)
			if (cost[t] < cost[*confidence])
				*confidence = t;
	);
}

/* RECERR kRecLoadDCImg(int sid, HDCDOCUMENT doc, HIMG *page)
   Loads the document's page from its copy in the project folder. */
KAPI_EXPORT RECERR kRecLoadDCImg(int32_t sid, void *doc, void **page)
{
	*page = NULL;
	WITH(dcdoc, d, dc_find_doc, doc,
		PIX *pix;
		if ((rc = kapi_check_sid(sid, __func__)) == RECERR_OK && (pix = file_page(d->file, d->page, &rc, __func__)) != NULL)
			rc = kapi_page_out(pix, page, __func__);
	);
}
