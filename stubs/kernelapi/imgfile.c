/*
 * imgfile.c - part of the stand-in for the closed kernelapi engine, built for this project's
 * tests and example: image file formats, open image files (HIMGFILE) and saving page images.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>

#include "imgfile.h"

static const struct { int iff; const char *ext; } g_formats[FF_COUNT] =
{
	{ IFF_TIFF, "tif;tiff" }, { IFF_TIFF_LZW, "tif;tiff" }, { IFF_TIFF_G4, "tif;tiff" }, { IFF_BMP, "bmp" },
	{ IFF_PNG, "png" }, { IFF_JFIF_JPEG, "jpg;jpeg" }, { IFF_PNM, "pnm;pbm;pgm;ppm" }
};

static int is_tiff(int imf)
{
	return imf == FF_TIF || imf == FF_TIF_LZW || imf == FF_TIF_G4;
}

/* The IMF_FORMAT of a Leptonica input format (-1 when it has none). */
static int imf_of(int iff)
{
	if (iff == IFF_TIFF_G4)
		return FF_TIF_G4;
	if (iff == IFF_TIFF_LZW)
		return FF_TIF_LZW;
	if (L_FORMAT_IS_TIFF(iff))
		return FF_TIF;
	for (int i = FF_BMP; i < FF_COUNT; i++)
		if (g_formats[i].iff == iff)
			return i;
	return -1;
}

static RECERR check_format(int imf, const char *func)
{
	return imf >= 0 && imf < FF_COUNT ? RECERR_OK : kapi_error(RECERR_InvalidArgument, "%s: unknown image file format %d", func, imf);
}

int kapi_data_page_count(const unsigned char *data, size_t size)
{
	l_int32 iff = IFF_UNKNOWN, n = 0;
	if (data == NULL || size < 12 || findFileFormatBuffer(data, &iff) != 0 || iff == IFF_UNKNOWN)
		return 0;
	if (L_FORMAT_IS_TIFF(iff))
	{
		FILE *f = fopenReadFromMemory(data, size);
		if (f == NULL || tiffGetCount(f, &n) != 0)
			n = 0;
		if (f != NULL)
			fclose(f);
		return n;
	}
	return pixReadHeaderMem(data, size, NULL, NULL, NULL, NULL, NULL, NULL) == 0;
}

PIX *kapi_data_page(const unsigned char *data, size_t size, int n)
{
	l_int32 iff = IFF_UNKNOWN, comp;
	PIX *pix;
	findFileFormatBuffer(data, &iff);
	pix = L_FORMAT_IS_TIFF(iff) ? pixReadMemTiff(data, size, n) : n == 0 ? pixReadMem(data, size) : NULL;
	/* Leptonica marks every TIFF page plain TIFF; the page's own compression is in its header */
	if (pix != NULL && L_FORMAT_IS_TIFF(iff) && readHeaderMemTiff(data, size, n, NULL, NULL, NULL, NULL, NULL, NULL, &comp) == 0)
		pixSetInputFormat(pix, comp);
	return kapi_pix_normalize(pix);
}

int kapi_format_matches_data(int imf, const unsigned char *data, size_t size)
{
	l_int32 iff = IFF_UNKNOWN;
	if (imf < 0 || imf >= FF_COUNT || size < 12 || findFileFormatBuffer(data, &iff) != 0)
		return FALSE;
	return is_tiff(imf) ? L_FORMAT_IS_TIFF(iff) : g_formats[imf].iff == iff;
}

/* ---- encoding ---- */

/* TRUE when pix can be written in format imf as it is. */
static int matches(PIX *pix, int imf)
{
	int bpp = kapi_pix_bpp(pix), cmap = pixGetColormap(pix) != NULL;
	switch (imf)
	{
	case FF_TIF_G4:
		return bpp == 1;
	case FF_BMP:
		return bpp != 32;
	case FF_JPG:
		return (bpp == 8 && !cmap) || bpp == 24;
	case FF_PNM:
		return bpp == 1 || (bpp == 8 && !cmap) || bpp == 24;
	default:
		return TRUE;
	}
}

