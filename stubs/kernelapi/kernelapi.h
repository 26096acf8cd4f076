/*
 * kernelapi.h - stand-in for the closed kernelapi OCR engine library.
 *
 * This library is not the real engine: it is a stand-in built for this project's tests and
 * example, so that the C# wrapper's DllImport("kernelapi") calls have something honest to talk
 * to. It exports only the functions the wrapper's jobs call, with the signatures the C#
 * declarations give (plain C calling convention on Linux), and computes its answers from its
 * input.
 *
 * This header is shared by every source file of the stand-in: the export macro, the handle
 * types, the result codes and the enums and structs that mirror the C# ArgTypes values and
 * layouts, and the internal helpers one part of the stand-in offers the others.
 */
#ifndef KERNELAPI_H
#define KERNELAPI_H

#include <stddef.h>
#include <stdint.h>
#include <stdio.h>

/* Functions marked KAPI_EXPORT are the library's exports; everything else stays hidden
   (the library is built with -fvisibility=hidden). */
#define KAPI_EXPORT __attribute__((visibility("default")))

/* Native BOOL: a 4-byte int. */
typedef int32_t BOOL;
#ifndef TRUE
#define TRUE 1
#define FALSE 0
#endif

/* Wide strings of the C# side (CharSet.Unicode, PtrToStringUni) are UTF-16. */
typedef uint16_t WCHR;

/* Handles: opaque pointers on the C# side (IntPtr). */
typedef void *HSETTING;     /* a node of the settings tree */
typedef void *HKRECFILE;    /* an engine file opened by kRecOpenW */

/* ---------------------------------------------------------------------------------------------
 * Result codes (C# ArgTypes.RECERR, an int enum).
 * Zero is success. An error has the severity bit 0x80000000 set (negative), a warning has it
 * clear (positive); both carry the facility bit 0x00040000 and the module id in bits 8 to 15.
 * X(name, value, description). The first block mirrors the C# enums RECERR and RECERRV4 (the
 * success aliases REC_OK, NOERROR, ... are all 0); the second block holds the codes the stand-in
 * adds for its own failures, in the same scheme.
 * ------------------------------------------------------------------------------------------- */
#define KAPI_RECERR_LIST(X) \
	X(RECERR_OK,                      0x00000000, "The call succeeded.") \
	X(RECERR_InvalidArgument,         0x8004C001, "An argument is out of range or otherwise not acceptable.") \
	X(RECERR_OutOfMemoryError,        0x8004C002, "Memory could not be allocated.") \
	X(SE_BUFFER_TOO_SMALL,            0x8004C101, "The buffer given for a setting value is too small.") \
	X(SE_INVALID_PARAMETER_TYPE,      0x8004C102, "The setting type does not fit the request.") \
	X(SE_UNINITIALIZED_DATA,          0x8004C103, "The data has not been initialized.") \
	X(RECERR_UnsupportedBitsPerPixel, 0x8004C40D, "The bits per pixel and palette combination of the image is not supported.") \
	X(RECERR_IP217,                   0x8004C4D9, "There was nothing to process.") \
	X(RCSCANNER_NOTAVAILABLE,         0x8004C501, "The scanner is not available.") \
	X(RCSCANNER_INTERFACE_NOTREADY,   0x8004C51B, "The scanner interface is not ready.") \
	X(RCSCANNER_NOTREADY,             0x8004C549, "The scanner is not ready.") \
	X(RecRestrictionsNotSetErr,       0x8004C601, "The PDF file has no restrictions set.") \
	X(RECERR_UnsupportedPixelFormat,  0x8004C708, "The pixel format of the bitmap is not supported.") \
	X(OCRCB_PP_NO_CODEPAGE,           0x0004C801, "There is no more code page to list.") \
	X(OCRCB_PP_LNG_NOT_FOUND,         0x0004C802, "There is no more language to list.") \
	X(RECERR_UDEndOfList,             0x0004D00B, "The end of the user dictionary section or item list was reached.") \
	X(RecWordNotFound,                0x0004E001, "No more occurrence of the searched words was found.") \
	\
	X(RECERR_NotInitialized,          0x8004C003, "The engine has not been started with kRecInit.") \
	X(RECERR_AlreadyInitialized,      0x0004C004, "The engine was already started.") \
	X(RECERR_InvalidSID,              0x8004C005, "There is no settings collection with this id.") \
	X(RECERR_NoMoreSID,               0x8004C006, "No more settings collection can be created.") \
	X(RECERR_InvalidHandle,           0x8004C007, "The handle is not valid.") \
	X(RECERR_FileNotFound,            0x8004C008, "The file does not exist.") \
	X(RECERR_FileIOError,             0x8004C009, "The file could not be read or written.") \
	X(RECERR_DCNotTrained,            0x8004CD01, "The document classification project is not trained.") \
	X(RECERR_BarTypesConflict,        0x0004C901, "Some of the barcode types print the same symbols; only one of them can be read.") \
	X(SE_NOT_FOUND,                   0x8004C104, "There is no setting with this name.") \
	X(SE_INVALID_HANDLE,              0x8004C105, "The setting handle is not valid.") \
	X(SE_INDEX_OUT_OF_RANGE,          0x8004C106, "The index is outside the setting's array or element list.") \
	X(SE_ALREADY_EXISTS,              0x8004C107, "A setting with this name already exists.") \
	X(SE_READ_ONLY,                   0x8004C108, "A built-in setting cannot be deleted.") \
	X(SE_FILE_SYNTAX,                 0x8004C109, "The settings file has a line the engine cannot read.") \
	X(RECERR_Canceled,                0x8004C201, "The progress monitor stopped the operation.") \
	X(RECERR_FormTemplateMismatch,    0x8004CF01, "The page does not fit its form template.")

