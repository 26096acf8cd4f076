/*
 * dicts.c - stand-in for the closed kernelapi OCR engine library, built for this project's tests
 * and example (see kernelapi.h): the user dictionary and the vertical dictionaries.
 *
 * A user dictionary is a UTF-8 text file: "[section]" lines, each followed by its items, one a
 * line, as "word" or "word<TAB>attribute". Every change is written to the file at once.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>

#include "kernelapi.h"

#define MAXSECTNAMELEN 16   /* characters of a section name, with the terminator */
#define MAXUDITEMLEN 64     /* characters of an item, with the terminator */
#define DICTDESCLEN 64      /* bytes of a vertical dictionary name, with the terminator */

typedef struct item { char *text; uint32_t attr; } item;
typedef struct section { char *name; item *items; int n; } section;
typedef struct udict { section *s; int n; } udict;

static void ud_free(udict *d)
{
	int i, j;
	for (i = 0; i < d->n; i++)
	{
		for (j = 0; j < d->s[i].n; j++)
			free(d->s[i].items[j].text);
		free(d->s[i].items);
		free(d->s[i].name);
	}
	free(d->s);
	d->s = NULL;
	d->n = 0;
}

static section *ud_section(udict *d, const char *name, int create)
{
	section *s;
	int i;
	for (i = 0; i < d->n; i++)
		if (strcmp(d->s[i].name, name) == 0)
			return &d->s[i];
	if (!create || (s = realloc(d->s, (size_t)(d->n + 1) * sizeof(section))) == NULL)
		return NULL;
	d->s = s;
	s = &d->s[d->n++];
	s->name = kapi_strdup(name);
	s->items = NULL;
	s->n = 0;
	return s;
}

/* Adds an item to a section, or gives an item already there the new attribute. */
static int ud_add(section *s, const char *text, uint32_t attr)
{
	item *it;
	int i;
	for (i = 0; i < s->n; i++)
		if (strcmp(s->items[i].text, text) == 0)
		{
			s->items[i].attr = attr;
			return TRUE;
		}
	if ((it = realloc(s->items, (size_t)(s->n + 1) * sizeof(item))) == NULL)
		return FALSE;
	s->items = it;
	s->items[s->n].text = kapi_strdup(text);
	s->items[s->n++].attr = attr;
	return TRUE;
}

/* Reads a dictionary or word list file into d. Items before any section line, and all items
   unless keep_sections, go to section into. */
static RECERR ud_read(const char *func, const char *file, const char *into, int keep_sections, udict *d)
{
	unsigned char *data, *grown;
	size_t size;
	char *line, *save = NULL;
	const char *cur = into;
	RECERR rc = kapi_file_read_all(file, &data, &size);
	if (rc != RECERR_OK)
		return rc;
	if ((grown = realloc(data, size + 1)) == NULL)
	{
		free(data);
		return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	}
	data = grown;
	data[size] = 0;
	for (line = strtok_r((char *)data, "\r\n", &save); line != NULL && rc == RECERR_OK; line = strtok_r(NULL, "\r\n", &save))
	{
		char *tab = strrchr(line, '\t');
		if (line[0] == '[')
		{
			char *end = strchr(line, ']');
			if (end == NULL || end == line + 1)
				rc = kapi_error(SE_FILE_SYNTAX, "%s: '%s' is no section line", func, line);
			else if (keep_sections)
			{
				*end = 0;
				cur = line + 1;
			}
			continue;
		}
		if (tab != NULL)
			*tab = 0;
		if (line[0] != 0 && !ud_add(ud_section(d, cur, TRUE), line, tab ? (uint32_t)strtoul(tab + 1, NULL, 0) : 0))
			rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	}
	free(data);
	return rc;
}

