/*
 * scanner.c - stand-in for the closed kernelapi OCR engine library, built for this project's
 * tests and example (see kernelapi.h): one stand-in scanner whose pages come from an image file.
 *
 * The file the scanner "scans" is named by the environment variable KERNELAPI_SCANNER_SOURCE,
 * read at each call; without it the scanner is not available. Its pages (several for a
 * multi-page TIFF) feed the scanner in order, one page per flatbed scan, all that are left per
 * ADF scan. Scan parameters are kept per settings collection; sizes and areas in 1/1000 inch.
 */
#include <stdlib.h>
#include <string.h>

#include "imgfile.h"

#define KAPI_SOURCE_ENV "KERNELAPI_SCANNER_SOURCE"

/* Exports of the image part (page.c, imgfile.c) the scanner writes its pages with. */
RECERR kRecSaveImgForceF(int32_t sid, const char *name, int32_t imf, void *h, int32_t ii, BOOL append);
RECERR kRecFreeImg(void *h);

/* Values of the C# ArgTypes scanner enums. */
enum { RSDPP_AUTO, RSDPP_A3, RSDPP_A4, RSDPP_A5, RSDPP_LETTER, RSDPP_LEGAL, RSDPP_COUNT };
enum { RSDPO_PORTRAIT, RSDPO_LANDSCAPE };
enum { RSDPS_FLATBED = 1, RSDPS_ADF = 2 };
enum { RSDST_IMMEDIATE = 1 };
enum { RSDDX_SIMPLEX = 1, RSDDX_DUPLEX = 2 };
enum { RSDOR_PORTRAIT = 1, RSDOR_LANDSCAPE = 2 };
enum { RSDII_BW = 1, RSDII_GRAY = 2, RSDII_COLOR = 4 };
enum { RSDLC_NONE = 0, RSDLC_RED = 1, RSDLC_GREEN = 2, RSDLC_BLUE = 4 };
enum { RSDAD_BRIGHTNESS = 1, RSDAD_CONTRAST = 2 };
enum { RSDAS_EMPTY, RSDAS_LOADED };

/* The scan parameters of a collection, by index; RSDRS flags stand for these resolutions. */
enum { P_START, P_SOURCE, P_DUPLEX, P_RES, P_ORIENT, P_BITS, P_DROPOUT, P_BRIGHT, P_CONTRAST,
       P_PAPER, P_AREA = P_PAPER + 2, P_COUNT = P_AREA + 4 };
static const int32_t g_defaults[P_COUNT] = { RSDST_IMMEDIATE, RSDPS_FLATBED, RSDDX_SIMPLEX, 300,
	RSDOR_PORTRAIT, RSDII_BW, RSDLC_NONE, 128, 128 };
static const int32_t g_dpis[] = { 100, 150, 200, 300, 400, 600 };
#define MAXVAL 255

/* Standard paper sizes (portrait) by RSDPP, and the units of the scanner by paper source. */
static const SIZE g_papers[RSDPP_COUNT] = { { 0, 0 }, { 11693, 16535 }, { 8268, 11693 },
	{ 5827, 8268 }, { 8500, 11000 }, { 8500, 14000 } };
static const SIZE g_flatbed = { 8500, 11693 }, g_adf = { 8500, 14000 };

static const uint16_t g_name[] = u"Stand-in scanner";

typedef struct
{
	int32_t cur[P_COUNT];   /* the values the collection's calls read and write */
	int32_t dev[P_COUNT];   /* the scanner's own, copied from cur by kRecSetScanParamsBySettings */
	BOOL selected, ignore_errors, from_settings;
} scan_session;

static scan_session **g_ss = NULL;
static int g_ss_cap = 0;
/* The feeder: the source file last scanned and the index of its next page. */
static char *g_src = NULL;
static int g_next = 0;

void kapi_scanner_session_free(int sid)
{
	if (sid >= 0 && sid < g_ss_cap)
	{
		free(g_ss[sid]);
		g_ss[sid] = NULL;
	}
}

/* The scan state of a live collection (made with the defaults on first use); with need_scanner,
   a scanner must be selected in it. Callers hold the lock. */
static RECERR state(int sid, const char *func, int need_scanner, scan_session **out)
{
	RECERR rc = kapi_check_sid(sid, func);
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	if (sid >= g_ss_cap)
	{
		int cap = sid + 16;
		scan_session **p = realloc(g_ss, cap * sizeof(*p));
		if (p == NULL)
			return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
		memset(p + g_ss_cap, 0, (cap - g_ss_cap) * sizeof(*p));
		g_ss = p;
		g_ss_cap = cap;
	}
	if (g_ss[sid] == NULL)
	{
		scan_session *s = calloc(1, sizeof(*s));
		if (s == NULL)
			return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
		memcpy(s->cur, g_defaults, sizeof(g_defaults));
		memcpy(s->dev, g_defaults, sizeof(g_defaults));
		s->from_settings = TRUE;
		g_ss[sid] = s;
	}
	if (need_scanner && !g_ss[sid]->selected)
		return kapi_error(RCSCANNER_NOTAVAILABLE, "%s: no scanner is selected in collection %d", func, sid);
	*out = g_ss[sid];
	return RECERR_OK;
}

