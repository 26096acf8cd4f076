/*
 * tables.c - part of the stand-in for the closed kernelapi engine, built for this project's tests
 * and example: tables (a grid of lines and cells spanning it) and combs inside zones, located
 * from the ruling lines of the image through Leptonica.
 */
#include <stdlib.h>
#include <string.h>

#include "zones.h"

/* C# ArgTypes.CELL_INFO (and CELL_INFO_Internal), BORDERINDEX, COMB_SPLITTER_HEIGHT. */
#pragma pack(push, 2)
typedef struct CELL_INFO { RECT rect; int32_t lineWidth, lineStyle, lineColor; } CELL_INFO;
#pragma pack(pop)
enum { BORDER_NONE = 0, BORDER_LEFT = 1, BORDER_TOP = 2, BORDER_RIGHT = 3, BORDER_BOTTOM = 4 };
enum { COMB_SPLITTER_FULL = 0, COMB_SPLITTER_PART = 1 };
#define WHITE 0x00FFFFFF

void kapi_zone_drop_cells(kapi_zx *x, int table, int comb)
{
	if (table)
	{
		for (int i = 0; x->cells != NULL && i < x->ncells; i++)
			free(x->cells[i].name);
		free(x->xs), free(x->ys), free(x->cells);
		x->xs = x->ys = NULL, x->cells = NULL, x->nx = x->ny = x->ncells = 0;
	}
	if (comb)
	{
		free(x->combcells);
		x->combcells = NULL, x->comb = x->ncomb = 0;
	}
}

static RECT cell_rect(const kapi_zx *x, const kapi_cell *c)
{
	return (RECT){ x->xs[c->c0], x->ys[c->r0], x->xs[c->c1], x->ys[c->r1] };
}

static int cell_cmp(const void *a, const void *b)
{
	const kapi_cell *p = a, *q = b;
	return p->r0 != q->r0 ? p->r0 - q->r0 : p->c0 - q->c0;
}

/* The index of the grid line at v (inserted when new, the cells' spans following it); -1 when
   out of memory. */
static int grid_line(kapi_zx *x, int vertical, int v)
{
	int32_t **g = vertical ? &x->xs : &x->ys, *n = vertical ? &x->nx : &x->ny, *t;
	int k = 0;
	while (k < *n && (*g)[k] < v)
		k++;
	if (k < *n && (*g)[k] == v)
		return k;
	if ((t = realloc(*g, (*n + 1) * sizeof(int32_t))) == NULL)
		return -1;
	memmove(&t[k + 1], &t[k], (*n - k) * sizeof(int32_t));
	t[k] = v;
	*g = t, (*n)++;
	for (int i = 0; i < x->ncells; i++)
	{
		int32_t *a = vertical ? &x->cells[i].c0 : &x->cells[i].r0, *b = vertical ? &x->cells[i].c1 : &x->cells[i].r1;
		*a += *a >= k, *b += *b >= k;
	}
	return k;
}

/* The zone's table becomes the full grid xs x ys (sorted; taken, freed on failure). */
static RECERR set_grid(kapi_zx *x, int32_t *xs, int nx, int32_t *ys, int ny, const char *func)
{
	kapi_cell *cells = nx > 1 && ny > 1 ? calloc((nx - 1) * (ny - 1), sizeof(kapi_cell)) : NULL;
	if (xs == NULL || ys == NULL || cells == NULL)
	{
		free(xs), free(ys), free(cells);
		return xs && ys && (nx < 2 || ny < 2) ? kapi_error(RECERR_IP217, "%s: no table found", func)
		                                      : kapi_error(RECERR_OutOfMemoryError, "%s: no memory", func);
	}
	kapi_zone_drop_cells(x, TRUE, FALSE);
	for (int r = 0; r < ny - 1; r++)
		for (int c = 0; c < nx - 1; c++)
			cells[x->ncells++] = (kapi_cell){ c, r, c + 1, r + 1, 1, 0, 0, WHITE, NULL };
	x->xs = xs, x->nx = nx, x->ys = ys, x->ny = ny, x->cells = cells;
	return RECERR_OK;
}

/* The centres (page coordinates) of the ruling lines of the black-and-white image within r:
   horizontal lines (vertical FALSE) or vertical ones at least len long; count in *n, the length
   of each in lens when not NULL (malloc'd). NULL with *n 0 for none. */
