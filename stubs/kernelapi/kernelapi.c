/*
 * kernelapi.c - stand-in for the closed kernelapi OCR engine library, built for this project's
 * tests and example (see kernelapi.h).
 *
 * Engine start and quit, the engine's identity, the last error and the result code tables,
 * memory handed to the caller, settings collections (sessions) and their progress monitors,
 * and the API log calls.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdarg.h>
#include <stdlib.h>
#include <string.h>

#include "kernelapi.h"

/* The engine version the stand-in reports: the API version of the wrapper it serves
   (RecAPI.RECAPI_VERSION). */
#define KAPI_ENGINE_VERSION 2210

/* The most settings collections alive at once. */
#define KAPI_MAX_SESSIONS 65536

/* ---- lock ---- */

static pthread_mutex_t g_lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;

void kapi_lock(void)
{
	pthread_mutex_lock(&g_lock);
}

void kapi_unlock(void)
{
	pthread_mutex_unlock(&g_lock);
}

/* ---- engine state ---- */

typedef struct session
{
	void *values;           /* the settings values of this collection (settings.c) */
	PROGMON_CB progmon;
	void *progmon_context;
} session;

static int g_initialized = FALSE;
static char g_serial[32];

/* sessions[sid]; NULL where no collection lives. Ids are not reused within a process, so a
   wrapper still holding the id of a deleted collection cannot reach a newer one. */
static session **g_sessions = NULL;
static int g_session_cap = 0;
static int g_next_sid = 0;
static int g_live_sessions = 0;

int kapi_is_initialized(void)
{
	int r;
	kapi_lock();
	r = g_initialized;
	kapi_unlock();
	return r;
}

/* ---- errors ---- */

typedef struct last_error
{
	RECERR code;
	int ext;
	char text[1024];
} last_error;

static __thread last_error t_error;

static void record_error(RECERR rc, int ext, const char *fmt, va_list ap)
{
	t_error.code = rc;
	t_error.ext = ext;
	vsnprintf(t_error.text, sizeof(t_error.text), fmt, ap);
}

RECERR kapi_error(RECERR rc, const char *fmt, ...)
{
	va_list ap;
	va_start(ap, fmt);
	record_error(rc, 0, fmt, ap);
	va_end(ap);
	return rc;
}

RECERR kapi_error_ext(RECERR rc, int ext, const char *fmt, ...)
{
	va_list ap;
	va_start(ap, fmt);
	record_error(rc, ext, fmt, ap);
	va_end(ap);
	return rc;
}

typedef struct recerr_entry
{
	RECERR code;
	const char *symbol;
	const char *text;
} recerr_entry;

#define KAPI_RECERR_TABLE_ITEM(name, value, text) { name, #name, text },
static const recerr_entry g_recerr_table[] =
{
	KAPI_RECERR_LIST(KAPI_RECERR_TABLE_ITEM)
};
#undef KAPI_RECERR_TABLE_ITEM

static const recerr_entry *recerr_lookup(RECERR rc)
{
	size_t i;
	for (i = 0; i < sizeof(g_recerr_table) / sizeof(g_recerr_table[0]); i++)
	{
		if (g_recerr_table[i].code == rc)
			return &g_recerr_table[i];
	}
	return NULL;
}

const char *kapi_recerr_symbol(RECERR rc)
{
	const recerr_entry *e = recerr_lookup(rc);
	return e != NULL ? e->symbol : NULL;
}

const char *kapi_recerr_text(RECERR rc)
{
	const recerr_entry *e = recerr_lookup(rc);
	return e != NULL ? e->text : NULL;
}

/* Writes s to f with the XML specials escaped. */
static void put_xml(FILE *f, const char *s)
{
	for (; *s != 0; s++)
	{
		switch (*s)
		{
			case '&': fputs("&amp;", f); break;
			case '<': fputs("&lt;", f); break;
			case '>': fputs("&gt;", f); break;
			case '"': fputs("&quot;", f); break;
			default: fputc(*s, f); break;
		}
	}
}

/* RECERR kRecGetLastErrorExW(int *ext, LPWSTR *text, LPWSTR *xml)
   Returns the calling thread's last error code. Each output is optional (NULL to skip): the
   extended code (the system errno where a system call failed, else 0), the message and an XML
   form of the same information; the strings are released with kRecFree. */