/* Gives the new collection dst the scan parameters of src, as it gets src's settings; the
   scanner is selected in each collection by its own caller. */
void kapi_scanner_session_copy(int src, int dst)
{
	scan_session *to;
	if (src < g_ss_cap && g_ss[src] != NULL && state(dst, "kRecCreateSettingsCollection", FALSE, &to) == RECERR_OK)
	{
		*to = *g_ss[src];
		to->selected = FALSE;
	}
}

/* The named source file, or NULL when none is named. */
static const char *source_name(void)
{
	const char *s = getenv(KAPI_SOURCE_ENV);
	return s != NULL && *s != 0 ? s : NULL;
}

/* The source file's data and page count; the feeder starts again when another file is named. */
typedef struct { unsigned char *data; size_t size; int count; } source;

static RECERR source_open(const char *func, source *src)
{
	const char *name = source_name();
	RECERR rc;
	memset(src, 0, sizeof(*src));
	if (name == NULL)
		return kapi_error(RCSCANNER_NOTAVAILABLE, "%s: the scanner is not available: %s names no image file", func, KAPI_SOURCE_ENV);
	if (g_src == NULL || strcmp(g_src, name) != 0)
	{
		free(g_src);
		g_src = kapi_strdup(name);
		g_next = 0;
	}
	rc = kapi_file_read_all(name, &src->data, &src->size);
	if (rc == RECERR_OK && (src->count = kapi_data_page_count(src->data, src->size)) == 0)
		rc = kapi_error(RECERR_FileIOError, "%s: %s holds no image the scanner can read", func, name);
	return rc;
}

/* The next page of the source, as the parameters p ask: at their resolution, bits per sample,
   dropout colour, brightness (the black-and-white threshold), orientation, paper size and area. */
static RECERR scan_page(const char *func, const source *src, const int32_t *p, PIX **out)
{
	PIX *pix, *t;
	l_int32 res, yres, w, h;
	/* the area, or else the paper from the top left corner */
	int32_t box[4] = { 0, 0, p[P_PAPER], p[P_PAPER + 1] };
	if (p[P_AREA + 2] > 0)
		memcpy(box, p + P_AREA, sizeof(box));
	*out = NULL;
	if (g_next >= src->count)
		return kapi_error(RCSCANNER_NOTREADY, "%s: the scanner is not ready: no page is left in %s", func, g_src);
	if ((pix = kapi_data_page(src->data, src->size, g_next++)) == NULL)
		return kapi_error(RECERR_FileIOError, "%s: page %d of %s cannot be read", func, g_next - 1, g_src);
	res = pixGetXRes(pix) > 0 ? pixGetXRes(pix) : p[P_RES];
	yres = pixGetYRes(pix) > 0 ? pixGetYRes(pix) : res;
	t = res != p[P_RES] || yres != p[P_RES] ? pixScale(pix, (l_float32)p[P_RES] / res, (l_float32)p[P_RES] / yres) : pixClone(pix);
	pixDestroy(&pix);
	if (t != NULL && p[P_DROPOUT] != RSDLC_NONE && p[P_BITS] != RSDII_COLOR && (pix = pixConvertTo32(t)) != NULL)
	{
		pixDestroy(&t);
		t = pixGetRGBComponent(pix, p[P_DROPOUT] == RSDLC_RED ? COLOR_RED : p[P_DROPOUT] == RSDLC_GREEN ? COLOR_GREEN : COLOR_BLUE);
	}
	pix = t == NULL ? NULL : p[P_BITS] == RSDII_BW ? pixConvertTo1(t, 256 - p[P_BRIGHT])
		: p[P_BITS] == RSDII_GRAY ? pixConvertTo8(t, FALSE) : pixConvertTo32(t);
	pixDestroy(&t);
	t = pix == NULL ? NULL : p[P_ORIENT] == RSDOR_LANDSCAPE ? pixRotateOrth(pix, 1) : pixClone(pix);
	pixDestroy(&pix);
	if (t != NULL && box[2] > 0)
	{
		BOX *b = boxCreate(box[0] * p[P_RES] / 1000, box[1] * p[P_RES] / 1000,
			(box[2] - box[0]) * p[P_RES] / 1000, (box[3] - box[1]) * p[P_RES] / 1000);
		pix = pixClipRectangle(t, b, NULL);
		boxDestroy(&b);
		pixDestroy(&t);
		t = pix;
	}
	if (t == NULL || pixGetDimensions(t, &w, &h, NULL) != 0 || w == 0 || h == 0)
	{
		pixDestroy(&t);
		return kapi_error(RECERR_FileIOError, "%s: page %d of %s could not be scanned", func, g_next - 1, g_src);
	}
	pixSetResolution(t, p[P_RES], p[P_RES]);
	*out = t;
	return RECERR_OK;
}