/* pix converted to fit format imf (a new PIX). */
static PIX *convert_for(PIX *pix, int imf)
{
	PIX *n;
	if (imf == FF_TIF_G4)
		return kapi_pix_binarize(pix, 0);
	if (pixGetDepth(pix) == 32)
	{
		n = pixCopy(NULL, pix);
		pixSetSpp(n, 3);
		return n;
	}
	n = pixGetColormap(pix) ? pixRemoveColormap(pix, REMOVE_CMAP_BASED_ON_SRC) : pixConvertTo8(pix, FALSE);
	if (n != NULL)
		pixCopyResolution(n, pix);
	return n;
}

/* The image to write for format imf: a clone when it fits, a conversion when force is set. */
static PIX *prepare(PIX *pix, int imf, int force, const char *func, RECERR *rc)
{
	PIX *n;
	if (matches(pix, imf))
		n = pixClone(pix);
	else if (!force)
	{
		*rc = kapi_error(RECERR_UnsupportedBitsPerPixel, "%s: a %d-bit image does not fit image file format %d", func, kapi_pix_bpp(pix), imf);
		return NULL;
	}
	else if ((n = convert_for(pix, imf)) == NULL)
		*rc = kapi_error(RECERR_OutOfMemoryError, "%s: the image could not be converted", func);
	if (n != NULL)
		pixSetInputFormat(n, g_formats[imf].iff);
	return n;
}

/* Writes pages (each in its input format) to the file: several only as TIFF. */
static RECERR write_pages(const char *name, PIXA *pa, const char *func)
{
	unsigned char *data = NULL;
	size_t size = 0;
	RECERR rc = RECERR_OK;
	int n = pixaGetCount(pa), ok = TRUE;
	PIX *first = pixaGetPix(pa, 0, L_CLONE);
	int iff = first ? pixGetInputFormat(first) : IFF_UNKNOWN;
	if (first == NULL)
		return kapi_file_write_all(name, "", 0, FALSE);
	if (L_FORMAT_IS_TIFF(iff))
	{
		FILE *f = tmpfile();
		for (int i = 0; ok && f != NULL && i < n; i++)
		{
			PIX *pix = pixaGetPix(pa, i, L_CLONE);
			int comp = pixGetInputFormat(pix);
			if (!L_FORMAT_IS_TIFF(comp) || (comp != IFF_TIFF && comp != IFF_TIFF_LZW && comp != IFF_TIFF_ZIP && pixGetDepth(pix) != 1))
				comp = IFF_TIFF_LZW;
			ok = pixWriteStreamTiffWA(f, pix, comp, i == 0 ? "w" : "a") == 0;
			pixDestroy(&pix);
		}
		if (f != NULL && ok)
		{
			rewind(f);
			data = l_binaryReadStream(f, &size);
		}
		if (f != NULL)
			fclose(f);
	}
	else
		ok = n == 1 && pixWriteMem(&data, &size, first, iff) == 0;
	pixDestroy(&first);
	rc = ok && data != NULL ? kapi_file_write_all(name, data, size, FALSE) : kapi_error(RECERR_FileIOError, "%s: %s could not be encoded", func, name);
	lept_free(data);
	return rc;
}

/* Every page of the file (an empty set when it does not exist and may_miss is set). */
static RECERR read_pages(const char *name, int may_miss, PIXA **pa, unsigned char **data, size_t *size, const char *func)
{
	int n;
	RECERR rc = RECERR_OK;
	*pa = pixaCreate(0);
	*data = NULL;
	*size = 0;
	if (may_miss && !kapi_file_exists(name))
		return RECERR_OK;
	if ((rc = kapi_file_read_all(name, data, size)) != RECERR_OK)
		return rc;
	n = kapi_data_page_count(*data, *size);
	if (n <= 0)
		return kapi_error(RECERR_FileIOError, "%s: %s is not an image file the engine can read", func, name);
	for (int i = 0; i < n; i++)
	{
		PIX *pix = kapi_data_page(*data, *size, i);
		if (pix == NULL)
			return kapi_error(RECERR_FileIOError, "%s: page %d of %s could not be decoded", func, i, name);
		pixaAddPix(*pa, pix, L_INSERT);
	}
	return RECERR_OK;
}

/* Page n of pa, still owned by pa. */
static PIX *peek(PIXA *pa, int n)
{
	PIX *pix = pixaGetPix(pa, n, L_CLONE), *kept = pix;
	pixDestroy(&pix);
	return kept;
}

/* ---- open image files ---- */

typedef struct imgfile
{
	char *name;
	int mode, format, next, dirty;
	PIXA *pages;
	unsigned char *data;
	size_t size;
	char *password;
} imgfile;

