/*
 * letters.c - part of the stand-in for the closed kernelapi engine, built for this project's
 * tests and example: the recognition results of a page (letters, choices, languages, colours).
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>

#include "recog.h"
#include "zones.h"

static kapi_page *page_ii(void *h, int ii, const char *func, RECERR *rc)
{
	kapi_page *p = kapi_page_get(h, func, rc);
	return p != NULL && (*rc = kapi_ii_check(ii, func)) != RECERR_OK ? NULL : p;
}

static RECERR get_letters(void *h, int ii, LETTER **out, int32_t *count)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = page_ii(h, ii, "kRecGetLetters", &rc);
	*out = NULL;
	*count = 0;
	if (p == NULL || p->nletters == 0)
		return rc;
	if ((*out = malloc(p->nletters * sizeof(LETTER))) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecGetLetters: no memory for %d letters", p->nletters);
	for (int i = 0; i < p->nletters; i++)
	{
		(*out)[i] = p->letters[i];
		kapi_map_rect(p, ii, FALSE, &(*out)[i].rect);
	}
	*count = p->nletters;
	return RECERR_OK;
}

/* RECERR kRecGetLetters(HIMG page, IMAGEINDEX ii, LETTER **letters, int *count)
   The page's letters, their rectangles in the coordinates of image ii (kRecFree). */
KAPI_EXPORT RECERR kRecGetLetters(void *h, int32_t ii, LETTER **out, int32_t *count)
{
	LOCKED(get_letters(h, ii, out, count));
}

static RECERR set_letters(void *h, int ii, const LETTER *letters, int n)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = page_ii(h, ii, "kRecSetLetters", &rc);
	LETTER *copy = NULL;
	if (p == NULL)
		return rc;
	if (n < 0 || (n > 0 && letters == NULL))
		return kapi_error(RECERR_InvalidArgument, "kRecSetLetters: %d letters at %p", n, (const void *)letters);
	if (n > 0 && (copy = malloc(n * sizeof(LETTER))) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecSetLetters: no memory for %d letters", n);
	for (int i = 0; i < n; i++)
	{
		copy[i] = letters[i];
		kapi_map_rect(p, ii, TRUE, &copy[i].rect);
	}
	free(p->letters);
	p->letters = copy;
	p->nletters = n;
	return RECERR_OK;
}

/* RECERR kRecSetLetters(LETTERSTRENGTH towhere, HIMG page, IMAGEINDEX ii, const LETTER *letters, int n)
   Replaces the page's letters (rectangles in the coordinates of image ii); the choices stay.
   The stand-in knows one way of setting them, so towhere is not read. */
KAPI_EXPORT RECERR kRecSetLetters(int32_t towhere, void *h, int32_t ii, const LETTER *letters, int32_t n)
{
	LOCKED(set_letters(h, ii, letters, n));
}

static RECERR get_choices(void *h, WCHR **out, int32_t *len)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, "kRecGetChoiceStr", &rc);
	*out = NULL;
	*len = 0;
	if (p == NULL || p->nchoices == 0)
		return rc;
	if ((*out = malloc(p->nchoices * sizeof(WCHR))) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecGetChoiceStr: no memory");
	memcpy(*out, p->choices, p->nchoices * sizeof(WCHR));
	*len = p->nchoices;
	return RECERR_OK;
}

/* RECERR kRecGetChoiceStr(HIMG page, WCHAR **choices, int *len)
   The alternatives of the letters, each a length, its text and a 0; LETTER.ndxChoice and
   cntChoice point into it (kRecFree). */
KAPI_EXPORT RECERR kRecGetChoiceStr(void *h, WCHR **out, int32_t *len)
{
	LOCKED(get_choices(h, out, len));
}

static RECERR no_strings(void *h, void **out, int32_t *len, const char *func)
{
	RECERR rc = RECERR_OK;
	*out = NULL;
	*len = 0;
	return kapi_page_get(h, func, &rc) != NULL ? RECERR_OK : rc;
}

/* RECERR kRecGetSuggestionStr(HIMG page, WCHAR **suggestions, int *len)
   The stand-in has no speller, so no letter has suggestions: the string is empty. */
KAPI_EXPORT RECERR kRecGetSuggestionStr(void *h, WCHR **out, int32_t *len)
{
	LOCKED(no_strings(h, (void **)out, len, "kRecGetSuggestionStr"));
}

/* RECERR kRecGetFontFaceStr(HIMG page, char **faces, int *len)
   Tesseract's recogniser tells no font faces, so the string is empty. */
KAPI_EXPORT RECERR kRecGetFontFaceStr(void *h, char **out, int32_t *len)
{
	LOCKED(no_strings(h, (void **)out, len, "kRecGetFontFaceStr"));
}

static RECERR page_languages(void *h, int32_t *langs)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, "kRecGetPageLanguages", &rc);
	if (p == NULL)
		return rc;
	for (int i = 0; i < KAPI_NLANG; i++)
		langs[i] = p->langs[i];
	return RECERR_OK;
}

/* RECERR kRecGetPageLanguages(HIMG page, LANG_ENA langs[127])
   The languages the page's last recognition used. */
KAPI_EXPORT RECERR kRecGetPageLanguages(void *h, int32_t *langs)
{
	LOCKED(page_languages(h, langs));
}

static RECERR free_recdata(void *h)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, "kRecFreeRecognitionData", &rc);
	if (p != NULL)
		kapi_recdata_free(p);
	return rc;
}

/* RECERR kRecFreeRecognitionData(HIMG page) - drops the letters, choices and OCR zones. */
KAPI_EXPORT RECERR kRecFreeRecognitionData(void *h)
{
	LOCKED(free_recdata(h));
}

static RECERR letter_palette(void *h, uint32_t **out, int32_t *count)
{
	RECERR rc = RECERR_OK;
	kapi_page *p = kapi_page_get(h, "kRecGetLetterPalette", &rc);
	PIX *rgb;
	int n = 0;
	*out = NULL;
	*count = 0;
	if (p == NULL)
		return rc;
	if ((rgb = pixConvertTo32(p->img[II_CURRENT])) == NULL || (*out = malloc((p->nletters + 1) * sizeof(uint32_t))) == NULL)
	{
		pixDestroy(&rgb);
		return kapi_error(RECERR_OutOfMemoryError, "kRecGetLetterPalette: no memory");
	}
	for (int i = 0; i < p->nletters; i++)
	{
		BOX *b = p->letters[i].code != ' ' ? kapi_box(rgb, &p->letters[i].rect) : NULL;
		int best = 3 * 256, r, g, bl, ink = 0;
		for (int y = b ? b->y : 0; b != NULL && y < b->y + b->h; y++)
			for (int x = b->x; x < b->x + b->w; x++)
			{
				pixGetRGBPixel(rgb, x, y, &r, &g, &bl);
				if (r + g + bl < best)
					best = r + g + bl, ink = r | g << 8 | bl << 16;
			}
		for (int k = 0; b != NULL && k <= n; k++)
			if (k == n || (*out)[k] == (uint32_t)ink)
			{
				(*out)[k] = ink;
				n += k == n;
				break;
			}
		boxDestroy(&b);
	}
	pixDestroy(&rgb);
	*count = n;
	return RECERR_OK;
}

/* RECERR kRecGetLetterPalette(HIMG page, UINT32 **colours, int *count)
   The colours of the letters (REC_RGB), each letter's darkest pixel, once each (kRecFree). */
KAPI_EXPORT RECERR kRecGetLetterPalette(void *h, uint32_t **out, int32_t *count)
{
	LOCKED(letter_palette(h, out, count));
}
