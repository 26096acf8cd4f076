/*
 * settings.c - stand-in for the closed kernelapi OCR engine library, built for this project's
 * tests and example (see kernelapi.h).
 *
 * The settings tree. One global tree of nodes, named by dotted paths ("Kernel.Img.Rotation");
 * a node either only groups other nodes (type STSTYPES_NONE) or holds a setting of one type
 * with a default value. A setting handle (HSETTING) is the node's number in the tree (1, 2, ...),
 * so 0 never names a node and, as a root argument, stands for the top of the tree. The built-in
 * settings are made by kRecInit in a fixed order, so they get the same handles after every
 * kRecInit; nodes created through the API are user nodes and are removed by kRecQuit.
 *
 * Values are kept per settings collection (session): a collection holds a value for a setting
 * only after it was set to something other than the default, so every other setting reads as
 * its default there.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <errno.h>
#include <math.h>
#include <stdlib.h>
#include <string.h>

#include "kernelapi.h"

/* ---- data ---- */

typedef struct enum_elem
{
	char *id;
	int val;
} enum_elem;

/* A value of a setting; which fields are used depends on the node's type. */
typedef struct value
{
	int i;          /* INT, BOOL, ENUM */
	double d;       /* DOUBLE */
	char *s;        /* STRING */
	WCHR *w;        /* USTRING */
	int *ia;        /* INT_ARRAY, BOOL_ARRAY, SET, ENUM_ARRAY (size elements) */
	double *da;     /* DOUBLE_ARRAY (size elements) */
} value;

typedef struct node
{
	int index;                  /* the handle */
	char *name;                 /* last part of the path */
	char *path;                 /* full dotted path */
	struct node *parent;        /* NULL for a node at the top */
	struct node *first_child, *last_child, *prev, *next;
	STSTYPES type;
	STSFLAGS flags;
	int builtin;
	int size;                   /* element count of an array setting */
	value def;                  /* the default */
	enum_elem *elems;           /* ENUM, ENUM_ARRAY and SET settings */
	int nelems;
	int origin;                 /* handle of the node this one was cloned from, 0 if none */
} node;

/* The values of one settings collection: vals[index] is NULL where the setting has its
   default. Every store is on the list g_stores, so that a deleted node's values can be
   dropped from all of them. */
typedef struct store
{
	value **vals;
	int cap;
	struct store *prev, *next;
} store;

static node **g_nodes = NULL;       /* g_nodes[index]; [0] unused; NULL for a deleted node */
static int g_nnodes = 0;            /* highest index given */
static int g_cap = 0;
static node g_top;                  /* the invisible parent of the top nodes ("Kernel", ...) */
static store *g_stores = NULL;

static int is_int_type(STSTYPES t)
{
	return t == STSTYPES_INT || t == STSTYPES_BOOL || t == STSTYPES_ENUM;
}

static int is_int_array_type(STSTYPES t)
{
	return t == STSTYPES_INT_ARRAY || t == STSTYPES_BOOL_ARRAY || t == STSTYPES_SET || t == STSTYPES_ENUM_ARRAY;
}

static int is_array_type(STSTYPES t)
{
	return is_int_array_type(t) || t == STSTYPES_DOUBLE_ARRAY;
}

static const char *type_name(STSTYPES t)
{
	switch (t)
	{
		case STSTYPES_NONE: return "no value";
		case STSTYPES_INT: return "STSTYPES_INT";
		case STSTYPES_BOOL: return "STSTYPES_BOOL";
		case STSTYPES_ENUM: return "STSTYPES_ENUM";
		case STSTYPES_DOUBLE: return "STSTYPES_DOUBLE";
		case STSTYPES_STRING: return "STSTYPES_STRING";
		case STSTYPES_USTRING: return "STSTYPES_USTRING";
		case STSTYPES_INT_ARRAY: return "STSTYPES_INT_ARRAY";
		case STSTYPES_BOOL_ARRAY: return "STSTYPES_BOOL_ARRAY";
		case STSTYPES_SET: return "STSTYPES_SET";
		case STSTYPES_ENUM_ARRAY: return "STSTYPES_ENUM_ARRAY";
		case STSTYPES_DOUBLE_ARRAY: return "STSTYPES_DOUBLE_ARRAY";
	}
	return "unknown type";
}

static HSETTING handle_of(const node *n)
{
	return n != NULL ? (HSETTING)(intptr_t)n->index : NULL;
}

/* ---- values ---- */

static void value_clear(value *v)
{
	free(v->s);
	free(v->w);
	free(v->ia);
	free(v->da);
	memset(v, 0, sizeof(value));
}

static void value_free(value *v)
{
	if (v != NULL)
	{
		value_clear(v);
		free(v);
	}
}

/* Copies src into dst as a value of node n. Returns FALSE when out of memory. */
static int value_copy_into(const node *n, value *dst, const value *src)
{
	memset(dst, 0, sizeof(value));
	dst->i = src->i;
	dst->d = src->d;
	switch (n->type)
	{
		case STSTYPES_STRING:
			dst->s = kapi_strdup(src->s != NULL ? src->s : "");
			return dst->s != NULL;
		case STSTYPES_USTRING:
		{
			static const WCHR empty[1] = { 0 };
			dst->w = kapi_wcsdup(src->w != NULL ? src->w : empty);
			return dst->w != NULL;
		}
		case STSTYPES_DOUBLE_ARRAY:
			dst->da = calloc((size_t)n->size, sizeof(double));
			if (dst->da == NULL)
				return FALSE;
			if (src->da != NULL)
				memcpy(dst->da, src->da, (size_t)n->size * sizeof(double));
			return TRUE;
		default:
			if (is_int_array_type(n->type))
			{
				dst->ia = calloc((size_t)n->size, sizeof(int));
				if (dst->ia == NULL)
					return FALSE;
				if (src->ia != NULL)
					memcpy(dst->ia, src->ia, (size_t)n->size * sizeof(int));
			}
			return TRUE;
	}
}

static value *value_dup(const node *n, const value *src)
{
	value *v = malloc(sizeof(value));
	if (v == NULL)
		return NULL;
	if (!value_copy_into(n, v, src))
	{
		value_clear(v);
		free(v);
		return NULL;
	}
	return v;
}

static int value_equal(const node *n, const value *a, const value *b)
{
	int k;
	switch (n->type)
	{
		case STSTYPES_INT:
		case STSTYPES_BOOL:
		case STSTYPES_ENUM:
			return a->i == b->i;
		case STSTYPES_DOUBLE:
			return a->d == b->d;
		case STSTYPES_STRING:
			return strcmp(a->s, b->s) == 0;
		case STSTYPES_USTRING:
			return kapi_wcslen(a->w) == kapi_wcslen(b->w) && memcmp(a->w, b->w, kapi_wcslen(a->w) * sizeof(WCHR)) == 0;
		case STSTYPES_DOUBLE_ARRAY:
			for (k = 0; k < n->size; k++)
			{
				if (a->da[k] != b->da[k])
					return FALSE;
			}
			return TRUE;
		default:
			if (is_int_array_type(n->type))
			{
				for (k = 0; k < n->size; k++)
				{
					if (a->ia[k] != b->ia[k])
						return FALSE;
				}
			}
			return TRUE;
	}
}

/* The field of value v that holds a value of node n (like strchr, it gives a pointer into v
   whether v is passed as const or not). */
static void *field_of(const node *n, const value *v)
{
	switch (n->type)
	{
		case STSTYPES_DOUBLE: return (void *)&v->d;
		case STSTYPES_STRING: return (void *)&v->s;
		case STSTYPES_USTRING: return (void *)&v->w;
		case STSTYPES_DOUBLE_ARRAY: return (void *)&v->da;
		default: return is_int_array_type(n->type) ? (void *)&v->ia : (void *)&v->i;
	}
}

/* Element index of the value v of the array setting n. */
static void *element_of(const node *n, const value *v, int index)
{
	return n->type == STSTYPES_DOUBLE_ARRAY ? (void *)&v->da[index] : (void *)&v->ia[index];
}

/* ---- stores ---- */

static value *store_get(const store *st, int index)
{
	return index < st->cap ? st->vals[index] : NULL;
}

/* The value node n has in store st: its own, or the default. */
static const value *current(const store *st, const node *n)
{
	const value *v = store_get(st, n->index);
	return v != NULL ? v : &n->def;
}

/* Puts v (taken over) as the value of n in st; a value equal to the default is dropped, so the
   setting reads as default again. NULL clears the value. Returns FALSE when out of memory. */
static int store_put(store *st, const node *n, value *v)
{
	if (v != NULL && value_equal(n, v, &n->def))
	{
		value_free(v);
		v = NULL;
	}
	if (n->index >= st->cap)
	{
		int cap;
		value **nv;
		if (v == NULL)
			return TRUE;
		cap = n->index + 64;
		nv = realloc(st->vals, (size_t)cap * sizeof(value *));
		if (nv == NULL)
		{
			value_free(v);
			return FALSE;
		}
		memset(nv + st->cap, 0, (size_t)(cap - st->cap) * sizeof(value *));
		st->vals = nv;
		st->cap = cap;
	}
	value_free(st->vals[n->index]);
	st->vals[n->index] = v;
	return TRUE;
}

/* A copy of the value of n in st, to be changed and put back with store_put. */
static value *store_edit(const store *st, const node *n)
{
	return value_dup(n, current(st, n));
}

void *kapi_settings_session_new(void *copy_from)
{
	store *st = calloc(1, sizeof(store));
	store *src = copy_from;
	int i;
	if (st == NULL)
		return NULL;
	if (src != NULL)
	{
		for (i = 1; i <= g_nnodes; i++)
		{
			value *v = store_get(src, i);
			if (v != NULL && g_nodes[i] != NULL)
			{
				value *c = value_dup(g_nodes[i], v);
				if (c == NULL || !store_put(st, g_nodes[i], c))
				{
					kapi_settings_session_free(st);
					return NULL;
				}
			}
		}
	}
	st->next = g_stores;
	if (g_stores != NULL)
		g_stores->prev = st;
	g_stores = st;
	return st;
}

void kapi_settings_session_free(void *values)
{
	store *st = values;
	int i;
	if (st == NULL)
		return;
	if (st->prev != NULL)
		st->prev->next = st->next;
	else if (g_stores == st)
		g_stores = st->next;
	if (st->next != NULL)
		st->next->prev = st->prev;
	for (i = 0; i < st->cap; i++)
		value_free(st->vals[i]);
	free(st->vals);
	free(st);
}

/* ---- tree ---- */

static node *node_get(int index)
{
	return index > 0 && index <= g_nnodes ? g_nodes[index] : NULL;
}

/* The node a handle names; with allow_top, NULL (0) names the top of the tree. */
static RECERR resolve(HSETTING h, int allow_top, const char *func, node **out)
{
	intptr_t index = (intptr_t)h;
	*out = NULL;
	if (!kapi_is_initialized())
		return kapi_error(RECERR_NotInitialized, "%s: the engine has not been started", func);
	if (index == 0 && allow_top)
	{
		*out = &g_top;
		return RECERR_OK;
	}
	if (index <= 0 || index > g_nnodes || g_nodes[index] == NULL)
		return kapi_error(SE_INVALID_HANDLE, "%s: %ld is not the handle of a setting", func, (long)index);
	*out = g_nodes[index];
	return RECERR_OK;
}

static node *find_child(const node *parent, const char *name, size_t len)
{
	node *c;
	for (c = parent->first_child; c != NULL; c = c->next)
	{
		if (strlen(c->name) == len && memcmp(c->name, name, len) == 0)
			return c;
	}
	return NULL;
}

/* The node at the dotted path below base, or NULL. */
static node *find_path(node *base, const char *path)
{
	node *n = base;
	const char *p = path;
	if (path[0] == 0)
		return base;
	while (n != NULL)
	{
		const char *dot = strchr(p, '.');
		size_t len = dot != NULL ? (size_t)(dot - p) : strlen(p);
		n = find_child(n, p, len);
		if (dot == NULL)
			break;
		p = dot + 1;
	}
	return n;
}

/* TRUE when the name is a dotted path of non-empty parts without blanks. */
static int valid_path(const char *path)
{
	const char *p;
	int part = 0;
	if (path == NULL || path[0] == 0)
		return FALSE;
	for (p = path; *p != 0; p++)
	{
		if (*p == '.')
		{
			if (part == 0)
				return FALSE;
			part = 0;
		}
		else if (isspace((unsigned char)*p) || *p == '=' || *p == '#')
		{
			return FALSE;
		}
		else
		{
			part++;
		}
	}
	return part > 0;
}

