/*
 * codepages.c - stand-in for the closed kernelapi OCR engine library, built for this project's
 * tests and example (see kernelapi.h): the code pages, converted with glibc's iconv tables.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <iconv.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <wchar.h>

#include "kernelapi.h"

typedef struct codepage
{
	const char *name, *iconv, *desc;
	int type;
} codepage;

static const codepage g_codepages[] =
{
	{ "Windows-1250", "CP1250", "Windows Central European", CODEPAGE_WINDOWS },
	{ "Windows-1251", "CP1251", "Windows Cyrillic", CODEPAGE_WINDOWS },
	{ "Windows-1252", "CP1252", "Windows Western European", CODEPAGE_WINDOWS },
	{ "Windows-1253", "CP1253", "Windows Greek", CODEPAGE_WINDOWS },
	{ "Windows-1254", "CP1254", "Windows Turkish", CODEPAGE_WINDOWS },
	{ "Windows-1257", "CP1257", "Windows Baltic", CODEPAGE_WINDOWS },
	{ "DOS-437", "CP437", "DOS United States", CODEPAGE_DOS },
	{ "DOS-850", "CP850", "DOS Western European", CODEPAGE_DOS },
	{ "DOS-852", "CP852", "DOS Central European", CODEPAGE_DOS },
	{ "DOS-866", "CP866", "DOS Cyrillic", CODEPAGE_DOS },
	{ "ISO-8859-1", "ISO-8859-1", "ISO Latin 1", CODEPAGE_ISO },
	{ "ISO-8859-2", "ISO-8859-2", "ISO Latin 2", CODEPAGE_ISO },
	{ "ISO-8859-5", "ISO-8859-5", "ISO Cyrillic", CODEPAGE_ISO },
	{ "ISO-8859-7", "ISO-8859-7", "ISO Greek", CODEPAGE_ISO },
	{ "ISO-8859-15", "ISO-8859-15", "ISO Latin 9", CODEPAGE_ISO },
	{ "Macintosh", "MACINTOSH", "Mac OS Roman", CODEPAGE_MAC },
	{ "UTF-8", "UTF-8", "Unicode UTF-8", CODEPAGE_UNICODE },
};
#define NCODEPAGES ((int)(sizeof(g_codepages) / sizeof(g_codepages[0])))

static const codepage *find_codepage(const WCHR *name)
{
	char *s = kapi_utf16_to_utf8(name);
	const codepage *found = NULL;
	int i;
	for (i = 0; s != NULL && i < NCODEPAGES && found == NULL; i++)
		if (strcasecmp(s, g_codepages[i].name) == 0)
			found = &g_codepages[i];
	free(s);
	return found;
}

/* The current code page of a session (the setting Kernel.Chr.CodePage). */
static RECERR current_codepage(int sid, const char *func, const codepage **cp)
{
	const char *name;
	int i;
	RECERR rc = kapi_check_sid(sid, func);
	if (rc != RECERR_OK)
		return rc;
	if (kapi_setting_string(sid, "Kernel.Chr.CodePage", &name) != RECERR_OK)
		return kapi_error(SE_NOT_FOUND, "%s: Kernel.Chr.CodePage cannot be read", func);
	for (i = 0; i < NCODEPAGES; i++)
		if (strcasecmp(name, g_codepages[i].name) == 0)
		{
			*cp = &g_codepages[i];
			return RECERR_OK;
		}
	return kapi_error(RECERR_InvalidArgument, "%s: Kernel.Chr.CodePage names the unknown code page '%s'", func, name);
}

/* Encodes the code point c in cp: the byte count, 0 when cp cannot hold c, -1 when out does
   not have room. */
static int encode(const codepage *cp, uint32_t c, unsigned char *out, size_t room)
{
	wchar_t in = (wchar_t)c;
	char *ip = (char *)&in, *op = (char *)out;
	size_t il = sizeof(in), ol = room;
	int n;
	iconv_t cd = iconv_open(cp->iconv, "WCHAR_T");
	if (cd == (iconv_t)-1)
		return 0;
	n = iconv(cd, &ip, &il, &op, &ol) == (size_t)-1 ? (errno == E2BIG ? -1 : 0) : (int)(room - ol);
	iconv_close(cd);
	return n;
}

