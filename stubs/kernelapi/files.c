/*
 * files.c - stand-in for the closed kernelapi OCR engine library, built for this project's
 * tests and example (see kernelapi.h).
 *
 * Engine files: kRecOpenW/kRecWrite/kRecClose/kRecRemoveW and the helpers every other part of
 * the stand-in uses to read or write a file by name. A name starting with '*' is a file held in
 * the engine's memory (the wrapper passes byte arrays in and out this way); any other name is a
 * path on disk, or a stream of the host's I/O handlers (kRecSetIOStreamCB) when they claim it.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <stdlib.h>
#include <string.h>
#include <sys/types.h>
#include <unistd.h>

#include "kernelapi.h"

/* ---- memory files ---- */

typedef struct memfile
{
	char *name;
	unsigned char *data;
	size_t size;
	struct memfile *next;
} memfile;

static memfile *g_memfiles = NULL;

int kapi_is_memfile_name(const char *name)
{
	return name != NULL && name[0] == '*';
}

/* Callers hold the lock. */
static memfile *memfile_find(const char *name)
{
	memfile *m;
	for (m = g_memfiles; m != NULL; m = m->next)
	{
		if (strcmp(m->name, name) == 0)
			return m;
	}
	return NULL;
}

/* Creates the memory file, or finds it. Callers hold the lock. */
static memfile *memfile_get(const char *name)
{
	memfile *m = memfile_find(name);
	if (m != NULL)
		return m;
	m = calloc(1, sizeof(memfile));
	if (m == NULL)
		return NULL;
	m->name = kapi_strdup(name);
	if (m->name == NULL)
	{
		free(m);
		return NULL;
	}
	m->next = g_memfiles;
	g_memfiles = m;
	return m;
}

/* Replaces (or, with append, extends) the contents of a memory file. Callers hold the lock. */
static RECERR memfile_store(const char *name, const void *data, size_t size, int append)
{
	memfile *m = memfile_get(name);
	unsigned char *d;
	size_t keep;
	if (m == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "no memory for the engine file '%s'", name);
	keep = append ? m->size : 0;
	d = malloc(keep + size + 1);
	if (d == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "no memory for %zu bytes of the engine file '%s'", keep + size, name);
	if (keep > 0)
		memcpy(d, m->data, keep);
	if (size > 0)
		memcpy(d + keep, data, size);
	free(m->data);
	m->data = d;
	m->size = keep + size;
	return RECERR_OK;
}

/* ---- host I/O handlers (kRecSetIOStreamCB) ---- */

/* C# RecAPI._IOSTREAM_CB: the handlers, in this order. Open modes are RC_CREATE/RC_WRITE
   flags, access modes those of access(2) (0: exists); seek origins are SEEK_SET/CUR/END. */
typedef struct IOSTREAM_CB
{
	void *(*open)(const WCHR *name, int32_t mode);
	int32_t (*read)(void *s, void *buf, int32_t n);
	int32_t (*write)(void *s, const void *buf, int32_t n);
	int64_t (*tell)(void *s);
	int64_t (*seek)(void *s, int64_t off, int32_t origin);
	int32_t (*close)(void *s);
	int32_t (*access)(const WCHR *name, int32_t mode);
	int32_t (*commit)(void *s);
	int32_t (*trim)(void *s);
	BOOL (*is_stream)(const WCHR *name);
} IOSTREAM_CB;

static IOSTREAM_CB g_io;
static int g_io_on = FALSE;

/* RECERR kRecSetIOStreamCB(const IOSTREAM_CB *api)
   Installs the host's handlers (NULL uninstalls them): from then on every disk name the
   host's is_stream claims is opened, read, written and checked through them. */
KAPI_EXPORT RECERR kRecSetIOStreamCB(const IOSTREAM_CB *api)
{
	void *const *slot = (void *const *)api;
	for (size_t i = 0; api != NULL && i < sizeof(*api) / sizeof(void *); i++)
		if (slot[i] == NULL)
			return kapi_error(RECERR_InvalidArgument, "kRecSetIOStreamCB: handler %zu is missing", i);
	kapi_lock();
	if (api != NULL)
		g_io = *api;
	g_io_on = api != NULL;
	kapi_unlock();
	return RECERR_OK;
}

