/*
 * recognize.c - part of the stand-in for the closed kernelapi engine, built for this project's
 * tests and example: recognition of a page through Tesseract, and the session statistics.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>

#include "recog.h"
#include "zones.h"
#include "imgfile.h"

/* The statistics of each session's last recognition, with the value store of the session they
   belong to, so that a later session with the same id does not see them. */
typedef struct stats { void *owner; STATISTIC st; } stats;
static stats *g_stats;
static int g_nstats;

static TessBaseAPI *g_api;
static char g_api_langs[512];

static int grow(void **a, int *cap, int need, size_t size)
{
	void *n;
	if (need <= *cap)
		return TRUE;
	if ((n = realloc(*a, (size_t)(need * 2 + 64) * size)) == NULL)
		return FALSE;
	*a = n;
	*cap = need * 2 + 64;
	return TRUE;
}

/* ---- the Tesseract engine ---- */

static int start_tess(const char *langs)
{
	if (g_api != NULL && strcmp(g_api_langs, langs) == 0)
		return TRUE;
	if (g_api == NULL && (g_api = TessBaseAPICreate()) == NULL)
		return FALSE;
	g_api_langs[0] = 0;
	if (TessBaseAPIInit3(g_api, NULL, langs) != 0)
		return FALSE;
	TessBaseAPISetVariable(g_api, "debug_file", "/dev/null");
	TessBaseAPISetVariable(g_api, "lstm_choice_mode", "2");
	snprintf(g_api_langs, sizeof(g_api_langs), "%s", langs);
	return TRUE;
}

static int has_lang(const char *list, const char *code, char sep)
{
	size_t n = strlen(code);
	for (const char *s = list; (s = strstr(s, code)) != NULL; s += n)
		if ((s == list || s[-1] == sep) && (s[n] == 0 || s[n] == sep))
			return TRUE;
	return FALSE;
}

TessBaseAPI *kapi_tess(int sid, unsigned char *langs, const char *func, RECERR *rc)
{
	char want[512] = "";
	const int *ena = NULL;
	int n = 0;
	if (langs != NULL)
		memset(langs, 0, KAPI_NLANG);
	kapi_setting_int_array(sid, "Kernel.Languages", &ena, &n);
	for (int i = 0; i < n && i < KAPI_NLANG; i++)
	{
		const char *code = ena[i] && kapi_tess_has(i) ? kapi_lang_tesscode(i) : NULL;
		if (code == NULL || strlen(want) + strlen(code) + 2 >= sizeof(want))
			continue;
		if (!has_lang(want, code, '+'))
			snprintf(want + strlen(want), sizeof(want) - strlen(want), "%s%s", *want ? "+" : "", code);
		if (langs != NULL)
			langs[i] = 1;
	}
	if (*want == 0)
	{
		strcpy(want, "eng");
		for (int i = 0; langs != NULL && i < KAPI_NLANG; i++)
			langs[i] = kapi_lang_tesscode(i) != NULL && strcmp(kapi_lang_tesscode(i), "eng") == 0;
	}
	if (!start_tess(want))
	{
		*rc = kapi_error(RECERR_FileNotFound, "%s: Tesseract cannot start with the languages %s", func, want);
		return NULL;
	}
	return g_api;
}

/* ---- recognition data of a page ---- */

void kapi_recdata_free(kapi_page *p)
{
	kapi_zones_free(&p->ocrzones);
	free(p->letters);
	free(p->choices);
	p->letters = NULL;
	p->choices = NULL;
	p->nletters = p->nchoices = 0;
	memset(p->langs, 0, sizeof(p->langs));
}

WCHR *kapi_page_text(const kapi_page *p, int spaces, int **map, int *len)
{
	size_t cap = (size_t)p->nletters * 3 + 1;
	WCHR *t = malloc(cap * sizeof(WCHR));
	int *m = malloc(cap * sizeof(int)), n = 0;
	if (t == NULL || m == NULL)
	{
		free(t);
		free(m);
		return NULL;
	}
	for (int i = 0; i < p->nletters; i++)
	{
		int info = p->letters[i].info, last = i == p->nletters - 1;
		if (p->letters[i].code != 0)
			t[n] = p->letters[i].code, m[n++] = i;
		if (info & (R_ENDOFLINE | R_ENDOFZONE))
			t[n] = '\n', m[n++] = -1;
		if ((info & R_ENDOFZONE) && !last)
			t[n] = '\n', m[n++] = -1;
		else if (spaces && (info & (R_ENDOFWORD | R_ENDOFLINE | R_ENDOFZONE)) == R_ENDOFWORD && !last && p->letters[i + 1].code != ' ')
			t[n] = ' ', m[n++] = -1;
	}
	t[n] = 0;
	if (map != NULL)
		*map = m;
	else
		free(m);
	if (len != NULL)
		*len = n;
	return t;
}