static imgfile **g_files;
static int g_nfiles, g_cap;

static imgfile *get_file(void *h, const char *func, RECERR *rc)
{
	for (int i = 0; i < g_nfiles; i++)
		if (g_files[i] == h)
			return h;
	*rc = kapi_error(RECERR_InvalidHandle, "%s: %p is not an open image file", func, h);
	return NULL;
}

static void free_file(imgfile *f)
{
	for (int i = 0; i < g_nfiles; i++)
		if (g_files[i] == f)
			g_files[i] = g_files[--g_nfiles];
	pixaDestroy(&f->pages);
	free(f->name);
	free(f->data);
	free(f->password);
	free(f);
}

static RECERR open_file(const char *name, void **out, int mode, int format)
{
	imgfile *f;
	RECERR rc = RECERR_OK;
	*out = NULL;
	if (name == NULL || mode < IMGF_READ || mode > IMGF_REWRITE)
		return kapi_error(RECERR_InvalidArgument, "kRecOpenImgFile: no file name or unknown open mode %d", mode);
	if (mode != IMGF_READ && (rc = check_format(format, "kRecOpenImgFile")) != RECERR_OK)
		return rc;
	if ((f = calloc(1, sizeof(*f))) == NULL || (g_nfiles == g_cap && (g_files = realloc(g_files, (g_cap += 16) * sizeof(*g_files))) == NULL))
		return kapi_error(RECERR_OutOfMemoryError, "kRecOpenImgFile: no memory");
	f->name = kapi_strdup(name);
	f->mode = mode;
	f->format = format;
	g_files[g_nfiles++] = f;
	if (mode == IMGF_REWRITE)
	{
		f->pages = pixaCreate(0);
		f->dirty = TRUE;
	}
	else if ((rc = read_pages(name, mode == IMGF_RDWR, &f->pages, &f->data, &f->size, "kRecOpenImgFile")) != RECERR_OK)
	{
		free_file(f);
		return rc;
	}
	if (pixaGetCount(f->pages) > 0)
		f->format = imf_of(pixGetInputFormat(peek(f->pages, 0)));
	*out = f;
	return RECERR_OK;
}

/* RECERR kRecOpenImgFile(const char *file, HIMGFILE *h, FILEOPENMODE mode, IMF_FORMAT format)
   IMGF_READ reads an existing file, IMGF_RDWR opens or creates one to change, IMGF_REWRITE
   starts it anew; format is that of a new file. Changes are written at kRecCloseImgFile. */
KAPI_EXPORT RECERR kRecOpenImgFile(const char *name, void **out, int32_t mode, int32_t format)
{
	LOCKED(open_file(name, out, mode, format));
}

static RECERR close_file(void *h)
{
	RECERR rc = RECERR_OK;
	imgfile *f = get_file(h, "kRecCloseImgFile", &rc);
	if (f == NULL)
		return rc;
	rc = f->dirty && f->mode != IMGF_READ ? write_pages(f->name, f->pages, "kRecCloseImgFile") : RECERR_OK;
	free_file(f);
	return rc;
}

/* RECERR kRecCloseImgFile(HIMGFILE h) - writes the changed pages and closes the file. */
KAPI_EXPORT RECERR kRecCloseImgFile(void *h)
{
	LOCKED(close_file(h));
}

static RECERR file_int(void *h, int index, int32_t *out)
{
	RECERR rc = RECERR_OK;
	imgfile *f = get_file(h, index ? "kRecGetImgFilePageIndex" : "kRecGetImgFilePageCount", &rc);
	*out = f ? (index ? f->next : pixaGetCount(f->pages)) : 0;
	return f ? RECERR_OK : rc;
}

/* RECERR kRecGetImgFilePageCount(HIMGFILE h, int *count) */
KAPI_EXPORT RECERR kRecGetImgFilePageCount(void *h, int32_t *n)
{
	LOCKED(file_int(h, FALSE, n));
}

/* RECERR kRecGetImgFilePageIndex(HIMGFILE h, int *page) - the page IMGF_NEXTPAGE loads next. */
KAPI_EXPORT RECERR kRecGetImgFilePageIndex(void *h, int32_t *n)
{
	LOCKED(file_int(h, TRUE, n));
}

