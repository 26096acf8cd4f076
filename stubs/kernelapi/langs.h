/*
 * langs.h - stand-in for the closed kernelapi OCR engine library, built for this project's tests
 * and example (see kernelapi.h): languages, code pages, barcode types and dictionaries.
 */
#ifndef KAPI_LANGS_H
#define KAPI_LANGS_H

/* Script of a language: LANGUAGE_INFO.Kind. */
enum { LANGKIND_LATIN = 0, LANGKIND_CYRILLIC = 1, LANGKIND_GREEK = 2 };

/* The languages the engine knows (C# ArgTypes.LANGUAGES, same order from 0): X(code, ISO 639-1,
   ISO 639-2 = Tesseract's data name, English name, kind, letters beyond A-Z of a Latin
   language; every letter of another script). */
#define KAPI_LANGUAGE_LIST(X) \
	X(ENG, "en", "eng", "English", LANGKIND_LATIN, "") \
	X(DEU, "de", "deu", "German", LANGKIND_LATIN, "äöüßÄÖÜ") \
	X(FRA, "fr", "fra", "French", LANGKIND_LATIN, "àâæçéèêëîïôœùûüÿÀÂÆÇÉÈÊËÎÏÔŒÙÛÜŸ") \
	X(ITA, "it", "ita", "Italian", LANGKIND_LATIN, "àèéìíîòóùúÀÈÉÌÍÎÒÓÙÚ") \
	X(SPA, "es", "spa", "Spanish", LANGKIND_LATIN, "áéíñóúüÁÉÍÑÓÚÜ") \
	X(POR, "pt", "por", "Portuguese", LANGKIND_LATIN, "àáâãçéêíóôõúÀÁÂÃÇÉÊÍÓÔÕÚ") \
	X(NLD, "nl", "nld", "Dutch", LANGKIND_LATIN, "éèëïóöüÉÈËÏÓÖÜ") \
	X(DAN, "da", "dan", "Danish", LANGKIND_LATIN, "æøåÆØÅ") \
	X(NOR, "no", "nor", "Norwegian", LANGKIND_LATIN, "æøåÆØÅ") \
	X(SWE, "sv", "swe", "Swedish", LANGKIND_LATIN, "åäöÅÄÖ") \
	X(FIN, "fi", "fin", "Finnish", LANGKIND_LATIN, "åäöÅÄÖ") \
	X(ISL, "is", "isl", "Icelandic", LANGKIND_LATIN, "áðéíóúýþæöÁÐÉÍÓÚÝÞÆÖ") \
	X(POL, "pl", "pol", "Polish", LANGKIND_LATIN, "ąćęłńóśźżĄĆĘŁŃÓŚŹŻ") \
	X(CES, "cs", "ces", "Czech", LANGKIND_LATIN, "áčďéěíňóřšťúůýžÁČĎÉĚÍŇÓŘŠŤÚŮÝŽ") \
	X(SLK, "sk", "slk", "Slovak", LANGKIND_LATIN, "áäčďéíĺľňóôŕšťúýžÁÄČĎÉÍĹĽŇÓÔŔŠŤÚÝŽ") \
	X(HUN, "hu", "hun", "Hungarian", LANGKIND_LATIN, "áéíóöőúüűÁÉÍÓÖŐÚÜŰ") \
	X(SLV, "sl", "slv", "Slovenian", LANGKIND_LATIN, "čšžČŠŽ") \
	X(HRV, "hr", "hrv", "Croatian", LANGKIND_LATIN, "čćđšžČĆĐŠŽ") \
	X(RON, "ro", "ron", "Romanian", LANGKIND_LATIN, "ăâîșțĂÂÎȘȚ") \
	X(TUR, "tr", "tur", "Turkish", LANGKIND_LATIN, "çğıöşüÇĞİÖŞÜ") \
	X(EST, "et", "est", "Estonian", LANGKIND_LATIN, "äõöüšžÄÕÖÜŠŽ") \
	X(LAV, "lv", "lav", "Latvian", LANGKIND_LATIN, "āčēģīķļņšūžĀČĒĢĪĶĻŅŠŪŽ") \
	X(LIT, "lt", "lit", "Lithuanian", LANGKIND_LATIN, "ąčęėįšųūžĄČĘĖĮŠŲŪŽ") \
	X(CAT, "ca", "cat", "Catalan", LANGKIND_LATIN, "àçèéíïòóúüÀÇÈÉÍÏÒÓÚÜ") \
	X(RUS, "ru", "rus", "Russian", LANGKIND_CYRILLIC, "абвгдеёжзийклмнопрстуфхцчшщъыьэюяАБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ") \
	X(UKR, "uk", "ukr", "Ukrainian", LANGKIND_CYRILLIC, "абвгґдеєжзиіїйклмнопрстуфхцчшщьюяАБВГҐДЕЄЖЗИІЇЙКЛМНОПРСТУФХЦЧШЩЬЮЯ") \
	X(BUL, "bg", "bul", "Bulgarian", LANGKIND_CYRILLIC, "абвгдежзийклмнопрстуфхцчшщъьюяАБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЬЮЯ") \
	X(ELL, "el", "ell", "Greek", LANGKIND_GREEK, "αβγδεζηθικλμνξοπρστυφχψωάέήίόύώϊϋΐΰςΑΒΓΔΕΖΗΘΙΚΛΜΝΞΟΠΡΣΤΥΦΧΨΩΆΈΉΊΌΎΏΪΫ")

