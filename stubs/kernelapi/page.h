/*
 * page.h - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: the page (HIMG), its images (Leptonica PIX per IMAGEINDEX), zones, letters and
 * page files, and the helpers the image, zone and recognition parts share.
 */
#ifndef KAPI_PAGE_H
#define KAPI_PAGE_H

#include <leptonica/allheaders.h>
#include "kernelapi.h"


/* C# ArgTypes.IMAGEINDEX: the images a page keeps. */
enum { II_BW = 0, II_CURRENT = 1, II_ORIGINAL = 2, KAPI_II_COUNT = 3 };
/* C# ArgTypes.IMG_LINEORDER, IMG_PADDING, IMG_RGBORDER, IMG_STRETCHMODE. */
enum { TOP_DOWN = 0, BOTTOM_UP = 1 };
enum { PAD_DWORDBOUNDARY = 0, PAD_BYTEBOUNDARY = 1 };
enum { COLOR_BGR = 0, COLOR_RGB = 1 };
enum { STRETCH_DELETE = 0, STRETCH_AVG = 1 };
/* C# ArgTypes.IMG_FLAGS. */
enum { IF_MODIFIED = 1 };
/* C# ArgTypes.IMG_ROTATE: clockwise quarter turns. */
enum { ROT_NO = 0, ROT_RIGHT = 1, ROT_DOWN = 2, ROT_LEFT = 3 };
/* C# Objects.Engine.PAGE_SFLAGS. */
enum { SFLAGS_SAVELETTERS = 1, SFLAGS_SAVEFRAMES = 2 };

#pragma pack(push, 2)
typedef struct RECT { int32_t left, top, right, bottom; } RECT;
typedef struct SIZE { int32_t cx, cy; } SIZE;
typedef struct POINT { int32_t x, y; } POINT;

/* C# ArgTypes.IMG_INFO. */
typedef struct IMG_INFO
{
	SIZE Size;
	SIZE DPI;
	uint16_t BitsPerPixel;
	uint32_t BytesPerLine;
	BOOL IsPalette;
	void *DummyS;
} IMG_INFO;

/* C# ArgTypes._ZONE (the engine layout of a zone). */
typedef struct _ZONE
{
	int32_t type;
	RECT rectBBox;
	int32_t filter;
	int32_t fm;
	int32_t rm;
	uint32_t chk_control;
	void *chk_fn;
	char chk_sect[16];
	int32_t userdata;
} _ZONE;

/* C# ArgTypes.LETTER. */
typedef struct LETTER
{
	RECT rect;
	int32_t zone;
	uint16_t code;
	uint32_t err;
	int32_t info;
	uint32_t ndxChoice, cntChoice, ndxSuggestion, cntSuggestion;
} LETTER;

/* C# ArgTypes.PREPROC_INFO and CUT_INFO. */
typedef struct PREPROC_INFO { int32_t rotation; int32_t slope; } PREPROC_INFO;
typedef struct CUT_INFO { RECT rectLeft; RECT rectRight; } CUT_INFO;
#pragma pack(pop)

/* A key/value list (UTF-16 strings, malloc'd). */
typedef struct kapi_attr { WCHR *key, *value; } kapi_attr;
typedef struct kapi_attrs { kapi_attr *items; int count; } kapi_attrs;

/* A table cell (tables.c): its span of the table grid, columns c0..c1-1 and rows r0..r1-1. */
typedef struct kapi_cell { int32_t c0, r0, c1, r1, lw, ls, lc; uint32_t color; WCHR *name; } kapi_cell;

/* What the zone part keeps for a zone besides _ZONE, in current image coordinates. */
typedef struct kapi_zx
{
	RECT *rects;                /* the layout: disjoint rectangles */
	int32_t nrects;
	int32_t content, atype, aflags, refpoint, refmode, refs[4], fte, dropout, barzone, barbinary, bars[BAR_UNKNOWN];
	SIZE drift;
	WCHR *text, *regexp;        /* anchor text and regular expression */
	int32_t *xs, *ys, nx, ny;   /* table grid lines */
	kapi_cell *cells;
	int32_t ncells;
	int32_t comb, combtop, combsh, ncomb;
	RECT *combcells;
} kapi_zx;

/* A user zone or an OCR zone. */
typedef struct kapi_zone
{
	_ZONE z;
	WCHR *name;
	WCHR *formfield;
	kapi_attrs attrs;
	kapi_zx x;
} kapi_zone;

typedef struct kapi_zones { kapi_zone *items; int count, cap; } kapi_zones;

/* A page (HIMG). img[II_CURRENT] is always set; img[II_BW] is derived from it on demand unless
   the current image is 1 bpp, and dropped when the current image changes. */
typedef struct kapi_page
{
	PIX *img[KAPI_II_COUNT];
	double xf[9];               /* original -> current coordinates: a 3 x 3 projective matrix */
	int flags;                  /* IMG_FLAGS */
	int locked[KAPI_II_COUNT];  /* kRecLockBitmap: 1 read, 2 write */
	unsigned char *lockbuf[KAPI_II_COUNT];
	unsigned char *stream;      /* the compressed data of a data-stream page */
	size_t stream_size;
	char *pagefile;             /* bound by kRecCreatePageFile */
	int sflags;                 /* PAGE_SFLAGS */
	PREPROC_INFO preproc;
	WCHR *formname;             /* the form template name */
	kapi_zones zones, ocrzones;
	LETTER *letters;
	int nletters;
	kapi_attrs attrs;           /* page-level template attributes */
	WCHR *choices;              /* recognition: the alternatives LETTER.ndxChoice points into */
	int nchoices;
	unsigned char langs[KAPI_LAST_LANGUAGES]; /* recognition: LANG_ENA of the languages it used */
	void *ftmpl;                /* formtmpl.c: the form template created from the page or applied to it */
} kapi_page;