char *kapi_letters_text(const kapi_page *p)
{
	WCHR *w = kapi_page_text(p, FALSE, NULL, NULL);
	char *s = kapi_utf16_to_utf8(w);
	free(w);
	return s;
}

/* An OCR zone: a copy of user zone from, or a text block found at rect. */
static kapi_zone *add_ocrzone(kapi_page *p, const kapi_zone *from, const RECT *rect, const _ZONE *def)
{
	kapi_zone *z = kapi_zone_insert(p, &p->ocrzones, -1);
	if (z == NULL)
		return NULL;
	/* a user zone comes with its layout, table, comb and form data (not its anchors) */
	if (from != NULL)
		kapi_zone_copy(z, from), z->x.refmode = REF_ANCHOR_NONE;
	else
	{
		z->z = *def;
		z->z.rectBBox = *rect;
	}
	return z;
}

/* ---- collecting Tesseract's symbols ---- */

typedef struct recbuf
{
	LETTER *l;
	int n, cap;
	WCHR *c;
	int nc, ccap;
	int rejected, oom;
	int dx, dy;     /* where the recognised image lies on the page */
} recbuf;

static void push_letter(recbuf *b, const LETTER *x)
{
	if (grow((void **)&b->l, &b->cap, b->n + 1, sizeof(LETTER)))
		b->l[b->n++] = *x;
	else
		b->oom = TRUE;
}

/* A choice in the length-prefixed form RecAPI.GETALLALTERNATIVES reads: length, text, 0. */
static void push_choice(recbuf *b, const char *text)
{
	WCHR *w = kapi_utf8_to_utf16(text != NULL ? text : "");
	int n = w != NULL ? (int)kapi_wcslen(w) : 0;
	if (w != NULL && grow((void **)&b->c, &b->ccap, b->nc + n + 2, sizeof(WCHR)))
	{
		b->c[b->nc++] = (WCHR)n;
		memcpy(b->c + b->nc, w, n * sizeof(WCHR));
		b->nc += n;
		b->c[b->nc++] = 0;
	}
	else
		b->oom = TRUE;
	free(w);
}

/* Error level 0 (sure) to 127 of a Tesseract confidence 0 to 100. */
static uint32_t err_level(float conf)
{
	int v = (int)((100 - conf) * 127 / 100 + 0.5f);
	return v < 0 ? 0 : v > 127 ? 127 : v;
}

/* One symbol: a space letter before a word that does not start its line, then one letter per
   UTF-16 unit of its text (the rejected code for an empty text). */
static void add_symbol(recbuf *b, TessResultIterator *ri, LETTER x)
{
	TessPageIterator *pi = TessResultIteratorGetPageIterator(ri);
	TessChoiceIterator *ci = TessResultIteratorGetChoiceIterator(ri);
	char *text = TessResultIteratorGetUTF8Text(ri, RIL_SYMBOL);
	WCHR *w = text != NULL && *text ? kapi_utf8_to_utf16(text) : NULL, rej[2] = { (WCHR)b->rejected, 0 };
	uint32_t wl = err_level(TessResultIteratorConfidence(ri, RIL_WORD));
	int l, t, r, bt;
	TessPageIteratorBoundingBox(pi, RIL_SYMBOL, &l, &t, &r, &bt);
	l += b->dx, r += b->dx, t += b->dy, bt += b->dy;
	if (TessPageIteratorIsAtBeginningOf(pi, RIL_WORD) && !TessPageIteratorIsAtBeginningOf(pi, RIL_TEXTLINE)
	    && b->n > 0 && b->l[b->n - 1].zone == x.zone)
	{
		LETTER s = x;
		const RECT *p = &b->l[b->n - 1].rect;
		s.rect = (RECT){ p->right, L_MIN(p->top, t), L_MAX(p->right, l), L_MAX(p->bottom, bt) };
		s.code = ' ';
		push_letter(b, &s);
	}
	x.rect = (RECT){ l, t, r, bt };
	x.err = (w != NULL ? err_level(TessResultIteratorConfidence(ri, RIL_SYMBOL)) : RE_ERROR_LEVEL_MASK)
	        | (wl >= RE_SUSPECT_THR ? RE_SUSPECT_WORD : 0);
	x.ndxChoice = b->nc;
	for (int more = ci != NULL; more; more = TessChoiceIteratorNext(ci), x.cntChoice++)
		push_choice(b, TessChoiceIteratorGetUTF8Text(ci));
	if (x.cntChoice == 0)
		x.ndxChoice = 0;
	for (const WCHR *u = w != NULL ? w : rej; *u; u++, x.cntChoice = x.ndxChoice = 0)
	{
		x.code = *u;
		push_letter(b, &x);
	}
	if (TessPageIteratorIsAtFinalElement(pi, RIL_WORD, RIL_SYMBOL) && b->n > 0)
		b->l[b->n - 1].info |= R_ENDOFWORD;
	if (TessPageIteratorIsAtFinalElement(pi, RIL_TEXTLINE, RIL_SYMBOL) && b->n > 0)
		b->l[b->n - 1].info |= R_ENDOFWORD | R_ENDOFLINE;
	if (ci != NULL)
		TessChoiceIteratorDelete(ci);
	TessDeleteText(text);
	free(w);
}