/* The page at n of f (0 <= n < count, or n == count when end is set). */
static imgfile *file_page(void *h, int sid, int n, int end, int write, const char *func, RECERR *rc)
{
	imgfile *f;
	if (sid >= 0 && (*rc = kapi_check_sid(sid, func)) != RECERR_OK)
		return NULL;
	if ((f = get_file(h, func, rc)) == NULL)
		return NULL;
	if (write && f->mode == IMGF_READ)
		*rc = kapi_error(RECERR_InvalidArgument, "%s: %s was opened for reading", func, f->name);
	else if (n < 0 || n >= pixaGetCount(f->pages) + (end ? 1 : 0))
		*rc = kapi_error(RECERR_InvalidArgument, "%s: page %d asked of an image file of %d pages", func, n, pixaGetCount(f->pages));
	else
		return f;
	return NULL;
}

RECERR kapi_imgfile_page(void *h, int n, PIX **pix, const char *func)
{
	RECERR rc = RECERR_OK;
	imgfile *f = get_file(h, func, &rc);
	*pix = NULL;
	if (f == NULL)
		return rc;
	if (n == -1)
		n = f->next;
	if (file_page(h, -1, n, FALSE, FALSE, func, &rc) == NULL)
		return rc;
	*pix = pixaGetPix(f->pages, n, L_COPY);
	f->next = n + 1;
	return *pix ? RECERR_OK : kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
}

RECERR kapi_imgfile_stream(void *h, int n, unsigned char **data, size_t *size)
{
	imgfile *f = h;
	*data = NULL;
	*size = 0;
	if (f->data != NULL && (*data = malloc(f->size)) != NULL)
	{
		memcpy(*data, f->data, f->size);
		*size = f->size;
	}
	return RECERR_OK;
}

static RECERR page_info(int sid, void *h, int n, IMG_INFO *info, int32_t *format)
{
	int lo, pad, rgb;
	RECERR rc = RECERR_OK;
	imgfile *f = file_page(h, sid, n, FALSE, FALSE, "kRecGetImgFilePageInfo", &rc);
	if (f == NULL)
		return rc;
	kapi_img_format(sid, &lo, &pad, &rgb);
	kapi_pix_info(peek(f->pages, n), pad, info);
	*format = imf_of(pixGetInputFormat(peek(f->pages, n)));
	return RECERR_OK;
}

/* RECERR kRecGetImgFilePageInfo(int sid, HIMGFILE h, int n, IMG_INFO *info, IMF_FORMAT *format) */
KAPI_EXPORT RECERR kRecGetImgFilePageInfo(int32_t sid, void *h, int32_t n, IMG_INFO *info, int32_t *format)
{
	LOCKED(page_info(sid, h, n, info, format));
}

/* Puts pix (taken) at page n of f: inserted, or replacing the page there. */
static RECERR put_page(imgfile *f, int n, PIX *pix, int replace, const char *func)
{
	if (!replace && pixaGetCount(f->pages) > 0 && !is_tiff(f->format))
	{
		pixDestroy(&pix);
		return kapi_error(RECERR_InvalidArgument, "%s: image file format %d holds one page", func, f->format);
	}
	if (replace)
		pixaReplacePix(f->pages, n, pix, NULL);
	else if (n == pixaGetCount(f->pages))
		pixaAddPix(f->pages, pix, L_INSERT);
	else
		pixaInsertPix(f->pages, n, pix, NULL);
	f->dirty = TRUE;
	return RECERR_OK;
}

static RECERR edit_pages(int sid, void *h, int n, void *hsrc, int nsrc, int op)
{
	static const char *names[] = { "kRecDeleteImgFilePage", "kRecCopyImgFilePage", "kRecReplaceImgFilePage" };
	RECERR rc = RECERR_OK;
	imgfile *f = file_page(h, sid, n, op == 1, TRUE, names[op], &rc), *src;
	if (f == NULL)
		return rc;
	if (op == 0)
	{
		pixaRemovePix(f->pages, n);
		f->dirty = TRUE;
		return RECERR_OK;
	}
	if ((src = file_page(hsrc, sid, nsrc, FALSE, FALSE, names[op], &rc)) == NULL)
		return rc;
	if (op == 2)
		pixaRemovePix(f->pages, n);
	return put_page(f, n, pixaGetPix(src->pages, nsrc, L_COPY), FALSE, names[op]);
}

/* RECERR kRecDeleteImgFilePage(int sid, HIMGFILE h, int n) */
KAPI_EXPORT RECERR kRecDeleteImgFilePage(int32_t sid, void *h, int32_t n)
{
	LOCKED(edit_pages(sid, h, n, NULL, 0, 0));
}