#define KAPI_LANG_ENUM_ITEM(code, iso1, iso2, name, kind, letters) LANG_##code,
typedef enum LANGUAGES { KAPI_LANGUAGE_LIST(KAPI_LANG_ENUM_ITEM) KAPI_LANG_COUNT } LANGUAGES;
#undef KAPI_LANG_ENUM_ITEM

#define KAPI_LAST_LANGUAGES 127         /* entries of a LANG_ENA table */
enum { LANG_DIS = 0, LANG_ENABLED = 1 };    /* LANG_ENA */
enum { LANGCODE_ISO639_1 = 0, LANGCODE_ISO639_2 = 1, LANGCODE_NAME = 2 };    /* LANGUAGE_CODE */

typedef struct kapi_language
{
	const char *iso1, *iso2, *name;
	int kind;
	const char *letters;
} kapi_language;
extern const kapi_language kapi_languages[KAPI_LANG_COUNT];

#pragma pack(push, 2)
typedef struct LANGUAGE_INFO
{
	char EnglishName[64];
	int32_t Kind;
} LANGUAGE_INFO;
#pragma pack(pop)

/* Code page kinds (C# ArgTypes.OUTCODEPAGETYPE). */
enum { CODEPAGE_WINDOWS = 0, CODEPAGE_DOS = 1, CODEPAGE_ISO = 2, CODEPAGE_MAC = 3, CODEPAGE_UNICODE = 4 };

/* Barcode types (C# ArgTypes.BAR_TYPE, same order from 0): X(name, display name, flags,
   group). Types of one nonzero group print the same symbols, so only one of them can be read. */
