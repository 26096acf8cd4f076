/*
 * langs.c - stand-in for the closed kernelapi OCR engine library, built for this project's tests
 * and example (see kernelapi.h): the languages, their settings, and the spell languages (those
 * whose Tesseract data is installed).
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include "kernelapi.h"
#include <tesseract/capi.h>    /* after kernelapi.h: it defines BOOL unless that is a macro */

#define KAPI_LANG_TABLE_ITEM(code, iso1, iso2, name, kind, letters) { iso1, iso2, name, kind, letters },
const kapi_language kapi_languages[KAPI_LANG_COUNT] = { KAPI_LANGUAGE_LIST(KAPI_LANG_TABLE_ITEM) };
#undef KAPI_LANG_TABLE_ITEM

RECERR kapi_copy_wstr(const char *func, WCHR *buf, int bytes, const char *utf8)
{
	WCHR *w = kapi_utf8_to_utf16(utf8);
	size_t n;
	if (w == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	n = kapi_wcslen(w);
	if (buf == NULL || bytes < 0 || (size_t)bytes < (n + 1) * sizeof(WCHR))
	{
		free(w);
		return kapi_error(SE_BUFFER_TOO_SMALL, "%s: '%s' needs %zu bytes, the buffer has %d", func, utf8, (n + 1) * sizeof(WCHR), bytes);
	}
	memcpy(buf, w, (n + 1) * sizeof(WCHR));
	free(w);
	return RECERR_OK;
}

RECERR kapi_setting_put_ints(int sid, const char *name, const int *values)
{
	HSETTING h;
	RECERR rc = kRecSettingGetHandle(NULL, name, &h, NULL);
	return rc != RECERR_OK ? rc : kRecSettingSetIntArray(sid, h, values);
}

RECERR kapi_setting_put_string(int sid, const char *name, const char *value)
{
	HSETTING h;
	RECERR rc = kRecSettingGetHandle(NULL, name, &h, NULL);
	return rc != RECERR_OK ? rc : kRecSettingSetString(sid, h, value);
}

/* The language named name in the given coding (-1: any coding), or -1. */
static int find_language(int coding, const char *name)
{
	int i;
	for (i = 0; name != NULL && i < KAPI_LANG_COUNT; i++)
	{
		const kapi_language *l = &kapi_languages[i];
		if (((coding == -1 || coding == LANGCODE_ISO639_1) && strcasecmp(name, l->iso1) == 0)
			|| ((coding == -1 || coding == LANGCODE_ISO639_2) && strcasecmp(name, l->iso2) == 0)
			|| ((coding == -1 || coding == LANGCODE_NAME) && strcasecmp(name, l->name) == 0))
			return i;
	}
	return -1;
}

RECERR kapi_languages_enabled(const char *func, int sid, int *en)
{
	const int *table;
	const WCHR *plus;
	char *names, *tok, *save = NULL;
	int count, i;
	RECERR rc = kapi_check_sid(sid, func);
	if (rc == RECERR_OK && (kapi_setting_int_array(sid, "Kernel.Languages", &table, &count) != RECERR_OK
		|| kapi_setting_ustring(sid, "Kernel.Chr.LanguagesPlus", &plus) != RECERR_OK))
		rc = kapi_error(SE_NOT_FOUND, "%s: the language settings of collection %d cannot be read", func, sid);
	if (rc != RECERR_OK)
		return rc;
	for (i = 0; i < KAPI_LANG_COUNT; i++)
		en[i] = i < count && table[i] != 0;
	names = kapi_utf16_to_utf8(plus);
	if (names == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	for (tok = strtok_r(names, ",;", &save); tok != NULL; tok = strtok_r(NULL, ",;", &save))
	{
		char *end = tok + strlen(tok);
		while (*tok == ' ')
			tok++;
		while (end > tok && end[-1] == ' ')
			*--end = 0;
		if (*tok == 0)
			continue;
		i = find_language(-1, tok);
		if (i < 0)
		{
			rc = kapi_error(RECERR_InvalidArgument, "%s: Kernel.Chr.LanguagesPlus names the unknown language '%s'", func, tok);
			break;
		}
		en[i] = TRUE;
	}
	free(names);
	return rc;
}

/* TRUE when Tesseract's data for the language is installed (the list is read once). */
int kapi_tess_has(int lang)
{
	static char **avail = NULL;
	static int loaded = FALSE;
	int i;
	if (!loaded)
	{
		TessBaseAPI *api = TessBaseAPICreate();
		if (TessBaseAPIInit3(api, NULL, "eng") == 0)
			avail = TessBaseAPIGetAvailableLanguagesAsVector(api);
		TessBaseAPIEnd(api);
		TessBaseAPIDelete(api);
		loaded = TRUE;
	}
	for (i = 0; lang >= 0 && lang < KAPI_LANG_COUNT && avail != NULL && avail[i] != NULL; i++)
		if (strcmp(avail[i], kapi_languages[lang].iso2) == 0)
			return TRUE;
	return FALSE;
}

/* The Tesseract language code of a LANGUAGES value, or NULL for a value outside the table. */
const char *kapi_lang_tesscode(int lang)
{
	return lang >= 0 && lang < KAPI_LANG_COUNT ? kapi_languages[lang].iso2 : NULL;
}

static RECERR set_languages(int sid, const int32_t *table)
{
	int vals[KAPI_LAST_LANGUAGES], i;
	RECERR rc = kapi_check_sid(sid, "kRecSetLanguages");
	if (rc != RECERR_OK)
		return rc;
	if (table == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecSetLanguages: no table given");
	for (i = 0; i < KAPI_LAST_LANGUAGES; i++)
	{
		if (table[i] != LANG_DIS && i >= KAPI_LANG_COUNT)
			return kapi_error(RECERR_InvalidArgument, "kRecSetLanguages: there is no language %d", i);
		vals[i] = table[i] != LANG_DIS;
	}
	return kapi_setting_put_ints(sid, "Kernel.Languages", vals);
}

/* RECERR kRecSetLanguages(int sid, const LANG_ENA *table): enables the languages of a full
   table (the setting Kernel.Languages). */
KAPI_EXPORT RECERR kRecSetLanguages(int32_t sid, const int32_t *table)
{
	LOCKED(set_languages(sid, table));
}

static RECERR get_languages(int sid, int32_t *table)
{
	const int *vals;
	int count, i;
	RECERR rc = kapi_check_sid(sid, "kRecGetLanguages");
	if (rc == RECERR_OK && table == NULL)
		rc = kapi_error(RECERR_InvalidArgument, "kRecGetLanguages: no table given");
	if (rc == RECERR_OK && kapi_setting_int_array(sid, "Kernel.Languages", &vals, &count) != RECERR_OK)
		rc = kapi_error(SE_NOT_FOUND, "kRecGetLanguages: Kernel.Languages cannot be read");
	for (i = 0; rc == RECERR_OK && i < KAPI_LAST_LANGUAGES; i++)
		table[i] = i < count && vals[i] ? LANG_ENABLED : LANG_DIS;
	return rc;
}

/* RECERR kRecGetLanguages(int sid, LANG_ENA *table): the full table of enabled languages. */
KAPI_EXPORT RECERR kRecGetLanguages(int32_t sid, int32_t *table)
{
	LOCKED(get_languages(sid, table));
}

static RECERR get_languages_plus(int sid, WCHR *buf, int bytes)
{
	int en[KAPI_LANG_COUNT], i;
	char names[KAPI_LANG_COUNT * 16] = "";
	RECERR rc = kapi_languages_enabled("kRecGetLanguagesPlus", sid, en);
	for (i = 0; rc == RECERR_OK && i < KAPI_LANG_COUNT; i++)
		if (en[i])
		{
			if (names[0])
				strcat(names, ",");
			strcat(names, kapi_languages[i].name);
		}
	return rc != RECERR_OK ? rc : kapi_copy_wstr("kRecGetLanguagesPlus", buf, bytes, names);
}

/* RECERR kRecGetLanguagesPlus(int sid, LPWSTR buf, int bytes): the English names of all the
   languages enabled by Kernel.Languages and Kernel.Chr.LanguagesPlus, separated by commas. */
KAPI_EXPORT RECERR kRecGetLanguagesPlus(int32_t sid, WCHR *buf, int32_t bytes)
{
	LOCKED(get_languages_plus(sid, buf, bytes));
}

static RECERR get_filter_plus(int sid, WCHR *buf, int bytes)
{
	const WCHR *filter;
	char *s;
	RECERR rc = kapi_check_sid(sid, "kRecGetFilterPlus");
	if (rc == RECERR_OK && kapi_setting_ustring(sid, "Kernel.Chr.FilterPlus", &filter) != RECERR_OK)
		rc = kapi_error(SE_NOT_FOUND, "kRecGetFilterPlus: Kernel.Chr.FilterPlus cannot be read");
	if (rc != RECERR_OK)
		return rc;
	s = kapi_utf16_to_utf8(filter);
	rc = s == NULL ? kapi_error(RECERR_OutOfMemoryError, "kRecGetFilterPlus: out of memory") : kapi_copy_wstr("kRecGetFilterPlus", buf, bytes, s);
	free(s);
	return rc;
}

/* RECERR kRecGetFilterPlus(int sid, LPWSTR buf, int bytes): the setting Kernel.Chr.FilterPlus. */
KAPI_EXPORT RECERR kRecGetFilterPlus(int32_t sid, WCHR *buf, int32_t bytes)
{
	LOCKED(get_filter_plus(sid, buf, bytes));
}

static RECERR language_info(int lang, LANGUAGE_INFO *info)
{
	RECERR rc = kapi_check_sid(0, "kRecGetLanguageInfo");
	if (rc == RECERR_OK && (lang < 0 || lang >= KAPI_LANG_COUNT || info == NULL))
		rc = kapi_error(RECERR_InvalidArgument, "kRecGetLanguageInfo: there is no language %d", lang);
	if (rc == RECERR_OK)
	{
		memset(info, 0, sizeof(*info));
		strncpy(info->EnglishName, kapi_languages[lang].name, sizeof(info->EnglishName) - 1);
		info->Kind = kapi_languages[lang].kind;
	}
	return rc;
}

/* RECERR kRecGetLanguageInfo(LANGUAGES lang, LANGUAGE_INFO *info): English name and script. */
KAPI_EXPORT RECERR kRecGetLanguageInfo(int32_t lang, LANGUAGE_INFO *info)
{
	LOCKED(language_info(lang, info));
}

static RECERR find_language_ex(int coding, const char *name, int32_t *lang, int32_t *table)
{
	int i, found;
	RECERR rc = kapi_check_sid(0, "kRecFindLanguageEx");
	if (rc == RECERR_OK && (coding < LANGCODE_ISO639_1 || coding > LANGCODE_NAME || name == NULL || lang == NULL))
		rc = kapi_error(RECERR_InvalidArgument, "kRecFindLanguageEx: coding %d or the name is not valid", coding);
	if (rc != RECERR_OK)
		return rc;
	found = find_language(coding, name);
	*lang = found;
	for (i = 0; table != NULL && i < KAPI_LAST_LANGUAGES; i++)
		table[i] = i == found ? LANG_ENABLED : LANG_DIS;
	return found < 0 ? OCRCB_PP_LNG_NOT_FOUND : RECERR_OK;
}

/* RECERR kRecFindLanguageEx(LANGUAGE_CODE coding, LPCSTR name, LANGUAGES *lang, LANG_ENA *table)
   The language with this ISO 639-1 code, ISO 639-2 code or English name (any case); the
   optional table gets it enabled alone. OCRCB_PP_LNG_NOT_FOUND (lang -1) when none has it. */
KAPI_EXPORT RECERR kRecFindLanguageEx(int32_t coding, const char *name, int32_t *lang, int32_t *table)
{
	LOCKED(find_language_ex(coding, name, lang, table));
}

static RECERR find_languages(const LANGUAGE_INFO *info, int32_t *table)
{
	int i, n = 0;
	RECERR rc = kapi_check_sid(0, "kRecFindLanguages");
	if (rc == RECERR_OK && (info == NULL || table == NULL))
		rc = kapi_error(RECERR_InvalidArgument, "kRecFindLanguages: no info or table given");
	for (i = 0; rc == RECERR_OK && i < KAPI_LAST_LANGUAGES; i++)
	{
		int match = i < KAPI_LANG_COUNT && kapi_languages[i].kind == info->Kind
			&& (info->EnglishName[0] == 0 || strncasecmp(info->EnglishName, kapi_languages[i].name, sizeof(info->EnglishName)) == 0);
		table[i] = match ? LANG_ENABLED : LANG_DIS;
		n += match;
	}
	return rc == RECERR_OK && n == 0 ? OCRCB_PP_LNG_NOT_FOUND : rc;
}

/* RECERR kRecFindLanguages(const LANGUAGE_INFO *info, LANG_ENA *table): enables in table the
   languages of info's kind (and English name, when it has one). */
KAPI_EXPORT RECERR kRecFindLanguages(const LANGUAGE_INFO *info, int32_t *table)
{
	LOCKED(find_languages(info, table));
}

static int g_spell_next = 0;

static RECERR next_spell_language(int first, int32_t *lang)
{
	RECERR rc = kapi_check_sid(0, first ? "kRecGetFirstSpellLanguage" : "kRecGetNextSpellLanguage");
	if (rc != RECERR_OK)
		return rc;
	if (first)
		g_spell_next = 0;
	while (g_spell_next < KAPI_LANG_COUNT && !kapi_tess_has(g_spell_next))
		g_spell_next++;
	if (g_spell_next >= KAPI_LANG_COUNT)
		return OCRCB_PP_LNG_NOT_FOUND;
	*lang = g_spell_next++;
	return RECERR_OK;
}

/* RECERR kRecGetFirstSpellLanguage(LANGUAGES *lang) and kRecGetNextSpellLanguage: list the
   languages with a dictionary (installed Tesseract data) until OCRCB_PP_LNG_NOT_FOUND. */
KAPI_EXPORT RECERR kRecGetFirstSpellLanguage(int32_t *lang)
{
	LOCKED(next_spell_language(TRUE, lang));
}

KAPI_EXPORT RECERR kRecGetNextSpellLanguage(int32_t *lang)
{
	LOCKED(next_spell_language(FALSE, lang));
}