static int32_t *rulings(kapi_page *p, const RECT *r, int vertical, int len, int *n, int32_t **lens)
{
	RECERR rc;
	PIX *bw = kapi_page_pix(p, II_BW, "kRecLocateTable", &rc), *part = NULL, *lines = NULL;
	BOX *box = bw ? kapi_box(bw, r) : NULL;
	NUMA *na = NULL;
	int32_t *out = NULL, bx = 0, by = 0, cnt;
	*n = 0;
	if (box != NULL && (part = pixClipRectangle(bw, box, NULL)) != NULL
	    && (lines = pixOpenBrick(NULL, part, vertical ? 1 : len, vertical ? len : 1)) != NULL)
		na = vertical ? pixCountPixelsByColumn(lines) : pixCountPixelsByRow(lines, NULL);
	if (na != NULL && (cnt = numaGetCount(na)) > 0 && (out = malloc((cnt + 1) * sizeof(int32_t))) != NULL
	    && (lens == NULL || (*lens = malloc((cnt + 1) * sizeof(int32_t))) != NULL))
	{
		boxGetGeometry(box, &bx, &by, NULL, NULL);
		for (int i = 0, s = -1, m = 0; i <= cnt; i++)
		{
			l_int32 v = 0;
			if (i < cnt)
				numaGetIValue(na, i, &v);
			if (v > 0 && s < 0)
				s = i, m = 0;
			m = v > m ? v : m;
			if (v == 0 && s >= 0)
			{
				if (lens != NULL)
					(*lens)[*n] = m;
				out[(*n)++] = (vertical ? bx : by) + (s + i) / 2;
				s = -1;
			}
		}
	}
	numaDestroy(&na), pixDestroy(&lines), pixDestroy(&part), boxDestroy(&box);
	if (*n == 0)
	{
		free(out);
		out = NULL;
	}
	return out;
}

/* v (with room for two more) made at least two lines: the area's edges a and b are added. */
static int edges(int32_t *v, int n, int a, int b)
{
	if (n < 2)
		v[n++] = a, v[n++] = b;
	return kapi_distinct(v, n);
}

static int32_t *grow(int32_t *v, int n)
{
	int32_t *t = realloc(v, (n + 3) * sizeof(int32_t));
	if (t == NULL)
		free(v);
	return t;
}

/* The middles of the white gaps at least 1/15 inch wide (at 300 dpi when the image has no
   resolution) between the columns of ink within r (malloc'd, count in *n). */
static int32_t *gaps(kapi_page *p, const RECT *r, int *n)
{
	RECERR rc;
	PIX *bw = kapi_page_pix(p, II_BW, "kRecLocateTableColumns", &rc), *part = NULL;
	BOX *box = bw ? kapi_box(bw, r) : NULL;
	NUMA *na = box && (part = pixClipRectangle(bw, box, NULL)) ? pixCountPixelsByColumn(part) : NULL;
	int cnt = na ? numaGetCount(na) : 0, gap = (bw && pixGetXRes(bw) > 0 ? pixGetXRes(bw) : 300) / 15, bx = 0;
	int32_t *out = malloc((cnt + 3) * sizeof(int32_t));
	*n = 0;
	if (box != NULL)
		boxGetGeometry(box, &bx, NULL, NULL, NULL);
	for (int i = 0, s = -1; out != NULL && i < cnt; i++)
	{
		l_int32 v;
		numaGetIValue(na, i, &v);
		if (v == 0 && s < 0)
			s = i;
		if (v > 0 && s > 0 && i - s >= gap)
			out[(*n)++] = bx + (s + i) / 2;
		s = v > 0 ? -1 : s;
	}
	numaDestroy(&na), pixDestroy(&part), boxDestroy(&box);
	return out;
}

static RECERR locate_table(int sid, kapi_zone *z, kapi_page *p, int force, int columns)
{
	RECT r = z->z.rectBBox;
	int w = r.right - r.left, h = r.bottom - r.top, nx = 0, ny = 0, lines;
	int32_t *xs, *ys;
	RECERR rc = kapi_check_sid(sid, columns ? "kRecLocateTableColumns" : "kRecLocateTable");
	if (rc != RECERR_OK)
		return rc;
	xs = rulings(p, &r, TRUE, h / 2 > 3 ? h / 2 : 3, &nx, NULL);
	if (columns)
	{
		/* without vertical rulings, the white gaps between the columns of ink */
		if ((lines = nx) == 0)
		{
			free(xs);
			xs = gaps(p, &r, &nx);
		}
		if ((ys = malloc((z->x.ny > 2 ? z->x.ny : 2) * sizeof(int32_t))) != NULL)
		{
			ys[0] = r.top, ys[1] = r.bottom, ny = 2;
			if (z->x.ny > 1)
				memcpy(ys, z->x.ys, (ny = z->x.ny) * sizeof(int32_t));
		}
		if ((xs = grow(xs, nx)) != NULL && !lines)
			xs[nx++] = r.left, xs[nx++] = r.right;
		return set_grid(&z->x, xs, xs ? edges(xs, nx, r.left, r.right) : 0, ys, ny, "kRecLocateTableColumns");
	}
	ys = rulings(p, &r, FALSE, w / 2 > 3 ? w / 2 : 3, &ny, NULL);
	if (!force && (nx < 2 || ny < 2))
	{
		free(xs), free(ys);
		return kapi_error(RECERR_IP217, "kRecLocateTable: the zone shows no ruled table (%d vertical and %d horizontal lines)", nx, ny);
	}
	xs = grow(xs, nx), ys = grow(ys, ny);
	nx = xs ? edges(xs, nx, r.left, r.right) : 0;
	ny = ys ? edges(ys, ny, r.top, r.bottom) : 0;
	return set_grid(&z->x, xs, nx, ys, ny, "kRecLocateTable");
}