KAPI_EXPORT RECERR kRecGetLastErrorExW(int32_t *ext, WCHR **text, WCHR **xml)
{
	if (ext != NULL)
		*ext = t_error.ext;
	if (text != NULL)
		*text = kapi_utf8_to_utf16(t_error.text);
	if (xml != NULL)
	{
		char *buf = NULL;
		size_t len = 0;
		const char *sym = kapi_recerr_symbol(t_error.code);
		FILE *f = open_memstream(&buf, &len);
		if (f != NULL)
		{
			fprintf(f, "<Error code=\"0x%08X\" symbol=\"", (unsigned)t_error.code);
			put_xml(f, sym != NULL ? sym : "");
			fprintf(f, "\" extended=\"%d\">", t_error.ext);
			put_xml(f, t_error.text);
			fputs("</Error>", f);
			fclose(f);
		}
		*xml = kapi_utf8_to_utf16(buf != NULL ? buf : "");
		free(buf);
	}
	return t_error.code;
}

/* RETCODEINFO kRecGetErrorInfo(RECERR rc, LPCSTR *symbol)
   Tells whether rc is success, a warning or an error of the engine, and gives its symbolic
   name (owned by the engine; a code it does not know gets its hexadecimal form). */
KAPI_EXPORT RETCODEINFO kRecGetErrorInfo(RECERR rc, const char **symbol)
{
	static __thread char hex[16];
	const char *sym = kapi_recerr_symbol(rc);
	if (sym == NULL)
	{
		snprintf(hex, sizeof(hex), "0x%08X", (unsigned)rc);
		sym = hex;
	}
	if (symbol != NULL)
		*symbol = sym;
	if (kapi_recerr_symbol(rc) == NULL)
		return RCI_UNKNOWN;
	if (rc == RECERR_OK)
		return RCI_SUCCESS;
	return rc < 0 ? RCI_ERROR : RCI_WARNING;
}

/* RECERR kRecGetErrorUIText(RECERR rc, int ext, LPCSTR text, LPSTR buffer, int *size)
   Builds a user-facing text from a result code, its extended code and the error text that
   kRecGetLastError gave. *size is the buffer's size in characters; when the buffer is NULL or
   too small, *size is set to the size needed (with the terminating zero). */
KAPI_EXPORT RECERR kRecGetErrorUIText(RECERR rc, int32_t ext, const char *text, char *buffer, int32_t *size)
{
	char *out = NULL, unknown[48], extended[48] = "";
	const char *desc = kapi_recerr_text(rc);
	int more = text != NULL && text[0] != 0, len;
	RECERR result = RECERR_OK;

	if (desc == NULL)
	{
		snprintf(unknown, sizeof(unknown), "Unknown result code 0x%08X.", (unsigned)rc);
		desc = unknown;
	}
	if (ext != 0)
		snprintf(extended, sizeof(extended), " (extended code %d)", ext);
	len = asprintf(&out, "%s%s%s%s", desc, more ? " " : "", more ? text : "", extended);
	if (len < 0)
		return kapi_error(RECERR_OutOfMemoryError, "kRecGetErrorUIText: out of memory");
	if (buffer != NULL && *size >= len + 1)
		memcpy(buffer, out, len + 1);
	else if (buffer != NULL)
		result = kapi_error(SE_BUFFER_TOO_SMALL, "kRecGetErrorUIText: the text needs %d characters", len + 1);
	*size = len + 1;
	free(out);
	return result;
}

/* ---- memory ---- */

/* RECERR kRecFree(void *block)
   Releases memory the engine handed to the caller. */
KAPI_EXPORT RECERR kRecFree(void *block)
{
	free(block);
	return RECERR_OK;
}

/* ---- sessions ---- */

int kapi_sid_valid(int sid)
{
	int r;
	kapi_lock();
	r = g_initialized && sid >= 0 && sid < g_session_cap && g_sessions[sid] != NULL;
	kapi_unlock();
	return r;
}

RECERR kapi_check_sid(int sid, const char *func)
{
	if (!g_initialized)
		return kapi_error(RECERR_NotInitialized, "%s: the engine has not been started", func);
	if (!kapi_sid_valid(sid))
		return kapi_error(RECERR_InvalidSID, "%s: there is no settings collection %d", func, sid);
	return RECERR_OK;
}

void *kapi_session_values(int sid)
{
	void *v = NULL;
	kapi_lock();
	if (kapi_sid_valid(sid))
		v = g_sessions[sid]->values;
	kapi_unlock();
	return v;
}

/* Creates a session holding a copy of the values of copy_from (NULL: all defaults), with the
   id sid, or with the next free id when sid is -1. Returns the id, or -1. Callers hold the
   lock. */