#define KAPI_RECERR_ENUM_ITEM(name, value, text) name = (int32_t)(value),
typedef enum RECERR
{
	KAPI_RECERR_LIST(KAPI_RECERR_ENUM_ITEM)
} RECERR;
#undef KAPI_RECERR_ENUM_ITEM

/* Kind of a result code, returned by kRecGetErrorInfo (C# ArgTypes.RETCODEINFO, which names
   no values). */
typedef enum RETCODEINFO
{
	RCI_SUCCESS = 0,     /* zero */
	RCI_WARNING = 1,     /* a known warning code */
	RCI_ERROR = 2,       /* a known error code */
	RCI_UNKNOWN = 3      /* a code the engine does not know */
} RETCODEINFO;

/* ---------------------------------------------------------------------------------------------
 * Settings (C# ArgTypes.STSTYPES, STSFLAGS, SEnumTypeElement).
 * ------------------------------------------------------------------------------------------- */
typedef enum STSTYPES
{
	STSTYPES_NONE = 0,          /* a node that only groups other nodes and holds no value
	                               (the C# enum has no name for 0) */
	STSTYPES_INT = 1,
	STSTYPES_BOOL = 2,
	STSTYPES_ENUM = 3,
	STSTYPES_DOUBLE = 4,
	STSTYPES_STRING = 5,
	STSTYPES_USTRING = 6,
	STSTYPES_INT_ARRAY = 7,
	STSTYPES_BOOL_ARRAY = 8,
	STSTYPES_SET = 9,
	STSTYPES_ENUM_ARRAY = 10,
	STSTYPES_DOUBLE_ARRAY = 11
} STSTYPES;

/* Flags of a setting; 0 means no flag. The C# enum names no flag, so the stand-in stores
   whatever bits a creation call passes and reports them back. */
typedef int32_t STSFLAGS;

/* One element of an enumeration setting, as the C# side lays it out (_SEnumTypeElement:
   Sequential, Pack = 2). A list passed to kRecSettingCreateInt/IntArray ends with id == NULL. */
#pragma pack(push, 2)
typedef struct SEnumTypeElement
{
	const char *id;
	int32_t val;
} SEnumTypeElement;
#pragma pack(pop)

/* ---------------------------------------------------------------------------------------------
 * Engine identity (C# ArgTypes.KRECMODULEINFO: Sequential, Pack = 2, two ints).
 * ------------------------------------------------------------------------------------------- */
#pragma pack(push, 2)
typedef struct KRECMODULEINFO
{
	int32_t module;     /* RECOGNITIONMODULE */
	int32_t version;
} KRECMODULEINFO;
#pragma pack(pop)

/* ---------------------------------------------------------------------------------------------
 * Callbacks (C# ArgTypes.PROGMON_CB.CallBackDelegate: bool (int percent, IntPtr context)).
 * The monitor returns TRUE to go on and FALSE to ask the engine to stop.
 * ------------------------------------------------------------------------------------------- */
typedef BOOL (*PROGMON_CB)(int32_t percent, void *context);

/* ---------------------------------------------------------------------------------------------
 * Engine files (C# Objects.Engine.FILEOPENFLAGS). Without RC_WRITE a file is opened for
 * reading. A name starting with '*' is a file held in the engine's memory.
 * ------------------------------------------------------------------------------------------- */
#define RC_CREATE 1
#define RC_WRITE  2

/* =============================================================================================
 * Internal helpers shared by the stand-in's source files (not exported).
 * ============================================================================================= */

/* --- kernelapi.c: engine state, lock, errors --- */

