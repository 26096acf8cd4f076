/*
 * dcvocab.c - stand-in for the closed kernelapi OCR engine library, built for this project's tests
 * and example: document classification vocabulary (meta words, stop words, class n-grams).
 *
 * The wrapper sets a list as a run of XML elements without a root (<StopWord value="x" />...) and
 * reads it back the same way. Entries are kept per language, in the order given.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <string.h>

#include "dc.h"

typedef struct vkind
{
	const char *root, *elem;
	int n, numeric;                 /* attribute count; attributes from numeric on are integers */
	const char *names[DC_MAXVAL];
	const char *tag;                /* line tag in the project file */
} vkind;

static const vkind g_kinds[] =
{
	{ "MetaWords", "MetaWord", 2, 2, { "value", "pattern" }, "meta" },
	{ "StopWords", "StopWord", 1, 1, { "value" }, "stop" },
	{ "ClassNgrams", "ClassNgram", 10, 2, { "value", "words", "weight", "groupId", "bbox_left", "bbox_top",
		"bbox_right", "bbox_bottom", "drift_cx", "drift_cy" }, "ngram" },
};

static void word_free(dcword *w)
{
	int i;
	for (i = 0; i < DC_MAXVAL; i++)
		free(w->v[i]);
	free(w);
}

void dc_vocab_clear(dcword **list, int lang)
{
	while (*list != NULL)
	{
		dcword *w = *list;
		if (lang >= 0 && w->lang != lang)
		{
			list = &w->next;
			continue;
		}
		*list = w->next;
		word_free(w);
	}
}

static void append_word(dcword **list, dcword *w)
{
	while (*list != NULL)
		list = &(*list)->next;
	*list = w;
}

static int is_space(char c)
{
	return c == ' ' || c == '\t' || c == '\n' || c == '\r';
}

/* Puts code point c as UTF-8 at *o. */
static void put_utf8(char **o, unsigned long c)
{
	char *d = *o;
	if (c < 0x80)
		*d++ = (char)c;
	else if (c < 0x800)
	{
		*d++ = (char)(0xC0 | (c >> 6));
		*d++ = (char)(0x80 | (c & 0x3F));
	}
	else if (c < 0x10000)
	{
		*d++ = (char)(0xE0 | (c >> 12));
		*d++ = (char)(0x80 | ((c >> 6) & 0x3F));
		*d++ = (char)(0x80 | (c & 0x3F));
	}
	else
	{
		*d++ = (char)(0xF0 | (c >> 18));
		*d++ = (char)(0x80 | ((c >> 12) & 0x3F));
		*d++ = (char)(0x80 | ((c >> 6) & 0x3F));
		*d++ = (char)(0x80 | (c & 0x3F));
	}
	*o = d;
}

/* Decodes the attribute value s..e (XML entities) into a new string; NULL for a bad entity. */
static char *decode(const char *s, const char *e)
{
	char *out = malloc((size_t)(e - s) + 1), *o = out;
	static const char *names[] = { "amp;&", "lt;<", "gt;>", "quot;\"", "apos;'" };
	while (out != NULL && s < e)
	{
		size_t i;
		if (*s != '&')
		{
			*o++ = *s++;
			continue;
		}
		for (i = 0; i < 5; i++)
		{
			size_t n = strlen(names[i]) - 1;
			if (s + 1 + n <= e && strncmp(s + 1, names[i], n) == 0)
			{
				*o++ = names[i][n];
				s += 1 + n;
				break;
			}
		}
		if (i < 5)
			continue;
		if (s + 2 < e && s[1] == '#')
		{
			char *end;
			int hex = s[2] == 'x';
			unsigned long c = strtoul(s + 2 + hex, &end, hex ? 16 : 10);
			if (end > s + 2 + hex && end < e && *end == ';' && c > 0 && c <= 0x10FFFF)
			{
				put_utf8(&o, c);
				s = end + 1;
				continue;
			}
		}
		free(out);
		return NULL;
	}
	if (out != NULL)
		*o = 0;
	return out;
}

/* Parses one element of kind k at *pp into w; returns an error text or NULL. */
static const char *parse_elem(const vkind *k, const char **pp, dcword *w)
{
	const char *p = *pp;
	size_t n = strlen(k->elem);
	int i;
	if (*p != '<' || strncmp(p + 1, k->elem, n) != 0 || !(is_space(p[1 + n]) || p[1 + n] == '/' || p[1 + n] == '>'))
		return "an element of another name";
	p += 1 + n;
	for (;;)
	{
		const char *name, *ne, *vs;
		char q;
		while (is_space(*p))
			p++;
		if (p[0] == '/' && p[1] == '>')
		{
			p += 2;
			break;
		}
		if (*p == '>')
		{
			p++;
			while (is_space(*p))
				p++;
			if (strncmp(p, "</", 2) != 0 || strncmp(p + 2, k->elem, n) != 0 || p[2 + n] != '>')
				return "content in an element";
			p += 3 + n;
			break;
		}
		name = p;
		while (*p != 0 && *p != '=' && !is_space(*p))
			p++;
		ne = p;
		while (is_space(*p))
			p++;
		if (*p++ != '=')
			return "an attribute without a value";
		while (is_space(*p))
			p++;
		q = *p++;
		if (q != '"' && q != '\'')
			return "an unquoted attribute value";
		vs = p;
		while (*p != 0 && *p != q)
			p++;
		if (*p == 0)
			return "an unterminated attribute value";
		for (i = 0; i < k->n; i++)
		{
			if (strlen(k->names[i]) == (size_t)(ne - name) && strncmp(k->names[i], name, (size_t)(ne - name)) == 0)
				break;
		}
		if (i == k->n || w->v[i] != NULL)
			return "an unknown or repeated attribute";
		if ((w->v[i] = decode(vs, p)) == NULL)
			return "a bad character reference";
		p++;
	}
	for (i = 0; i < k->n; i++)
	{
		char *end;
		if (w->v[i] == NULL)
			return "a missing attribute";
		if (i < k->numeric)
			continue;
		strtoll(w->v[i], &end, 10);
		if (*w->v[i] == 0 || *end != 0)
			return "a value that is not an integer";
	}
	*pp = p;
	return NULL;
}

