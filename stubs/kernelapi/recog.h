/*
 * recog.h - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: recognition through Tesseract, shared by recognize.c, letters.c and dtxt.c.
 */
#ifndef KAPI_RECOG_H
#define KAPI_RECOG_H

#include "page.h"
#define BOOL BOOL        /* keeps capi.h from defining its own BOOL */
#include <tesseract/capi.h>
#undef BOOL

/* C# ArgTypes.LETTERINFO: the end bits the stand-in sets (engine and filling method are packed
   in bits 5 to 14, see RecAPI.RH_OCRENGINE). */
enum { R_ENDOFWORD = 1, R_ENDOFLINE = 2, R_ENDOFZONE = 4 };
/* C# RecAPI.RE_*: LETTER.err holds an error level 0 (sure) to 127 and the suspect bits. */
enum { RE_ERROR_LEVEL_MASK = 0x7F, RE_SUSPECT_THR = 0x40, RE_SUSPECT_WORD = 0x80 };
/* C# ArgTypes.DTXTOUTPUTFORMATS. */
enum { DTXT_TXT = 0 };
/* C# RecAPI._LAST_LANGUAGES_. */
#define KAPI_NLANG 127

/* C# ArgTypes.STATISTIC. */
#pragma pack(push, 2)
typedef struct STATISTIC { int32_t nChars, nSuspectChars, nRejectedChars, nWords; } STATISTIC;
#pragma pack(pop)

/* Recognises pix (the page's current image when NULL) inside the page's user zones, or the
   whole image, replacing the page's letters, choices, OCR zones and languages; counts the
   session's statistics. */
RECERR kapi_recognize(int sid, kapi_page *p, PIX *pix, const char *func);
/* The Tesseract engine, started with the languages of session sid that Tesseract has data for,
   else English; langs (may be NULL) gets their LANG_ENA table. */
TessBaseAPI *kapi_tess(int sid, unsigned char *langs, const char *func, RECERR *rc);
/* What the page's letters count: the letters other than spaces, the suspect ones among them,
   the rejected ones (code rejected) and the word ends. */
void kapi_page_stats(const kapi_page *p, int rejected, STATISTIC *st);
/* Drops the page's letters, choices, OCR zones and languages. */
void kapi_recdata_free(kapi_page *p);
/* The text of a page's letters: a line per text line, an empty line between zones; with spaces,
   a space after a word end that no space letter follows. *map (may be NULL) gets each
   character's letter index, -1 for the ones added. Both malloc'd; NULL when out of memory. */
WCHR *kapi_page_text(const kapi_page *p, int spaces, int **map, int *len);
/* The same without added spaces, UTF-8 (malloc'd). */
char *kapi_letters_text(const kapi_page *p);

/* Languages part: the Tesseract code ("eng", "deu", ...) of a LANGUAGES value, or NULL; TRUE
   when Tesseract's data for it is installed. */
const char *kapi_lang_tesscode(int lang);
int kapi_tess_has(int lang);

#endif /* KAPI_RECOG_H */