/* RECERR kRecLocateTable(int sid, HIMG page, int n, BOOL force)
   The table of the ruling lines within zone n (at least half its width or height long); force
   makes a table of the zone's edges where fewer than two lines run one way. */
ZFUNC(kRecLocateTable, (int32_t sid, void *h, int32_t n, BOOL force), rc = locate_table(sid, z, p, force, FALSE);)

/* RECERR kRecLocateTableColumns(int sid, HIMG page, int n)
   The columns of zone n from its vertical ruling lines, or else from the white gaps between its
   columns of ink; the rows of its table (or one row) stay. */
ZFUNC(kRecLocateTableColumns, (int32_t sid, void *h, int32_t n), rc = locate_table(sid, z, p, TRUE, TRUE);)

/* RECERR kRecCreateTableInfo(HIMG page, int n) - a table of one cell covering the zone. */
ZFUNC(kRecCreateTableInfo, (void *h, int32_t n),
	int32_t *xs = malloc(2 * sizeof(int32_t)), *ys = malloc(2 * sizeof(int32_t));
	if (xs && ys) xs[0] = z->z.rectBBox.left, xs[1] = z->z.rectBBox.right, ys[0] = z->z.rectBBox.top, ys[1] = z->z.rectBBox.bottom;
	rc = set_grid(&z->x, xs, 2, ys, 2, "kRecCreateTableInfo");)

/* RECERR kRecGetCellCount(HIMG page, int n, int *count), kRecGetOCRCellCount */
ZFUNC(kRecGetCellCount, (void *h, int32_t n, int32_t *count), *count = z->x.ncells;)
ZOFUNC(kRecGetOCRCellCount, (void *h, int32_t n, int32_t *count), *count = z->x.ncells;)

/* RECERR kRecGetTableDimensions(HIMG page, int n, int *rows, int *columns) - of the grid. */
#define DIMS() *rows = z->x.ny > 1 ? z->x.ny - 1 : 0; *cols = z->x.nx > 1 ? z->x.nx - 1 : 0;
ZFUNC(kRecGetTableDimensions, (void *h, int32_t n, int32_t *rows, int32_t *cols), DIMS())
ZOFUNC(kRecGetOCRTableDimensions, (void *h, int32_t n, int32_t *rows, int32_t *cols), DIMS())

#define CELLCHECK(func) \
	if (cell < 0 || cell >= z->x.ncells) rc = kapi_error(RECERR_InvalidArgument, "%s: zone %d has no cell %d (it has %d)", func, n, cell, z->x.ncells)
#define CELLINFO(func) \
	if ((rc = kapi_ii_check(ii, func)) == RECERR_OK) { CELLCHECK(func); else { kapi_cell *c_ = &z->x.cells[cell]; \
	  *info = (CELL_INFO){ cell_rect(&z->x, c_), c_->lw, c_->ls, c_->lc }; kapi_map_rect(p, ii, FALSE, &info->rect); } }
/* RECERR kRecGetCellInfo(HIMG page, IMAGEINDEX ii, int n, int cell, CELL_INFO *info), kRecGetOCRCellInfo */
ZFUNC(kRecGetCellInfo, (void *h, int32_t ii, int32_t n, int32_t cell, CELL_INFO *info), CELLINFO("kRecGetCellInfo"))
ZOFUNC(kRecGetOCRCellInfo, (void *h, int32_t ii, int32_t n, int32_t cell, CELL_INFO *info), CELLINFO("kRecGetOCRCellInfo"))

/* RECERR kRecGetCellName(HIMG page, int n, int cell, WCHAR **name) - the engine's own string (NULL for none). */
ZFUNC(kRecGetCellName, (void *h, int32_t n, int32_t cell, WCHR **name), CELLCHECK("kRecGetCellName"); else *name = z->x.cells[cell].name;)
ZOFUNC(kRecGetOCRCellName, (void *h, int32_t n, int32_t cell, WCHR **name), CELLCHECK("kRecGetOCRCellName"); else *name = z->x.cells[cell].name;)

#define SETNAME(func) \
	CELLCHECK(func); else { WCHR *d_ = kapi_wcsdup(name); if (name && !d_) rc = kapi_error(RECERR_OutOfMemoryError, "no memory"); \
	  else { free(z->x.cells[cell].name); z->x.cells[cell].name = d_; } }
/* RECERR kRecSetCellName(HIMG page, int n, int cell, const WCHAR *name), kRecSetOCRCellName */
ZFUNC(kRecSetCellName, (void *h, int32_t n, int32_t cell, const WCHR *name), SETNAME("kRecSetCellName"))
ZOFUNC(kRecSetOCRCellName, (void *h, int32_t n, int32_t cell, const WCHR *name), SETNAME("kRecSetOCRCellName"))

/* RECERR kRecSetCellColor(HIMG page, int n, int cell, UINT color), kRecGetCellColor - the cell's background. */
ZFUNC(kRecSetCellColor, (void *h, int32_t n, int32_t cell, uint32_t color), CELLCHECK("kRecSetCellColor"); else z->x.cells[cell].color = color;)
ZFUNC(kRecGetCellColor, (void *h, int32_t n, int32_t cell, uint32_t *color), CELLCHECK("kRecGetCellColor"); else *color = z->x.cells[cell].color;)