static RECERR ud_write(const char *func, const char *file, const udict *d)
{
	FILE *f = kapi_file_open(file, "wb");
	int i, j;
	if (f == NULL)
		return RECERR_FileIOError;
	for (i = 0; i < d->n; i++)
	{
		fprintf(f, "[%s]\n", d->s[i].name);
		for (j = 0; j < d->s[i].n; j++)
			fprintf(f, d->s[i].items[j].attr ? "%s\t%u\n" : "%s\n", d->s[i].items[j].text, d->s[i].items[j].attr);
	}
	return fclose(f) == 0 ? RECERR_OK : kapi_error(RECERR_FileIOError, "%s: '%s' cannot be written", func, file);
}

/* The session's user dictionary: its file, default section and contents. */
static RECERR ud_load(int sid, const char *func, const char **file, const char **defsect, udict *d)
{
	RECERR rc = kapi_check_sid(sid, func);
	if (rc == RECERR_OK && (kapi_setting_string(sid, "Kernel.OcrMgr.UD.FileName", file) != RECERR_OK
		|| kapi_setting_string(sid, "Kernel.OcrMgr.UD.DefaultSection", defsect) != RECERR_OK))
		rc = kapi_error(SE_NOT_FOUND, "%s: the user dictionary settings cannot be read", func);
	if (rc == RECERR_OK && (*file)[0] == 0)
		rc = kapi_error(SE_UNINITIALIZED_DATA, "%s: no user dictionary is set (kRecSetUserDictionary)", func);
	if (rc == RECERR_OK && kapi_file_exists(*file))
		rc = ud_read(func, *file, *defsect, TRUE, d);
	return rc;
}

/* A name from the caller (UTF-16) as UTF-8, when it is 1 to max-1 characters without line
   breaks and tabs (and, for a section, without ']'); else NULL and the error recorded. */
static char *checked(const char *func, const WCHR *w, size_t max, int sect)
{
	size_t n = kapi_wcslen(w), i;
	for (i = 0; i < n; i++)
		if (w[i] == '\n' || w[i] == '\r' || w[i] == '\t' || (sect && w[i] == ']') || (!sect && i == 0 && w[i] == '['))
			break;
	if (w == NULL || n == 0 || n >= max || i < n)
	{
		kapi_error(RECERR_InvalidArgument, "%s: a %s must have 1 to %zu characters, without line breaks or tabs", func, sect ? "section name" : "item", max - 1);
		return NULL;
	}
	return kapi_utf16_to_utf8(w);
}

static RECERR set_user_dictionary(int sid, const char *file, const char *defsect)
{
	udict d = { NULL, 0 };
	RECERR rc = kapi_check_sid(sid, "kRecSetUserDictionary");
	if (rc == RECERR_OK && defsect != NULL && (defsect[0] == 0 || strlen(defsect) >= MAXSECTNAMELEN || strpbrk(defsect, "]\t\r\n")))
		rc = kapi_error(RECERR_InvalidArgument, "kRecSetUserDictionary: '%s' is no section name", defsect);
	if (rc == RECERR_OK && file != NULL && file[0] != 0)
		rc = kapi_file_exists(file) ? ud_read("kRecSetUserDictionary", file, "Default", TRUE, &d) : ud_write("kRecSetUserDictionary", file, &d);
	ud_free(&d);
	if (rc == RECERR_OK)
		rc = kapi_setting_put_string(sid, "Kernel.OcrMgr.UD.FileName", file != NULL ? file : "");
	if (rc == RECERR_OK && defsect != NULL)
		rc = kapi_setting_put_string(sid, "Kernel.OcrMgr.UD.DefaultSection", defsect);
	return rc;
}

/* RECERR kRecSetUserDictionary(int sid, LPCSTR file, LPCSTR defsect): the session's user
   dictionary file (created empty when missing; NULL or "" sets none) and, when given, the
   section that items added without one go to. */
KAPI_EXPORT RECERR kRecSetUserDictionary(int32_t sid, const char *file, const char *defsect)
{
	LOCKED(set_user_dictionary(sid, file, defsect));
}