/* The UTF-16 name when the host's handlers serve the disk name, else NULL (malloc'd). */
static WCHR *host_name(const char *name)
{
	WCHR *w;
	if (!g_io_on || kapi_is_memfile_name(name) || (w = kapi_utf8_to_utf16(name)) == NULL)
		return NULL;
	if (g_io.is_stream(w))
		return w;
	free(w);
	return NULL;
}

/* The cookie: the host's stream and whether it is written (then committed on close). */
typedef struct { void *h; int write; } hoststream;

static ssize_t host_read(void *c, char *buf, size_t n)
{
	int32_t r = g_io.read(((hoststream *)c)->h, buf, n > INT32_MAX ? INT32_MAX : (int32_t)n);
	return r < 0 ? -1 : r;
}

static ssize_t host_write(void *c, const char *buf, size_t n)
{
	int32_t r = g_io.write(((hoststream *)c)->h, buf, n > INT32_MAX ? INT32_MAX : (int32_t)n);
	return r < 0 ? -1 : r;
}

static int host_seek(void *c, off64_t *off, int whence)
{
	int64_t r = g_io.seek(((hoststream *)c)->h, *off, whence);
	if (r < 0)
		return -1;
	*off = r;
	return 0;
}

static int host_close(void *c)
{
	hoststream *s = c;
	int r = (s->write && g_io.commit(s->h) != 0) | (g_io.close(s->h) != 0);
	free(s);
	return r ? -1 : 0;
}

/* fopen for a disk name, through the host's handlers when they serve it: "w" opens with
   RC_CREATE and trims, "a" opens an existing stream at its end. Sets errno on failure. */
static FILE *disk_open(const char *name, const char *mode)
{
	cookie_io_functions_t io = { host_read, host_write, host_seek, host_close };
	WCHR *w = host_name(name);
	hoststream *s;
	FILE *f = NULL;
	int exists, create;
	if (w == NULL)
		return fopen(name, mode);
	exists = g_io.access(w, 0) == 0;
	create = mode[0] == 'w' || (mode[0] == 'a' && !exists);
	if ((s = calloc(1, sizeof(*s))) == NULL)
		errno = ENOMEM;
	else
	{
		s->write = mode[0] != 'r' || strchr(mode, '+') != NULL;
		s->h = g_io.open(w, (s->write ? RC_WRITE : 0) | (create ? RC_CREATE : 0));
		errno = s->h == NULL && !exists && !create ? ENOENT : EIO;
		if (s->h != NULL && (mode[0] != 'w' || g_io.trim(s->h) == 0) && (mode[0] != 'a' || g_io.seek(s->h, 0, SEEK_END) >= 0))
			f = fopencookie(s, mode, io);
		if (f == NULL && s->h != NULL)
			g_io.close(s->h);
		if (f == NULL)
			free(s);
	}
	free(w);
	return f;
}

/* ---- files by name ---- */

int kapi_file_exists(const char *name)
{
	int r;
	if (name == NULL)
		return FALSE;
	if (!kapi_is_memfile_name(name))
	{
		WCHR *w = host_name(name);
		r = w != NULL ? g_io.access(w, 0) == 0 : access(name, F_OK) == 0;
		free(w);
		return r;
	}
	kapi_lock();
	r = memfile_find(name) != NULL;
	kapi_unlock();
	return r;
}