/* RECERR kRecGetOCRTableCellText(int sid, HIMG page, int n, int cell, WCHAR **text, int *nchars)
   The text of the zone's letters whose middle lies in the cell (kRecFree). */
ZOFUNC(kRecGetOCRTableCellText, (int32_t sid, void *h, int32_t n, int32_t cell, WCHR **out, int32_t *nchars),
	if ((rc = kapi_check_sid(sid, "kRecGetOCRTableCellText")) == RECERR_OK) { CELLCHECK("kRecGetOCRTableCellText");
	else { RECT r_ = cell_rect(&z->x, &z->x.cells[cell]);
	if ((*out = kapi_zone_text(p, n, &r_, nchars)) == NULL) rc = kapi_error(RECERR_OutOfMemoryError, "no memory"); } })

static RECERR set_cells(kapi_page *p, kapi_zone *z, int ii, const CELL_INFO *in, int count)
{
	kapi_zx *x = &z->x;
	RECT *r = count > 0 && in ? malloc(count * sizeof(RECT)) : NULL;
	int32_t *xs = r ? malloc(2 * count * sizeof(int32_t)) : NULL, *ys = r ? malloc(2 * count * sizeof(int32_t)) : NULL;
	int i, j, k;
	RECERR rc = kapi_ii_check(ii, "kRecSetCells");
	if (rc == RECERR_OK && ys == NULL)
		rc = kapi_error(count > 0 && in ? RECERR_OutOfMemoryError : RECERR_InvalidArgument, "kRecSetCells: no cells given");
	for (i = 0; rc == RECERR_OK && i < count; i++)
	{
		r[i] = in[i].rect;
		kapi_map_rect(p, ii, TRUE, &r[i]);
		xs[2 * i] = r[i].left, xs[2 * i + 1] = r[i].right, ys[2 * i] = r[i].top, ys[2 * i + 1] = r[i].bottom;
		for (j = 0; j < i && !kapi_rect_meets(&r[i], &r[j]); j++)
			;
		if (kapi_rect_empty(&r[i]) || j < i)
			rc = kapi_error(RECERR_InvalidArgument, "kRecSetCells: cell %d is empty or overlaps cell %d", i, j);
	}
	if (rc != RECERR_OK)
		free(xs), free(ys);
	else if ((rc = set_grid(x, xs, kapi_distinct(xs, 2 * count), ys, kapi_distinct(ys, 2 * count), "kRecSetCells")) == RECERR_OK)
	{
		for (i = 0; i < count; i++)
		{
			kapi_cell *c = &x->cells[i];
			for (k = 0; k < x->nx; k++)
				c->c0 = x->xs[k] == r[i].left ? k : c->c0, c->c1 = x->xs[k] == r[i].right ? k : c->c1;
			for (k = 0; k < x->ny; k++)
				c->r0 = x->ys[k] == r[i].top ? k : c->r0, c->r1 = x->ys[k] == r[i].bottom ? k : c->r1;
			c->lw = in[i].lineWidth, c->ls = in[i].lineStyle, c->lc = in[i].lineColor;
		}
		x->ncells = count;
		qsort(x->cells, count, sizeof(kapi_cell), cell_cmp);
	}
	free(r);
	return rc;
}

/* RECERR kRecSetCells(HIMG page, IMAGEINDEX ii, int n, const CELL_INFO *cells, int count)
   The table becomes these cells (not overlapping); the grid is made of their edges. */
ZFUNC(kRecSetCells, (void *h, int32_t ii, int32_t n, const CELL_INFO *cells, int32_t count), rc = set_cells(p, z, ii, cells, count);)

static RECT area(kapi_page *p, kapi_zone *z, int ii, const RECT *rect)
{
	RECT r = rect ? *rect : z->z.rectBBox;
	if (rect != NULL)
		kapi_map_rect(p, ii, TRUE, &r);
	return r;
}