static int session_create(void *copy_from, int sid)
{
	session *s;
	if (g_live_sessions >= KAPI_MAX_SESSIONS)
	{
		kapi_error(RECERR_NoMoreSID, "kRecCreateSettingsCollection: %d settings collections exist already", g_live_sessions);
		return -1;
	}
	if (sid < 0)
		sid = g_next_sid;
	if (sid >= g_session_cap)
	{
		int cap = g_session_cap == 0 ? 64 : g_session_cap * 2;
		session **ns = realloc(g_sessions, (size_t)cap * sizeof(session *));
		if (ns == NULL)
		{
			kapi_error(RECERR_OutOfMemoryError, "kRecCreateSettingsCollection: out of memory");
			return -1;
		}
		memset(ns + g_session_cap, 0, (size_t)(cap - g_session_cap) * sizeof(session *));
		g_sessions = ns;
		g_session_cap = cap;
	}
	s = calloc(1, sizeof(session));
	if (s == NULL || (s->values = kapi_settings_session_new(copy_from)) == NULL)
	{
		free(s);
		kapi_error(RECERR_OutOfMemoryError, "kRecCreateSettingsCollection: out of memory");
		return -1;
	}
	g_sessions[sid] = s;
	g_live_sessions++;
	if (sid >= g_next_sid)
		g_next_sid = sid + 1;
	return sid;
}

static void session_delete(int sid)
{
	session *s = g_sessions[sid];
	g_sessions[sid] = NULL;
	g_live_sessions--;
	kapi_settings_session_free(s->values);
	kapi_scanner_session_free(sid);
	free(s);
}

/* int kRecCreateSettingsCollection(int source_sid)
   Creates a settings collection holding a copy of the values of collection source_sid and
   returns its id, or -1 when none can be created. */
KAPI_EXPORT int32_t kRecCreateSettingsCollection(int32_t source_sid)
{
	int sid;
	kapi_lock();
	if (kapi_check_sid(source_sid, "kRecCreateSettingsCollection") != RECERR_OK)
	{
		kapi_unlock();
		return -1;
	}
	sid = session_create(g_sessions[source_sid]->values, -1);
	if (sid >= 0)
		kapi_scanner_session_copy(source_sid, sid);
	kapi_unlock();
	return sid;
}

/* RECERR kRecDeleteSettingsCollection(int sid)
   Deletes a settings collection and its progress monitor. The base collection (0) stays.
   A collection that is already gone (deleted before, or with the engine by kRecQuit) needs
   nothing more, so deleting it succeeds; an id the engine never gave fails. */
KAPI_EXPORT RECERR kRecDeleteSettingsCollection(int32_t sid)
{
	RECERR rc = RECERR_OK;
	kapi_lock();
	if (sid == 0)
		rc = kapi_error(RECERR_InvalidArgument, "kRecDeleteSettingsCollection: the base collection 0 cannot be deleted");
	else if (sid < 0 || sid >= g_next_sid)
		rc = kapi_error(RECERR_InvalidSID, "kRecDeleteSettingsCollection: there is no settings collection %d", sid);
	else if (g_initialized && g_sessions[sid] != NULL)
		session_delete(sid);
	kapi_unlock();
	return rc;
}

/* RECERR kRecSetDefaults(int sid)
   Sets every setting of the recognition core (the "Kernel" subtree) of the collection back
   to its default. */
KAPI_EXPORT RECERR kRecSetDefaults(int32_t sid)
{
	RECERR rc;
	kapi_lock();
	rc = kapi_check_sid(sid, "kRecSetDefaults");
	if (rc == RECERR_OK)
		kapi_settings_session_reset_kernel(g_sessions[sid]->values);
	kapi_unlock();
	return rc;
}

/* ---- progress monitor ---- */

/* RECERR kRecSetCBProgMon(int sid, PROGMON_CB callback, void *context)
   Registers the progress monitor of a settings collection (NULL removes it). Long operations
   done with this collection call it with the percentage done. */
KAPI_EXPORT RECERR kRecSetCBProgMon(int32_t sid, PROGMON_CB callback, void *context)
{
	RECERR rc;
	kapi_lock();
	rc = kapi_check_sid(sid, "kRecSetCBProgMon");
	if (rc == RECERR_OK)
	{
		g_sessions[sid]->progmon = callback;
		g_sessions[sid]->progmon_context = callback != NULL ? context : NULL;
	}
	kapi_unlock();
	return rc;
}