/* The scan of the next page for kRecLoadImg(sid, IMGF_SCANNER, ...): a new PIX. */
int kapi_scanner_next_page(int sid, PIX **pix)
{
	scan_session *s;
	source src = { NULL, 0, 0 };
	RECERR rc;
	*pix = NULL;
	kapi_lock();
	rc = state(sid, "kRecLoadImg", TRUE, &s);
	if (rc == RECERR_OK)
		rc = source_open("kRecLoadImg", &src);
	if (rc == RECERR_OK)
		rc = scan_page("kRecLoadImg", &src, s->from_settings ? s->cur : s->dev, pix);
	free(src.data);
	kapi_unlock();
	return rc;
}

/* ---- scanning ---- */

/* RECERR kRecScanInit(HWND, LPCSTR pScanIni, SCAN_INI iniLoc, LPCSTR pISIScustID)
   The stand-in scanner needs no set-up: only a started engine. */
KAPI_EXPORT RECERR kRecScanInit(void *hwnd, const char *ini, int32_t loc, const char *cust)
{
	LOCKED(kapi_check_sid(0, "kRecScanInit"));
}

typedef BOOL (*onetouch_cb)(int32_t page, RECERR rc, void *context);

/* Saves a scanned page to the file in the format, as kRecSaveImgForceF does (appending to a TIFF). */
static RECERR save_page(int sid, const char *file, int format, PIX *pix, int append)
{
	void *h = NULL;
	RECERR rc = kapi_page_out(pix, &h, "kRecScanPages");
	if (rc == RECERR_OK)
		rc = kRecSaveImgForceF(sid, file, format, h, II_CURRENT, append);
	kRecFreeImg(h);
	return rc;
}

/* RECERR kRecScanPages(int sid, LPCSTR pImgFile, IMF_FORMAT, ONETOUCH_CB, void *pContext)
   Scans one page (flatbed) or every page left (ADF) into an image file of the format, calling
   the callback after each page; the callback stops the scan by returning FALSE. */
KAPI_EXPORT RECERR kRecScanPages(int32_t sid, const char *file, int32_t format, onetouch_cb cb, void *ctx)
{
	scan_session *s;
	source src = { NULL, 0, 0 };
	PIX *pix;
	const int32_t *p;
	int n, i, saved = 0;
	RECERR rc;
	kapi_lock();
	rc = state(sid, "kRecScanPages", TRUE, &s);
	if (rc == RECERR_OK && file == NULL)
		rc = kapi_error(RECERR_InvalidArgument, "kRecScanPages: no image file is named");
	if (rc == RECERR_OK)
		rc = source_open("kRecScanPages", &src);
	if (rc == RECERR_OK)
	{
		p = s->from_settings ? s->cur : s->dev;
		n = p[P_SOURCE] == RSDPS_ADF && src.count - g_next > 1 ? src.count - g_next : 1;
		for (i = 0; i < n; i++)
		{
			RECERR page_rc = scan_page("kRecScanPages", &src, p, &pix);
			if (page_rc == RECERR_OK && (page_rc = save_page(sid, file, format, kapi_pix_normalize(pix), saved > 0)) == RECERR_OK)
				saved++;
			else if (!s->ignore_errors || page_rc == RCSCANNER_NOTREADY)
				rc = page_rc;
			if ((cb != NULL && !cb(i, page_rc, ctx)) || rc != RECERR_OK || !kapi_progress(sid, (i + 1) * 100 / n))
				break;
		}
		if (rc == RECERR_OK && saved == 0)
			rc = kapi_error(RECERR_IP217, "kRecScanPages: no page was scanned");
	}
	free(src.data);
	kapi_unlock();
	return rc;
}

/* ---- scanners and selection ---- */