static RECERR split(kapi_page *p, kapi_zone *z, int ii, int vertical, const RECT *rect, POINT pos, int lw, int ls, int lc)
{
	kapi_zx *x = &z->x;
	RECT r = area(p, z, ii, rect), c = r;
	double px, py;
	int v, k, m = 0, count = x->ncells;
	kapi_cell *cells;
	RECERR rc = kapi_ii_check(ii, "kRecSplitCells");
	if (rc != RECERR_OK)
		return rc;
	kapi_map_rect(p, ii, FALSE, &c);
	px = (rect ? rect->left : c.left) + pos.x, py = (rect ? rect->top : c.top) + pos.y;
	kapi_map_point(p, ii, TRUE, &px, &py);
	v = (int)(vertical ? px : py);
	for (int i = 0; i < count; i++)
	{
		c = cell_rect(x, &x->cells[i]);
		m += kapi_rect_meets(&c, &r) && (vertical ? c.left < v && v < c.right : c.top < v && v < c.bottom);
	}
	if (m == 0)
		return kapi_error(RECERR_InvalidArgument, "kRecSplitCells: no cell of the area lies across %d", v);
	if ((cells = realloc(x->cells, (count + m) * sizeof(kapi_cell))) != NULL)
		x->cells = cells;
	if (cells == NULL || (k = grid_line(x, vertical, v)) < 0)
		return kapi_error(RECERR_OutOfMemoryError, "kRecSplitCells: no memory");
	for (int i = 0; i < count; i++)
	{
		kapi_cell *a = &cells[i];
		c = cell_rect(x, a);
		if (kapi_rect_meets(&c, &r) && (vertical ? a->c0 < k && k < a->c1 : a->r0 < k && k < a->r1))
		{
			kapi_cell b = *a;
			*(vertical ? &a->c1 : &a->r1) = k;
			*(vertical ? &b.c0 : &b.r0) = k;
			b.lw = lw, b.ls = ls, b.lc = lc, b.name = NULL;
			cells[x->ncells++] = b;
		}
	}
	qsort(cells, x->ncells, sizeof(kapi_cell), cell_cmp);
	return RECERR_OK;
}

/* RECERR kRecSplitCells(HIMG page, IMAGEINDEX ii, int n, BOOL vertical, const RECT *rect, POINT position, int width, RLSTYLE style, int color)
   Splits the cells of the area rect (NULL: the zone) lying across a vertical (or horizontal)
   line at position, relative to the area's top-left corner; the new cells have that line. */
ZFUNC(kRecSplitCells, (void *h, int32_t ii, int32_t n, BOOL vertical, const RECT *rect, POINT pos, int32_t lw, int32_t ls, int32_t lc),
	rc = split(p, z, ii, vertical, rect, pos, lw, ls, lc);)

static RECERR merge(kapi_page *p, kapi_zone *z, int ii, const RECT *rect)
{
	kapi_zx *x = &z->x;
	RECT r = area(p, z, ii, rect), c;
	int c0 = x->nx, r0 = x->ny, c1 = -1, r1 = -1, m = 0, grew = 1, keep = -1, k = 0;
	RECERR rc = kapi_ii_check(ii, "kRecMergeCells");
	for (int i = 0; rc == RECERR_OK && i < x->ncells; i++)
		if (c = cell_rect(x, &x->cells[i]), kapi_rect_meets(&c, &r))
		{
			kapi_cell *a = &x->cells[i];
			c0 = a->c0 < c0 ? a->c0 : c0, r0 = a->r0 < r0 ? a->r0 : r0, c1 = a->c1 > c1 ? a->c1 : c1, r1 = a->r1 > r1 ? a->r1 : r1;
			m++;
		}
	if (rc == RECERR_OK && m < 2)
		return kapi_error(RECERR_InvalidArgument, "kRecMergeCells: the area holds %d cells", m);
	/* the span grows until no cell sticks out of it */
	while (rc == RECERR_OK && grew)
	{
		grew = 0;
		for (int i = 0; i < x->ncells; i++)
		{
			kapi_cell *a = &x->cells[i];
			if (a->c0 < c1 && c0 < a->c1 && a->r0 < r1 && r0 < a->r1 && (a->c0 < c0 || a->r0 < r0 || a->c1 > c1 || a->r1 > r1))
			{
				c0 = a->c0 < c0 ? a->c0 : c0, r0 = a->r0 < r0 ? a->r0 : r0, c1 = a->c1 > c1 ? a->c1 : c1, r1 = a->r1 > r1 ? a->r1 : r1;
				grew = 1;
			}
		}
	}
	for (int i = 0; rc == RECERR_OK && i < x->ncells; i++)
	{
		kapi_cell a = x->cells[i];
		if (a.c0 >= c0 && a.c1 <= c1 && a.r0 >= r0 && a.r1 <= r1 && keep >= 0)
			free(a.name);
		else
		{
			keep = keep < 0 && a.c0 >= c0 && a.c1 <= c1 && a.r0 >= r0 && a.r1 <= r1 ? k : keep;
			x->cells[k++] = a;
		}
	}
	if (rc == RECERR_OK)
	{
		x->ncells = k;
		x->cells[keep].c0 = c0, x->cells[keep].r0 = r0, x->cells[keep].c1 = c1, x->cells[keep].r1 = r1;
		qsort(x->cells, k, sizeof(kapi_cell), cell_cmp);
	}
	return rc;
}

/* RECERR kRecMergeCells(HIMG page, IMAGEINDEX ii, int n, const RECT *rect)
   The cells meeting rect (at least two) become one, grown to a rectangle of the grid; it keeps
   the first one's name, colour and lines. */
ZFUNC(kRecMergeCells, (void *h, int32_t ii, int32_t n, const RECT *rect), rc = merge(p, z, ii, rect);)