/* One recursive lock guards all engine state; every export that touches it holds the lock. */
void kapi_lock(void);
void kapi_unlock(void);
/* An export body run under the lock: `LOCKED(helper(...));` returns the helper's result. */
#define LOCKED(expr) \
	do { RECERR locked_rc_; kapi_lock(); locked_rc_ = (expr); kapi_unlock(); return locked_rc_; } while (0)

/* TRUE between kRecInit and kRecQuit. */
int kapi_is_initialized(void);

/* Records a failure as the calling thread's last error (code, extended code, message built
   from fmt) and returns rc, so a failing export can end in `return kapi_error(rc, ...)`.
   kapi_error_ext also records an extended code (the system errno where one applies). */
RECERR kapi_error(RECERR rc, const char *fmt, ...) __attribute__((format(printf, 2, 3)));
RECERR kapi_error_ext(RECERR rc, int ext, const char *fmt, ...) __attribute__((format(printf, 3, 4)));

/* The symbol and the description of a result code (NULL for a code the engine does not know). */
const char *kapi_recerr_symbol(RECERR rc);
const char *kapi_recerr_text(RECERR rc);

/* --- kernelapi.c: settings collections (sessions) --- */

/* TRUE when sid names a live settings collection (sid 0, the base collection, lives from
   kRecInit to kRecQuit). */
int kapi_sid_valid(int sid);

/* Returns RECERR_OK, or records and returns the error for an engine that is not started or a
   sid that is not live. Callers hold the lock. */
RECERR kapi_check_sid(int sid, const char *func);

/* Calls the progress monitor registered for sid, if any, with percent (0 to 100). Returns TRUE
   to go on, FALSE when the monitor asked to stop. Long operations call it. */
int kapi_progress(int sid, int percent);

/* --- files.c: engine files by name --- */

/* Every stand-in call that reads or writes a file by name goes through these, so that both
   disk paths and '*'-prefixed engine memory files work. Names are UTF-8. Each returns
   RECERR_OK or records and returns the error. */
int kapi_is_memfile_name(const char *name);
RECERR kapi_file_read_all(const char *name, unsigned char **data, size_t *size);  /* malloc'd */
RECERR kapi_file_write_all(const char *name, const void *data, size_t size, int append);
RECERR kapi_file_remove(const char *name);
int kapi_file_exists(const char *name);
/* A stdio stream on a file of either kind; mode as for fopen ("rb", "wb", "ab"). A memory file
   opened for writing gets its new contents when the stream is closed with fclose. Returns NULL
   and records the error when the file cannot be opened. */
FILE *kapi_file_open(const char *name, const char *mode);

/* --- strings.c: UTF-16 helpers --- */
size_t kapi_wcslen(const WCHR *s);
WCHR *kapi_wcsdup(const WCHR *s);                 /* malloc'd copy; NULL for NULL */
char *kapi_utf16_to_utf8(const WCHR *s);          /* malloc'd; NULL for NULL */
WCHR *kapi_utf8_to_utf16(const char *s);          /* malloc'd; NULL for NULL */
char *kapi_strdup(const char *s);                 /* malloc'd copy; NULL for NULL */
/* Copies s into the caller's buffer of chars characters; SE_BUFFER_TOO_SMALL when too small. */
RECERR kapi_copy_str(const char *func, char *buf, int chars, const char *s);

/* --- settings.c: the settings tree --- */

/* Builds the built-in settings tree (kRecInit) and removes everything (kRecQuit). */
void kapi_settings_init(void);
void kapi_settings_quit(void);
/* Per-session value stores: created empty or as a copy of another session's values. */
void *kapi_settings_session_new(void *copy_from);
void kapi_settings_session_free(void *values);
void kapi_settings_session_reset_kernel(void *values);
/* The value store of a live session (NULL when sid is not live). */
void *kapi_session_values(int sid);

/* Read (or set) a setting of a session by its full name, for the other parts of the stand-in.
   They return RECERR_OK or the error (not recorded). */
RECERR kapi_setting_int(int sid, const char *name, int *value);
RECERR kapi_setting_string(int sid, const char *name, const char **value);     /* STRING */
RECERR kapi_setting_ustring(int sid, const char *name, const WCHR **value);    /* USTRING */
RECERR kapi_setting_int_array(int sid, const char *name, const int **values, int *count);
RECERR kapi_setting_set_int(int sid, const char *name, int value);

/* --- scanner.c --- */
/* Drops the scan parameters of a settings collection that is deleted. */
void kapi_scanner_session_free(int sid);
/* Copies the scan parameters of collection src to the new collection dst. */
void kapi_scanner_session_copy(int src, int dst);

#include "langs.h"

#endif /* KERNELAPI_H */