static char *join_path(const node *parent, const char *name)
{
	char *path;
	if (parent == NULL || parent == &g_top)
		return kapi_strdup(name);
	path = malloc(strlen(parent->path) + 1 + strlen(name) + 1);
	if (path != NULL)
		sprintf(path, "%s.%s", parent->path, name);
	return path;
}

static void link_child(node *parent, node *n, node *after)
{
	n->parent = parent == &g_top ? NULL : parent;
	n->prev = after;
	n->next = after != NULL ? after->next : parent->first_child;
	if (n->next != NULL)
		n->next->prev = n;
	else
		parent->last_child = n;
	if (after != NULL)
		after->next = n;
	else
		parent->first_child = n;
}

static node *parent_of(const node *n)
{
	return n->parent != NULL ? n->parent : &g_top;
}

static void unlink_child(node *n)
{
	node *parent = parent_of(n);
	if (n->prev != NULL)
		n->prev->next = n->next;
	else
		parent->first_child = n->next;
	if (n->next != NULL)
		n->next->prev = n->prev;
	else
		parent->last_child = n->prev;
	n->prev = n->next = NULL;
}

/* A new node named name as the last child of parent. */
static node *node_new(node *parent, const char *name, int builtin)
{
	node *n;
	if (g_nnodes + 1 >= g_cap)
	{
		int cap = g_cap == 0 ? 256 : g_cap * 2;
		node **nn = realloc(g_nodes, (size_t)cap * sizeof(node *));
		if (nn == NULL)
			return NULL;
		memset(nn + g_cap, 0, (size_t)(cap - g_cap) * sizeof(node *));
		g_nodes = nn;
		g_cap = cap;
	}
	n = calloc(1, sizeof(node));
	if (n == NULL)
		return NULL;
	n->name = kapi_strdup(name);
	n->path = join_path(parent, name);
	if (n->name == NULL || n->path == NULL)
	{
		free(n->name);
		free(n->path);
		free(n);
		return NULL;
	}
	n->builtin = builtin;
	n->type = STSTYPES_NONE;
	n->index = ++g_nnodes;
	g_nodes[n->index] = n;
	link_child(parent, n, parent->last_child);
	return n;
}

/* The node at path below base, made (with the grouping nodes on the way) where missing.
   *created tells whether the last node is new. */
static node *make_path(node *base, const char *path, int builtin, int *created)
{
	node *n = base;
	const char *p = path;
	char part[256];
	*created = FALSE;
	for (;;)
	{
		const char *dot = strchr(p, '.');
		size_t len = dot != NULL ? (size_t)(dot - p) : strlen(p);
		node *c = find_child(n, p, len);
		if (c == NULL)
		{
			if (len >= sizeof(part))
				return NULL;
			memcpy(part, p, len);
			part[len] = 0;
			c = node_new(n, part, builtin);
			if (c == NULL)
				return NULL;
			*created = TRUE;
		}
		else
		{
			*created = FALSE;
		}
		n = c;
		if (dot == NULL)
			return n;
		p = dot + 1;
	}
}

static void node_free(node *n)
{
	int k;
	store *st;
	for (st = g_stores; st != NULL; st = st->next)
		store_put(st, n, NULL);
	for (k = 0; k < n->nelems; k++)
		free(n->elems[k].id);
	free(n->elems);
	value_clear(&n->def);
	g_nodes[n->index] = NULL;
	free(n->name);
	free(n->path);
	free(n);
}

/* Calls fn for n and every node below it, parents before children. */
static void walk(node *n, void (*fn)(node *, void *), void *arg)
{
	node *c, *next;
	if (n != &g_top)
		fn(n, arg);
	for (c = n->first_child; c != NULL; c = next)
	{
		next = c->next;
		walk(c, fn, arg);
	}
}

static int in_subtree(const node *n, const node *top)
{
	for (; n != NULL; n = n->parent)
	{
		if (n == top)
			return TRUE;
	}
	return top == &g_top;
}

/* Sets the paths of n and the nodes below it again after n moved. */
static int repath(node *n)
{
	node *c;
	char *path = join_path(parent_of(n), n->name);
	if (path == NULL)
		return FALSE;
	free(n->path);
	n->path = path;
	for (c = n->first_child; c != NULL; c = c->next)
	{
		if (!repath(c))
			return FALSE;
	}
	return TRUE;
}

/* ---- built-in settings ---- */

typedef struct builtin_enum
{
	const char *id;
	int val;
} builtin_enum;

/* The element lists of the built-in enumeration settings whose C# enum names its values. */
static const builtin_enum e_lineorder[] = { { "TOP_DOWN", 0 }, { "BOTTOM_UP", 1 }, { NULL, 0 } };
static const builtin_enum e_padding[] = { { "PAD_DWORDBOUNDARY", 0 }, { "PAD_BYTEBOUNDARY", 1 }, { NULL, 0 } };
static const builtin_enum e_rgborder[] = { { "COLOR_BGR", 0 }, { "COLOR_RGB", 1 }, { NULL, 0 } };

typedef struct builtin
{
	const char *path;
	STSTYPES type;
	int i;                      /* default of an int setting; every element of an int array */
	double d;                   /* default of a double setting */
	const char *s;              /* default of a string setting */
	int size;                   /* array size */
	const builtin_enum *elems;
} builtin;

/* The settings that CAPI.Settings resolves at kRecInit (Settings.settingNames, in that order),
   those that InitHandlesPlus resolves (settingNamesPlus), and the one the Objects layer reads
   by name. The type is the one the typed Settings property implies (a bool property: BOOL, an
   enum property: ENUM, a flags enum: INT, a bool[] property: BOOL_ARRAY). */