RECERR dc_vocab_set(dcword **list, int kind, int lang, const WCHR *xml, const char *func)
{
	const vkind *k = &g_kinds[kind];
	dcword *fresh = NULL;
	char *text = kapi_utf16_to_utf8(xml);
	const char *p = text, *err = NULL;
	if (lang < 0 || lang >= DC_LANGUAGES)
	{
		free(text);
		return kapi_error(RECERR_InvalidArgument, "%s: there is no language %d", func, lang);
	}
	while (p != NULL && err == NULL)
	{
		dcword *w;
		while (is_space(*p))
			p++;
		if (*p == 0)
			break;
		if ((w = calloc(1, sizeof(dcword))) == NULL)
		{
			err = "no memory";
			break;
		}
		w->lang = lang;
		append_word(&fresh, w);
		err = parse_elem(k, &p, w);
	}
	free(text);
	if (err != NULL)
	{
		dc_vocab_clear(&fresh, -1);
		return kapi_error(RECERR_InvalidArgument, "%s: the list is not a run of %s elements: it holds %s", func, k->elem, err);
	}
	dc_vocab_clear(list, lang);
	append_word(list, fresh);
	return RECERR_OK;
}

static void put_escaped(FILE *f, const char *s)
{
	for (; *s != 0; s++)
	{
		unsigned char c = (unsigned char)*s;
		if (c == '&' || c == '<' || c == '>' || c == '"')
			fputs(c == '&' ? "&amp;" : c == '<' ? "&lt;" : c == '>' ? "&gt;" : "&quot;", f);
		else if (c < 0x20)
			fprintf(f, "&#x%X;", c);
		else
			fputc(c, f);
	}
}

RECERR dc_vocab_get(const dcword *list, int kind, int lang, WCHR **xml)
{
	const vkind *k = &g_kinds[kind];
	char *buf = NULL;
	size_t len = 0;
	FILE *f;
	int i;
	*xml = NULL;
	if (lang < 0 || lang >= DC_LANGUAGES)
		return kapi_error(RECERR_InvalidArgument, "there is no language %d", lang);
	if ((f = open_memstream(&buf, &len)) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "no memory for the %s list", k->root);
	for (; list != NULL; list = list->next)
	{
		if (list->lang != lang)
			continue;
		fprintf(f, "<%s", k->elem);
		for (i = 0; i < k->n; i++)
		{
			fprintf(f, " %s=\"", k->names[i]);
			put_escaped(f, list->v[i]);
			fputc('"', f);
		}
		fputs(" />", f);
	}
	fclose(f);
	*xml = kapi_utf8_to_utf16(buf);
	free(buf);
	return *xml != NULL ? RECERR_OK : kapi_error(RECERR_OutOfMemoryError, "no memory for the %s list", k->root);
}

void dc_field(FILE *f, const char *s)
{
	fputc('\t', f);
	for (; s != NULL && *s != 0; s++)
	{
		if (*s == '\\' || *s == '\t' || *s == '\n' || *s == '\r')
			fprintf(f, "\\%c", *s == '\\' ? '\\' : *s == '\t' ? 't' : *s == '\n' ? 'n' : 'r');
		else
			fputc(*s, f);
	}
}

void dc_vocab_write(FILE *f, const dcword *list, int kind)
{
	const vkind *k = &g_kinds[kind];
	int i;
	for (; list != NULL; list = list->next)
	{
		fprintf(f, "%s\t%d", k->tag, list->lang);
		for (i = 0; i < k->n; i++)
			dc_field(f, list->v[i]);
		fputc('\n', f);
	}
}

/* Reads a project file line (fields[0] is the tag); returns -1 for another tag, 0 for a bad line. */
int dc_vocab_read(dcword **list, int kind, char **fields, int n)
{
	const vkind *k = &g_kinds[kind];
	dcword *w;
	int i;
	if (strcmp(fields[0], k->tag) != 0)
		return -1;
	if (n != k->n + 2 || (w = calloc(1, sizeof(dcword))) == NULL)
		return 0;
	w->lang = atoi(fields[1]);
	for (i = 0; i < k->n; i++)
		w->v[i] = kapi_strdup(fields[i + 2]);
	append_word(list, w);
	return 1;
}