/* A new page holding pix as its current image (takes it). NULL when out of memory. */
kapi_page *kapi_page_new(PIX *pix);
void kapi_page_free(kapi_page *p);
/* The live page of handle h, or NULL with the error recorded in *rc. */
kapi_page *kapi_page_get(void *h, const char *func, RECERR *rc);
/* The image at ii, derived on demand; NULL with the error recorded. The page keeps it. */
PIX *kapi_page_pix(kapi_page *p, int ii, const char *func, RECERR *rc);
/* Replaces the image at ii with pix (takes it; it may be the image itself, changed in place) and
   marks the page modified. t (a 3 x 3 matrix, may be NULL) maps old current coordinates to new
   ones for kRecTransformCoordinates. */
void kapi_page_set(kapi_page *p, int ii, PIX *pix, const double *t);
/* The page of handle h (in *page when not NULL) and its image ii; sid < 0 skips the session
   check. NULL with the error recorded. */
PIX *kapi_page_image(int sid, void *h, int ii, kapi_page **page, const char *func, RECERR *rc);
/* A new handle for pix (takes it), for exports that return a page. */
RECERR kapi_page_out(PIX *pix, void **out, const char *func);

/* The zone section of a page file. */
void kapi_write_zones(FILE *f, const kapi_page *p);
int kapi_read_zones(FILE *f, kapi_page *p);
/* A whole page (flags, images, zones, letters) as a page file holds it; kapi_read_page gives a
   new page, FALSE when the record cannot be read. */
void kapi_write_page(FILE *f, const kapi_page *p);
int kapi_read_page(FILE *f, kapi_page **out);
/* Small binary helpers for those sections. */
void kapi_put_int(FILE *f, int32_t v);
int kapi_get_int(FILE *f, int32_t *v);
void kapi_put_wstr(FILE *f, const WCHR *s);
int kapi_get_wstr(FILE *f, WCHR **s);
void kapi_zone_clear(kapi_zone *z);
void kapi_attrs_clear(kapi_attrs *a);
/* zones.c: a zone's kapi_zx freed or deep-copied (FALSE when out of memory); zonefile.c: its
   section of the page file for both zone lists and the form template name. */
void kapi_zx_clear(kapi_zx *x);
int kapi_zx_copy(kapi_zx *d, const kapi_zx *s);
void kapi_zx_write(FILE *f, const kapi_page *p);
int kapi_zx_read(FILE *f, kapi_page *p);
/* zones.c: the zones follow a change of the current image's geometry (t as for kapi_page_set);
   their tables and combs, found on the old image, are dropped. */
void kapi_zones_follow(kapi_page *p, const double *t);

/* formtmpl.c: a page's form template freed, copied, and its part of the page record. */
void kapi_ftmpl_free(void *t);
void *kapi_ftmpl_copy(const void *t);
void kapi_ftmpl_put(FILE *f, const void *t);
int kapi_ftmpl_get(FILE *f, void **t);

/* Pixels to and from memory in the caller's layout (image.c). */
uint32_t kapi_stride(int width, int bpp, int padding);
int kapi_pix_bpp(PIX *pix);
void kapi_pix_info(PIX *pix, int padding, IMG_INFO *info);
unsigned char *kapi_pix_to_bits(PIX *pix, int lineorder, int padding, int rgborder, IMG_INFO *info);
PIX *kapi_bits_to_pix(const IMG_INFO *info, const unsigned char *bits, const unsigned char *pal, int palstep,
                      int lineorder, int padding, int rgborder);
void kapi_img_format(int sid, int *lineorder, int *padding, int *rgborder);
/* pix read from a file or memory as a page: 1 bpp made 1 = black, odd depths made 8 or 32. */
PIX *kapi_pix_normalize(PIX *pix);
/* The 8-bit grey and the 1-bit image of pix (threshold 0: automatic). New PIX. */
PIX *kapi_pix_gray(PIX *pix);
PIX *kapi_pix_binarize(PIX *pix, int threshold);
/* The automatic threshold of a grey image: Otsu's split of its histogram, 128 when its levels
   span too little to split. */
int kapi_auto_threshold(PIX *gray);
/* The area rect (NULL: all) of pix scaled to size (NULL or 0 x 0: unchanged); keep_aspect fits
   it within size. A new PIX, NULL with the error recorded. */
PIX *kapi_area(PIX *pix, const RECT *rect, const SIZE *size, int stretch, int keep_aspect, const char *func, RECERR *rc);
/* The matrix of a clockwise quarter-turn rotation of a w x h image, for kapi_page_set; a point
   mapped through a matrix; the inverse of a matrix (FALSE when it has none). */
void kapi_rotation_xf(int quads, int w, int h, double *t);
void kapi_xf_apply(const double *m, double x, double y, double *tx, double *ty);
int kapi_xf_invert(const double *m, double *inv);
/* src converted to the depth and palette of dst (a new PIX). */
PIX *kapi_pix_like(PIX *src, PIX *dst);
/* A Leptonica box for rect (NULL rect: the whole image), clipped; NULL when empty. */
BOX *kapi_box(PIX *pix, const RECT *rect);

/* Scanner part: the next page of the scanner of session sid (RECERR). */
int kapi_scanner_next_page(int sid, PIX **pix);

#endif /* KAPI_PAGE_H */