/* RECERR kRecCopyImgFilePage(int sid, HIMGFILE h, int n, HIMGFILE src, int nsrc)
   Inserts a copy of page nsrc of src before page n (n == count: at the end). */
KAPI_EXPORT RECERR kRecCopyImgFilePage(int32_t sid, void *h, int32_t n, void *hsrc, int32_t nsrc)
{
	LOCKED(edit_pages(sid, h, n, hsrc, nsrc, 1));
}

/* RECERR kRecReplaceImgFilePage(int sid, HIMGFILE h, int n, HIMGFILE src, int nsrc) */
KAPI_EXPORT RECERR kRecReplaceImgFilePage(int32_t sid, void *h, int32_t n, void *hsrc, int32_t nsrc)
{
	LOCKED(edit_pages(sid, h, n, hsrc, nsrc, 2));
}

static RECERR pack_file(int sid, const char *name)
{
	PIXA *pa = NULL;
	unsigned char *data = NULL;
	size_t size;
	RECERR rc = kapi_check_sid(sid, "kRecPackImgFile");
	if (rc == RECERR_OK && (rc = read_pages(name, FALSE, &pa, &data, &size, "kRecPackImgFile")) == RECERR_OK)
		rc = write_pages(name, pa, "kRecPackImgFile");
	pixaDestroy(&pa);
	free(data);
	return rc;
}

/* RECERR kRecPackImgFile(int sid, const char *file) - rewrites the file with its pages only. */
KAPI_EXPORT RECERR kRecPackImgFile(int32_t sid, const char *name)
{
	LOCKED(pack_file(sid, name));
}

/* ---- saving page images ---- */

/* The image ii of page h, cropped to rect (may be NULL), prepared for format imf. */
static PIX *page_image(int sid, void *h, int ii, const RECT *rect, int imf, int force, const char *func, RECERR *rc)
{
	kapi_page *p;
	PIX *pix, *area;
	BOX *box;
	if ((*rc = kapi_check_sid(sid, func)) != RECERR_OK || (*rc = check_format(imf, func)) != RECERR_OK
	    || (p = kapi_page_get(h, func, rc)) == NULL || (pix = kapi_page_pix(p, ii, func, rc)) == NULL)
		return NULL;
	if ((box = kapi_box(pix, rect)) == NULL)
	{
		*rc = kapi_error(RECERR_InvalidArgument, "%s: the rectangle is outside the image", func);
		return NULL;
	}
	area = pixClipRectangle(pix, box, NULL);
	boxDestroy(&box);
	pix = area ? prepare(area, imf, force, func, rc) : NULL;
	pixDestroy(&area);
	return pix;
}

static RECERR save_file(int sid, const char *name, int imf, void *h, int ii, const RECT *rect, int append, int force, const char *func)
{
	PIXA *pa = NULL;
	unsigned char *data = NULL;
	size_t size;
	RECERR rc = RECERR_OK;
	PIX *pix = page_image(sid, h, ii, rect, imf, force, func, &rc);
	if (pix == NULL)
		return rc;
	if (append && !is_tiff(imf))
		rc = kapi_error(RECERR_InvalidArgument, "%s: image file format %d holds one page", func, imf);
	else if (append)
		rc = read_pages(name, TRUE, &pa, &data, &size, func);
	else
		pa = pixaCreate(1);
	if (rc == RECERR_OK)
	{
		pixaAddPix(pa, pix, L_CLONE);
		rc = write_pages(name, pa, func);
	}
	pixaDestroy(&pa);
	pixDestroy(&pix);
	free(data);
	return rc;
}

/* RECERR kRecSaveImgF(int sid, const char *file, IMF_FORMAT format, HIMG page, IMAGEINDEX ii, BOOL append)
   Saves the image in the format (appending a page to a TIFF file); the image must fit it. */
KAPI_EXPORT RECERR kRecSaveImgF(int32_t sid, const char *name, int32_t imf, void *h, int32_t ii, BOOL append)
{
	LOCKED(save_file(sid, name, imf, h, ii, NULL, append, FALSE, "kRecSaveImgF"));
}

/* RECERR kRecSaveImgForceF(...) - as kRecSaveImgF, converting the image to fit the format. */
KAPI_EXPORT RECERR kRecSaveImgForceF(int32_t sid, const char *name, int32_t imf, void *h, int32_t ii, BOOL append)
{
	LOCKED(save_file(sid, name, imf, h, ii, NULL, append, TRUE, "kRecSaveImgForceF"));
}