#define BARF_NUMERIC 0x01u      /* digits only */
#define BARF_TEXT    0x02u      /* letters and digits */
#define BARF_BINARY  0x04u      /* any byte */
#define BARF_2D      0x08u      /* stacked or matrix symbol */
#define BARF_POSTAL  0x10u      /* height-modulated postal code */
#define KAPI_BARTYPE_LIST(X) \
	X(CODE39, "Code 39", BARF_TEXT, 1) \
	X(CODE39_EXTENDED, "Code 39 Full ASCII", BARF_TEXT, 1) \
	X(CODE93, "Code 93", BARF_TEXT, 0) \
	X(CODE128, "Code 128", BARF_TEXT, 2) \
	X(GS1_128, "GS1-128", BARF_TEXT, 2) \
	X(CODABAR, "Codabar", BARF_NUMERIC, 0) \
	X(INTERLEAVED2OF5, "Interleaved 2 of 5", BARF_NUMERIC, 3) \
	X(ITF14, "ITF-14", BARF_NUMERIC, 3) \
	X(INDUSTRIAL2OF5, "Industrial 2 of 5", BARF_NUMERIC, 0) \
	X(MATRIX2OF5, "Matrix 2 of 5", BARF_NUMERIC, 0) \
	X(IATA2OF5, "IATA 2 of 5", BARF_NUMERIC, 0) \
	X(EAN13, "EAN-13", BARF_NUMERIC, 4) \
	X(EAN8, "EAN-8", BARF_NUMERIC, 0) \
	X(UPCA, "UPC-A", BARF_NUMERIC, 4) \
	X(UPCE, "UPC-E", BARF_NUMERIC, 0) \
	X(ADDON2, "EAN/UPC 2-digit add-on", BARF_NUMERIC, 0) \
	X(ADDON5, "EAN/UPC 5-digit add-on", BARF_NUMERIC, 0) \
	X(CODE11, "Code 11", BARF_NUMERIC, 0) \
	X(MSI, "MSI Plessey", BARF_NUMERIC, 0) \
	X(PLESSEY, "Plessey", BARF_NUMERIC, 0) \
	X(TELEPEN, "Telepen", BARF_TEXT, 0) \
	X(PHARMACODE, "Pharmacode", BARF_NUMERIC, 0) \
	X(PZN, "PZN", BARF_NUMERIC, 1) \
	X(CODE32, "Code 32", BARF_NUMERIC, 1) \
	X(DATABAR, "GS1 DataBar", BARF_NUMERIC, 0) \
	X(DATABAR_LIMITED, "GS1 DataBar Limited", BARF_NUMERIC, 0) \
	X(DATABAR_EXPANDED, "GS1 DataBar Expanded", BARF_TEXT, 0) \
	X(POSTNET, "POSTNET", BARF_NUMERIC | BARF_POSTAL, 0) \
	X(PLANET, "PLANET", BARF_NUMERIC | BARF_POSTAL, 0) \
	X(IMB, "Intelligent Mail", BARF_NUMERIC | BARF_POSTAL, 0) \
	X(RM4SCC, "RM4SCC", BARF_TEXT | BARF_POSTAL, 0) \
	X(KIX, "KIX", BARF_TEXT | BARF_POSTAL, 0) \
	X(AUSPOST, "Australia Post", BARF_TEXT | BARF_POSTAL, 0) \
	X(JAPANPOST, "Japan Post", BARF_TEXT | BARF_POSTAL, 0) \
	X(PDF417, "PDF417", BARF_BINARY | BARF_2D, 0) \
	X(MICROPDF417, "MicroPDF417", BARF_BINARY | BARF_2D, 0) \
	X(QRCODE, "QR Code", BARF_BINARY | BARF_2D, 0) \
	X(MICROQR, "Micro QR Code", BARF_BINARY | BARF_2D, 0) \
	X(DATAMATRIX, "Data Matrix", BARF_BINARY | BARF_2D, 0) \
	X(AZTEC, "Aztec Code", BARF_BINARY | BARF_2D, 0) \
	X(MAXICODE, "MaxiCode", BARF_BINARY | BARF_2D, 0)

#define KAPI_BAR_ENUM_ITEM(name, text, flags, group) BAR_##name,
typedef enum BAR_TYPE { KAPI_BARTYPE_LIST(KAPI_BAR_ENUM_ITEM) BAR_UNKNOWN } BAR_TYPE;
#undef KAPI_BAR_ENUM_ITEM

#pragma pack(push, 2)
typedef struct BAR_INFO
{
	uint32_t BarFlags;      /* BARF_ bits */
	int32_t BarID;          /* the BAR_TYPE */
	char BarName[32];
} BAR_INFO;
#pragma pack(pop)

/* --- langs.c: helpers for the other parts --- */

/* Copies a UTF-8 string into a caller's UTF-16 buffer of size bytes. Records
   SE_BUFFER_TOO_SMALL for func when it does not fit. */
RECERR kapi_copy_wstr(const char *func, WCHR *buf, int bytes, const char *utf8);
/* Set a setting of a session by name (kRecSettingSetIntArray, kRecSettingSetString). */
RECERR kapi_setting_put_ints(int sid, const char *name, const int *values);
RECERR kapi_setting_put_string(int sid, const char *name, const char *value);
RECERR kRecSettingGetHandle(HSETTING root, const char *name, HSETTING *handle, BOOL *has_setting);
RECERR kRecSettingSetIntArray(int32_t sid, HSETTING h, const int32_t *values);
RECERR kRecSettingSetString(int32_t sid, HSETTING h, const char *val);
/* The languages of a session: the Kernel.Languages table with those Kernel.Chr.LanguagesPlus
   names (en[KAPI_LANG_COUNT], TRUE where enabled). Records the error for func. */
RECERR kapi_languages_enabled(const char *func, int sid, int *en);

#endif /* KAPI_LANGS_H */