RECERR kapi_file_read_all(const char *name, unsigned char **data, size_t *size)
{
	*data = NULL;
	*size = 0;
	if (name == NULL)
		return kapi_error(RECERR_InvalidArgument, "no file name given");
	if (kapi_is_memfile_name(name))
	{
		memfile *m;
		unsigned char *d;
		kapi_lock();
		m = memfile_find(name);
		if (m == NULL)
		{
			kapi_unlock();
			return kapi_error(RECERR_FileNotFound, "there is no engine file '%s'", name);
		}
		d = malloc(m->size + 1);
		if (d == NULL)
		{
			kapi_unlock();
			return kapi_error(RECERR_OutOfMemoryError, "no memory for %zu bytes of '%s'", m->size, name);
		}
		if (m->size > 0)
			memcpy(d, m->data, m->size);
		d[m->size] = 0;
		*data = d;
		*size = m->size;
		kapi_unlock();
		return RECERR_OK;
	}
	else
	{
		FILE *f = disk_open(name, "rb");
		unsigned char *d = NULL;
		size_t n = 0, cap = 0;
		if (f == NULL)
		{
			int e = errno;
			return kapi_error_ext(e == ENOENT ? RECERR_FileNotFound : RECERR_FileIOError, e,
				"cannot open '%s': %s", name, strerror(e));
		}
		for (;;)
		{
			size_t got;
			if (cap - n < 65536)
			{
				unsigned char *nd = realloc(d, cap + 65536 + 1);
				if (nd == NULL)
				{
					free(d);
					fclose(f);
					return kapi_error(RECERR_OutOfMemoryError, "no memory to read '%s'", name);
				}
				d = nd;
				cap += 65536;
			}
			got = fread(d + n, 1, cap - n, f);
			n += got;
			if (got == 0)
				break;
		}
		if (ferror(f))
		{
			int e = errno;
			free(d);
			fclose(f);
			return kapi_error_ext(RECERR_FileIOError, e, "cannot read '%s': %s", name, strerror(e));
		}
		fclose(f);
		d[n] = 0;
		*data = d;
		*size = n;
		return RECERR_OK;
	}
}

RECERR kapi_file_write_all(const char *name, const void *data, size_t size, int append)
{
	if (name == NULL)
		return kapi_error(RECERR_InvalidArgument, "no file name given");
	if (kapi_is_memfile_name(name))
	{
		RECERR rc;
		kapi_lock();
		rc = memfile_store(name, data, size, append);
		kapi_unlock();
		return rc;
	}
	else
	{
		FILE *f = disk_open(name, append ? "ab" : "wb");
		if (f == NULL)
		{
			int e = errno;
			return kapi_error_ext(e == ENOENT ? RECERR_FileNotFound : RECERR_FileIOError, e,
				"cannot create '%s': %s", name, strerror(e));
		}
		if ((size > 0 && fwrite(data, 1, size, f) != size) | (fclose(f) != 0))
		{
			int e = errno;
			return kapi_error_ext(RECERR_FileIOError, e, "cannot write '%s': %s", name, strerror(e));
		}
		return RECERR_OK;
	}
}

RECERR kapi_file_remove(const char *name)
{
	WCHR *w;
	if (name == NULL)
		return kapi_error(RECERR_InvalidArgument, "no file name given");
	if (kapi_is_memfile_name(name))
	{
		memfile **pm;
		kapi_lock();
		for (pm = &g_memfiles; *pm != NULL; pm = &(*pm)->next)
		{
			if (strcmp((*pm)->name, name) == 0)
			{
				memfile *m = *pm;
				*pm = m->next;
				free(m->name);
				free(m->data);
				free(m);
				kapi_unlock();
				return RECERR_OK;
			}
		}
		kapi_unlock();
		return kapi_error(RECERR_FileNotFound, "there is no engine file '%s'", name);
	}
	if ((w = host_name(name)) != NULL)
	{
		free(w);
		return kapi_error(RECERR_FileIOError, "cannot remove '%s': the host's stream handlers remove nothing", name);
	}
	if (unlink(name) != 0)
	{
		int e = errno;
		return kapi_error_ext(e == ENOENT ? RECERR_FileNotFound : RECERR_FileIOError, e,
			"cannot remove '%s': %s", name, strerror(e));
	}
	return RECERR_OK;
}

/* ---- stdio streams on memory files ---- */

typedef struct memstream
{
	char *name;
	unsigned char *buf;
	size_t size, cap, pos;
	int writable, append;
} memstream;

static ssize_t memstream_read(void *cookie, char *out, size_t n)
{
	memstream *s = cookie;
	size_t left = s->pos < s->size ? s->size - s->pos : 0;
	if (n > left)
		n = left;
	memcpy(out, s->buf + s->pos, n);
	s->pos += n;
	return (ssize_t)n;
}