/* RECERR kRecSaveImgAreaF(int sid, const char *file, IMF_FORMAT format, HIMG page, IMAGEINDEX ii, const RECT *rect, BOOL append) */
KAPI_EXPORT RECERR kRecSaveImgAreaF(int32_t sid, const char *name, int32_t imf, void *h, int32_t ii, const RECT *rect, BOOL append)
{
	LOCKED(save_file(sid, name, imf, h, ii, rect, append, FALSE, "kRecSaveImgAreaF"));
}

/* mode 0: save (at -1: as the last page, 0: as the only page), 1: insert before page at (-1: at
   the end), 2: replace page at. */
static RECERR save_open(int sid, void *hfile, int imf, void *h, int ii, const RECT *rect, int at, int mode, int force, const char *func)
{
	RECERR rc = RECERR_OK;
	imgfile *f = get_file(hfile, func, &rc);
	PIX *pix;
	int pos;
	if (f == NULL)
		return rc;
	pos = at < 0 ? pixaGetCount(f->pages) : at;
	if (file_page(hfile, sid, pos, mode != 2, TRUE, func, &rc) == NULL || (pix = page_image(sid, h, ii, rect, imf, force, func, &rc)) == NULL)
		return rc;
	if (mode == 0 && at == 0)
		pixaClear(f->pages);
	if (pixaGetCount(f->pages) == 0)
		f->format = imf;
	return put_page(f, pos, pix, mode == 2, func);
}

/* RECERR kRecSaveImg(int sid, HIMGFILE file, IMF_FORMAT format, HIMG page, IMAGEINDEX ii, BOOL append)
   Adds the image as the last page of the open file, or makes it the file's only page. */
KAPI_EXPORT RECERR kRecSaveImg(int32_t sid, void *hfile, int32_t imf, void *h, int32_t ii, BOOL append)
{
	LOCKED(save_open(sid, hfile, imf, h, ii, NULL, append ? -1 : 0, 0, FALSE, "kRecSaveImg"));
}

KAPI_EXPORT RECERR kRecSaveImgForce(int32_t sid, void *hfile, int32_t imf, void *h, int32_t ii, BOOL append)
{
	LOCKED(save_open(sid, hfile, imf, h, ii, NULL, append ? -1 : 0, 0, TRUE, "kRecSaveImgForce"));
}

/* RECERR kRecSaveImgArea(int sid, HIMGFILE file, IMF_FORMAT format, HIMG page, IMAGEINDEX ii, const RECT *rect, BOOL append) */
KAPI_EXPORT RECERR kRecSaveImgArea(int32_t sid, void *hfile, int32_t imf, void *h, int32_t ii, const RECT *rect, BOOL append)
{
	LOCKED(save_open(sid, hfile, imf, h, ii, rect, append ? -1 : 0, 0, FALSE, "kRecSaveImgArea"));
}

/* RECERR kRecInsertImgFilePage(int sid, HIMG page, IMAGEINDEX ii, HIMGFILE file, int n, IMF_FORMAT format)
   Inserts the image before page n (n == count or -1: at the end). */
KAPI_EXPORT RECERR kRecInsertImgFilePage(int32_t sid, void *h, int32_t ii, void *hfile, int32_t n, int32_t imf)
{
	LOCKED(save_open(sid, hfile, imf, h, ii, NULL, n, 1, FALSE, "kRecInsertImgFilePage"));
}

/* RECERR kRecUpdateImgFilePage(int sid, HIMG page, IMAGEINDEX ii, HIMGFILE file, int n, IMF_FORMAT format)
   Replaces page n with the image. */
KAPI_EXPORT RECERR kRecUpdateImgFilePage(int32_t sid, void *h, int32_t ii, void *hfile, int32_t n, int32_t imf)
{
	LOCKED(save_open(sid, hfile, imf, h, ii, NULL, n, 2, FALSE, "kRecUpdateImgFilePage"));
}