int kapi_progress(int sid, int percent)
{
	PROGMON_CB cb = NULL;
	void *ctx = NULL;
	kapi_lock();
	if (kapi_sid_valid(sid))
	{
		cb = g_sessions[sid]->progmon;
		ctx = g_sessions[sid]->progmon_context;
	}
	kapi_unlock();
	if (percent < 0)
		percent = 0;
	if (percent > 100)
		percent = 100;
	/* called without the lock, so the monitor may call back into the engine */
	return cb != NULL ? cb(percent, ctx) != FALSE : TRUE;
}

/* ---- start and quit ---- */

/* RECERR kRecInit(LPCSTR company, LPCSTR product)
   Starts the engine: builds the settings tree and the base settings collection (0). Starting
   it again before kRecQuit changes nothing and gives the warning RECERR_AlreadyInitialized. */
KAPI_EXPORT RECERR kRecInit(const char *company, const char *product)
{
	uint32_t h = 2166136261u;
	const char *p;

	kapi_lock();
	if (g_initialized)
	{
		kapi_unlock();
		return kapi_error(RECERR_AlreadyInitialized, "kRecInit: the engine was already started");
	}
	kapi_settings_init();
	g_initialized = TRUE;
	/* the base collection is always 0 */
	if (session_create(NULL, 0) != 0)
	{
		g_initialized = FALSE;
		kapi_settings_quit();
		kapi_unlock();
		return kapi_error(RECERR_OutOfMemoryError, "kRecInit: out of memory");
	}
	/* the serial number is derived from the company and product names the engine was started
	   with (FNV-1a) */
	for (p = company != NULL ? company : ""; *p != 0; p++)
		h = (h ^ (unsigned char)*p) * 16777619u;
	h = (h ^ '/') * 16777619u;
	for (p = product != NULL ? product : ""; *p != 0; p++)
		h = (h ^ (unsigned char)*p) * 16777619u;
	snprintf(g_serial, sizeof(g_serial), "KAPI-%04X-%04X", (unsigned)(h >> 16), (unsigned)(h & 0xFFFF));
	kapi_unlock();
	return RECERR_OK;
}

/* RECERR kRecQuit(void)
   Stops the engine: deletes every settings collection and the settings tree. */
KAPI_EXPORT RECERR kRecQuit(void)
{
	int sid;
	kapi_lock();
	if (!g_initialized)
	{
		kapi_unlock();
		return kapi_error(RECERR_NotInitialized, "kRecQuit: the engine has not been started");
	}
	for (sid = 0; sid < g_session_cap; sid++)
	{
		if (g_sessions[sid] != NULL)
			session_delete(sid);
	}
	kapi_settings_quit();
	g_initialized = FALSE;
	kapi_unlock();
	return RECERR_OK;
}

/* ---- identity ---- */

/* int kRecGetVersion(void) */
KAPI_EXPORT int32_t kRecGetVersion(void)
{
	return KAPI_ENGINE_VERSION;
}

/* RECERR kRecGetSerialNumber(LPSTR buffer, int size)
   The serial number of the started engine, derived from the company and product names given
   to kRecInit. */
KAPI_EXPORT RECERR kRecGetSerialNumber(char *buffer, int32_t size)
{
	RECERR rc;
	kapi_lock();
	if (!g_initialized)
		rc = kapi_error(RECERR_NotInitialized, "kRecGetSerialNumber: the engine has not been started");
	else
		rc = kapi_copy_str("kRecGetSerialNumber", buffer, size, g_serial);
	kapi_unlock();
	return rc;
}

/* Copies the string setting name of collection sid into the caller's buffer. */
static RECERR setting_out(int sid, const char *func, const char *name, char *buffer, int32_t size)
{
	const char *value = NULL;
	RECERR rc;
	kapi_lock();
	rc = kapi_check_sid(sid, func);
	if (rc == RECERR_OK && (rc = kapi_setting_string(sid, name, &value)) != RECERR_OK)
		kapi_error(rc, "%s: the setting %s cannot be read", func, name);
	if (rc == RECERR_OK)
		rc = kapi_copy_str(func, buffer, size, value != NULL ? value : "");
	kapi_unlock();
	return rc;
}

/* RECERR kRecGetUILang(LPSTR buffer, int size)
   The user interface language: the value of the setting Global.UILanguage in the base
   collection. */
KAPI_EXPORT RECERR kRecGetUILang(char *buffer, int32_t size)
{
	return setting_out(0, "kRecGetUILang", "Global.UILanguage", buffer, size);
}

/* The recognition modules the stand-in has: one, its OCR module. */
static const KRECMODULEINFO g_modules[] =
{
	{ 1, KAPI_ENGINE_VERSION },
};

/* RECERR kRecGetModulesInfo(KRECMODULEINFO **modules, size_t *count)
   The list of the engine's recognition modules; the list is owned by the engine. */