static int g_cp_next = 0;

static RECERR next_codepage(int first, WCHR *buf, int bytes)
{
	const char *func = first ? "kRecGetFirstCodePage" : "kRecGetNextCodePage";
	RECERR rc = kapi_check_sid(0, func);
	if (rc != RECERR_OK)
		return rc;
	if (first)
		g_cp_next = 0;
	if (g_cp_next >= NCODEPAGES)
		return OCRCB_PP_NO_CODEPAGE;
	rc = kapi_copy_wstr(func, buf, bytes, g_codepages[g_cp_next].name);
	if (rc == RECERR_OK)
		g_cp_next++;
	return rc;
}

/* RECERR kRecGetFirstCodePage(LPWSTR buf, int bytes) and kRecGetNextCodePage: list the code
   pages until OCRCB_PP_NO_CODEPAGE. */
KAPI_EXPORT RECERR kRecGetFirstCodePage(WCHR *buf, int32_t bytes)
{
	LOCKED(next_codepage(TRUE, buf, bytes));
}

KAPI_EXPORT RECERR kRecGetNextCodePage(WCHR *buf, int32_t bytes)
{
	LOCKED(next_codepage(FALSE, buf, bytes));
}

static RECERR codepage_info(const WCHR *name, WCHR *desc, int bytes, int32_t *type)
{
	const codepage *cp;
	RECERR rc = kapi_check_sid(0, "kRecGetCodePageInfo");
	if (rc != RECERR_OK)
		return rc;
	cp = find_codepage(name);
	if (cp == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecGetCodePageInfo: there is no such code page");
	if (type != NULL)
		*type = cp->type;
	return kapi_copy_wstr("kRecGetCodePageInfo", desc, bytes, cp->desc);
}

/* RECERR kRecGetCodePageInfo(LPCWSTR name, LPWSTR desc, int bytes, OUTCODEPAGETYPE *type) */
KAPI_EXPORT RECERR kRecGetCodePageInfo(const WCHR *name, WCHR *desc, int32_t bytes, int32_t *type)
{
	LOCKED(codepage_info(name, desc, bytes, type));
}

static RECERR set_codepage(int sid, const WCHR *name)
{
	const codepage *cp;
	RECERR rc = kapi_check_sid(sid, "kRecSetCodePage");
	if (rc != RECERR_OK)
		return rc;
	cp = find_codepage(name);
	if (cp == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecSetCodePage: there is no such code page");
	return kapi_setting_put_string(sid, "Kernel.Chr.CodePage", cp->name);
}

/* RECERR kRecSetCodePage(int sid, LPCWSTR name): the code page of the session's text. */
KAPI_EXPORT RECERR kRecSetCodePage(int32_t sid, const WCHR *name)
{
	LOCKED(set_codepage(sid, name));
}

static RECERR get_codepage(int sid, WCHR *buf, int bytes)
{
	const codepage *cp;
	RECERR rc = current_codepage(sid, "kRecGetCodePage", &cp);
	return rc != RECERR_OK ? rc : kapi_copy_wstr("kRecGetCodePage", buf, bytes, cp->name);
}

/* RECERR kRecGetCodePage(int sid, LPWSTR buf, int bytes) */
KAPI_EXPORT RECERR kRecGetCodePage(int32_t sid, WCHR *buf, int32_t bytes)
{
	LOCKED(get_codepage(sid, buf, bytes));
}

static RECERR check_codepage(int sid, WCHR *buf, int bytes)
{
	const codepage *cp;
	int en[KAPI_LANG_COUNT], i, room = bytes / (int)sizeof(WCHR) - 1, n = 0;
	unsigned char tmp[8];
	RECERR rc = current_codepage(sid, "kRecCheckCodePage", &cp);
	if (rc == RECERR_OK)
		rc = kapi_languages_enabled("kRecCheckCodePage", sid, en);
	if (rc == RECERR_OK && (buf == NULL || room < 0))
		rc = kapi_error(SE_BUFFER_TOO_SMALL, "kRecCheckCodePage: no buffer given");
	for (i = 0; rc == RECERR_OK && i < KAPI_LANG_COUNT; i++)
	{
		char letters[512] = "";
		WCHR *w;
		size_t k;
		if (!en[i])
			continue;
		if (kapi_languages[i].kind == LANGKIND_LATIN)
			strcpy(letters, "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz");
		strcat(letters, kapi_languages[i].letters);
		w = kapi_utf8_to_utf16(letters);
		for (k = 0; w != NULL && w[k] != 0 && n < room; k++)
		{
			int j, seen = FALSE;
			for (j = 0; j < n && !seen; j++)
				seen = buf[j] == w[k];
			if (!seen && encode(cp, w[k], tmp, sizeof(tmp)) <= 0)
				buf[n++] = w[k];
		}
		free(w);
	}
	if (rc == RECERR_OK)
		buf[n] = 0;
	return rc;
}

/* RECERR kRecCheckCodePage(int sid, LPWSTR missing, int bytes): the letters of the enabled
   languages that the current code page cannot hold (as many as the buffer takes; empty when
   the code page holds them all). */
KAPI_EXPORT RECERR kRecCheckCodePage(int32_t sid, WCHR *buf, int32_t bytes)
{
	LOCKED(check_codepage(sid, buf, bytes));
}

static RECERR to_unicode(int sid, const unsigned char *in, size_t *len, WCHR *out)
{
	const codepage *cp;
	wchar_t wc = 0;
	char *ip = (char *)in, *op = (char *)&wc;
	size_t il, ol = sizeof(wc);
	iconv_t cd;
	RECERR rc = current_codepage(sid, "kRecConvertCodePage2Unicode", &cp);
	if (rc != RECERR_OK)
		return rc;
	if (in == NULL || len == NULL || out == NULL || *len == 0)
		return kapi_error(RECERR_InvalidArgument, "kRecConvertCodePage2Unicode: no bytes given");
	cd = iconv_open("WCHAR_T", cp->iconv);
	if (cd == (iconv_t)-1)
		return kapi_error_ext(RECERR_InvalidArgument, errno, "kRecConvertCodePage2Unicode: %s cannot be converted", cp->name);
	il = *len;
	iconv(cd, &ip, &il, &op, &ol);
	iconv_close(cd);
	if (ol != 0 || wc > 0xFFFF)
		return kapi_error(RECERR_InvalidArgument, "kRecConvertCodePage2Unicode: the bytes are no character of %s that fits one UTF-16 unit", cp->name);
	*out = (WCHR)wc;
	*len -= il;
	return RECERR_OK;
}

/* RECERR kRecConvertCodePage2Unicode(int sid, const BYTE *bytes, size_t *len, WCHAR *unicode)
   Converts the first character of the *len bytes in the current code page; *len becomes the
   number of bytes it took. */
KAPI_EXPORT RECERR kRecConvertCodePage2Unicode(int32_t sid, const unsigned char *in, size_t *len, WCHR *out)
{
	LOCKED(to_unicode(sid, in, len, out));
}

static RECERR from_unicode(int sid, WCHR c, unsigned char *out, size_t *len)
{
	const codepage *cp;
	int n;
	RECERR rc = current_codepage(sid, "kRecConvertUnicode2CodePage", &cp);
	if (rc != RECERR_OK)
		return rc;
	if (out == NULL || len == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecConvertUnicode2CodePage: no buffer given");
	n = encode(cp, c, out, *len);
	if (n < 0)
		return kapi_error(SE_BUFFER_TOO_SMALL, "kRecConvertUnicode2CodePage: %zu bytes are too few", *len);
	if (n == 0)
	{
		*len = 0;
		return kapi_error(RECERR_InvalidArgument, "kRecConvertUnicode2CodePage: %s has no character U+%04X", cp->name, c);
	}
	*len = (size_t)n;
	return RECERR_OK;
}

/* RECERR kRecConvertUnicode2CodePage(int sid, WCHAR unicode, BYTE *bytes, size_t *len)
   The bytes of the character in the current code page; *len is the room in, the count out. */
KAPI_EXPORT RECERR kRecConvertUnicode2CodePage(int32_t sid, WCHR c, unsigned char *out, size_t *len)
{
	LOCKED(from_unicode(sid, c, out, len));
}