/* The symbols of the last Tesseract run. zone < 0: every text block becomes an OCR zone. */
static void collect(recbuf *b, TessBaseAPI *api, kapi_page *p, int zone, const _ZONE *def)
{
	TessResultIterator *ri = TessBaseAPIGetIterator(api);
	TessPageIterator *pi = ri != NULL ? TessResultIteratorGetPageIterator(ri) : NULL;
	LETTER x = { .zone = zone };
	if (ri == NULL)
		return;
	do
	{
		RECT r;
		if (!TessPageIteratorBoundingBox(pi, RIL_SYMBOL, &r.left, &r.top, &r.right, &r.bottom))
			continue;
		if (zone < 0 && (x.zone < 0 || TessPageIteratorIsAtBeginningOf(pi, RIL_BLOCK)))
		{
			TessPageIteratorBoundingBox(pi, RIL_BLOCK, &r.left, &r.top, &r.right, &r.bottom);
			r = (RECT){ r.left + b->dx, r.top + b->dy, r.right + b->dx, r.bottom + b->dy };
			if (add_ocrzone(p, NULL, &r, def) == NULL)
			{
				b->oom = TRUE;
				break;
			}
			x.zone = p->ocrzones.count - 1;
		}
		x.info = ((p->ocrzones.items[x.zone].z.rm & 0x1F) << 5) | ((p->ocrzones.items[x.zone].z.fm & 0x1F) << 10);
		add_symbol(b, ri, x);
	} while (!b->oom && TessPageIteratorNext(pi, RIL_SYMBOL));
	TessResultIteratorDelete(ri);
}

/* ---- recognition ---- */

typedef struct run
{
	int sid, base, span, last, stop;
	ETEXT_DESC *mon;
} run;

/* Tesseract's cancel test, called as it goes: passes its progress on to the progress monitor. */
static bool on_progress(void *data, int words)
{
	run *r = data;
	int pc = r->base + TessMonitorGetProgress(r->mon) * r->span / 100;
	if (pc != r->last && !r->stop)
		r->stop = !kapi_progress(r->sid, r->last = pc);
	return r->stop;
}

void kapi_page_stats(const kapi_page *p, int rejected, STATISTIC *st)
{
	memset(st, 0, sizeof(*st));
	for (int i = 0; i < p->nletters; i++)
	{
		const LETTER *l = &p->letters[i];
		st->nChars += l->code != ' ';
		st->nSuspectChars += l->code != ' ' && (l->err & RE_ERROR_LEVEL_MASK) >= RE_SUSPECT_THR;
		st->nRejectedChars += l->code == rejected;
		st->nWords += (l->info & R_ENDOFWORD) != 0;
	}
}

static void count_stats(int sid, const kapi_page *p, int rejected)
{
	if (sid >= g_nstats)
	{
		stats *n = realloc(g_stats, (sid + 16) * sizeof(stats));
		if (n == NULL)
			return;
		memset(n + g_nstats, 0, (sid + 16 - g_nstats) * sizeof(stats));
		g_stats = n;
		g_nstats = sid + 16;
	}
	g_stats[sid].owner = kapi_session_values(sid);
	kapi_page_stats(p, rejected, &g_stats[sid].st);
}