static ssize_t memstream_write(void *cookie, const char *in, size_t n)
{
	memstream *s = cookie;
	if (!s->writable)
		return -1;
	if (s->append)
		s->pos = s->size;
	if (s->pos + n > s->cap)
	{
		size_t cap = (s->pos + n) * 2 + 256;
		unsigned char *nb = realloc(s->buf, cap);
		if (nb == NULL)
			return -1;
		s->buf = nb;
		s->cap = cap;
	}
	if (s->pos > s->size)
		memset(s->buf + s->size, 0, s->pos - s->size);
	memcpy(s->buf + s->pos, in, n);
	s->pos += n;
	if (s->pos > s->size)
		s->size = s->pos;
	return (ssize_t)n;
}

static int memstream_seek(void *cookie, off64_t *offset, int whence)
{
	memstream *s = cookie;
	off64_t base = whence == SEEK_SET ? 0 : whence == SEEK_CUR ? (off64_t)s->pos : (off64_t)s->size;
	if (base + *offset < 0)
		return -1;
	s->pos = (size_t)(base + *offset);
	*offset = (off64_t)s->pos;
	return 0;
}

static int memstream_close(void *cookie)
{
	memstream *s = cookie;
	int r = 0;
	if (s->writable)
		r = kapi_file_write_all(s->name, s->buf, s->size, FALSE) == RECERR_OK ? 0 : -1;
	free(s->name);
	free(s->buf);
	free(s);
	return r;
}

FILE *kapi_file_open(const char *name, const char *mode)
{
	memstream *s;
	FILE *f;
	cookie_io_functions_t io = { memstream_read, memstream_write, memstream_seek, memstream_close };
	int reading = mode[0] == 'r', appending = mode[0] == 'a', plus = strchr(mode, '+') != NULL;

	if (name == NULL)
	{
		kapi_error(RECERR_InvalidArgument, "no file name given");
		return NULL;
	}
	if (!kapi_is_memfile_name(name))
	{
		f = disk_open(name, mode);
		if (f == NULL)
		{
			int e = errno;
			kapi_error_ext(e == ENOENT ? RECERR_FileNotFound : RECERR_FileIOError, e,
				"cannot open '%s': %s", name, strerror(e));
		}
		return f;
	}

	s = calloc(1, sizeof(memstream));
	if (s == NULL || (s->name = kapi_strdup(name)) == NULL)
	{
		free(s);
		kapi_error(RECERR_OutOfMemoryError, "no memory to open '%s'", name);
		return NULL;
	}
	s->writable = !reading || plus;
	s->append = appending;
	if (reading || appending)
	{
		RECERR rc = kapi_file_read_all(name, &s->buf, &s->size);
		if (rc != RECERR_OK && !(appending && rc == RECERR_FileNotFound))
		{
			free(s->name);
			free(s);
			return NULL;
		}
		s->cap = s->size;
		s->pos = appending ? s->size : 0;
	}
	f = fopencookie(s, mode, io);
	if (f == NULL)
	{
		free(s->name);
		free(s->buf);
		free(s);
		kapi_error(RECERR_OutOfMemoryError, "no memory to open '%s'", name);
	}
	return f;
}

/* ---- the exported engine file calls ---- */

/* An open engine file: its contents are kept in memory and written to the named file when it
   is closed. */
typedef struct kfile
{
	char *name;
	unsigned char *buf;
	size_t size, cap;
	int writable;
	struct kfile *next;
} kfile;

static kfile *g_kfiles = NULL;

/* Callers hold the lock. */
static kfile *kfile_find(HKRECFILE h)
{
	kfile *k;
	for (k = g_kfiles; k != NULL; k = k->next)
	{
		if ((void *)k == h)
			return k;
	}
	return NULL;
}

/* RECERR kRecOpenW(LPCWSTR path, FILEOPENFLAGS flags, HKRECFILE *file)
   Opens an engine file. RC_CREATE creates it, emptying a file that exists; without RC_CREATE
   the file must exist. RC_WRITE opens it for writing: what kRecWrite writes follows the
   contents it had, and the file gets the result when it is closed. */