static RECERR match_format(int sid, void *h, int ii, int imf, BOOL *ok)
{
	kapi_page *p;
	PIX *pix;
	RECERR rc = RECERR_OK;
	*ok = FALSE;
	if ((rc = kapi_check_sid(sid, "kRecMatchImgFileFormat")) != RECERR_OK || (rc = check_format(imf, "kRecMatchImgFileFormat")) != RECERR_OK
	    || (p = kapi_page_get(h, "kRecMatchImgFileFormat", &rc)) == NULL || (pix = kapi_page_pix(p, ii, "kRecMatchImgFileFormat", &rc)) == NULL)
		return rc;
	*ok = matches(pix, imf);
	return RECERR_OK;
}

/* RECERR kRecMatchImgFileFormat(int sid, HIMG page, IMAGEINDEX ii, IMF_FORMAT format, BOOL *matches)
   Whether the image can be saved in the format without conversion. */
KAPI_EXPORT RECERR kRecMatchImgFileFormat(int32_t sid, void *h, int32_t ii, int32_t imf, BOOL *ok)
{
	LOCKED(match_format(sid, h, ii, imf, ok));
}

/* RECERR kRecIsMultipageImgFileFormat(IMF_FORMAT format, BOOL *multipage) */
KAPI_EXPORT RECERR kRecIsMultipageImgFileFormat(int32_t imf, BOOL *multi)
{
	*multi = is_tiff(imf);
	return check_format(imf, "kRecIsMultipageImgFileFormat");
}

/* RECERR kRecGetImgFileExtensions(IMF_FORMAT format, WCHAR **list)
   The file name extensions of the format (FF_ALL_INPUT: of every format), ';'-separated. */
KAPI_EXPORT RECERR kRecGetImgFileExtensions(int32_t imf, WCHR **out)
{
	char list[256] = "";
	RECERR rc = imf == FF_ALL_INPUT ? RECERR_OK : check_format(imf, "kRecGetImgFileExtensions");
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	for (int i = 0; i < FF_COUNT; i++)
		if (imf == FF_ALL_INPUT || imf == i)
			strcat(strcat(list, *list ? ";" : ""), g_formats[i].ext);
	*out = kapi_utf8_to_utf16(list);
	return *out ? RECERR_OK : kapi_error(RECERR_OutOfMemoryError, "kRecGetImgFileExtensions: no memory");
}

/* ---- PDF protection: the stand-in reads no PDF, so an open file never has any ---- */

static RECERR pdf_call(int sid, void *h, const char *pw, int32_t *level, const char *func)
{
	RECERR rc = sid >= 0 ? kapi_check_sid(sid, func) : RECERR_OK;
	imgfile *f = rc == RECERR_OK ? get_file(h, func, &rc) : NULL;
	if (f == NULL)
		return rc;
	if (level != NULL)
		*level = 0;
	if (pw != NULL)
	{
		free(f->password);
		f->password = kapi_strdup(pw);
	}
	return RECERR_OK;
}

/* RECERR kRecGetPDFEncLevel(HIMGFILE h, ENCRYPT_LEVEL *level) - 0: the file is not encrypted. */
KAPI_EXPORT RECERR kRecGetPDFEncLevel(void *h, int32_t *level)
{
	LOCKED(pdf_call(-1, h, NULL, level, "kRecGetPDFEncLevel"));
}

/* RECERR kRecGetPDFRestrictions(int sid, HIMGFILE h, PDF_PASSWORD_MODE mode, PDF_RESTRICTIONS *r)
   A file that is not a PDF has no restrictions set. */
static RECERR restrictions(int sid, void *h, int32_t *r)
{
	RECERR rc = pdf_call(sid, h, NULL, r, "kRecGetPDFRestrictions");
	return rc != RECERR_OK ? rc : kapi_error(RecRestrictionsNotSetErr, "kRecGetPDFRestrictions: the file is not a PDF file");
}

KAPI_EXPORT RECERR kRecGetPDFRestrictions(int32_t sid, void *h, int32_t mode, int32_t *r)
{
	LOCKED(restrictions(sid, h, r));
}

/* RECERR kRecSetPdfPassword(HIMGFILE h, const char *password) - kept with the open file. */
KAPI_EXPORT RECERR kRecSetPdfPassword(void *h, const char *pw)
{
	LOCKED(pdf_call(-1, h, pw ? pw : "", NULL, "kRecSetPdfPassword"));
}

KAPI_EXPORT RECERR kRecSetPdfPasswordEx(int32_t sid, void *h, const char *pw, int32_t mode)
{
	LOCKED(pdf_call(sid, h, pw ? pw : "", NULL, "kRecSetPdfPasswordEx"));
}