static RECERR get_user_dictionary(int sid, char *file, int fchars, char *sect, int schars)
{
	const char *f, *s;
	RECERR rc = kapi_check_sid(sid, "kRecGetUserDictionary");
	if (rc == RECERR_OK && (kapi_setting_string(sid, "Kernel.OcrMgr.UD.FileName", &f) != RECERR_OK
		|| kapi_setting_string(sid, "Kernel.OcrMgr.UD.DefaultSection", &s) != RECERR_OK))
		rc = kapi_error(SE_NOT_FOUND, "kRecGetUserDictionary: the user dictionary settings cannot be read");
	if (rc == RECERR_OK)
		rc = kapi_copy_str("kRecGetUserDictionary", file, fchars, f);
	if (rc == RECERR_OK && sect != NULL)
		rc = kapi_copy_str("kRecGetUserDictionary", sect, schars, s);
	return rc;
}

/* RECERR kRecGetUserDictionary(int sid, LPSTR file, int fchars, LPSTR defsect, int schars)
   The file ("" when none is set) and, when defsect is given, the default section. */
KAPI_EXPORT RECERR kRecGetUserDictionary(int32_t sid, char *file, int32_t fchars, char *sect, int32_t schars)
{
	LOCKED(get_user_dictionary(sid, file, fchars, sect, schars));
}

static RECERR ud_state(int sid, BOOL *state)
{
	const char *f;
	RECERR rc = kapi_check_sid(sid, "kRecGetUDState");
	if (rc == RECERR_OK && kapi_setting_string(sid, "Kernel.OcrMgr.UD.FileName", &f) != RECERR_OK)
		rc = kapi_error(SE_NOT_FOUND, "kRecGetUDState: the user dictionary settings cannot be read");
	if (rc == RECERR_OK)
		*state = f[0] != 0;
	return rc;
}

/* RECERR kRecGetUDState(int sid, BOOL *state): TRUE while the session has a user dictionary. */
KAPI_EXPORT RECERR kRecGetUDState(int32_t sid, BOOL *state)
{
	LOCKED(ud_state(sid, state));
}

static RECERR change_item(int sid, const WCHR *wsect, const WCHR *witem, uint32_t attr, int add)
{
	const char *func = add ? "kRecAddItemUD" : "kRecDeleteItemUD", *file, *defsect;
	udict d = { NULL, 0 };
	char *sect = NULL, *text = checked(func, witem, MAXUDITEMLEN, FALSE);
	int i, j, found = 0;
	RECERR rc = text != NULL ? ud_load(sid, func, &file, &defsect, &d) : RECERR_InvalidArgument;
	if (rc == RECERR_OK && wsect != NULL && (sect = checked(func, wsect, MAXSECTNAMELEN, TRUE)) == NULL)
		rc = RECERR_InvalidArgument;
	if (rc == RECERR_OK && add && !ud_add(ud_section(&d, sect ? sect : defsect, TRUE), text, attr))
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	for (i = 0; rc == RECERR_OK && !add && i < d.n; i++)
		for (j = 0; (sect == NULL || strcmp(sect, d.s[i].name) == 0) && j < d.s[i].n; j++)
			if (strcmp(d.s[i].items[j].text, text) == 0)
			{
				free(d.s[i].items[j].text);
				memmove(&d.s[i].items[j], &d.s[i].items[j + 1], (size_t)(--d.s[i].n - j) * sizeof(item));
				found++;
				break;
			}
	if (rc == RECERR_OK && !add && found == 0)
		rc = kapi_error(RECERR_InvalidArgument, "%s: the user dictionary has no item '%s'", func, text);
	if (rc == RECERR_OK)
		rc = ud_write(func, file, &d);
	ud_free(&d);
	free(sect);
	free(text);
	return rc;
}

/* RECERR kRecAddItemUD(int sid, LPCWSTR section, LPCWSTR item, UINT attr): adds an item to the
   section (NULL: the default section), or gives the item there this attribute. */
KAPI_EXPORT RECERR kRecAddItemUD(int32_t sid, const WCHR *section, const WCHR *item, uint32_t attr)
{
	LOCKED(change_item(sid, section, item, attr, TRUE));
}

/* RECERR kRecDeleteItemUD(int sid, LPCWSTR section, LPCWSTR item, UINT attr): removes the item
   from the section (NULL: from every section), whatever its attribute. */