KAPI_EXPORT RECERR kRecOpenW(const WCHR *path, int32_t flags, HKRECFILE *file)
{
	kfile *k;
	char *name;
	RECERR rc;

	*file = NULL;
	if (path == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecOpenW: no file name given");
	if ((flags & ~(RC_CREATE | RC_WRITE)) != 0)
		return kapi_error(RECERR_InvalidArgument, "kRecOpenW: unknown open flags 0x%x", (unsigned)flags);
	name = kapi_utf16_to_utf8(path);
	k = calloc(1, sizeof(kfile));
	if (name == NULL || k == NULL)
	{
		free(name);
		free(k);
		return kapi_error(RECERR_OutOfMemoryError, "kRecOpenW: out of memory");
	}
	k->name = name;
	k->writable = (flags & RC_WRITE) != 0;
	if (flags & RC_CREATE)
	{
		/* the file exists (empty) from now on, so a bad path fails here */
		rc = kapi_file_write_all(name, "", 0, FALSE);
	}
	else
	{
		rc = kapi_file_read_all(name, &k->buf, &k->size);
		k->cap = k->size;
	}
	if (rc != RECERR_OK)
	{
		free(k->buf);
		free(k->name);
		free(k);
		return rc;
	}
	kapi_lock();
	k->next = g_kfiles;
	g_kfiles = k;
	kapi_unlock();
	*file = k;
	return RECERR_OK;
}

/* RECERR kRecWrite(HKRECFILE file, const void *buffer, UINT count, UINT *written) */
KAPI_EXPORT RECERR kRecWrite(HKRECFILE file, const void *buffer, uint32_t count, uint32_t *written)
{
	kfile *k;
	*written = 0;
	kapi_lock();
	k = kfile_find(file);
	if (k == NULL)
	{
		kapi_unlock();
		return kapi_error(RECERR_InvalidHandle, "kRecWrite: not an open engine file");
	}
	if (!k->writable)
	{
		kapi_unlock();
		return kapi_error(RECERR_InvalidArgument, "kRecWrite: '%s' was not opened for writing", k->name);
	}
	if (count > 0 && buffer == NULL)
	{
		kapi_unlock();
		return kapi_error(RECERR_InvalidArgument, "kRecWrite: no buffer given");
	}
	if (k->size + count > k->cap)
	{
		size_t cap = (k->size + count) * 2 + 256;
		unsigned char *nb = realloc(k->buf, cap);
		if (nb == NULL)
		{
			kapi_unlock();
			return kapi_error(RECERR_OutOfMemoryError, "kRecWrite: out of memory");
		}
		k->buf = nb;
		k->cap = cap;
	}
	if (count > 0)
		memcpy(k->buf + k->size, buffer, count);
	k->size += count;
	*written = count;
	kapi_unlock();
	return RECERR_OK;
}

/* RECERR kRecClose(HKRECFILE file)
   Closes an engine file; a file opened for writing gets what was written. */
KAPI_EXPORT RECERR kRecClose(HKRECFILE file)
{
	kfile **pk, *k = NULL;
	RECERR rc = RECERR_OK;
	kapi_lock();
	for (pk = &g_kfiles; *pk != NULL; pk = &(*pk)->next)
	{
		if ((void *)*pk == file)
		{
			k = *pk;
			*pk = k->next;
			break;
		}
	}
	kapi_unlock();
	if (k == NULL)
		return kapi_error(RECERR_InvalidHandle, "kRecClose: not an open engine file");
	if (k->writable)
		rc = kapi_file_write_all(k->name, k->buf, k->size, FALSE);
	free(k->name);
	free(k->buf);
	free(k);
	return rc;
}

/* RECERR kRecRemoveW(LPCWSTR path, void **block, size_t *size)
   Removes an engine file and hands back its contents as a block of size bytes, which the
   caller releases with kRecFree. */
KAPI_EXPORT RECERR kRecRemoveW(const WCHR *path, void **block, size_t *size)
{
	char *name;
	unsigned char *data = NULL;
	size_t n = 0;
	RECERR rc;

	*block = NULL;
	*size = 0;
	if (path == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecRemoveW: no file name given");
	name = kapi_utf16_to_utf8(path);
	if (name == NULL)
		return kapi_error(RECERR_OutOfMemoryError, "kRecRemoveW: out of memory");
	rc = kapi_file_read_all(name, &data, &n);
	if (rc == RECERR_OK)
		rc = kapi_file_remove(name);
	free(name);
	if (rc != RECERR_OK)
	{
		free(data);
		return rc;
	}
	*block = data;
	*size = n;
	return RECERR_OK;
}
