/*
 * strings.c - stand-in for the closed kernelapi OCR engine library, built for this project's
 * tests and example (see kernelapi.h).
 *
 * UTF-16 helpers: the C# side passes wide strings as UTF-16 (2-byte units, not wchar_t) and
 * narrow strings as UTF-8 (Mono's marshalling of CharSet.Ansi).
 */
#include <stdlib.h>
#include <string.h>

#include "kernelapi.h"

size_t kapi_wcslen(const WCHR *s)
{
	size_t n = 0;
	if (s == NULL)
		return 0;
	while (s[n] != 0)
		n++;
	return n;
}

WCHR *kapi_wcsdup(const WCHR *s)
{
	size_t n;
	WCHR *d;
	if (s == NULL)
		return NULL;
	n = kapi_wcslen(s);
	d = malloc((n + 1) * sizeof(WCHR));
	if (d != NULL)
		memcpy(d, s, (n + 1) * sizeof(WCHR));
	return d;
}

char *kapi_strdup(const char *s)
{
	size_t n;
	char *d;
	if (s == NULL)
		return NULL;
	n = strlen(s);
	d = malloc(n + 1);
	if (d != NULL)
		memcpy(d, s, n + 1);
	return d;
}

RECERR kapi_copy_str(const char *func, char *buf, int chars, const char *s)
{
	size_t n = strlen(s);
	if (buf == NULL || chars < 0 || (size_t)chars < n + 1)
		return kapi_error(SE_BUFFER_TOO_SMALL, "%s: the value '%s' needs %zu characters, the buffer has %d", func, s, n + 1, chars);
	memcpy(buf, s, n + 1);
	return RECERR_OK;
}

char *kapi_utf16_to_utf8(const WCHR *s)
{
	size_t n, i, o = 0;
	char *d;
	if (s == NULL)
		return NULL;
	n = kapi_wcslen(s);
	/* at most 3 bytes per UTF-16 unit (a surrogate pair, 2 units, gives 4 bytes) */
	d = malloc(3 * n + 1);
	if (d == NULL)
		return NULL;
	for (i = 0; i < n; i++)
	{
		uint32_t c = s[i];
		if (c >= 0xD800 && c <= 0xDBFF && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] <= 0xDFFF)
		{
			c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00);
			i++;
		}
		else if (c >= 0xD800 && c <= 0xDFFF)
		{
			c = 0xFFFD; /* a lone surrogate */
		}
		if (c < 0x80)
		{
			d[o++] = (char)c;
		}
		else if (c < 0x800)
		{
			d[o++] = (char)(0xC0 | (c >> 6));
			d[o++] = (char)(0x80 | (c & 0x3F));
		}
		else if (c < 0x10000)
		{
			d[o++] = (char)(0xE0 | (c >> 12));
			d[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
			d[o++] = (char)(0x80 | (c & 0x3F));
		}
		else
		{
			d[o++] = (char)(0xF0 | (c >> 18));
			d[o++] = (char)(0x80 | ((c >> 12) & 0x3F));
			d[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
			d[o++] = (char)(0x80 | (c & 0x3F));
		}
	}
	d[o] = 0;
	return d;
}

WCHR *kapi_utf8_to_utf16(const char *s)
{
	const unsigned char *p = (const unsigned char *)s;
	size_t n, o = 0;
	WCHR *d;
	if (s == NULL)
		return NULL;
	n = strlen(s);
	/* never more UTF-16 units than bytes */
	d = malloc((n + 1) * sizeof(WCHR));
	if (d == NULL)
		return NULL;
	while (*p != 0)
	{
		uint32_t c;
		int extra;
		if (*p < 0x80)
		{
			c = *p;
			extra = 0;
		}
		else if ((*p & 0xE0) == 0xC0)
		{
			c = *p & 0x1F;
			extra = 1;
		}
		else if ((*p & 0xF0) == 0xE0)
		{
			c = *p & 0x0F;
			extra = 2;
		}
		else if ((*p & 0xF8) == 0xF0)
		{
			c = *p & 0x07;
			extra = 3;
		}
		else
		{
			c = 0xFFFD;
			extra = 0;
		}
		p++;
		while (extra > 0)
		{
			if ((*p & 0xC0) != 0x80)
			{
				c = 0xFFFD; /* a truncated sequence */
				break;
			}
			c = (c << 6) | (*p & 0x3F);
			p++;
			extra--;
		}
		if (c >= 0x10000 && c <= 0x10FFFF)
		{
			c -= 0x10000;
			d[o++] = (WCHR)(0xD800 + (c >> 10));
			d[o++] = (WCHR)(0xDC00 + (c & 0x3FF));
		}
		else if (c > 0x10FFFF)
		{
			d[o++] = 0xFFFD;
		}
		else
		{
			d[o++] = (WCHR)c;
		}
	}
	d[o] = 0;
	return d;
}