RECERR kapi_recognize(int sid, kapi_page *p, PIX *pix, const char *func)
{
	RECERR rc = RECERR_OK;
	unsigned char langs[KAPI_NLANG];
	TessBaseAPI *api = kapi_tess(sid, langs, func, &rc);
	int nz = p->zones.count, runs = nz > 0 ? nz : 1;
	recbuf b = { .rejected = 0xFFFD };
	run r = { .sid = sid, .last = -1 };
	_ZONE def = { 0 };
	PIX *gray;
	if (api == NULL)
		return rc;
	if ((gray = kapi_pix_gray(pix != NULL ? pix : p->img[II_CURRENT])) == NULL || (r.mon = TessMonitorCreate()) == NULL)
	{
		pixDestroy(&gray);
		return kapi_error(RECERR_OutOfMemoryError, "%s: no memory for the image to recognise", func);
	}
	kapi_setting_int(sid, "Kernel.Chr.Rejected", &b.rejected);
	kapi_setting_int(sid, "Kernel.OcrMgr.DefaultRecognitionModule", &def.rm);
	kapi_setting_int(sid, "Kernel.OcrMgr.DefaultFillingMethod", &def.fm);
	kapi_setting_int(sid, "Kernel.Chr.DefaultFilter", &def.filter);
	kapi_recdata_free(p);
	TessMonitorSetCancelFunc(r.mon, on_progress);
	TessMonitorSetCancelThis(r.mon, &r);
	r.stop = !kapi_progress(sid, 0);
	for (int z = 0; z < runs && !r.stop && !b.oom; z++)
	{
		/* a zone is cut out rather than given to Tesseract as a rectangle, which misreads some */
		BOX *box = nz > 0 ? kapi_box(gray, &p->zones.items[z].z.rectBBox) : NULL;
		PIX *part = box != NULL ? pixClipRectangle(gray, box, NULL) : pixClone(gray);
		r.base = z * 100 / runs;
		r.span = (z + 1) * 100 / runs - r.base;
		b.dx = box != NULL ? box->x : 0;
		b.dy = box != NULL ? box->y : 0;
		if (nz > 0 && add_ocrzone(p, &p->zones.items[z], NULL, NULL) == NULL)
			b.oom = TRUE;
		if (part != NULL && (nz == 0 || box != NULL) && !b.oom)
		{
			TessBaseAPISetImage2(api, part);
			TessBaseAPISetPageSegMode(api, nz > 0 ? PSM_SINGLE_BLOCK : PSM_AUTO);
			if (TessBaseAPIRecognize(api, r.mon) == 0 && !r.stop)
				collect(&b, api, p, nz > 0 ? z : -1, &def);
			TessBaseAPIClear(api);
		}
		boxDestroy(&box);
		pixDestroy(&part);
	}
	TessMonitorDelete(r.mon);
	pixDestroy(&gray);
	for (int i = 0; i < b.n; i++)
		if (i == b.n - 1 || b.l[i + 1].zone != b.l[i].zone)
			b.l[i].info |= R_ENDOFZONE;
	p->letters = b.l;
	p->nletters = b.n;
	p->choices = b.c;
	p->nchoices = b.nc;
	memcpy(p->langs, langs, sizeof(p->langs));
	if (r.stop || b.oom)
	{
		kapi_recdata_free(p);
		return b.oom ? kapi_error(RECERR_OutOfMemoryError, "%s: no memory for the letters", func)
		             : kapi_error(RECERR_Canceled, "%s: the progress monitor stopped the recognition", func);
	}
	count_stats(sid, p, b.rejected);
	kapi_progress(sid, 100);
	return RECERR_OK;
}

static RECERR recognize(int sid, void *h, const char *name)
{
	RECERR rc = kapi_check_sid(sid, "kRecRecognize");
	kapi_page *p = rc == RECERR_OK ? kapi_page_get(h, "kRecRecognize", &rc) : NULL;
	unsigned char *data;
	size_t size;
	PIX *pix;
	if (p == NULL)
		return rc;
	if (name == NULL)
		return kapi_recognize(sid, p, NULL, "kRecRecognize");
	if ((rc = kapi_file_read_all(name, &data, &size)) != RECERR_OK)
		return rc;
	pix = kapi_data_page_count(data, size) > 0 ? kapi_data_page(data, size, 0) : NULL;
	free(data);
	if (pix == NULL)
		return kapi_error(RECERR_FileIOError, "kRecRecognize: %s is not an image the engine can read", name);
	rc = kapi_recognize(sid, p, pix, "kRecRecognize");
	pixDestroy(&pix);
	return rc;
}

/* RECERR kRecRecognize(int sid, HIMG page, const char *file)
   Recognises the page's image, or with a file name the first image of that file, inside the
   page's user zones (the whole image when it has none), keeping the letters on the page. */
KAPI_EXPORT RECERR kRecRecognize(int32_t sid, void *h, const char *name)
{
	LOCKED(recognize(sid, h, name));
}

static RECERR get_statistics(int sid, STATISTIC *st)
{
	RECERR rc = kapi_check_sid(sid, "kRecGetStatistics");
	if (rc != RECERR_OK)
		return rc;
	if (st == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecGetStatistics: no STATISTIC given");
	memset(st, 0, sizeof(*st));
	if (sid < g_nstats && g_stats[sid].owner == kapi_session_values(sid))
		*st = g_stats[sid].st;
	return RECERR_OK;
}

/* RECERR kRecGetStatistics(int sid, STATISTIC *stat)
   What the session's last recognition counted: characters (spaces left out), suspect and
   rejected characters, words. */
KAPI_EXPORT RECERR kRecGetStatistics(int32_t sid, STATISTIC *st)
{
	LOCKED(get_statistics(sid, st));
}