KAPI_EXPORT RECERR kRecDeleteItemUD(int32_t sid, const WCHR *section, const WCHR *item, uint32_t attr)
{
	LOCKED(change_item(sid, section, item, attr, FALSE));
}

static RECERR add_list(int sid, const WCHR *wfile, const WCHR *wsect)
{
	const char *file, *defsect;
	udict d = { NULL, 0 }, list = { NULL, 0 };
	int keep = wsect == (const WCHR *)(intptr_t)-1, i, j;
	char *lfile = kapi_utf16_to_utf8(wfile), *sect = NULL;
	RECERR rc = ud_load(sid, "kRecAddListUD", &file, &defsect, &d);
	if (rc == RECERR_OK && lfile == NULL)
		rc = kapi_error(RECERR_InvalidArgument, "kRecAddListUD: no file given");
	if (rc == RECERR_OK && !keep && wsect != NULL && (sect = checked("kRecAddListUD", wsect, MAXSECTNAMELEN, TRUE)) == NULL)
		rc = RECERR_InvalidArgument;
	if (rc == RECERR_OK)
		rc = ud_read("kRecAddListUD", lfile, sect ? sect : defsect, keep, &list);
	for (i = 0; rc == RECERR_OK && i < list.n; i++)
		for (j = 0; rc == RECERR_OK && j < list.s[i].n; j++)
			if (!ud_add(ud_section(&d, list.s[i].name, TRUE), list.s[i].items[j].text, list.s[i].items[j].attr))
				rc = kapi_error(RECERR_OutOfMemoryError, "kRecAddListUD: out of memory");
	if (rc == RECERR_OK)
		rc = ud_write("kRecAddListUD", file, &d);
	ud_free(&d);
	ud_free(&list);
	free(lfile);
	free(sect);
	return rc;
}

/* RECERR kRecAddListUD(int sid, LPCWSTR file, LPCWSTR section): adds the items of a word list
   file (one a line, in the user dictionary's format) to the section (NULL: the default
   section), or with section (LPCWSTR)-1 to the sections the file names. */
KAPI_EXPORT RECERR kRecAddListUD(int32_t sid, const WCHR *file, const WCHR *section)
{
	LOCKED(add_list(sid, file, section));
}

/* ---- lists: sections and items by index, and first/next enumerations per session ---- */

typedef struct cursor
{
	int sid, kind;              /* kind: 0 sections, 1 items */
	char **texts;
	uint32_t *attrs;
	int n, pos;
	struct cursor *next;
} cursor;

static cursor *g_cursors = NULL;

static cursor *cursor_of(int sid, int kind)
{
	cursor *c;
	for (c = g_cursors; c != NULL; c = c->next)
		if (c->sid == sid && c->kind == kind)
			return c;
	if ((c = calloc(1, sizeof(cursor))) == NULL)
		return NULL;
	c->sid = sid;
	c->kind = kind;
	c->next = g_cursors;
	g_cursors = c;
	return c;
}

static void cursor_clear(cursor *c)
{
	int i;
	for (i = 0; i < c->n; i++)
		free(c->texts[i]);
	free(c->texts);
	free(c->attrs);
	c->texts = NULL;
	c->attrs = NULL;
	c->n = c->pos = 0;
}