/* The packed list of the scanners' names (one), freed with kRecDeleteScannerNames. */
static RECERR list_scanners(int sid, const char *func, int32_t *count, WCHR **names)
{
	RECERR rc = kapi_check_sid(sid, func);
	*count = 0;
	*names = NULL;
	if (rc == RECERR_OK && (*names = malloc(sizeof(g_name) + sizeof(WCHR))) == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	if (rc == RECERR_OK)
	{
		memcpy(*names, g_name, sizeof(g_name));
		(*names)[sizeof(g_name) / sizeof(WCHR)] = 0;
		*count = 1;
	}
	return rc;
}

/* RECERR kRecGetAllScanners(int *nScanners, WCHAR **pScanners) */
KAPI_EXPORT RECERR kRecGetAllScanners(int32_t *count, WCHR **names)
{
	LOCKED(list_scanners(0, "kRecGetAllScanners", count, names));
}

/* RECERR kRecGetScanners(int sid, int *nScanners, WCHAR **pScanners) */
KAPI_EXPORT RECERR kRecGetScanners(int32_t sid, int32_t *count, WCHR **names)
{
	LOCKED(list_scanners(sid, "kRecGetScanners", count, names));
}

/* RECERR kRecDeleteScannerNames(WCHAR *pScanners) */
KAPI_EXPORT RECERR kRecDeleteScannerNames(WCHR *names)
{
	free(names);
	return RECERR_OK;
}

/* TRUE when name is that of the stand-in scanner. */
static int is_scanner(const WCHR *name)
{
	size_t n = sizeof(g_name) / sizeof(WCHR);
	return name != NULL && kapi_wcslen(name) == n - 1 && memcmp(name, g_name, n * sizeof(WCHR)) == 0;
}

static RECERR select_scanner(int sid, const WCHR *name, BOOL *not_available)
{
	scan_session *s;
	RECERR rc = state(sid, "kRecSetScannerSelected", FALSE, &s);
	if (not_available != NULL)
		*not_available = TRUE;
	if (rc != RECERR_OK)
		return rc;
	if (!is_scanner(name))
		return kapi_error(RCSCANNER_NOTAVAILABLE, "kRecSetScannerSelected: there is no such scanner");
	s->selected = TRUE;
	if (not_available != NULL)
		*not_available = source_name() == NULL;
	return RECERR_OK;
}

/* RECERR kRecSetScannerSelected(int sid, LPCWSTR pScanner, BOOL *pbNotAvailable)
   Selects the scanner; *pbNotAvailable tells that it cannot scan now (no source file named). */
KAPI_EXPORT RECERR kRecSetScannerSelected(int32_t sid, const WCHR *name, BOOL *not_available)
{
	LOCKED(select_scanner(sid, name, not_available));
}

/* RECERR kRecScannerWizard(HWND, LPCSTR pProduct)
   The engine's scanner set-up dialog: the stand-in scanner needs no set-up and shows none. */
KAPI_EXPORT RECERR kRecScannerWizard(void *hwnd, const char *product)
{
	LOCKED(kapi_check_sid(0, "kRecScannerWizard"));
}

static RECERR wizard_by_name(const WCHR *name)
{
	RECERR rc = kapi_check_sid(0, "kRecScannerWizardByName");
	if (rc == RECERR_OK && !is_scanner(name))
		rc = kapi_error(RCSCANNER_NOTAVAILABLE, "kRecScannerWizardByName: there is no such scanner");
	return rc;
}

/* RECERR kRecScannerWizardByName(HWND, LPCWSTR pScanner, LPCSTR pProduct, BOOL bSilent)
   Sets up the named scanner silently, whatever bSilent asks: the stand-in scanner needs nothing. */
KAPI_EXPORT RECERR kRecScannerWizardByName(void *hwnd, const WCHR *name, const char *product, BOOL silent)
{
	LOCKED(wizard_by_name(name));
}

static RECERR get_selected(int sid, const char *func, const WCHR **name)
{
	scan_session *s;
	RECERR rc = state(sid, func, FALSE, &s);
	*name = rc == RECERR_OK && s->selected ? g_name : NULL;
	return rc;
}

/* RECERR kRecGetScannerSelected(int sid, LPWSTR *pScanner): NULL when none is selected. */
KAPI_EXPORT RECERR kRecGetScannerSelected(int32_t sid, const WCHR **name)
{
	LOCKED(get_selected(sid, "kRecGetScannerSelected", name));
}

/* RECERR kRecGetScanner(int sid, LPWSTR *pScanner) */
KAPI_EXPORT RECERR kRecGetScanner(int32_t sid, const WCHR **name)
{
	LOCKED(get_selected(sid, "kRecGetScanner", name));
}

static RECERR scanner_text(int sid, const char *func, int what, char *buf, int32_t len)
{
	scan_session *s;
	char *v = what == 2 ? getLeptonicaVersion() : kapi_strdup(what == 0 ? "Stand-in" : "Image file scanner");
	RECERR rc = state(sid, func, TRUE, &s);
	if (rc == RECERR_OK && v == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	if (rc == RECERR_OK)
		rc = kapi_copy_str(func, buf, len, v);
	free(v);
	return rc;
}

/* RECERR kRecGetScannerManufacturer/Model/Version(int sid, LPSTR buffer, int buflen)
   The version is that of the image library the stand-in scanner reads with. */
KAPI_EXPORT RECERR kRecGetScannerManufacturer(int32_t sid, char *buf, int32_t len)
{
	LOCKED(scanner_text(sid, "kRecGetScannerManufacturer", 0, buf, len));
}

KAPI_EXPORT RECERR kRecGetScannerModel(int32_t sid, char *buf, int32_t len)
{
	LOCKED(scanner_text(sid, "kRecGetScannerModel", 1, buf, len));
}

KAPI_EXPORT RECERR kRecGetScannerVersion(int32_t sid, char *buf, int32_t len)
{
	LOCKED(scanner_text(sid, "kRecGetScannerVersion", 2, buf, len));
}

static RECERR check_interface(int sid, const char *func, int ready)
{
	scan_session *s;
	source src = { NULL, 0, 0 };
	RECERR rc = state(sid, func, TRUE, &s);
	if (rc == RECERR_OK && source_name() == NULL)
		return kapi_error(RCSCANNER_INTERFACE_NOTREADY, "%s: %s names no image file", func, KAPI_SOURCE_ENV);
	if (rc == RECERR_OK && ready && (source_open(func, &src) != RECERR_OK || g_next >= src.count))
		rc = kapi_error(RCSCANNER_NOTREADY, "%s: the scanner has no page to scan", func);
	free(src.data);
	return rc;
}

/* RECERR kRecCheckScannerInterface(int sid): a source file is named. */
KAPI_EXPORT RECERR kRecCheckScannerInterface(int32_t sid)
{
	LOCKED(check_interface(sid, "kRecCheckScannerInterface", FALSE));
}

/* RECERR kRecCheckScannerReady(int sid): the source file has a page left to scan. */
KAPI_EXPORT RECERR kRecCheckScannerReady(int32_t sid)
{
	LOCKED(check_interface(sid, "kRecCheckScannerReady", TRUE));
}

/* ---- scan parameters ---- */

/* The capability of parameter k: the flags of the values the scanner accepts. */
static int32_t capability(const scan_session *s, int k)
{
	switch (k)
	{
	case P_START: return RSDST_IMMEDIATE;
	case P_SOURCE: return RSDPS_FLATBED | RSDPS_ADF;
	case P_DUPLEX: return RSDDX_SIMPLEX | (s->cur[P_SOURCE] == RSDPS_ADF ? RSDDX_DUPLEX : 0);
	case P_RES: return (1 << (sizeof(g_dpis) / sizeof(g_dpis[0]))) - 1;
	case P_ORIENT: return RSDOR_PORTRAIT | RSDOR_LANDSCAPE;
	case P_BITS: return RSDII_BW | RSDII_GRAY | RSDII_COLOR;
	case P_DROPOUT: return RSDLC_RED | RSDLC_GREEN | RSDLC_BLUE;
	default: return RSDAD_BRIGHTNESS | RSDAD_CONTRAST;
	}
}

/* The size of the scanner unit of a paper source. */
static RECERR unit_size(int source, const char *func, SIZE *size)
{
	if (source != RSDPS_FLATBED && source != RSDPS_ADF)
		return kapi_error(RECERR_InvalidArgument, "%s: %d is not a paper source of the scanner", func, source);
	*size = source == RSDPS_ADF ? g_adf : g_flatbed;
	return RECERR_OK;
}

static RECERR get_capa(int sid, int k, const char *func, int32_t *v)
{
	scan_session *s;
	RECERR rc = state(sid, func, TRUE, &s);
	*v = rc == RECERR_OK ? capability(s, k) : 0;
	return rc;
}

static RECERR get_param(int sid, int k, const char *func, int32_t *v)
{
	scan_session *s;
	RECERR rc = state(sid, func, TRUE, &s);
	*v = rc == RECERR_OK ? s->cur[k] : 0;
	return rc;
}

/* Sets parameter k after checking v against its capability or range. */
static RECERR set_param(int sid, int k, int32_t v, const char *func)
{
	scan_session *s;
	int i, ok = FALSE;
	RECERR rc = state(sid, func, TRUE, &s);
	if (rc != RECERR_OK)
		return rc;
	if (k == P_RES)
	{
		for (i = 0; i < (int)(sizeof(g_dpis) / sizeof(g_dpis[0])); i++)
			ok |= g_dpis[i] == v && (capability(s, k) & (1 << i));
	}
	else if (k == P_BRIGHT || k == P_CONTRAST)
		ok = v >= 0 && v <= MAXVAL;
	else
		ok = (v == 0 && k == P_DROPOUT) || (v > 0 && (v & (v - 1)) == 0 && (capability(s, k) & v) == v);
	if (!ok)
		return kapi_error(RECERR_InvalidArgument, "%s: the scanner does not support the value %d", func, (int)v);
	s->cur[k] = v;
	if (k == P_SOURCE && !(capability(s, P_DUPLEX) & s->cur[P_DUPLEX]))
		s->cur[P_DUPLEX] = RSDDX_SIMPLEX;
	return RECERR_OK;
}

#define CAPA(Name, K) \
	KAPI_EXPORT RECERR kRecGetScan##Name##Capa(int32_t sid, int32_t *v) { LOCKED(get_capa(sid, K, "kRecGetScan" #Name "Capa", v)); }
#define GETSET(Name, K) \
	KAPI_EXPORT RECERR kRecGetScan##Name(int32_t sid, int32_t *v) { LOCKED(get_param(sid, K, "kRecGetScan" #Name, v)); } \
	KAPI_EXPORT RECERR kRecSetScan##Name(int32_t sid, int32_t v) { LOCKED(set_param(sid, K, v, "kRecSetScan" #Name)); }

/* kRecGetScan<X>Capa(int sid, RSD.. *capa), kRecGetScan<X>(int sid, RSD.. *v) and
   kRecSetScan<X>(int sid, RSD.. v): the capability as flags, and the value, checked against it. */
CAPA(StartMode, P_START)
GETSET(StartMode, P_START)
CAPA(PaperSource, P_SOURCE)
GETSET(PaperSource, P_SOURCE)
CAPA(Duplex, P_DUPLEX)
GETSET(Duplex, P_DUPLEX)
CAPA(Resolution, P_RES)
GETSET(Resolution, P_RES)
CAPA(Orientation, P_ORIENT)
GETSET(Orientation, P_ORIENT)
CAPA(BitsPerSample, P_BITS)
GETSET(BitsPerSample, P_BITS)
CAPA(Dropout, P_DROPOUT)
GETSET(Dropout, P_DROPOUT)
CAPA(Adjust, P_COUNT)
/* kRecGet/SetScanBrightnessVal, kRecGet/SetScanContrastVal: 0 to MAXVAL. */
GETSET(BrightnessVal, P_BRIGHT)
GETSET(ContrastVal, P_CONTRAST)

static RECERR get_fixed(int sid, const char *func, uint32_t value, uint32_t *v)
{
	scan_session *s;
	RECERR rc = state(sid, func, TRUE, &s);
	*v = rc == RECERR_OK ? value : 0;
	return rc;
}

/* kRecGetScanBrightness/ContrastMaxVal and DefVal(int sid, UINT32 *v) */
KAPI_EXPORT RECERR kRecGetScanBrightnessMaxVal(int32_t sid, uint32_t *v) { LOCKED(get_fixed(sid, "kRecGetScanBrightnessMaxVal", MAXVAL, v)); }
KAPI_EXPORT RECERR kRecGetScanContrastMaxVal(int32_t sid, uint32_t *v) { LOCKED(get_fixed(sid, "kRecGetScanContrastMaxVal", MAXVAL, v)); }
KAPI_EXPORT RECERR kRecGetScanBrightnessDefVal(int32_t sid, uint32_t *v) { LOCKED(get_fixed(sid, "kRecGetScanBrightnessDefVal", g_defaults[P_BRIGHT], v)); }
KAPI_EXPORT RECERR kRecGetScanContrastDefVal(int32_t sid, uint32_t *v) { LOCKED(get_fixed(sid, "kRecGetScanContrastDefVal", g_defaults[P_CONTRAST], v)); }

/* RECERR kRecGetScanAutoBrightnessCapa(int sid, BOOL *capa): the stand-in has none. */
KAPI_EXPORT RECERR kRecGetScanAutoBrightnessCapa(int32_t sid, BOOL *v) { LOCKED(get_fixed(sid, "kRecGetScanAutoBrightnessCapa", FALSE, (uint32_t *)v)); }

static RECERR get_percent(int sid, int k, const char *func, uint32_t *v)
{
	RECERR rc = get_param(sid, k, func, (int32_t *)v);
	*v = (*v * 100 + MAXVAL / 2) / MAXVAL;
	return rc;
}

static RECERR set_percent(int sid, int k, uint32_t v, const char *func)
{
	if (v > 100)
		return kapi_error(RECERR_InvalidArgument, "%s: %u is not a percentage", func, (unsigned)v);
	return set_param(sid, k, (int32_t)((v * MAXVAL + 50) / 100), func);
}

/* kRecGet/SetScanBrightness and kRecGet/SetScanContrast(int sid, UINT32 percent) */
KAPI_EXPORT RECERR kRecGetScanBrightness(int32_t sid, uint32_t *v) { LOCKED(get_percent(sid, P_BRIGHT, "kRecGetScanBrightness", v)); }
KAPI_EXPORT RECERR kRecSetScanBrightness(int32_t sid, uint32_t v) { LOCKED(set_percent(sid, P_BRIGHT, v, "kRecSetScanBrightness")); }
KAPI_EXPORT RECERR kRecGetScanContrast(int32_t sid, uint32_t *v) { LOCKED(get_percent(sid, P_CONTRAST, "kRecGetScanContrast", v)); }
KAPI_EXPORT RECERR kRecSetScanContrast(int32_t sid, uint32_t v) { LOCKED(set_percent(sid, P_CONTRAST, v, "kRecSetScanContrast")); }

/* RECERR kRecGetScanADF(int sid, RSDAS *adf): loaded while the source has a page left. */
static RECERR get_adf(int sid, int32_t *v)
{
	RECERR rc = check_interface(sid, "kRecGetScanADF", TRUE);
	*v = rc == RECERR_OK ? RSDAS_LOADED : RSDAS_EMPTY;
	return rc == RCSCANNER_INTERFACE_NOTREADY || rc == RCSCANNER_NOTREADY ? RECERR_OK : rc;
}

KAPI_EXPORT RECERR kRecGetScanADF(int32_t sid, int32_t *v) { LOCKED(get_adf(sid, v)); }

static RECERR get_flag(int sid, const char *func, int which, BOOL *v)
{
	scan_session *s;
	RECERR rc = state(sid, func, FALSE, &s);
	*v = rc != RECERR_OK ? FALSE : which ? s->from_settings : s->ignore_errors;
	return rc;
}

static RECERR set_flag(int sid, const char *func, int which, BOOL v)
{
	scan_session *s;
	RECERR rc = state(sid, func, FALSE, &s);
	if (rc == RECERR_OK)
		*(which ? &s->from_settings : &s->ignore_errors) = v != FALSE;
	return rc;
}

/* kRecGet/SetScanErrorMode(int sid, BOOL bIgnore): a page that fails is skipped, the scan goes on.
   kRecGet/SetScanParamSource(int sid, BOOL bFromSettings): scans use the collection's values
   (TRUE, the default) or the scanner's, set by kRecSetScanParamsBySettings. */
KAPI_EXPORT RECERR kRecGetScanErrorMode(int32_t sid, BOOL *v) { LOCKED(get_flag(sid, "kRecGetScanErrorMode", 0, v)); }
KAPI_EXPORT RECERR kRecSetScanErrorMode(int32_t sid, BOOL v) { LOCKED(set_flag(sid, "kRecSetScanErrorMode", 0, v)); }
KAPI_EXPORT RECERR kRecGetScanParamSource(int32_t sid, BOOL *v) { LOCKED(get_flag(sid, "kRecGetScanParamSource", 1, v)); }
KAPI_EXPORT RECERR kRecSetScanParamSource(int32_t sid, BOOL v) { LOCKED(set_flag(sid, "kRecSetScanParamSource", 1, v)); }

static RECERR reset(int sid, const char *func, int by_settings)
{
	scan_session *s;
	RECERR rc = state(sid, func, TRUE, &s);
	if (rc == RECERR_OK)
		memcpy(by_settings ? s->dev : s->cur, by_settings ? s->cur : g_defaults, sizeof(g_defaults));
	return rc;
}

/* RECERR kRecSetScanDefaults(int sid): the collection's scan values go back to their defaults. */
KAPI_EXPORT RECERR kRecSetScanDefaults(int32_t sid) { LOCKED(reset(sid, "kRecSetScanDefaults", FALSE)); }

/* RECERR kRecSetScanParamsBySettings(int sid): the scanner takes the collection's values. */
KAPI_EXPORT RECERR kRecSetScanParamsBySettings(int32_t sid) { LOCKED(reset(sid, "kRecSetScanParamsBySettings", TRUE)); }

/* ---- sizes ---- */

static RECERR get_size(int sid, const char *func, int which, SIZE *size)
{
	scan_session *s;
	RECERR rc = state(sid, func, TRUE, &s);
	SIZE none = { 0, 0 };
	*size = none;
	if (rc != RECERR_OK)
		return rc;
	if (which == 0)
		return unit_size(s->cur[P_SOURCE], func, size);
	*size = which == 1 ? g_flatbed : which == 2 ? g_adf : none;
	return RECERR_OK;
}

/* kRecGetScannerSize (the unit of the paper source), FlatbedSize, ADFSize, TransparencySize
   (the stand-in has no transparency unit: 0 x 0). */
KAPI_EXPORT RECERR kRecGetScannerSize(int32_t sid, SIZE *v) { LOCKED(get_size(sid, "kRecGetScannerSize", 0, v)); }
KAPI_EXPORT RECERR kRecGetScannerFlatbedSize(int32_t sid, SIZE *v) { LOCKED(get_size(sid, "kRecGetScannerFlatbedSize", 1, v)); }
KAPI_EXPORT RECERR kRecGetScannerADFSize(int32_t sid, SIZE *v) { LOCKED(get_size(sid, "kRecGetScannerADFSize", 2, v)); }
KAPI_EXPORT RECERR kRecGetScannerTransparencySize(int32_t sid, SIZE *v) { LOCKED(get_size(sid, "kRecGetScannerTransparencySize", 3, v)); }

/* Whether the standard paper fits the unit of the paper source. */
static RECERR paper_fits(int paper, BOOL portrait, int source, const char *func, BOOL *fits)
{
	SIZE u = { 0, 0 }, p;
	RECERR rc = unit_size(source, func, &u);
	*fits = FALSE;
	if (rc != RECERR_OK)
		return rc;
	if (paper < 0 || paper >= RSDPP_COUNT)
		return kapi_error(RECERR_InvalidArgument, "%s: %d is not a paper size", func, paper);
	p = g_papers[paper];
	*fits = paper == RSDPP_AUTO || (portrait ? p.cx <= u.cx && p.cy <= u.cy : p.cy <= u.cx && p.cx <= u.cy);
	return RECERR_OK;
}

static RECERR paper_supported(int sid, int paper, BOOL portrait, int source, BOOL *fits)
{
	scan_session *s;
	RECERR rc = state(sid, "kRecIsScanPaperSizeSupported", TRUE, &s);
	*fits = FALSE;
	return rc != RECERR_OK ? rc : paper_fits(paper, portrait, source, "kRecIsScanPaperSizeSupported", fits);
}

/* RECERR kRecIsScanPaperSizeSupported(int sid, RSDPP, BOOL portrait, RSDPS, BOOL *supported) */
KAPI_EXPORT RECERR kRecIsScanPaperSizeSupported(int32_t sid, int32_t paper, BOOL portrait, int32_t source, BOOL *v)
{
	LOCKED(paper_supported(sid, paper, portrait, source, v));
}

static RECERR sizes_supported(int sid, size_t *size, int32_t *papers, int32_t *orients, int source)
{
	scan_session *s;
	size_t n = 0;
	int i, o;
	BOOL fits;
	RECERR rc = state(sid, "kRecGetScannerSizesSupported", TRUE, &s);
	for (i = RSDPP_AUTO + 1; rc == RECERR_OK && i < RSDPP_COUNT; i++)
		for (o = RSDPO_PORTRAIT; o <= RSDPO_LANDSCAPE && rc == RECERR_OK; o++)
		{
			rc = paper_fits(i, o == RSDPO_PORTRAIT, source, "kRecGetScannerSizesSupported", &fits);
			if (fits && papers != NULL && orients != NULL && n < *size)
			{
				papers[n] = i;
				orients[n] = o;
			}
			n += fits && (papers == NULL || orients == NULL || n < *size);
		}
	*size = rc == RECERR_OK ? n : 0;
	return rc;
}

/* RECERR kRecGetScannerSizesSupported(int sid, size_t *size, RSDPP *, RSDPO *, RSDPS source)
   The standard papers and orientations the unit of the source takes; with no arrays *size is
   their count, with arrays of *size entries *size is the number written. */
KAPI_EXPORT RECERR kRecGetScannerSizesSupported(int32_t sid, size_t *size, int32_t *papers, int32_t *orients, int32_t source)
{
	LOCKED(sizes_supported(sid, size, papers, orients, source));
}

/* RECERR kRecGetScanStandardPaperSize(RSDPP paper, SIZE *size) */
KAPI_EXPORT RECERR kRecGetScanStandardPaperSize(int32_t paper, SIZE *size)
{
	if (paper <= RSDPP_AUTO || paper >= RSDPP_COUNT)
		return kapi_error(RECERR_InvalidArgument, "kRecGetScanStandardPaperSize: %d is not a standard paper size", (int)paper);
	*size = g_papers[paper];
	return RECERR_OK;
}

static RECERR get_box(int sid, const char *func, int k, int32_t *v, int n)
{
	scan_session *s;
	RECERR rc = state(sid, func, TRUE, &s);
	memcpy(v, rc == RECERR_OK ? s->cur + k : g_defaults + P_AREA, n * sizeof(int32_t));
	return rc;
}

/* Sets the paper size (0 x 0: the page's own) or the area (all 0: the whole paper), which must
   lie within the unit of the paper source. */
static RECERR set_box(int sid, const char *func, int k, const int32_t *v, int n)
{
	scan_session *s;
	SIZE u = { 0, 0 };
	/* a size is the rectangle (0, 0, cx, cy) */
	int32_t x0 = n == 2 ? 0 : v[0], y0 = n == 2 ? 0 : v[1], x1 = v[n - 2], y1 = v[n - 1];
	RECERR rc = state(sid, func, TRUE, &s);
	if (rc == RECERR_OK)
		rc = unit_size(s->cur[P_SOURCE], func, &u);
	if (rc != RECERR_OK)
		return rc;
	if (!(x0 == 0 && y0 == 0 && x1 == 0 && y1 == 0)
		&& !(x0 >= 0 && y0 >= 0 && x0 < x1 && y0 < y1 && x1 <= u.cx && y1 <= u.cy))
		return kapi_error(RECERR_InvalidArgument, "%s: the scanner does not support this size or area", func);
	memcpy(s->cur + k, v, n * sizeof(int32_t));
	return RECERR_OK;
}

/* kRecGet/SetScanPaperSize(int sid, SIZE *) and kRecGet/SetScanArea(int sid, RECT *) */
KAPI_EXPORT RECERR kRecGetScanPaperSize(int32_t sid, SIZE *v) { LOCKED(get_box(sid, "kRecGetScanPaperSize", P_PAPER, &v->cx, 2)); }
KAPI_EXPORT RECERR kRecSetScanPaperSize(int32_t sid, const SIZE *v) { LOCKED(set_box(sid, "kRecSetScanPaperSize", P_PAPER, &v->cx, 2)); }
KAPI_EXPORT RECERR kRecGetScanArea(int32_t sid, RECT *v) { LOCKED(get_box(sid, "kRecGetScanArea", P_AREA, &v->left, 4)); }
KAPI_EXPORT RECERR kRecSetScanArea(int32_t sid, const RECT *v) { LOCKED(set_box(sid, "kRecSetScanArea", P_AREA, &v->left, 4)); }