/* The point (x, y) of image ii in current coordinates, and the cell holding it within dx, dy (-1). */
static int cell_at(kapi_page *p, const kapi_zx *x, int ii, POINT pt, int dx, int dy, int *px, int *py)
{
	double fx = pt.x, fy = pt.y;
	kapi_map_point(p, ii, TRUE, &fx, &fy);
	*px = (int)fx, *py = (int)fy;
	for (int pass = 0; pass < 2; pass++)
		for (int i = 0; i < x->ncells; i++)
		{
			RECT c = cell_rect(x, &x->cells[i]);
			int ex = pass ? dx : 0, ey = pass ? dy : 0;
			if (*px >= c.left - ex && *px < c.right + ex && *py >= c.top - ey && *py < c.bottom + ey)
				return i;
		}
	return -1;
}

/* RECERR kRecGetPointInfoFromTable(HIMG page, IMAGEINDEX ii, int n, POINT point, int xdist, int ydist, int *cell, BORDERINDEX *border)
   The cell at the point (-1 for none) and the border of it lying within xdist or ydist of the point. */
ZFUNC(kRecGetPointInfoFromTable, (void *h, int32_t ii, int32_t n, POINT pt, int32_t dx, int32_t dy, int32_t *cell, int32_t *border),
	int x_, y_; RECT c_;
	if ((rc = kapi_ii_check(ii, "kRecGetPointInfoFromTable")) == RECERR_OK) {
	*cell = cell_at(p, &z->x, ii, pt, dx, dy, &x_, &y_); *border = BORDER_NONE;
	if (*cell >= 0) { c_ = cell_rect(&z->x, &z->x.cells[*cell]);
		*border = abs(x_ - c_.left) <= dx ? BORDER_LEFT : abs(x_ - c_.right) <= dx ? BORDER_RIGHT
		        : abs(y_ - c_.top) <= dy ? BORDER_TOP : abs(y_ - c_.bottom) <= dy ? BORDER_BOTTOM : BORDER_NONE; } })

/* RECERR kRecGetTabPositionInTable(HIMG page, IMAGEINDEX ii, int n, POINT point, POINT *position)
   The column (x) and row (y) of the table grid at the point. */
ZFUNC(kRecGetTabPositionInTable, (void *h, int32_t ii, int32_t n, POINT pt, POINT *pos),
	int x_, y_, c_;
	if ((rc = kapi_ii_check(ii, "kRecGetTabPositionInTable")) == RECERR_OK && (c_ = cell_at(p, &z->x, ii, pt, 0, 0, &x_, &y_)) < 0)
		rc = kapi_error(RECERR_InvalidArgument, "kRecGetTabPositionInTable: (%d,%d) is outside the table", pt.x, pt.y);
	else if (rc == RECERR_OK) {
		for (pos->x = z->x.cells[c_].c0; pos->x + 1 < z->x.cells[c_].c1 && z->x.xs[pos->x + 1] <= x_; pos->x++) ;
		for (pos->y = z->x.cells[c_].r0; pos->y + 1 < z->x.cells[c_].r1 && z->x.ys[pos->y + 1] <= y_; pos->y++) ; })