/* Takes the section names (kind 0) or the items of section sect (NULL: of all) as the list. */
static RECERR cursor_fill(cursor *c, const udict *d, const char *sect, const char *func)
{
	int i, j, total = 0;
	cursor_clear(c);
	for (i = 0; i < d->n; i++)
		total += c->kind == 0 ? 1 : (sect == NULL || strcmp(sect, d->s[i].name) == 0) ? d->s[i].n : 0;
	c->texts = calloc((size_t)total + 1, sizeof(char *));
	c->attrs = calloc((size_t)total + 1, sizeof(uint32_t));
	if (c->texts == NULL || c->attrs == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	for (i = 0; i < d->n; i++)
	{
		if (c->kind == 0)
			c->texts[c->n++] = kapi_strdup(d->s[i].name);
		else if (sect == NULL || strcmp(sect, d->s[i].name) == 0)
			for (j = 0; j < d->s[i].n; j++)
			{
				c->attrs[c->n] = d->s[i].items[j].attr;
				c->texts[c->n++] = kapi_strdup(d->s[i].items[j].text);
			}
	}
	return RECERR_OK;
}

static RECERR list_next(int sid, int kind, int first, const WCHR *wsect, WCHR *buf, int bytes, uint32_t *attr)
{
	static const char *const funcs[2][2] = { { "kRecGetNextSectionUD", "kRecGetFirstSectionUD" }, { "kRecGetNextItemUD", "kRecGetFirstItemUD" } };
	const char *func = funcs[kind][first], *file, *defsect;
	udict d = { NULL, 0 };
	cursor *c = NULL;
	char *sect = wsect != NULL ? kapi_utf16_to_utf8(wsect) : NULL;
	RECERR rc = first ? ud_load(sid, func, &file, &defsect, &d) : kapi_check_sid(sid, func);
	if (rc == RECERR_OK && (c = cursor_of(sid, kind)) == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	if (rc == RECERR_OK && first)
		rc = cursor_fill(c, &d, sect, func);
	if (rc == RECERR_OK && c->pos >= c->n)
		rc = RECERR_UDEndOfList;
	if (rc == RECERR_OK)
		rc = kapi_copy_wstr(func, buf, bytes, c->texts[c->pos]);
	if (rc == RECERR_OK)
	{
		if (attr != NULL)
			*attr = c->attrs[c->pos];
		c->pos++;
	}
	ud_free(&d);
	free(sect);
	return rc;
}

/* RECERR kRecGetFirstSectionUD(int sid, LPWSTR buf, int bytes) and kRecGetNextSectionUD: the
   section names, until RECERR_UDEndOfList. */
KAPI_EXPORT RECERR kRecGetFirstSectionUD(int32_t sid, WCHR *buf, int32_t bytes)
{
	LOCKED(list_next(sid, 0, TRUE, NULL, buf, bytes, NULL));
}

KAPI_EXPORT RECERR kRecGetNextSectionUD(int32_t sid, WCHR *buf, int32_t bytes)
{
	LOCKED(list_next(sid, 0, FALSE, NULL, buf, bytes, NULL));
}

/* RECERR kRecGetFirstItemUD(int sid, LPCWSTR section, LPWSTR buf, int bytes, UINT *attr) and
   kRecGetNextItemUD: the items of the section (NULL: of all), until RECERR_UDEndOfList. */
KAPI_EXPORT RECERR kRecGetFirstItemUD(int32_t sid, const WCHR *section, WCHR *buf, int32_t bytes, uint32_t *attr)
{
	LOCKED(list_next(sid, 1, TRUE, section, buf, bytes, attr));
}

KAPI_EXPORT RECERR kRecGetNextItemUD(int32_t sid, WCHR *buf, int32_t bytes, uint32_t *attr)
{
	LOCKED(list_next(sid, 1, FALSE, NULL, buf, bytes, attr));
}

static RECERR by_index(int sid, uint32_t si, int64_t ii, char *name, int chars, WCHR *buf, int bytes, uint32_t *flag)
{
	const char *func = ii < 0 ? "kRecGetSection" : "kRecGetSectItem", *file, *defsect;
	udict d = { NULL, 0 };
	RECERR rc = ud_load(sid, func, &file, &defsect, &d);
	if (rc == RECERR_OK && (si >= (uint32_t)d.n || ii >= d.s[si].n))
		rc = RECERR_UDEndOfList;
	else if (rc == RECERR_OK && ii < 0)
		rc = kapi_copy_str(func, name, chars, d.s[si].name);
	else if (rc == RECERR_OK)
	{
		rc = kapi_copy_wstr(func, buf, bytes, d.s[si].items[ii].text);
		if (flag != NULL)
			*flag = d.s[si].items[ii].attr;
	}
	ud_free(&d);
	return rc;
}

/* RECERR kRecGetSection(int sid, int index, LPSTR name, int chars): the name of a section;
   RECERR_UDEndOfList past the last. */
KAPI_EXPORT RECERR kRecGetSection(int32_t sid, int32_t index, char *name, int32_t chars)
{
	LOCKED(index < 0 ? kapi_error(RECERR_InvalidArgument, "kRecGetSection: index %d", index) : by_index(sid, (uint32_t)index, -1, name, chars, NULL, 0, NULL));
}

/* RECERR kRecGetSectItem(int sid, UINT sect, UINT item, LPWSTR buf, int bytes, UINT *attr):
   an item of a section; RECERR_UDEndOfList past the last. */
KAPI_EXPORT RECERR kRecGetSectItem(int32_t sid, uint32_t sect, uint32_t item, WCHR *buf, int32_t bytes, uint32_t *attr)
{
	LOCKED(by_index(sid, sect, item, NULL, 0, buf, bytes, attr));
}

static RECERR item_count(int sid, uint32_t flags, size_t *count)
{
	const char *file, *defsect;
	udict d = { NULL, 0 };
	int i, j;
	RECERR rc = ud_load(sid, "kRecGetItemCount", &file, &defsect, &d);
	*count = 0;
	for (i = 0; rc == RECERR_OK && i < d.n; i++)
		for (j = 0; j < d.s[i].n; j++)
			*count += (d.s[i].items[j].attr & flags) == flags;
	ud_free(&d);
	return rc;
}

/* RECERR kRecGetItemCount(int sid, UINT flags, size_t *count): the number of items in all
   sections whose attribute has all the bits of flags (0: every item). */
KAPI_EXPORT RECERR kRecGetItemCount(int32_t sid, uint32_t flags, size_t *count)
{
	LOCKED(item_count(sid, flags, count));
}

static RECERR section_content(int sid, const WCHR *wsect, WCHR **out, uint32_t *attr)
{
	const char *file, *defsect;
	udict d = { NULL, 0 };
	section *s = NULL;
	char *sect = kapi_utf16_to_utf8(wsect), *text = NULL;
	size_t len = 0;
	int j;
	RECERR rc = ud_load(sid, "kRecGetSectionContentW", &file, &defsect, &d);
	*out = NULL;
	*attr = 0;
	if (rc == RECERR_OK && (s = ud_section(&d, sect ? sect : defsect, FALSE)) == NULL)
		rc = kapi_error(RECERR_InvalidArgument, "kRecGetSectionContentW: the user dictionary has no section '%s'", sect ? sect : defsect);
	for (j = 0; rc == RECERR_OK && j < s->n; j++)
		len += strlen(s->items[j].text) + 1;
	if (rc == RECERR_OK && (text = calloc(len + 1, 1)) == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecGetSectionContentW: out of memory");
	for (j = 0; rc == RECERR_OK && j < s->n; j++)
	{
		strcat(strcat(text, s->items[j].text), "\n");
		*attr |= s->items[j].attr;
	}
	if (rc == RECERR_OK && (*out = kapi_utf8_to_utf16(text)) == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecGetSectionContentW: out of memory");
	ud_free(&d);
	free(sect);
	free(text);
	return rc;
}

/* RECERR kRecGetSectionContentW(int sid, LPCWSTR section, LPWSTR *text, UINT *attr): the items
   of a section (NULL: the default section), each ended by a line break, released with
   kRecFree; attr gets their attributes or-ed. */
KAPI_EXPORT RECERR kRecGetSectionContentW(int32_t sid, const WCHR *section, WCHR **text, uint32_t *attr)
{
	LOCKED(section_content(sid, section, text, attr));
}

/* ---- vertical dictionaries: word lists named by their files, one a line in a setting ---- */

static RECERR set_vertical(int sid, const char (*desc)[DICTDESCLEN], int n)
{
	char *all = NULL;
	size_t len = 0;
	int i;
	RECERR rc = kapi_check_sid(sid, "kRecSetVerticalDictionaries");
	if (rc == RECERR_OK && (n < 0 || (n > 0 && desc == NULL)))
		rc = kapi_error(RECERR_InvalidArgument, "kRecSetVerticalDictionaries: %d names given", n);
	if (rc == RECERR_OK && (all = calloc((size_t)n * DICTDESCLEN + 1, 1)) == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecSetVerticalDictionaries: out of memory");
	for (i = 0; rc == RECERR_OK && i < n; i++)
	{
		size_t k = strnlen(desc[i], DICTDESCLEN - 1);
		if (k == 0 || memchr(desc[i], '\n', k) != NULL)
			rc = kapi_error(RECERR_InvalidArgument, "kRecSetVerticalDictionaries: name %d is not valid", i);
		else if (!kapi_file_exists(desc[i]))
			rc = kapi_error(RECERR_FileNotFound, "kRecSetVerticalDictionaries: there is no word list '%.*s'", (int)k, desc[i]);
		else
		{
			memcpy(all + len, desc[i], k);
			len += k;
			all[len++] = i + 1 < n ? '\n' : 0;
		}
	}
	if (rc == RECERR_OK)
		rc = kapi_setting_put_string(sid, "Kernel.OcrMgr.VerticalDictionaries", all);
	free(all);
	return rc;
}

/* RECERR kRecSetVerticalDictionaries(int sid, const VDICTDESC *desc, int n): the word list files
   to use (each must exist); n 0 sets none. */
KAPI_EXPORT RECERR kRecSetVerticalDictionaries(int32_t sid, const char (*desc)[DICTDESCLEN], int32_t n)
{
	LOCKED(set_vertical(sid, desc, n));
}

static RECERR get_vertical(int sid, char (*desc)[DICTDESCLEN], int n, int32_t *count)
{
	const char *all, *p;
	int k = 0;
	RECERR rc = kapi_check_sid(sid, "kRecGetVerticalDictionaries");
	if (rc == RECERR_OK && kapi_setting_string(sid, "Kernel.OcrMgr.VerticalDictionaries", &all) != RECERR_OK)
		rc = kapi_error(SE_NOT_FOUND, "kRecGetVerticalDictionaries: the setting cannot be read");
	if (rc != RECERR_OK)
		return rc;
	for (p = all; *p != 0; k++)
	{
		size_t len = strcspn(p, "\n");
		if (desc != NULL && k < n)
		{
			memset(desc[k], 0, DICTDESCLEN);
			memcpy(desc[k], p, len);
		}
		p += len + (p[len] != 0);
	}
	*count = k;
	return desc != NULL && n < k ? kapi_error(SE_BUFFER_TOO_SMALL, "kRecGetVerticalDictionaries: %d names, room for %d", k, n) : RECERR_OK;
}

/* RECERR kRecGetVerticalDictionaries(int sid, VDICTDESC *desc, int n, int *count): the count
   of the word lists set and, when desc is given, their names. */
KAPI_EXPORT RECERR kRecGetVerticalDictionaries(int32_t sid, char (*desc)[DICTDESCLEN], int32_t n, int32_t *count)
{
	LOCKED(get_vertical(sid, desc, n, count));
}

static RECERR no_vertical(const char *func)
{
	RECERR rc = kapi_check_sid(0, func);
	return rc != RECERR_OK ? rc : OCRCB_PP_LNG_NOT_FOUND;
}

/* RECERR kRecGetFirstVerticalDict(LANGUAGES *lang, LPSTR name) and kRecGetNextVerticalDict:
   the built-in vertical dictionaries. The stand-in has none, so the list ends at once. */
KAPI_EXPORT RECERR kRecGetFirstVerticalDict(int32_t *lang, char *name)
{
	LOCKED(no_vertical("kRecGetFirstVerticalDict"));
}

KAPI_EXPORT RECERR kRecGetNextVerticalDict(int32_t *lang, char *name)
{
	LOCKED(no_vertical("kRecGetNextVerticalDict"));
}