static const builtin g_builtins[] =
{
	{ "Kernel.TimeOut", STSTYPES_INT, 0, 0, NULL, 0, NULL },
	{ "Kernel.Decomp.EnableNonGrid", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.Decomp.ForceSingleColumn", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.Decomp.PageDesc", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.ViewDownsample", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.KeepOriginalImage", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.FaxCorrectionEnabled", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.Thumbnail.BitsPerPixel", STSTYPES_INT, 24, 0, NULL, 0, NULL },
	{ "Kernel.Img.Thumbnail.Size.X", STSTYPES_INT, 100, 0, NULL, 0, NULL },
	{ "Kernel.Img.Thumbnail.Size.Y", STSTYPES_INT, 100, 0, NULL, 0, NULL },
	{ "Kernel.Img.Thumbnail.Color", STSTYPES_INT, 0x00FFFFFF, 0, NULL, 0, NULL },  /* REC_WHITE */
	{ "Kernel.Img.Binarization.SecondaryMode", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.Binarization.Brightness", STSTYPES_INT, 0, 0, NULL, 0, NULL },      /* 0: automatic */
	{ "Kernel.Img.Binarization.Threshold", STSTYPES_INT, 0, 0, NULL, 0, NULL },       /* 0: automatic */
	{ "Kernel.Img.Invert", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.Deskew.Mode", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.Deskew.Slope", STSTYPES_INT, 50, 0, NULL, 0, NULL },                /* 50: automatic */
	{ "Kernel.Img.Rotation", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.LineOrder", STSTYPES_ENUM, 0, 0, NULL, 0, e_lineorder },
	{ "Kernel.Img.Padding", STSTYPES_ENUM, 0, 0, NULL, 0, e_padding },
	{ "Kernel.Img.RGBOrder", STSTYPES_ENUM, 0, 0, NULL, 0, e_rgborder },
	{ "Kernel.Img.StretchMode", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.ResolutionEnhancement", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.DespeckleMode", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.Binarization.PrimaryMode", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Decomp.Method", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.OcrMgr.DefaultRecognitionModule", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Img.DropoutColor.Red", STSTYPES_INT, 30, 0, NULL, 0, NULL },           /* luminance weights */
	{ "Kernel.Img.DropoutColor.Green", STSTYPES_INT, 59, 0, NULL, 0, NULL },
	{ "Kernel.Img.DropoutColor.Blue", STSTYPES_INT, 11, 0, NULL, 0, NULL },
	{ "Kernel.OcrMgr.TradeOff", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },                 /* 0: balanced */
	{ "Kernel.OcrMgr.DefaultFillingMethod", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.OcrMgr.RetainColor", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Ocr.OMR.Fill", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.Ocr.OMR.Frame", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Ocr.OMR.Sense", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Ocr.HNR.Database", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Ocr.HNR.box_height", STSTYPES_INT, 0, 0, NULL, 0, NULL },
	{ "Kernel.Ocr.HNR.box_space", STSTYPES_INT, 0, 0, NULL, 0, NULL },
	{ "Kernel.Ocr.HNR.box_width", STSTYPES_INT, 0, 0, NULL, 0, NULL },
	{ "Kernel.Ocr.HNR.Spaces", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.Imf.JPG.Quality", STSTYPES_INT, 0, 0, NULL, 0, NULL },                  /* 0: best quality */
	{ "Kernel.OcrMgr.BarTypes", STSTYPES_BOOL_ARRAY, 0, 0, NULL, BAR_UNKNOWN, NULL }, /* BAR_UNKNOWN entries */
	{ "Global.UILanguage", STSTYPES_STRING, 0, 0, "ENG", 0, NULL },
	{ "Kernel.Imf.PDF.UseTagInfo", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.Chr.DefaultFilter", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.OcrMgr.Training.FileName", STSTYPES_STRING, 0, 0, "", 0, NULL },
	{ "Kernel.Languages", STSTYPES_BOOL_ARRAY, 0, 0, NULL, KAPI_LAST_LANGUAGES, NULL }, /* _LAST_LANGUAGES_ entries */
	{ "Kernel.Chr.LanguagesPlus", STSTYPES_USTRING, 0, 0, "", 0, NULL },
	{ "Kernel.Chr.FilterPlus", STSTYPES_USTRING, 0, 0, "", 0, NULL },
	{ "Kernel.Chr.CodePage", STSTYPES_STRING, 0, 0, "Windows-1252", 0, NULL },       /* kRecSetCodePage */
	{ "Kernel.OcrMgr.UD.FileName", STSTYPES_STRING, 0, 0, "", 0, NULL },              /* kRecSetUserDictionary */
	{ "Kernel.OcrMgr.MorFaxed", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },                 /* kRecSetMorFaxed */
	{ "Kernel.OcrMgr.UD.DefaultSection", STSTYPES_STRING, 0, 0, "Default", 0, NULL },
	{ "Kernel.OcrMgr.VerticalDictionaries", STSTYPES_STRING, 0, 0, "", 0, NULL },     /* names, one a line */
	{ "Kernel.DTXT.DirectTxtFormat", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Chr.Rejected", STSTYPES_INT, 0xFFFD, 0, NULL, 0, NULL },                /* RecAPI.UNICODE_REJECTED */
	{ "Kernel.Chr.Missing", STSTYPES_INT, 0xFFFF, 0, NULL, 0, NULL },                 /* RecAPI.UNICODE_MISSING */
	{ "Kernel.OcrMgr.Spell.SpellEnabled", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.OcrMgr.Spell.SpellLang", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Imf.JPG.GrayQualityMult", STSTYPES_DOUBLE, 0, 1.0, NULL, 0, NULL },
	{ "Kernel.Imf.JP2K.QualityModeIsSlopeThrBased", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.Imf.JP2K.AlternativeCfg", STSTYPES_BOOL, 0, 0, NULL, 0, NULL },
	{ "Kernel.Imf.JP2K.ColorSlopeThrMin", STSTYPES_INT, 0, 0, NULL, 0, NULL },
	{ "Kernel.Imf.JP2K.ColorSlopeThrMax", STSTYPES_INT, 0, 0, NULL, 0, NULL },
	{ "Kernel.Imf.JP2K.GraySlopeThrMin", STSTYPES_INT, 0, 0, NULL, 0, NULL },
	{ "Kernel.Imf.JP2K.GraySlopeThrMax", STSTYPES_INT, 0, 0, NULL, 0, NULL },
	{ "Kernel.Imf.JPG.JPGCodingFlags", STSTYPES_INT, 0, 0, NULL, 0, NULL },          /* JPG_CODING_FLAGS bits */
	{ "Kernel.RPP.RecThreadCount", STSTYPES_INT, 1, 0, NULL, 0, NULL },
	{ "Kernel.Imf.WMP.Quality", STSTYPES_INT, 0, 0, NULL, 0, NULL },
	{ "Kernel.OcrMgr.PDF.RecognitionMode", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.OcrMgr.PDF.ProcessingMode", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Imf.PDF.PDFSecurity.Type", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.DTxt.PDF.BWQuality", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.DTxt.PDF.ColorQuality", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.DTxt.PDF.UseMRC", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "Kernel.Imf.PDF.Compatibility", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "APIPlus.Output.OutputLevel", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "APIPlus.Output.TextFormat", STSTYPES_STRING, 0, 0, "TEXT", 0, NULL },       /* RecGetAllOutputFormats */
	{ "APIPlus.HPAGE.SaveFlags", STSTYPES_INT, 0, 0, NULL, 0, NULL },                /* HPAGESaveFlags bits */
	{ "Formatter.df.mode", STSTYPES_ENUM, 0, 0, NULL, 0, NULL },
	{ "APIPlus.FreehPageAfterInsert", STSTYPES_BOOL, 1, 0, NULL, 0, NULL },
};

/* Gives n the type, default and elements of a setting. elems (may be NULL) ends with a NULL
   id. Returns FALSE when out of memory. */
static int node_define(node *n, STSTYPES type, STSFLAGS flags, int size, const value *def, const SEnumTypeElement *elems)
{
	int k, count = 0;
	n->type = type;
	n->flags = flags;
	n->size = is_array_type(type) ? size : 0;
	if (!value_copy_into(n, &n->def, def))
		return FALSE;
	if (elems != NULL && (type == STSTYPES_ENUM || type == STSTYPES_ENUM_ARRAY || type == STSTYPES_SET))
	{
		while (elems[count].id != NULL)
			count++;
		n->elems = calloc((size_t)count + 1, sizeof(enum_elem));
		if (n->elems == NULL)
			return FALSE;
		for (k = 0; k < count; k++)
		{
			n->elems[k].id = kapi_strdup(elems[k].id);
			n->elems[k].val = elems[k].val;
			if (n->elems[k].id == NULL)
				return FALSE;
		}
		n->nelems = count;
	}
	return TRUE;
}

void kapi_settings_init(void)
{
	size_t b;
	for (b = 0; b < sizeof(g_builtins) / sizeof(g_builtins[0]); b++)
	{
		const builtin *bi = &g_builtins[b];
		SEnumTypeElement elems[16];
		value def;
		int created, k;
		node *n = make_path(&g_top, bi->path, TRUE, &created);
		if (n == NULL)
			continue;
		memset(&def, 0, sizeof(def));
		def.i = bi->i;
		def.d = bi->d;
		def.s = (char *)bi->s;
		if (bi->type == STSTYPES_USTRING)
			def.w = kapi_utf8_to_utf16(bi->s);
		if (bi->size > 0)
		{
			def.ia = calloc((size_t)bi->size, sizeof(int));
			for (k = 0; def.ia != NULL && k < bi->size; k++)
				def.ia[k] = bi->i;
		}
		for (k = 0; bi->elems != NULL && bi->elems[k].id != NULL && k < 15; k++)
		{
			elems[k].id = bi->elems[k].id;
			elems[k].val = bi->elems[k].val;
		}
		elems[k].id = NULL;
		elems[k].val = 0;
		node_define(n, bi->type, 0, bi->size, &def, elems);
		free(def.w);
		free(def.ia);
	}
}

void kapi_settings_quit(void)
{
	int i;
	for (i = 1; i <= g_nnodes; i++)
	{
		if (g_nodes[i] != NULL)
			node_free(g_nodes[i]);
	}
	free(g_nodes);
	g_nodes = NULL;
	g_nnodes = 0;
	g_cap = 0;
	memset(&g_top, 0, sizeof(g_top));
}

static void reset_node(node *n, void *arg)
{
	store_put(arg, n, NULL);
}

void kapi_settings_session_reset_kernel(void *values)
{
	node *kernel = find_path(&g_top, "Kernel");
	if (kernel != NULL)
		walk(kernel, reset_node, values);
}

/* ---- access for the other parts of the stand-in ---- */

static RECERR lookup_value(int sid, const char *name, STSTYPES want, node **out, const value **v)
{
	store *st = kapi_session_values(sid);
	node *n;
	if (st == NULL)
		return RECERR_InvalidSID;
	n = find_path(&g_top, name);
	if (n == NULL)
		return SE_NOT_FOUND;
	if (!(want == STSTYPES_INT ? is_int_type(n->type) : want == STSTYPES_INT_ARRAY ? is_int_array_type(n->type) : n->type == want))
		return SE_INVALID_PARAMETER_TYPE;
	*out = n;
	*v = current(st, n);
	return RECERR_OK;
}

/* Copies the value of the setting name of collection sid to out (size bytes). */
static RECERR setting_value(int sid, const char *name, STSTYPES want, void *out, size_t size)
{
	node *n;
	const value *v;
	RECERR rc;
	kapi_lock();
	rc = lookup_value(sid, name, want, &n, &v);
	if (rc == RECERR_OK)
		memcpy(out, field_of(n, v), size);
	kapi_unlock();
	return rc;
}

RECERR kapi_setting_int(int sid, const char *name, int *value_out)
{
	return setting_value(sid, name, STSTYPES_INT, value_out, sizeof(*value_out));
}

RECERR kapi_setting_string(int sid, const char *name, const char **value_out)
{
	return setting_value(sid, name, STSTYPES_STRING, value_out, sizeof(*value_out));
}

RECERR kapi_setting_ustring(int sid, const char *name, const WCHR **value_out)
{
	return setting_value(sid, name, STSTYPES_USTRING, value_out, sizeof(*value_out));
}

RECERR kapi_setting_int_array(int sid, const char *name, const int **values, int *count)
{
	node *n;
	const value *v;
	RECERR rc;
	kapi_lock();
	rc = lookup_value(sid, name, STSTYPES_INT_ARRAY, &n, &v);
	if (rc == RECERR_OK)
	{
		*values = v->ia;
		*count = n->size;
	}
	kapi_unlock();
	return rc;
}

RECERR kapi_setting_set_int(int sid, const char *name, int new_value)
{
	store *st;
	node *n;
	const value *v;
	value *nv;
	RECERR rc;
	kapi_lock();
	rc = lookup_value(sid, name, STSTYPES_INT, &n, &v);
	if (rc == RECERR_OK)
	{
		st = kapi_session_values(sid);
		nv = store_edit(st, n);
		if (nv == NULL)
		{
			rc = RECERR_OutOfMemoryError;
		}
		else
		{
			nv->i = new_value;
			if (!store_put(st, n, nv))
				rc = RECERR_OutOfMemoryError;
		}
	}
	kapi_unlock();
	return rc;
}

/* =============================================================================================
 * Exports
 * ============================================================================================= */

/* The store of a live collection, or the recorded error. */
static RECERR session_store(int sid, const char *func, store **out)
{
	RECERR rc = kapi_check_sid(sid, func);
	*out = rc == RECERR_OK ? kapi_session_values(sid) : NULL;
	return rc;
}

/* A node of a type check() accepts, of collection sid (when sid >= 0). */
static RECERR typed_node(HSETTING h, int (*check)(STSTYPES), const char *func, node **n)
{
	RECERR rc = resolve(h, FALSE, func, n);
	if (rc != RECERR_OK)
		return rc;
	if (!check((*n)->type))
		return kapi_error(SE_INVALID_PARAMETER_TYPE, "%s: '%s' is of type %s", func, (*n)->path, type_name((*n)->type));
	return RECERR_OK;
}

static int check_int(STSTYPES t) { return is_int_type(t); }
static int check_double(STSTYPES t) { return t == STSTYPES_DOUBLE; }
static int check_string(STSTYPES t) { return t == STSTYPES_STRING; }
static int check_ustring(STSTYPES t) { return t == STSTYPES_USTRING; }
static int check_int_array(STSTYPES t) { return is_int_array_type(t); }
static int check_double_array(STSTYPES t) { return t == STSTYPES_DOUBLE_ARRAY; }
static int check_array(STSTYPES t) { return is_array_type(t); }

static RECERR check_index(const node *n, int index, const char *func)
{
	if (index < 0 || index >= n->size)
		return kapi_error(SE_INDEX_OUT_OF_RANGE, "%s: index %d is outside '%s' (%d elements)", func, index, n->path, n->size);
	return RECERR_OK;
}

/* Edits the value of n in the store of sid through a copy: put back on success. */
#define EDIT_BEGIN(func) \
	store *st; value *nv; RECERR rc = session_store(sid, func, &st); \
	if (rc != RECERR_OK) return rc; \
	nv = store_edit(st, n); \
	if (nv == NULL) return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
#define EDIT_END(func) \
	if (!store_put(st, n, nv)) return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func); \
	return RECERR_OK;

/* ---- handles, names, types, flags, children ---- */

static RECERR get_handle(HSETTING root, const char *name, HSETTING *ret, BOOL *has)
{
	node *base, *n;
	RECERR rc = resolve(root, TRUE, "kRecSettingGetHandle", &base);
	*ret = NULL;
	if (has != NULL)
		*has = FALSE;
	if (rc != RECERR_OK)
		return rc;
	if (name == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecSettingGetHandle: no name given");
	n = find_path(base, name);
	if (n == NULL)
	{
		if (has != NULL)
			return RECERR_OK;
		if (base == &g_top)
			return kapi_error(SE_NOT_FOUND, "kRecSettingGetHandle: there is no setting '%s'", name);
		return kapi_error(SE_NOT_FOUND, "kRecSettingGetHandle: there is no setting '%s' below '%s'", name, base->path);
	}
	*ret = handle_of(n);
	if (has != NULL)
		*has = TRUE;
	return RECERR_OK;
}

/* RECERR kRecSettingGetHandle(HSETTING root, LPCSTR name, HSETTING *handle, BOOL *has_setting)
   Finds the node at the dotted path name below root (NULL: the top of the tree). When the
   node does not exist, *handle is NULL and: with has_setting given, the call succeeds with
   *has_setting FALSE; without it, the call fails with SE_NOT_FOUND. */
KAPI_EXPORT RECERR kRecSettingGetHandle(HSETTING root, const char *name, HSETTING *handle, BOOL *has_setting)
{
	LOCKED(get_handle(root, name, handle, has_setting));
}

static RECERR get_name(HSETTING h, const char **name)
{
	node *n;
	RECERR rc = resolve(h, FALSE, "kRecSettingGetName", &n);
	*name = rc == RECERR_OK ? n->path : NULL;
	return rc;
}

/* RECERR kRecSettingGetName(HSETTING h, LPCSTR *name)
   The full dotted path of the node (owned by the engine). */
KAPI_EXPORT RECERR kRecSettingGetName(HSETTING h, const char **name)
{
	LOCKED(get_name(h, name));
}

static RECERR get_type(HSETTING h, STSTYPES *type)
{
	node *n;
	RECERR rc = resolve(h, FALSE, "kRecSettingGetType", &n);
	*type = rc == RECERR_OK ? n->type : STSTYPES_NONE;
	return rc;
}

/* RECERR kRecSettingGetType(HSETTING h, STSTYPES *type)
   The node's type; 0 for a node that only groups other nodes. */
KAPI_EXPORT RECERR kRecSettingGetType(HSETTING h, STSTYPES *type)
{
	LOCKED(get_type(h, type));
}

static RECERR has_setting(HSETTING h, BOOL *has)
{
	node *n;
	RECERR rc = resolve(h, FALSE, "kRecSettingHasSetting", &n);
	*has = rc == RECERR_OK && n->type != STSTYPES_NONE;
	return rc;
}

/* RECERR kRecSettingHasSetting(HSETTING h, BOOL *has_setting)
   TRUE when the node holds a setting (a value), FALSE when it only groups other nodes. */
KAPI_EXPORT RECERR kRecSettingHasSetting(HSETTING h, BOOL *has)
{
	LOCKED(has_setting(h, has));
}

static RECERR is_flag_set(HSETTING h, STSFLAGS flags, BOOL *is_set)
{
	node *n;
	RECERR rc = resolve(h, FALSE, "kRecSettingIsFlagSet", &n);
	*is_set = rc == RECERR_OK && (n->flags & flags) == flags;
	return rc;
}

/* RECERR kRecSettingIsFlagSet(HSETTING h, STSFLAGS flags, BOOL *is_set)
   TRUE when all of the given flags are set on the node. */
KAPI_EXPORT RECERR kRecSettingIsFlagSet(HSETTING h, STSFLAGS flags, BOOL *is_set)
{
	LOCKED(is_flag_set(h, flags, is_set));
}

static RECERR next_child(HSETTING parent, HSETTING prev, HSETTING *child)
{
	node *p, *c;
	RECERR rc = resolve(parent, TRUE, "kRecSettingGetNextChild", &p);
	*child = NULL;
	if (rc != RECERR_OK)
		return rc;
	if (prev == NULL)
	{
		*child = handle_of(p->first_child);
		return RECERR_OK;
	}
	rc = resolve(prev, FALSE, "kRecSettingGetNextChild", &c);
	if (rc != RECERR_OK)
		return rc;
	if (parent_of(c) != p)
		return kapi_error(RECERR_InvalidArgument, "kRecSettingGetNextChild: '%s' is not a child of '%s'", c->path, p == &g_top ? "the top" : p->path);
	*child = handle_of(c->next);
	return RECERR_OK;
}

/* RECERR kRecSettingGetNextChild(HSETTING parent, HSETTING prev, HSETTING *child)
   The child of parent (NULL: the top of the tree) after prev (NULL: the first child), in the
   order the children were made; NULL after the last. */
KAPI_EXPORT RECERR kRecSettingGetNextChild(HSETTING parent, HSETTING prev, HSETTING *child)
{
	LOCKED(next_child(parent, prev, child));
}

/* ---- enumeration elements and symbolic values ---- */

static RECERR enum_count(HSETTING h, int *count)
{
	node *n;
	RECERR rc = resolve(h, FALSE, "kRecSettingGetNumberOfEnumElements", &n);
	*count = rc == RECERR_OK ? n->nelems : 0;
	return rc;
}

/* RECERR kRecSettingGetNumberOfEnumElements(HSETTING h, int *count)
   The number of elements of an enumeration setting (0 for a setting without elements). */
KAPI_EXPORT RECERR kRecSettingGetNumberOfEnumElements(HSETTING h, int32_t *count)
{
	LOCKED(enum_count(h, count));
}

static RECERR enum_element(HSETTING h, int index, const char **id, int *val)
{
	node *n;
	RECERR rc = resolve(h, FALSE, "kRecSettingGetEnumElement", &n);
	if (id != NULL)
		*id = NULL;
	if (val != NULL)
		*val = 0;
	if (rc != RECERR_OK)
		return rc;
	if (index < 0 || index >= n->nelems)
		return kapi_error(SE_INDEX_OUT_OF_RANGE, "kRecSettingGetEnumElement: '%s' has %d elements, not an element %d", n->path, n->nelems, index);
	if (id != NULL)
		*id = n->elems[index].id;
	if (val != NULL)
		*val = n->elems[index].val;
	return RECERR_OK;
}

/* RECERR kRecSettingGetEnumElement(HSETTING h, int index, LPCSTR *id, int *value)
   The symbolic name (owned by the engine) and the value of an element; either output may be
   NULL. */
KAPI_EXPORT RECERR kRecSettingGetEnumElement(HSETTING h, int32_t index, const char **id, int32_t *val)
{
	LOCKED(enum_element(h, index, id, val));
}

/* A growing text buffer. */
typedef struct text
{
	char *s;
	size_t len, cap;
	int failed;
} text;

static void text_add(text *t, const char *s, size_t n)
{
	if (t->failed)
		return;
	if (t->len + n + 1 > t->cap)
	{
		size_t cap = (t->len + n + 1) * 2 + 64;
		char *ns = realloc(t->s, cap);
		if (ns == NULL)
		{
			t->failed = TRUE;
			return;
		}
		t->s = ns;
		t->cap = cap;
	}
	memcpy(t->s + t->len, s, n);
	t->len += n;
	t->s[t->len] = 0;
}

static void text_str(text *t, const char *s)
{
	text_add(t, s, strlen(s));
}

static void text_int(text *t, int i)
{
	char b[32];
	snprintf(b, sizeof(b), "%d", i);
	text_str(t, b);
}

/* The shortest form that reads back as the same double. */
static void text_double(text *t, double d)
{
	char b[64];
	snprintf(b, sizeof(b), "%.15g", d);
	if (strtod(b, NULL) != d)
		snprintf(b, sizeof(b), "%.17g", d);
	text_str(t, b);
}

static const char *elem_id(const node *n, int val)
{
	int k;
	for (k = 0; k < n->nelems; k++)
	{
		if (n->elems[k].val == val)
			return n->elems[k].id;
	}
	return NULL;
}

/* The symbolic form of a value: an element name for an enumeration value that has one, TRUE or
   FALSE for a bool, the number otherwise, the text of a string, and the elements of an array
   separated by commas (for a set: the names of the elements that are in it). */
static void symbolic(text *t, const node *n, const value *v)
{
	int k;
	const char *id;
	switch (n->type)
	{
		case STSTYPES_INT:
			text_int(t, v->i);
			break;
		case STSTYPES_BOOL:
			text_str(t, v->i != 0 ? "TRUE" : "FALSE");
			break;
		case STSTYPES_ENUM:
			id = elem_id(n, v->i);
			if (id != NULL)
				text_str(t, id);
			else
				text_int(t, v->i);
			break;
		case STSTYPES_DOUBLE:
			text_double(t, v->d);
			break;
		case STSTYPES_STRING:
			text_str(t, v->s);
			break;
		case STSTYPES_USTRING:
		{
			char *u = kapi_utf16_to_utf8(v->w);
			if (u == NULL)
				t->failed = TRUE;
			else
				text_str(t, u);
			free(u);
			break;
		}
		case STSTYPES_SET:
		{
			int first = TRUE;
			for (k = 0; k < n->nelems; k++)
			{
				int pos = n->elems[k].val;
				if (pos >= 0 && pos < n->size && v->ia[pos] != 0)
				{
					if (!first)
						text_str(t, ",");
					text_str(t, n->elems[k].id);
					first = FALSE;
				}
			}
			break;
		}
		case STSTYPES_DOUBLE_ARRAY:
			for (k = 0; k < n->size; k++)
			{
				if (k > 0)
					text_str(t, ",");
				text_double(t, v->da[k]);
			}
			break;
		case STSTYPES_INT_ARRAY:
		case STSTYPES_BOOL_ARRAY:
		case STSTYPES_ENUM_ARRAY:
			for (k = 0; k < n->size; k++)
			{
				if (k > 0)
					text_str(t, ",");
				if (n->type == STSTYPES_BOOL_ARRAY)
					text_str(t, v->ia[k] != 0 ? "TRUE" : "FALSE");
				else if (n->type == STSTYPES_ENUM_ARRAY && (id = elem_id(n, v->ia[k])) != NULL)
					text_str(t, id);
				else
					text_int(t, v->ia[k]);
			}
			break;
		case STSTYPES_NONE:
			break;
	}
	if (t->s == NULL && !t->failed)
		text_add(t, "", 0);
}

static RECERR get_symbolic(int sid, HSETTING h, char *buffer, uint32_t *size)
{
	store *st;
	node *n;
	text t = { NULL, 0, 0, FALSE };
	RECERR rc = session_store(sid, "kRecSettingGetSymbolic", &st);
	if (rc == RECERR_OK)
		rc = resolve(h, FALSE, "kRecSettingGetSymbolic", &n);
	if (rc != RECERR_OK)
		return rc;
	if (n->type == STSTYPES_NONE)
		return kapi_error(SE_INVALID_PARAMETER_TYPE, "kRecSettingGetSymbolic: '%s' holds no value", n->path);
	symbolic(&t, n, current(st, n));
	if (t.failed)
	{
		free(t.s);
		return kapi_error(RECERR_OutOfMemoryError, "kRecSettingGetSymbolic: out of memory");
	}
	if (buffer == NULL || *size < t.len + 1)
	{
		*size = (uint32_t)(t.len + 1);
		free(t.s);
		return kapi_error(SE_BUFFER_TOO_SMALL, "kRecSettingGetSymbolic: the value of '%s' needs %u characters", n->path, (unsigned)(t.len + 1));
	}
	memcpy(buffer, t.s, t.len + 1);
	*size = (uint32_t)(t.len + 1);
	free(t.s);
	return RECERR_OK;
}

/* RECERR kRecSettingGetSymbolic(int sid, HSETTING h, LPSTR buffer, UINT *size)
   The value of the setting in collection sid in symbolic form. *size is the buffer's size in
   characters; when it is too small, *size is set to the size needed (with the terminating zero)
   and the call fails with SE_BUFFER_TOO_SMALL. */
KAPI_EXPORT RECERR kRecSettingGetSymbolic(int32_t sid, HSETTING h, char *buffer, uint32_t *size)
{
	LOCKED(get_symbolic(sid, h, buffer, size));
}

/* ---- values ----
   The value exports below are thin typed wrappers around these helpers, which serve every
   type: check accepts the types the export takes, func is the export's name for the error
   messages, and a value goes in or out through a pointer to the caller's variable of the given
   size (an int or a double; for a string or a whole array, the pointer to the engine's copy).
   An output is 0 (NULL) where the call fails. */

/* The value of a setting in collection sid. */
static RECERR get_value(int sid, HSETTING h, int (*check)(STSTYPES), const char *func, void *out, size_t size)
{
	store *st;
	node *n;
	RECERR rc = session_store(sid, func, &st);
	memset(out, 0, size);
	if (rc == RECERR_OK)
		rc = typed_node(h, check, func, &n);
	if (rc == RECERR_OK)
		memcpy(out, field_of(n, current(st, n)), size);
	return rc;
}

/* The default value of a setting. */
static RECERR get_default(HSETTING h, int (*check)(STSTYPES), const char *func, void *out, size_t size)
{
	node *n;
	RECERR rc = typed_node(h, check, func, &n);
	memset(out, 0, size);
	if (rc == RECERR_OK)
		memcpy(out, field_of(n, &n->def), size);
	return rc;
}

/* Sets an int or a double setting in collection sid. */
static RECERR set_value(int sid, HSETTING h, int (*check)(STSTYPES), const char *func, const void *val, size_t size)
{
	node *n;
	RECERR rc0 = typed_node(h, check, func, &n);
	if (rc0 != RECERR_OK)
		return rc0;
	{
		EDIT_BEGIN(func)
		memcpy(field_of(n, nv), val, size);
		EDIT_END(func)
	}
}

/* Sets a STRING or USTRING setting in collection sid to a copy of the string val. */
static RECERR set_text(int sid, HSETTING h, int (*check)(STSTYPES), const char *func, const void *val)
{
	node *n;
	void *copy;
	RECERR rc0 = typed_node(h, check, func, &n);
	if (rc0 != RECERR_OK)
		return rc0;
	if (val == NULL)
		return kapi_error(RECERR_InvalidArgument, "%s: no string given for '%s'", func, n->path);
	{
		EDIT_BEGIN(func)
		copy = n->type == STSTYPES_USTRING ? (void *)kapi_wcsdup(val) : (void *)kapi_strdup(val);
		if (copy == NULL)
		{
			value_free(nv);
			return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
		}
		if (n->type == STSTYPES_USTRING)
		{
			free(nv->w);
			nv->w = copy;
		}
		else
		{
			free(nv->s);
			nv->s = copy;
		}
		EDIT_END(func)
	}
}

/* Sets all elements (of size bytes each) of an array setting in collection sid. */
static RECERR set_array(int sid, HSETTING h, int (*check)(STSTYPES), const char *func, const void *values, size_t size)
{
	node *n;
	RECERR rc0 = typed_node(h, check, func, &n);
	if (rc0 != RECERR_OK)
		return rc0;
	if (values == NULL)
		return kapi_error(RECERR_InvalidArgument, "%s: no values given for '%s'", func, n->path);
	{
		EDIT_BEGIN(func)
		memcpy(element_of(n, nv, 0), values, (size_t)n->size * size);
		EDIT_END(func)
	}
}

/* Element index of an array setting in collection sid. */
static RECERR get_element(int sid, HSETTING h, int index, int (*check)(STSTYPES), const char *func, void *out, size_t size)
{
	store *st;
	node *n;
	RECERR rc = session_store(sid, func, &st);
	memset(out, 0, size);
	if (rc == RECERR_OK)
		rc = typed_node(h, check, func, &n);
	if (rc == RECERR_OK)
		rc = check_index(n, index, func);
	if (rc == RECERR_OK)
		memcpy(out, element_of(n, current(st, n), index), size);
	return rc;
}

/* Sets element index of an array setting in collection sid. */
static RECERR set_element(int sid, HSETTING h, int index, int (*check)(STSTYPES), const char *func, const void *val, size_t size)
{
	node *n;
	RECERR rc0 = typed_node(h, check, func, &n);
	if (rc0 == RECERR_OK)
		rc0 = check_index(n, index, func);
	if (rc0 != RECERR_OK)
		return rc0;
	{
		EDIT_BEGIN(func)
		memcpy(element_of(n, nv, index), val, size);
		EDIT_END(func)
	}
}

/* The default of element index of an array setting. */
static RECERR get_default_element(HSETTING h, int index, int (*check)(STSTYPES), const char *func, void *out, size_t size)
{
	node *n;
	RECERR rc = typed_node(h, check, func, &n);
	memset(out, 0, size);
	if (rc == RECERR_OK)
		rc = check_index(n, index, func);
	if (rc == RECERR_OK)
		memcpy(out, element_of(n, &n->def, index), size);
	return rc;
}

/* ---- int values ---- */

/* RECERR kRecSettingGetInt(int sid, HSETTING h, int *value)   (INT, BOOL and ENUM settings) */
KAPI_EXPORT RECERR kRecSettingGetInt(int32_t sid, HSETTING h, int32_t *val)
{
	LOCKED(get_value(sid, h, check_int, "kRecSettingGetInt", val, sizeof(*val)));
}

/* RECERR kRecSettingSetInt(int sid, HSETTING h, int value) */
KAPI_EXPORT RECERR kRecSettingSetInt(int32_t sid, HSETTING h, int32_t val)
{
	LOCKED(set_value(sid, h, check_int, "kRecSettingSetInt", &val, sizeof(val)));
}

/* RECERR kRecSettingGetIntDefault(HSETTING h, int *value) */
KAPI_EXPORT RECERR kRecSettingGetIntDefault(HSETTING h, int32_t *val)
{
	LOCKED(get_default(h, check_int, "kRecSettingGetIntDefault", val, sizeof(*val)));
}

/* ---- double values ---- */

/* RECERR kRecSettingGetDouble(int sid, HSETTING h, double *value) */
KAPI_EXPORT RECERR kRecSettingGetDouble(int32_t sid, HSETTING h, double *val)
{
	LOCKED(get_value(sid, h, check_double, "kRecSettingGetDouble", val, sizeof(*val)));
}

/* RECERR kRecSettingSetDouble(int sid, HSETTING h, double value) */
KAPI_EXPORT RECERR kRecSettingSetDouble(int32_t sid, HSETTING h, double val)
{
	LOCKED(set_value(sid, h, check_double, "kRecSettingSetDouble", &val, sizeof(val)));
}

/* RECERR kRecSettingGetDoubleDefault(HSETTING h, double *value) */
KAPI_EXPORT RECERR kRecSettingGetDoubleDefault(HSETTING h, double *val)
{
	LOCKED(get_default(h, check_double, "kRecSettingGetDoubleDefault", val, sizeof(*val)));
}

/* ---- string values ---- */

/* RECERR kRecSettingGetString(int sid, HSETTING h, LPCSTR *value)
   The string (owned by the engine, valid until the setting changes). */
KAPI_EXPORT RECERR kRecSettingGetString(int32_t sid, HSETTING h, const char **val)
{
	LOCKED(get_value(sid, h, check_string, "kRecSettingGetString", val, sizeof(*val)));
}

/* RECERR kRecSettingSetString(int sid, HSETTING h, LPCSTR value) */
KAPI_EXPORT RECERR kRecSettingSetString(int32_t sid, HSETTING h, const char *val)
{
	LOCKED(set_text(sid, h, check_string, "kRecSettingSetString", val));
}

/* RECERR kRecSettingGetStringDefault(HSETTING h, LPCSTR *value) */
KAPI_EXPORT RECERR kRecSettingGetStringDefault(HSETTING h, const char **val)
{
	LOCKED(get_default(h, check_string, "kRecSettingGetStringDefault", val, sizeof(*val)));
}

/* RECERR kRecSettingGetUString(int sid, HSETTING h, LPCWSTR *value)
   The UTF-16 string (owned by the engine, valid until the setting changes). */
KAPI_EXPORT RECERR kRecSettingGetUString(int32_t sid, HSETTING h, const WCHR **val)
{
	LOCKED(get_value(sid, h, check_ustring, "kRecSettingGetUString", val, sizeof(*val)));
}

/* RECERR kRecSettingSetUString(int sid, HSETTING h, LPCWSTR value) */
KAPI_EXPORT RECERR kRecSettingSetUString(int32_t sid, HSETTING h, const WCHR *val)
{
	LOCKED(set_text(sid, h, check_ustring, "kRecSettingSetUString", val));
}

/* RECERR kRecSettingGetUStringDefault(HSETTING h, LPCWSTR *value) */
KAPI_EXPORT RECERR kRecSettingGetUStringDefault(HSETTING h, const WCHR **val)
{
	LOCKED(get_default(h, check_ustring, "kRecSettingGetUStringDefault", val, sizeof(*val)));
}

static RECERR get_string_setting(int sid, const WCHR *name, WCHR **out)
{
	store *st;
	node *n;
	char *u;
	const value *v;
	RECERR rc = session_store(sid, "kRecGetStringSettingW", &st);
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	if (name == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecGetStringSettingW: no name given");
	u = kapi_utf16_to_utf8(name);
	if (u == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecGetStringSettingW: out of memory");
	n = find_path(&g_top, u);
	if (n == NULL)
	{
		rc = kapi_error(SE_NOT_FOUND, "kRecGetStringSettingW: there is no setting '%s'", u);
		free(u);
		return rc;
	}
	free(u);
	if (n->type == STSTYPES_NONE)
		return kapi_error(SE_INVALID_PARAMETER_TYPE, "kRecGetStringSettingW: '%s' holds no value", n->path);
	v = current(st, n);
	if (n->type == STSTYPES_USTRING)
	{
		*out = kapi_wcsdup(v->w);
	}
	else
	{
		text t = { NULL, 0, 0, FALSE };
		symbolic(&t, n, v);
		*out = t.failed ? NULL : kapi_utf8_to_utf16(t.s);
		free(t.s);
	}
	if (*out == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecGetStringSettingW: out of memory");
	return RECERR_OK;
}

/* RECERR kRecGetStringSettingW(int sid, LPCWSTR name, LPWSTR *value)
   The value of the setting with the full name in collection sid as a UTF-16 string, released
   with kRecFree: a string setting gives its text, any other setting its symbolic form. */
KAPI_EXPORT RECERR kRecGetStringSettingW(int32_t sid, const WCHR *name, WCHR **val)
{
	LOCKED(get_string_setting(sid, name, val));
}

/* ---- arrays ---- */

static RECERR size_of_array(HSETTING h, int *size)
{
	node *n;
	RECERR rc = typed_node(h, check_array, "kRecSettingGetSizeOfArray", &n);
	*size = rc == RECERR_OK ? n->size : 0;
	return rc;
}

/* RECERR kRecSettingGetSizeOfArray(HSETTING h, int *size) */
KAPI_EXPORT RECERR kRecSettingGetSizeOfArray(HSETTING h, int32_t *size)
{
	LOCKED(size_of_array(h, size));
}

/* RECERR kRecSettingGetIntArray(int sid, HSETTING h, int **values)
   The elements (kRecSettingGetSizeOfArray of them; owned by the engine, valid until the
   setting changes) of an INT_ARRAY, BOOL_ARRAY, SET or ENUM_ARRAY setting. */
KAPI_EXPORT RECERR kRecSettingGetIntArray(int32_t sid, HSETTING h, const int32_t **values)
{
	LOCKED(get_value(sid, h, check_int_array, "kRecSettingGetIntArray", values, sizeof(*values)));
}

/* RECERR kRecSettingSetIntArray(int sid, HSETTING h, const int *values)
   Sets all kRecSettingGetSizeOfArray elements. */
KAPI_EXPORT RECERR kRecSettingSetIntArray(int32_t sid, HSETTING h, const int32_t *values)
{
	LOCKED(set_array(sid, h, check_int_array, "kRecSettingSetIntArray", values, sizeof(*values)));
}

/* RECERR kRecSettingGetIntArrayDefault(HSETTING h, int **values) */
KAPI_EXPORT RECERR kRecSettingGetIntArrayDefault(HSETTING h, const int32_t **values)
{
	LOCKED(get_default(h, check_int_array, "kRecSettingGetIntArrayDefault", values, sizeof(*values)));
}

/* RECERR kRecSettingGetIntArrayAt(int sid, HSETTING h, int index, int *value) */
KAPI_EXPORT RECERR kRecSettingGetIntArrayAt(int32_t sid, HSETTING h, int32_t index, int32_t *val)
{
	LOCKED(get_element(sid, h, index, check_int_array, "kRecSettingGetIntArrayAt", val, sizeof(*val)));
}

/* RECERR kRecSettingSetIntArrayAt(int sid, HSETTING h, int index, int value) */
KAPI_EXPORT RECERR kRecSettingSetIntArrayAt(int32_t sid, HSETTING h, int32_t index, int32_t val)
{
	LOCKED(set_element(sid, h, index, check_int_array, "kRecSettingSetIntArrayAt", &val, sizeof(val)));
}

/* RECERR kRecSettingGetIntArrayDefaultAt(HSETTING h, int index, int *value) */
KAPI_EXPORT RECERR kRecSettingGetIntArrayDefaultAt(HSETTING h, int32_t index, int32_t *val)
{
	LOCKED(get_default_element(h, index, check_int_array, "kRecSettingGetIntArrayDefaultAt", val, sizeof(*val)));
}

/* RECERR kRecSettingGetDoubleArray(int sid, HSETTING h, double **values)
   (owned by the engine, valid until the setting changes) */
KAPI_EXPORT RECERR kRecSettingGetDoubleArray(int32_t sid, HSETTING h, const double **values)
{
	LOCKED(get_value(sid, h, check_double_array, "kRecSettingGetDoubleArray", values, sizeof(*values)));
}

/* RECERR kRecSettingSetDoubleArray(int sid, HSETTING h, const double *values) */
KAPI_EXPORT RECERR kRecSettingSetDoubleArray(int32_t sid, HSETTING h, const double *values)
{
	LOCKED(set_array(sid, h, check_double_array, "kRecSettingSetDoubleArray", values, sizeof(*values)));
}

/* RECERR kRecSettingGetDoubleArrayDefault(HSETTING h, double **values) */
KAPI_EXPORT RECERR kRecSettingGetDoubleArrayDefault(HSETTING h, const double **values)
{
	LOCKED(get_default(h, check_double_array, "kRecSettingGetDoubleArrayDefault", values, sizeof(*values)));
}

/* RECERR kRecSettingGetDoubleArrayAt(int sid, HSETTING h, int index, double *value) */
KAPI_EXPORT RECERR kRecSettingGetDoubleArrayAt(int32_t sid, HSETTING h, int32_t index, double *val)
{
	LOCKED(get_element(sid, h, index, check_double_array, "kRecSettingGetDoubleArrayAt", val, sizeof(*val)));
}

/* RECERR kRecSettingSetDoubleArrayAt(int sid, HSETTING h, int index, double value) */
KAPI_EXPORT RECERR kRecSettingSetDoubleArrayAt(int32_t sid, HSETTING h, int32_t index, double val)
{
	LOCKED(set_element(sid, h, index, check_double_array, "kRecSettingSetDoubleArrayAt", &val, sizeof(val)));
}

/* RECERR kRecSettingGetDoubleArrayDefaultAt(HSETTING h, int index, double *value) */
KAPI_EXPORT RECERR kRecSettingGetDoubleArrayDefaultAt(HSETTING h, int32_t index, double *val)
{
	LOCKED(get_default_element(h, index, check_double_array, "kRecSettingGetDoubleArrayDefaultAt", val, sizeof(*val)));
}

static RECERR set_array_to_default_at(int sid, HSETTING h, int index)
{
	node *n;
	RECERR rc0 = typed_node(h, check_array, "kRecSettingSetArrayToDefaultAt", &n);
	if (rc0 == RECERR_OK)
		rc0 = check_index(n, index, "kRecSettingSetArrayToDefaultAt");
	if (rc0 != RECERR_OK)
		return rc0;
	{
		EDIT_BEGIN("kRecSettingSetArrayToDefaultAt")
		if (n->type == STSTYPES_DOUBLE_ARRAY)
			nv->da[index] = n->def.da[index];
		else
			nv->ia[index] = n->def.ia[index];
		EDIT_END("kRecSettingSetArrayToDefaultAt")
	}
}

/* RECERR kRecSettingSetArrayToDefaultAt(int sid, HSETTING h, int index)
   Sets one element of an array setting back to its default. */
KAPI_EXPORT RECERR kRecSettingSetArrayToDefaultAt(int32_t sid, HSETTING h, int32_t index)
{
	LOCKED(set_array_to_default_at(sid, h, index));
}

/* ---- defaults and copies between collections ---- */

typedef struct reset_arg
{
	store *st;
	int with_clones;
} reset_arg;

static void reset_with_clones(node *n, void *arg);

static void reset_one(node *n, reset_arg *ra)
{
	store_put(ra->st, n, NULL);
	if (ra->with_clones)
	{
		int i;
		for (i = 1; i <= g_nnodes; i++)
		{
			if (g_nodes[i] != NULL && g_nodes[i]->origin == n->index)
				reset_with_clones(g_nodes[i], ra);
		}
	}
}

static void reset_with_clones(node *n, void *arg)
{
	reset_one(n, arg);
}

static RECERR set_to_default(int sid, HSETTING h, BOOL subtree, int with_clones, const char *func)
{
	store *st;
	node *n;
	reset_arg ra;
	RECERR rc = session_store(sid, func, &st);
	if (rc == RECERR_OK)
		rc = resolve(h, TRUE, func, &n);
	if (rc != RECERR_OK)
		return rc;
	ra.st = st;
	ra.with_clones = with_clones;
	if (subtree)
		walk(n, reset_with_clones, &ra);
	else if (n != &g_top)
		reset_one(n, &ra);
	return RECERR_OK;
}

/* RECERR kRecSettingSetToDefault(int sid, HSETTING h, BOOL whole_subtree)
   Sets the setting (and with whole_subtree every setting below it) of collection sid back to
   its default. */
KAPI_EXPORT RECERR kRecSettingSetToDefault(int32_t sid, HSETTING h, BOOL whole_subtree)
{
	LOCKED(set_to_default(sid, h, whole_subtree, FALSE, "kRecSettingSetToDefault"));
}

/* RECERR kRecSettingSetToDefaultPlusC(int sid, HSETTING h, BOOL whole_subtree)
   Like kRecSettingSetToDefault, and also resets the clones made of those settings. */
KAPI_EXPORT RECERR kRecSettingSetToDefaultPlusC(int32_t sid, HSETTING h, BOOL whole_subtree)
{
	LOCKED(set_to_default(sid, h, whole_subtree, TRUE, "kRecSettingSetToDefaultPlusC"));
}

typedef struct default_arg
{
	const store *st;
	int all_default;
} default_arg;

static void check_default(node *n, void *arg)
{
	default_arg *da = arg;
	if (n->type != STSTYPES_NONE && store_get(da->st, n->index) != NULL)
		da->all_default = FALSE;
}

static RECERR is_default(int sid, HSETTING h, BOOL *out)
{
	store *st;
	node *n;
	default_arg da;
	RECERR rc = session_store(sid, "kRecSettingIsDefault", &st);
	*out = FALSE;
	if (rc == RECERR_OK)
		rc = resolve(h, TRUE, "kRecSettingIsDefault", &n);
	if (rc != RECERR_OK)
		return rc;
	da.st = st;
	da.all_default = TRUE;
	if (n != &g_top && n->type != STSTYPES_NONE)
		check_default(n, &da);
	else
		walk(n, check_default, &da);
	*out = da.all_default;
	return RECERR_OK;
}

/* RECERR kRecSettingIsDefault(int sid, HSETTING h, BOOL *is_default)
   TRUE when the setting has its default value in collection sid; for a node that only groups
   other nodes, when every setting below it has. */
KAPI_EXPORT RECERR kRecSettingIsDefault(int32_t sid, HSETTING h, BOOL *is_default_out)
{
	LOCKED(is_default(sid, h, is_default_out));
}

typedef struct copy_arg
{
	const store *src;
	store *dst;
	int failed;
} copy_arg;

static void copy_one(node *n, void *arg)
{
	copy_arg *ca = arg;
	const value *v = store_get(ca->src, n->index);
	value *c = NULL;
	if (n->type == STSTYPES_NONE)
		return;
	if (v != NULL && (c = value_dup(n, v)) == NULL)
	{
		ca->failed = TRUE;
		return;
	}
	if (!store_put(ca->dst, n, c))
		ca->failed = TRUE;
}

static RECERR copy_values(HSETTING h, int src_sid, int dst_sid, BOOL subtree)
{
	store *src, *dst;
	node *n;
	copy_arg ca;
	RECERR rc = session_store(src_sid, "kRecSettingCopyValues", &src);
	if (rc == RECERR_OK)
		rc = session_store(dst_sid, "kRecSettingCopyValues", &dst);
	if (rc == RECERR_OK)
		rc = resolve(h, TRUE, "kRecSettingCopyValues", &n);
	if (rc != RECERR_OK)
		return rc;
	ca.src = src;
	ca.dst = dst;
	ca.failed = FALSE;
	if (src != dst)
	{
		if (subtree)
			walk(n, copy_one, &ca);
		else if (n != &g_top)
			copy_one(n, &ca);
	}
	if (ca.failed)
		return kapi_error(RECERR_OutOfMemoryError, "kRecSettingCopyValues: out of memory");
	return RECERR_OK;
}

/* RECERR kRecSettingCopyValues(HSETTING h, int src_sid, int dst_sid, BOOL whole_subtree)
   Gives the setting (and with whole_subtree every setting below it; h NULL: the whole tree) in
   collection dst_sid the value it has in src_sid. */
KAPI_EXPORT RECERR kRecSettingCopyValues(HSETTING h, int32_t src_sid, int32_t dst_sid, BOOL whole_subtree)
{
	LOCKED(copy_values(h, src_sid, dst_sid, whole_subtree));
}

/* ---- creation ---- */

/* Makes the node at name below root (NULL: the top), or takes a user node there that only
   groups others, and defines it. */
static RECERR create(HSETTING *out, HSETTING root, const char *name, const char *func,
	STSTYPES type, STSFLAGS flags, int size, const value *def, const SEnumTypeElement *elems)
{
	node *base, *n;
	int created;
	RECERR rc = resolve(root, TRUE, func, &base);
	*out = NULL;
	if (rc != RECERR_OK)
		return rc;
	if (!valid_path(name))
		return kapi_error(RECERR_InvalidArgument, "%s: '%s' is not a setting name", func, name != NULL ? name : "(null)");
	n = find_path(base, name);
	if (n != NULL && (n->type != STSTYPES_NONE || n->builtin))
		return kapi_error(SE_ALREADY_EXISTS, "%s: the setting '%s' exists already", func, n->path);
	if (n == NULL)
	{
		n = make_path(base, name, FALSE, &created);
		if (n == NULL)
			return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	}
	if (!node_define(n, type, flags, size, def, elems))
		return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	*out = handle_of(n);
	return RECERR_OK;
}

static int has_elements(const SEnumTypeElement *elems)
{
	return elems != NULL && elems[0].id != NULL;
}

static RECERR create_int(HSETTING *out, STSTYPES type, HSETTING root, const char *name, STSFLAGS flags, int def_value, const SEnumTypeElement *elems)
{
	value def;
	*out = NULL;
	if (!is_int_type(type))
		return kapi_error(SE_INVALID_PARAMETER_TYPE, "kRecSettingCreateInt: %s (%d) is not an int type", type_name(type), (int)type);
	if (type == STSTYPES_ENUM && !has_elements(elems))
		return kapi_error(SE_INVALID_PARAMETER_TYPE, "kRecSettingCreateInt: an enumeration needs elements");
	memset(&def, 0, sizeof(def));
	def.i = def_value;
	return create(out, root, name, "kRecSettingCreateInt", type, flags, 0, &def, elems);
}

/* RECERR kRecSettingCreateInt(HSETTING *created, STSTYPES type, HSETTING root, LPCSTR name,
       STSFLAGS flags, int default, const SEnumTypeElement *elements)
   Creates an INT, BOOL or ENUM setting at name below root (NULL: the top), making the
   grouping nodes on the way. An ENUM needs elements (a list ending with a NULL id). */
KAPI_EXPORT RECERR kRecSettingCreateInt(HSETTING *created, STSTYPES type, HSETTING root, const char *name,
	STSFLAGS flags, int32_t def_value, const SEnumTypeElement *elems)
{
	LOCKED(create_int(created, type, root, name, flags, def_value, elems));
}

/* Creates an array setting of size elements, the defaults copied from defs (NULL: zeros). */
static RECERR create_array(HSETTING *out, STSTYPES type, HSETTING root, const char *name, int size, STSFLAGS flags,
	const void *defs, const SEnumTypeElement *elems, const char *func)
{
	size_t esize = type == STSTYPES_DOUBLE_ARRAY ? sizeof(double) : sizeof(int);
	value def;
	void *a;
	RECERR rc;
	*out = NULL;
	if (size <= 0)
		return kapi_error(RECERR_InvalidArgument, "%s: an array needs at least one element, not %d", func, size);
	a = calloc((size_t)size, esize);
	if (a == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "%s: out of memory", func);
	if (defs != NULL)
		memcpy(a, defs, (size_t)size * esize);
	memset(&def, 0, sizeof(def));
	if (type == STSTYPES_DOUBLE_ARRAY)
		def.da = a;
	else
		def.ia = a;
	rc = create(out, root, name, func, type, flags, size, &def, elems);
	free(a);
	return rc;
}

static RECERR create_int_array(HSETTING *out, STSTYPES type, HSETTING root, const char *name, int size, STSFLAGS flags, const int *defs, const SEnumTypeElement *elems)
{
	*out = NULL;
	if (!is_int_array_type(type))
		return kapi_error(SE_INVALID_PARAMETER_TYPE, "kRecSettingCreateIntArray: %s (%d) is not an int array type", type_name(type), (int)type);
	if ((type == STSTYPES_ENUM_ARRAY || type == STSTYPES_SET) && !has_elements(elems))
		return kapi_error(SE_INVALID_PARAMETER_TYPE, "kRecSettingCreateIntArray: an enumeration array or set needs elements");
	return create_array(out, type, root, name, size, flags, defs, elems, "kRecSettingCreateIntArray");
}

/* RECERR kRecSettingCreateIntArray(HSETTING *created, STSTYPES type, HSETTING root, LPCSTR name,
       int size, STSFLAGS flags, const int *defaults, const SEnumTypeElement *elements)
   Creates an INT_ARRAY, BOOL_ARRAY, SET or ENUM_ARRAY setting of size elements; a SET and an
   ENUM_ARRAY need elements. */
KAPI_EXPORT RECERR kRecSettingCreateIntArray(HSETTING *created, STSTYPES type, HSETTING root, const char *name,
	int32_t size, STSFLAGS flags, const int32_t *defs, const SEnumTypeElement *elems)
{
	LOCKED(create_int_array(created, type, root, name, size, flags, defs, elems));
}

static RECERR create_double(HSETTING *out, HSETTING root, const char *name, STSFLAGS flags, double def_value)
{
	value def;
	memset(&def, 0, sizeof(def));
	def.d = def_value;
	return create(out, root, name, "kRecSettingCreateDouble", STSTYPES_DOUBLE, flags, 0, &def, NULL);
}

/* RECERR kRecSettingCreateDouble(HSETTING *created, HSETTING root, LPCSTR name, STSFLAGS flags,
       double default) */
KAPI_EXPORT RECERR kRecSettingCreateDouble(HSETTING *created, HSETTING root, const char *name, STSFLAGS flags, double def_value)
{
	LOCKED(create_double(created, root, name, flags, def_value));
}

/* RECERR kRecSettingCreateDoubleArray(HSETTING *created, HSETTING root, LPCSTR name, int size,
       STSFLAGS flags, const double *defaults) */
KAPI_EXPORT RECERR kRecSettingCreateDoubleArray(HSETTING *created, HSETTING root, const char *name, int32_t size, STSFLAGS flags, const double *defs)
{
	LOCKED(create_array(created, STSTYPES_DOUBLE_ARRAY, root, name, size, flags, defs, NULL, "kRecSettingCreateDoubleArray"));
}

static RECERR create_string(HSETTING *out, HSETTING root, const char *name, STSFLAGS flags, const char *def_value)
{
	value def;
	memset(&def, 0, sizeof(def));
	def.s = (char *)(def_value != NULL ? def_value : "");
	return create(out, root, name, "kRecSettingCreateString", STSTYPES_STRING, flags, 0, &def, NULL);
}

/* RECERR kRecSettingCreateString(HSETTING *created, HSETTING root, LPCSTR name, STSFLAGS flags,
       LPCSTR default) */
KAPI_EXPORT RECERR kRecSettingCreateString(HSETTING *created, HSETTING root, const char *name, STSFLAGS flags, const char *def_value)
{
	LOCKED(create_string(created, root, name, flags, def_value));
}

static RECERR create_ustring(HSETTING *out, HSETTING root, const char *name, STSFLAGS flags, const WCHR *def_value)
{
	static const WCHR empty[1] = { 0 };
	value def;
	memset(&def, 0, sizeof(def));
	def.w = (WCHR *)(def_value != NULL ? def_value : empty);
	return create(out, root, name, "kRecSettingCreateUString", STSTYPES_USTRING, flags, 0, &def, NULL);
}

/* RECERR kRecSettingCreateUString(HSETTING *created, HSETTING root, LPCSTR name, STSFLAGS flags,
       LPCWSTR default) */
KAPI_EXPORT RECERR kRecSettingCreateUString(HSETTING *created, HSETTING root, const char *name, STSFLAGS flags, const WCHR *def_value)
{
	LOCKED(create_ustring(created, root, name, flags, def_value));
}

/* ---- clones ---- */

/* Makes under parent a copy named name of src (type, flags, default, elements, and the value
   it has in every collection) and of the nodes below src, each recording its origin. */
static node *clone_rec(node *parent, const char *name, const node *src)
{
	node *n = node_new(parent, name, FALSE);
	const node *c;
	store *st;
	SEnumTypeElement *elems = NULL;
	int k;
	if (n == NULL)
		return NULL;
	if (src->nelems > 0)
	{
		elems = calloc((size_t)src->nelems + 1, sizeof(SEnumTypeElement));
		if (elems == NULL)
			return NULL;
		for (k = 0; k < src->nelems; k++)
		{
			elems[k].id = src->elems[k].id;
			elems[k].val = src->elems[k].val;
		}
	}
	if (src->type != STSTYPES_NONE && !node_define(n, src->type, src->flags, src->size, &src->def, elems))
	{
		free(elems);
		return NULL;
	}
	free(elems);
	n->flags = src->flags;
	n->origin = src->index;
	for (st = g_stores; st != NULL; st = st->next)
	{
		const value *v = store_get(st, src->index);
		value *copy;
		if (v == NULL)
			continue;
		copy = value_dup(n, v);
		if (copy == NULL || !store_put(st, n, copy))
			return NULL;
	}
	for (c = src->first_child; c != NULL; c = c->next)
	{
		if (clone_rec(n, c->name, c) == NULL)
			return NULL;
	}
	return n;
}

static RECERR clone(HSETTING h, const char *clone_name)
{
	node *src, *parent, *n;
	char *parent_path = NULL;
	const char *leaf;
	int created;
	RECERR rc = resolve(h, FALSE, "kRecSettingClone", &src);
	if (rc != RECERR_OK)
		return rc;
	if (!valid_path(clone_name))
		return kapi_error(RECERR_InvalidArgument, "kRecSettingClone: '%s' is not a setting name", clone_name != NULL ? clone_name : "(null)");
	/* a plain name makes a sibling of the original; a dotted name is a full path */
	leaf = strrchr(clone_name, '.');
	if (leaf == NULL)
	{
		parent = parent_of(src);
		leaf = clone_name;
	}
	else
	{
		parent_path = strndup(clone_name, (size_t)(leaf - clone_name));
		if (parent_path == NULL)
			return kapi_error(RECERR_OutOfMemoryError, "kRecSettingClone: out of memory");
		leaf++;
		parent = find_path(&g_top, parent_path);
	}
	if (parent != NULL && find_child(parent, leaf, strlen(leaf)) != NULL)
	{
		rc = kapi_error(SE_ALREADY_EXISTS, "kRecSettingClone: the setting '%s' exists already", clone_name);
	}
	else if (parent != NULL && in_subtree(parent, src))
	{
		rc = kapi_error(RECERR_InvalidArgument, "kRecSettingClone: '%s' would be inside the clone of '%s'", clone_name, src->path);
	}
	else
	{
		if (parent == NULL)
		{
			parent = make_path(&g_top, parent_path, FALSE, &created);
			if (parent == NULL)
				rc = kapi_error(RECERR_OutOfMemoryError, "kRecSettingClone: out of memory");
		}
		if (rc == RECERR_OK)
		{
			n = clone_rec(parent, leaf, src);
			if (n == NULL)
				rc = kapi_error(RECERR_OutOfMemoryError, "kRecSettingClone: out of memory");
		}
	}
	free(parent_path);
	return rc;
}

/* RECERR kRecSettingClone(HSETTING h, LPCSTR clone_name)
   Makes a clone of the node and of everything below it: new user nodes with the same types,
   flags, defaults and elements, holding the values the originals have in every collection.
   A name without a dot makes the clone beside the original; a dotted name is the clone's full
   path (grouping nodes on the way are made). */
KAPI_EXPORT RECERR kRecSettingClone(HSETTING h, const char *clone_name)
{
	LOCKED(clone(h, clone_name));
}

static RECERR clone_origin(HSETTING h, HSETTING *origin)
{
	node *n;
	RECERR rc = resolve(h, FALSE, "kRecSettingGetCloneOrigin", &n);
	*origin = rc == RECERR_OK ? handle_of(node_get(n->origin)) : NULL;
	return rc;
}

/* RECERR kRecSettingGetCloneOrigin(HSETTING h, HSETTING *origin)
   The node a clone was made from; NULL for a node that is not a clone (or whose origin was
   deleted). */
KAPI_EXPORT RECERR kRecSettingGetCloneOrigin(HSETTING h, HSETTING *origin)
{
	LOCKED(clone_origin(h, origin));
}

/* ---- deletion ---- */

static RECERR delete_node(HSETTING h)
{
	node *n, *parent, *c, *next, *after;
	int i;
	RECERR rc = resolve(h, FALSE, "kRecSettingDelete", &n);
	if (rc != RECERR_OK)
		return rc;
	if (n->builtin)
		return kapi_error(SE_READ_ONLY, "kRecSettingDelete: the built-in setting '%s' cannot be deleted", n->path);
	parent = parent_of(n);
	for (c = n->first_child; c != NULL; c = c->next)
	{
		node *same = find_child(parent, c->name, strlen(c->name));
		if (same != NULL && same != n)
			return kapi_error(SE_ALREADY_EXISTS, "kRecSettingDelete: the child '%s' of '%s' cannot move up: '%s' exists", c->name, n->path, same->path);
	}
	/* the children take the node's place, in their order */
	after = n;
	for (c = n->first_child; c != NULL; c = next)
	{
		next = c->next;
		c->prev = c->next = NULL;
		link_child(parent, c, after);
		after = c;
		if (!repath(c))
			return kapi_error(RECERR_OutOfMemoryError, "kRecSettingDelete: out of memory");
	}
	n->first_child = n->last_child = NULL;
	unlink_child(n);
	for (i = 1; i <= g_nnodes; i++)
	{
		if (g_nodes[i] != NULL && g_nodes[i]->origin == n->index)
			g_nodes[i]->origin = 0;
	}
	node_free(n);
	return RECERR_OK;
}

/* RECERR kRecSettingDelete(HSETTING h)
   Deletes a node made through the API; the nodes below it move up to its place. Clones of it
   stay, without an origin. */
KAPI_EXPORT RECERR kRecSettingDelete(HSETTING h)
{
	LOCKED(delete_node(h));
}

static void mark(node *n, void *arg)
{
	((char *)arg)[n->index] = 1;
}

static void free_subtree(node *n)
{
	node *c, *next;
	for (c = n->first_child; c != NULL; c = next)
	{
		next = c->next;
		free_subtree(c);
	}
	node_free(n);
}

static RECERR delete_subtree(HSETTING h)
{
	node *n;
	char *marks;
	int i, changed;
	RECERR rc = resolve(h, FALSE, "kRecSettingDeleteSubtree", &n);
	if (rc != RECERR_OK)
		return rc;
	if (n->builtin)
		return kapi_error(SE_READ_ONLY, "kRecSettingDeleteSubtree: the built-in setting '%s' cannot be deleted", n->path);
	/* the subtree, and the clones made of anything in it (with what is below them) */
	marks = calloc((size_t)g_nnodes + 1, 1);
	if (marks == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecSettingDeleteSubtree: out of memory");
	walk(n, mark, marks);
	do
	{
		changed = FALSE;
		for (i = 1; i <= g_nnodes; i++)
		{
			node *c = g_nodes[i];
			if (c != NULL && !marks[i] && c->origin != 0 && marks[c->origin] && !c->builtin)
			{
				walk(c, mark, marks);
				changed = TRUE;
			}
		}
	} while (changed);
	/* free the marked subtrees from their tops */
	for (i = 1; i <= g_nnodes; i++)
	{
		node *c = g_nodes[i];
		if (c != NULL && marks[i] && (c->parent == NULL || !marks[c->parent->index]))
		{
			unlink_child(c);
			free_subtree(c);
		}
	}
	for (i = 1; i <= g_nnodes; i++)
	{
		if (g_nodes[i] != NULL && g_nodes[i]->origin != 0 && node_get(g_nodes[i]->origin) == NULL)
			g_nodes[i]->origin = 0;
	}
	free(marks);
	return RECERR_OK;
}

/* RECERR kRecSettingDeleteSubtree(HSETTING h)
   Deletes a node made through the API with everything below it and the clones made of them. */
KAPI_EXPORT RECERR kRecSettingDeleteSubtree(HSETTING h)
{
	LOCKED(delete_subtree(h));
}

/* ---- save and load ---- */

/* The file is plain UTF-8 text, one setting a line:  <full name> = <value>
   int, bool and enum: the number; double: the number (shortest exact form); string and Unicode
   string: in double quotes, with \\ \" \n \r \t and \xHH escapes; arrays: [v1, v2, ...].
   Empty lines and lines starting with # are skipped. */

static void save_string(text *t, const char *s)
{
	const unsigned char *p;
	text_str(t, "\"");
	for (p = (const unsigned char *)s; *p != 0; p++)
	{
		char b[8];
		switch (*p)
		{
			case '\\': text_str(t, "\\\\"); break;
			case '"': text_str(t, "\\\""); break;
			case '\n': text_str(t, "\\n"); break;
			case '\r': text_str(t, "\\r"); break;
			case '\t': text_str(t, "\\t"); break;
			default:
				if (*p < 0x20 || *p == 0x7F)
				{
					snprintf(b, sizeof(b), "\\x%02X", *p);
					text_str(t, b);
				}
				else
				{
					text_add(t, (const char *)p, 1);
				}
				break;
		}
	}
	text_str(t, "\"");
}

static void save_value(text *t, const node *n, const value *v)
{
	int k;
	switch (n->type)
	{
		case STSTYPES_INT:
		case STSTYPES_BOOL:
		case STSTYPES_ENUM:
			text_int(t, v->i);
			break;
		case STSTYPES_DOUBLE:
			text_double(t, v->d);
			break;
		case STSTYPES_STRING:
			save_string(t, v->s);
			break;
		case STSTYPES_USTRING:
		{
			char *u = kapi_utf16_to_utf8(v->w);
			if (u == NULL)
				t->failed = TRUE;
			else
				save_string(t, u);
			free(u);
			break;
		}
		case STSTYPES_DOUBLE_ARRAY:
			text_str(t, "[");
			for (k = 0; k < n->size; k++)
			{
				if (k > 0)
					text_str(t, ", ");
				text_double(t, v->da[k]);
			}
			text_str(t, "]");
			break;
		default:
			text_str(t, "[");
			for (k = 0; k < n->size; k++)
			{
				if (k > 0)
					text_str(t, ", ");
				text_int(t, v->ia[k]);
			}
			text_str(t, "]");
			break;
	}
}

/* One "name = value" line of a settings file, split in place. */
typedef struct line
{
	char *name;         /* NULL for a line that holds no setting */
	char *val;
	char *raw;          /* the whole line, as read */
} line;

/* Splits text (changed in place) into lines. */
static line *split_lines(char *s, int *count)
{
	line *lines = NULL;
	int n = 0, cap = 0;
	char *p = s;
	while (p != NULL && *p != 0)
	{
		char *end = strchr(p, '\n');
		char *eq, *a, *b;
		if (end != NULL)
			*end = 0;
		if (end != NULL && end > p && end[-1] == '\r')
			end[-1] = 0;
		if (n == cap)
		{
			line *nl;
			cap = cap == 0 ? 64 : cap * 2;
			nl = realloc(lines, (size_t)cap * sizeof(line));
			if (nl == NULL)
			{
				free(lines);
				*count = -1;
				return NULL;
			}
			lines = nl;
		}
		lines[n].raw = kapi_strdup(p);
		lines[n].name = NULL;
		lines[n].val = NULL;
		a = p;
		while (isspace((unsigned char)*a))
			a++;
		eq = strchr(a, '=');
		if (*a != 0 && *a != '#' && eq != NULL)
		{
			b = eq;
			while (b > a && isspace((unsigned char)b[-1]))
				b--;
			*b = 0;
			lines[n].name = a;
			a = eq + 1;
			while (isspace((unsigned char)*a))
				a++;
			b = a + strlen(a);
			while (b > a && isspace((unsigned char)b[-1]))
				b--;
			*b = 0;
			lines[n].val = a;
		}
		else if (*a != 0 && *a != '#')
		{
			lines[n].name = a;      /* a line without '=': kept as a name so load reports it */
		}
		n++;
		p = end != NULL ? end + 1 : NULL;
	}
	*count = n;
	return lines;
}

static void free_lines(line *lines, int count)
{
	int k;
	for (k = 0; k < count; k++)
		free(lines[k].raw);
	free(lines);
}

typedef struct save_arg
{
	const store *st;
	int save_all;
	text *out;          /* the lines to write */
} save_arg;

static void save_one(node *n, void *arg)
{
	save_arg *sa = arg;
	if (n->type == STSTYPES_NONE)
		return;
	if (!sa->save_all && store_get(sa->st, n->index) == NULL)
		return;
	text_str(sa->out, n->path);
	text_str(sa->out, " = ");
	save_value(sa->out, n, current(sa->st, n));
	text_str(sa->out, "\n");
}

static RECERR setting_save(int sid, HSETTING root, const WCHR *filename, BOOL save_all, BOOL append)
{
	store *st;
	node *top;
	char *name;
	text out = { NULL, 0, 0, FALSE };
	save_arg sa;
	RECERR rc = session_store(sid, "kRecSettingSaveW", &st);
	if (rc == RECERR_OK)
		rc = resolve(root, TRUE, "kRecSettingSaveW", &top);
	if (rc != RECERR_OK)
		return rc;
	if (filename == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecSettingSaveW: no file name given");
	name = kapi_utf16_to_utf8(filename);
	if (name == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecSettingSaveW: out of memory");
	sa.st = st;
	sa.save_all = save_all;
	sa.out = &out;
	walk(top, save_one, &sa);
	text_add(&out, "", 0);

	if (append && kapi_file_exists(name))
	{
		/* merge: a setting already in the file gets its line replaced, a new one is added */
		unsigned char *old = NULL;
		size_t old_size;
		line *olines, *nlines;
		int on, nn, k, j;
		text merged = { NULL, 0, 0, FALSE };
		rc = kapi_file_read_all(name, &old, &old_size);
		if (rc != RECERR_OK)
		{
			free(out.s);
			free(name);
			return rc;
		}
		olines = split_lines((char *)old, &on);
		nlines = split_lines(out.s, &nn);
		if (on < 0 || nn < 0)
		{
			free_lines(olines, on < 0 ? 0 : on);
			free_lines(nlines, nn < 0 ? 0 : nn);
			free(old);
			free(out.s);
			free(name);
			return kapi_error(RECERR_OutOfMemoryError, "kRecSettingSaveW: out of memory");
		}
		for (k = 0; k < on; k++)
		{
			const char *use = olines[k].raw;
			for (j = 0; olines[k].name != NULL && j < nn; j++)
			{
				if (nlines[j].name != NULL && strcmp(nlines[j].name, olines[k].name) == 0)
				{
					use = nlines[j].raw;
					nlines[j].name = NULL;
					break;
				}
			}
			text_str(&merged, use);
			text_str(&merged, "\n");
		}
		for (j = 0; j < nn; j++)
		{
			if (nlines[j].name != NULL)
			{
				text_str(&merged, nlines[j].raw);
				text_str(&merged, "\n");
			}
		}
		text_add(&merged, "", 0);
		free_lines(olines, on);
		free_lines(nlines, nn);
		free(old);
		free(out.s);
		out = merged;
	}
	if (out.failed)
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecSettingSaveW: out of memory");
	else
		rc = kapi_file_write_all(name, out.s, out.len, FALSE);
	free(out.s);
	free(name);
	return rc;
}

/* RECERR kRecSettingSaveW(int sid, HSETTING root, LPCWSTR filename, BOOL save_all, BOOL append)
   Writes the settings of the subtree at root (NULL: the whole tree) of collection sid to a
   settings file (a disk path or an engine memory file): with save_all every setting, otherwise
   only those that do not have their default value. With append an existing file is kept and
   updated: a setting already in it gets its line replaced, others are added at its end. */
KAPI_EXPORT RECERR kRecSettingSaveW(int32_t sid, HSETTING root, const WCHR *filename, BOOL save_all, BOOL append)
{
	LOCKED(setting_save(sid, root, filename, save_all, append));
}

/* Reads a quoted string at *p (escapes resolved, in place). */
static char *parse_string(char **p)
{
	char *s = *p, *o;
	if (*s != '"')
		return NULL;
	s++;
	o = s;
	{
		char *start = o;
		while (*s != '"')
		{
			if (*s == 0)
				return NULL;
			if (*s == '\\')
			{
				s++;
				switch (*s)
				{
					case '\\': *o++ = '\\'; break;
					case '"': *o++ = '"'; break;
					case 'n': *o++ = '\n'; break;
					case 'r': *o++ = '\r'; break;
					case 't': *o++ = '\t'; break;
					case 'x':
					{
						char hex[3] = { 0, 0, 0 };
						if (!isxdigit((unsigned char)s[1]) || !isxdigit((unsigned char)s[2]))
							return NULL;
						hex[0] = s[1];
						hex[1] = s[2];
						*o++ = (char)strtol(hex, NULL, 16);
						s += 2;
						break;
					}
					default:
						return NULL;
				}
				s++;
			}
			else
			{
				*o++ = *s++;
			}
		}
		*o = 0;
		*p = s + 1;
		return start;
	}
}

static int parse_int(char **p, int *out)
{
	char *end;
	long v;
	errno = 0;
	v = strtol(*p, &end, 0);
	if (end == *p || errno != 0 || v < INT32_MIN || v > (long)UINT32_MAX)
		return FALSE;
	*out = (int)v;
	*p = end;
	return TRUE;
}

static int parse_double(char **p, double *out)
{
	char *end;
	*out = strtod(*p, &end);
	if (end == *p)
		return FALSE;
	*p = end;
	return TRUE;
}

static void skip_blanks(char **p)
{
	while (isspace((unsigned char)**p))
		(*p)++;
}

/* Parses the text of a value of n into v (allocated as n's type). */
static int parse_value(const node *n, char *s, value *v)
{
	char *p = s;
	int k;
	memset(v, 0, sizeof(value));
	switch (n->type)
	{
		case STSTYPES_INT:
		case STSTYPES_BOOL:
		case STSTYPES_ENUM:
			if (!parse_int(&p, &v->i))
				return FALSE;
			break;
		case STSTYPES_DOUBLE:
			if (!parse_double(&p, &v->d))
				return FALSE;
			break;
		case STSTYPES_STRING:
		{
			char *str = parse_string(&p);
			if (str == NULL || (v->s = kapi_strdup(str)) == NULL)
				return FALSE;
			break;
		}
		case STSTYPES_USTRING:
		{
			char *str = parse_string(&p);
			if (str == NULL || (v->w = kapi_utf8_to_utf16(str)) == NULL)
				return FALSE;
			break;
		}
		case STSTYPES_NONE:
			return FALSE;
		default:
			if (*p != '[')
				return FALSE;
			p++;
			if (n->type == STSTYPES_DOUBLE_ARRAY)
				v->da = calloc((size_t)n->size, sizeof(double));
			else
				v->ia = calloc((size_t)n->size, sizeof(int));
			if (v->da == NULL && v->ia == NULL)
				return FALSE;
			for (k = 0; k < n->size; k++)
			{
				skip_blanks(&p);
				if (k > 0)
				{
					if (*p != ',')
						return FALSE;
					p++;
					skip_blanks(&p);
				}
				if (n->type == STSTYPES_DOUBLE_ARRAY ? !parse_double(&p, &v->da[k]) : !parse_int(&p, &v->ia[k]))
					return FALSE;
			}
			skip_blanks(&p);
			if (*p != ']')
				return FALSE;
			p++;
			break;
	}
	skip_blanks(&p);
	return *p == 0;
}

static RECERR setting_load(int sid, const WCHR *filename)
{
	store *st;
	char *name;
	unsigned char *data = NULL;
	size_t size;
	line *lines;
	value *vals;
	node **nodes;
	int count, k;
	RECERR rc = session_store(sid, "kRecSettingLoadW", &st);
	if (rc != RECERR_OK)
		return rc;
	if (filename == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecSettingLoadW: no file name given");
	name = kapi_utf16_to_utf8(filename);
	if (name == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecSettingLoadW: out of memory");
	rc = kapi_file_read_all(name, &data, &size);
	if (rc != RECERR_OK)
	{
		free(name);
		return rc;
	}
	lines = split_lines((char *)data, &count);
	if (count < 0)
	{
		free(data);
		free(name);
		return kapi_error(RECERR_OutOfMemoryError, "kRecSettingLoadW: out of memory");
	}
	vals = calloc((size_t)count + 1, sizeof(value));
	nodes = calloc((size_t)count + 1, sizeof(node *));
	if (vals == NULL || nodes == NULL)
		rc = kapi_error(RECERR_OutOfMemoryError, "kRecSettingLoadW: out of memory");
	/* read every line first, so a bad file changes nothing; names the tree does not have are
	   skipped */
	for (k = 0; rc == RECERR_OK && k < count; k++)
	{
		if (lines[k].name == NULL)
			continue;
		if (lines[k].val == NULL)
		{
			rc = kapi_error(SE_FILE_SYNTAX, "kRecSettingLoadW: %s line %d has no '='", name, k + 1);
			break;
		}
		nodes[k] = find_path(&g_top, lines[k].name);
		if (nodes[k] == NULL)
			continue;
		if (nodes[k]->type == STSTYPES_NONE || !parse_value(nodes[k], lines[k].val, &vals[k]))
		{
			rc = kapi_error(SE_FILE_SYNTAX, "kRecSettingLoadW: %s line %d: '%s' is not a value of '%s' (%s)",
				name, k + 1, lines[k].val, nodes[k]->path, type_name(nodes[k]->type));
			break;
		}
	}
	for (k = 0; k < count; k++)
	{
		if (rc == RECERR_OK && nodes[k] != NULL)
		{
			value *v = value_dup(nodes[k], &vals[k]);
			if (v == NULL || !store_put(st, nodes[k], v))
				rc = kapi_error(RECERR_OutOfMemoryError, "kRecSettingLoadW: out of memory");
		}
		if (vals != NULL)
			value_clear(&vals[k]);
	}
	free(vals);
	free(nodes);
	free_lines(lines, count);
	free(data);
	free(name);
	return rc;
}

/* RECERR kRecSettingLoadW(int sid, LPCWSTR filename)
   Sets the settings written in a settings file (see kRecSettingSaveW) in collection sid. The
   whole file is read before anything is set, so a file with a bad line changes nothing;
   a name the tree does not have is skipped. */
KAPI_EXPORT RECERR kRecSettingLoadW(int32_t sid, const WCHR *filename)
{
	LOCKED(setting_load(sid, filename));
}