/* The inner grid lines in image ii (kRecFree; NULL for none). */
static RECERR splitters(kapi_page *p, const kapi_zx *x, int ii, int vertical, int32_t **out, int32_t *count)
{
	int n = (vertical ? x->nx : x->ny) - 2;
	RECERR rc = kapi_ii_check(ii, vertical ? "kRecGetVSplitters" : "kRecGetHSplitters");
	*out = NULL, *count = 0;
	if (rc != RECERR_OK || n <= 0)
		return rc;
	if ((*out = malloc(n * sizeof(int32_t))) == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecGetHSplitters: no memory");
	for (int i = 0; i < n; i++)
	{
		double fx = vertical ? x->xs[i + 1] : x->xs[0], fy = vertical ? x->ys[0] : x->ys[i + 1];
		kapi_map_point(p, ii, FALSE, &fx, &fy);
		(*out)[i] = (int32_t)(vertical ? fx : fy);
	}
	*count = n;
	return RECERR_OK;
}

/* RECERR kRecGetHSplitters(HIMG page, IMAGEINDEX ii, int n, int **splitters, int *count), kRecGetVSplitters
   The y (x) of the table's inner horizontal (vertical) lines, in order. */
ZFUNC(kRecGetHSplitters, (void *h, int32_t ii, int32_t n, int32_t **out, int32_t *count), rc = splitters(p, &z->x, ii, FALSE, out, count);)
ZFUNC(kRecGetVSplitters, (void *h, int32_t ii, int32_t n, int32_t **out, int32_t *count), rc = splitters(p, &z->x, ii, TRUE, out, count);)

/* The grid line of a cell's border: its index in *k, vertical or not; FALSE when not valid. */
static int border_line(const kapi_zx *x, int cell, int border, int *k, int *vertical)
{
	const kapi_cell *c = cell >= 0 && cell < x->ncells ? &x->cells[cell] : NULL;
	if (c == NULL || border < BORDER_LEFT || border > BORDER_BOTTOM)
		return FALSE;
	*vertical = border == BORDER_LEFT || border == BORDER_RIGHT;
	*k = border == BORDER_LEFT ? c->c0 : border == BORDER_RIGHT ? c->c1 : border == BORDER_TOP ? c->r0 : c->r1;
	return TRUE;
}

static RECERR move_border(kapi_page *p, kapi_zx *x, int ii, int cell, int border, POINT to)
{
	int k, vertical, v;
	double fx = to.x, fy = to.y;
	int32_t *g;
	RECERR rc = kapi_ii_check(ii, "kRecMoveCellBorder");
	if (rc != RECERR_OK)
		return rc;
	if (!border_line(x, cell, border, &k, &vertical))
		return kapi_error(RECERR_InvalidArgument, "kRecMoveCellBorder: cell %d has no border %d", cell, border);
	kapi_map_point(p, ii, TRUE, &fx, &fy);
	v = (int)(vertical ? fx : fy), g = vertical ? x->xs : x->ys;
	if ((k > 0 && v <= g[k - 1]) || (k + 1 < (vertical ? x->nx : x->ny) && v >= g[k + 1]))
		return kapi_error(RECERR_InvalidArgument, "kRecMoveCellBorder: %d lies beyond the neighbouring lines", v);
	g[k] = v;
	return RECERR_OK;
}

/* RECERR kRecMoveCellBorder(HIMG page, IMAGEINDEX ii, int n, int cell, BORDERINDEX border, POINT position)
   Moves the grid line of the cell's border (for every cell on it) to the position, between its
   neighbouring lines. */
ZFUNC(kRecMoveCellBorder, (void *h, int32_t ii, int32_t n, int32_t cell, int32_t border, POINT to),
	rc = move_border(p, &z->x, ii, cell, border, to);)

/* RECERR kRecDragCellBorder(HIMG page, IMAGEINDEX ii, int n, int cell, BORDERINDEX border, POINT *xy, POINT *from, POINT *to, POINT *min, POINT *max)
   For dragging a border: the middle of the cell's border, the ends of its grid line and the
   range the line can be moved in. */
static RECERR drag_border(kapi_page *p, kapi_zx *x, int ii, int cell, int border, POINT *pt[5])
{
	int k, vertical;
	RECERR rc = kapi_ii_check(ii, "kRecDragCellBorder");
	if (rc != RECERR_OK)
		return rc;
	if (!border_line(x, cell, border, &k, &vertical))
		return kapi_error(RECERR_InvalidArgument, "kRecDragCellBorder: cell %d has no border %d", cell, border);
	RECT c = cell_rect(x, &x->cells[cell]);
	int32_t *g = vertical ? x->xs : x->ys, *o = vertical ? x->ys : x->xs, n = vertical ? x->nx : x->ny, no = vertical ? x->ny : x->nx;
	int lo = k > 0 ? g[k - 1] + 1 : g[k] - 1000000, hi = k + 1 < n ? g[k + 1] - 1 : g[k] + 1000000;
	int mid = vertical ? (c.top + c.bottom) / 2 : (c.left + c.right) / 2;
	int at[5][2] = { { g[k], mid }, { g[k], o[0] }, { g[k], o[no - 1] }, { lo, o[0] }, { hi, o[no - 1] } };
	for (int i = 0; i < 5; i++)
	{
		double fx = vertical ? at[i][0] : at[i][1], fy = vertical ? at[i][1] : at[i][0];
		kapi_map_point(p, ii, FALSE, &fx, &fy);
		if (pt[i] != NULL)
			*pt[i] = (POINT){ (int32_t)fx, (int32_t)fy };
	}
	return RECERR_OK;
}

ZFUNC(kRecDragCellBorder, (void *h, int32_t ii, int32_t n, int32_t cell, int32_t border, POINT *xy, POINT *from, POINT *to, POINT *mn, POINT *mx),
	rc = drag_border(p, &z->x, ii, cell, border, (POINT *[5]){ xy, from, to, mn, mx });)

/* ---- combs ---- */

static RECERR locate_comb(int sid, kapi_page *p, kapi_zone *z)
{
	RECT r = z->z.rectBBox, *cells;
	int h = r.bottom - r.top, w = r.right - r.left, nt, nh;
	int32_t *lens = NULL, *ticks, *tops;
	RECERR rc = kapi_check_sid(sid, "kRecLocateComb");
	if (rc != RECERR_OK)
		return rc;
	ticks = rulings(p, &r, TRUE, h / 4 > 3 ? h / 4 : 3, &nt, &lens);
	tops = rulings(p, &(RECT){ r.left, r.top, r.right, r.top + h / 4 + 1 }, FALSE, w / 2 > 3 ? w / 2 : 3, &nh, NULL);
	free(tops);
	if (nt < 2 || (cells = malloc((nt - 1) * sizeof(RECT))) == NULL)
	{
		free(ticks), free(lens);
		return nt < 2 ? kapi_error(RECERR_IP217, "kRecLocateComb: zone shows %d comb teeth", nt) : kapi_error(RECERR_OutOfMemoryError, "kRecLocateComb: no memory");
	}
	kapi_zone_drop_cells(&z->x, FALSE, TRUE);
	for (int i = 0; i + 1 < nt; i++)
		cells[i] = (RECT){ ticks[i], r.top, ticks[i + 1], r.bottom };
	z->x.comb = TRUE, z->x.combtop = nh > 0, z->x.combcells = cells, z->x.ncomb = nt - 1;
	z->x.combsh = lens[nt / 2] * 5 >= h * 4 ? COMB_SPLITTER_FULL : COMB_SPLITTER_PART;
	free(ticks), free(lens);
	return RECERR_OK;
}

/* RECERR kRecLocateComb(int sid, HIMG page, int n)
   The comb of zone n: one cell between each two of its teeth (vertical lines at least a quarter
   of its height), whether it has a top border and whether its teeth run its full height. */
ZFUNC(kRecLocateComb, (int32_t sid, void *h, int32_t n), rc = locate_comb(sid, p, z);)

#define COMBCHECK(func) if (!z->x.comb) rc = kapi_error(RECERR_InvalidArgument, "%s: zone %d is not a comb", func, n)
/* RECERR kRecCreateCombInfo(HIMG page, int n, BOOL topborder, COMB_SPLITTER_HEIGHT height) - a comb of one cell covering the zone. */
ZFUNC(kRecCreateCombInfo, (void *h, int32_t n, BOOL top, int32_t sh),
	RECT *c_ = malloc(sizeof(RECT));
	if (c_ == NULL) rc = kapi_error(RECERR_OutOfMemoryError, "kRecCreateCombInfo: no memory");
	else { kapi_zone_drop_cells(&z->x, FALSE, TRUE); *c_ = z->z.rectBBox; z->x.combcells = c_, z->x.ncomb = 1;
	       z->x.comb = TRUE, z->x.combtop = !!top, z->x.combsh = sh; })
/* RECERR kRecDeleteCombInfo(HIMG page, int n) */
ZFUNC(kRecDeleteCombInfo, (void *h, int32_t n), COMBCHECK("kRecDeleteCombInfo"); else kapi_zone_drop_cells(&z->x, FALSE, TRUE);)
/* RECERR kRecIsComb(HIMG page, int n, BOOL *comb), kRecGetCombCellCount (0 when not a comb) */
ZFUNC(kRecIsComb, (void *h, int32_t n, BOOL *comb), *comb = z->x.comb;)
ZFUNC(kRecGetCombCellCount, (void *h, int32_t n, int32_t *count), *count = z->x.ncomb;)
/* RECERR kRecSetCombInfo(HIMG page, int n, BOOL topborder, COMB_SPLITTER_HEIGHT height), kRecGetCombInfo */
ZFUNC(kRecSetCombInfo, (void *h, int32_t n, BOOL top, int32_t sh), COMBCHECK("kRecSetCombInfo"); else z->x.combtop = !!top, z->x.combsh = sh;)
ZFUNC(kRecGetCombInfo, (void *h, int32_t n, BOOL *top, int32_t *sh), COMBCHECK("kRecGetCombInfo"); else *top = z->x.combtop, *sh = z->x.combsh;)

static RECERR set_comb_cells(kapi_page *p, kapi_zone *z, int n, int ii, const RECT *in, int count)
{
	RECT *c = count > 0 ? malloc(count * sizeof(RECT)) : NULL;
	RECERR rc = kapi_ii_check(ii, "kRecSetCombCells");
	if (rc == RECERR_OK && !z->x.comb)
		rc = kapi_error(RECERR_InvalidArgument, "kRecSetCombCells: zone %d is not a comb", n);
	if (rc == RECERR_OK && count > 0 && (in == NULL || c == NULL))
		rc = kapi_error(in ? RECERR_OutOfMemoryError : RECERR_InvalidArgument, "kRecSetCombCells: no cells");
	for (int i = 0; rc == RECERR_OK && i < count; i++)
	{
		c[i] = in[i];
		kapi_map_rect(p, ii, TRUE, &c[i]);
		if (kapi_rect_empty(&c[i]))
			rc = kapi_error(RECERR_InvalidArgument, "kRecSetCombCells: cell %d is empty", i);
	}
	if (rc != RECERR_OK)
	{
		free(c);
		return rc;
	}
	free(z->x.combcells);
	z->x.combcells = c, z->x.ncomb = count;
	return RECERR_OK;
}

/* RECERR kRecSetCombCells(HIMG page, IMAGEINDEX ii, int n, const COMB_CELL_INFO *cells, int count) */
ZFUNC(kRecSetCombCells, (void *h, int32_t ii, int32_t n, const RECT *cells, int32_t count), rc = set_comb_cells(p, z, n, ii, cells, count);)

/* RECERR kRecGetCombCells(HIMG page, IMAGEINDEX ii, int n, COMB_CELL_INFO **cells, int *count) (kRecFree; NULL for none) */
ZFUNC(kRecGetCombCells, (void *h, int32_t ii, int32_t n, RECT **cells, int32_t *count),
	if ((rc = kapi_ii_check(ii, "kRecGetCombCells")) == RECERR_OK) { *cells = kapi_rects_out(p, ii, z->x.combcells, z->x.ncomb);
	*count = *cells ? z->x.ncomb : 0; if (*cells == NULL && z->x.ncomb > 0) rc = kapi_error(RECERR_OutOfMemoryError, "kRecGetCombCells: no memory"); })