KAPI_EXPORT RECERR kRecGetModulesInfo(const KRECMODULEINFO **modules, size_t *count)
{
	*modules = NULL;
	*count = 0;
	if (!kapi_is_initialized())
		return kapi_error(RECERR_NotInitialized, "kRecGetModulesInfo: the engine has not been started");
	*modules = g_modules;
	*count = sizeof(g_modules) / sizeof(g_modules[0]);
	return RECERR_OK;
}

/* RECERR kRecSetMorFaxed(int sid, BOOL on), kRecGetMorFaxed(int sid, BOOL *on)
   Whether recognition looks for characters in poorly exposed faxes: kept in the collection. */
KAPI_EXPORT RECERR kRecSetMorFaxed(int32_t sid, BOOL on)
{
	RECERR rc;
	kapi_lock();
	rc = kapi_check_sid(sid, "kRecSetMorFaxed");
	if (rc == RECERR_OK)
		rc = kapi_setting_set_int(sid, "Kernel.OcrMgr.MorFaxed", on != FALSE);
	kapi_unlock();
	return rc;
}

KAPI_EXPORT RECERR kRecGetMorFaxed(int32_t sid, BOOL *on)
{
	RECERR rc;
	kapi_lock();
	*on = FALSE;
	rc = kapi_check_sid(sid, "kRecGetMorFaxed");
	if (rc == RECERR_OK)
		rc = kapi_setting_int(sid, "Kernel.OcrMgr.MorFaxed", on);
	kapi_unlock();
	return rc;
}

/* C# ArgTypes.HNR_BOXDATA. */
#pragma pack(push, 2)
typedef struct HNR_BOXDATA { int32_t box_height, box_width, box_space; } HNR_BOXDATA;
#pragma pack(pop)

/* RECERR kRecSetHnrParams(int sid, const HNR_BOXDATA *pCharbox, BOOL bSpaceincl)
   Keeps the handprint box sizes and the space inclusion flag in the collection's
   Kernel.Ocr.HNR settings. */
KAPI_EXPORT RECERR kRecSetHnrParams(int32_t sid, const HNR_BOXDATA *box, BOOL spaces)
{
	RECERR rc;
	kapi_lock();
	rc = kapi_check_sid(sid, "kRecSetHnrParams");
	if (rc == RECERR_OK && box == NULL)
		rc = kapi_error(RECERR_InvalidArgument, "kRecSetHnrParams: no box data given");
	if (rc == RECERR_OK && ((rc = kapi_setting_set_int(sid, "Kernel.Ocr.HNR.box_height", box->box_height)) != RECERR_OK
	    || (rc = kapi_setting_set_int(sid, "Kernel.Ocr.HNR.box_width", box->box_width)) != RECERR_OK
	    || (rc = kapi_setting_set_int(sid, "Kernel.Ocr.HNR.box_space", box->box_space)) != RECERR_OK
	    || (rc = kapi_setting_set_int(sid, "Kernel.Ocr.HNR.Spaces", spaces != FALSE)) != RECERR_OK))
		kapi_error(rc, "kRecSetHnrParams: the HNR settings cannot be written");
	kapi_unlock();
	return rc;
}

/* RECERR kRecGetTrainingFileName(int sid, LPSTR fileName, int buflen)
   The collection's training file name (setting Kernel.OcrMgr.Training.FileName). */
KAPI_EXPORT RECERR kRecGetTrainingFileName(int32_t sid, char *buffer, int32_t size)
{
	return setting_out(sid, "kRecGetTrainingFileName", "Kernel.OcrMgr.Training.FileName", buffer, size);
}

/* ---- API log ---- */

/* void *enter_recapiLogO(LPCSTR function, LPCSTR args, LPCSTR file, int line)
   Opens the log record of an API call and returns the handle leave_recapiLogO takes. The
   stand-in keeps no log: the handle only numbers the records. */
KAPI_EXPORT void *enter_recapiLogO(const char *function, const char *args, const char *file, int32_t line)
{
	static uintptr_t counter = 0;
	uintptr_t id;
	(void)function;
	(void)args;
	(void)file;
	(void)line;
	kapi_lock();
	id = ++counter;
	kapi_unlock();
	return (void *)id;
}

/* void leave_recapiLogO(void *log, LPCSTR function, int rc, LPCSTR file, int line) */
KAPI_EXPORT void leave_recapiLogO(void *log, const char *function, int32_t rc, const char *file, int32_t line)
{
	(void)log;
	(void)function;
	(void)rc;
	(void)file;
	(void)line;
}
