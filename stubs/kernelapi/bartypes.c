/*
 * bartypes.c - stand-in for the closed kernelapi OCR engine library, built for this project's
 * tests and example (see kernelapi.h): the barcode types, their names and which are enabled.
 */
#include <string.h>

#include "kernelapi.h"

typedef struct bartype
{
	const char *name;
	uint32_t flags;
	int group;
} bartype;

#define KAPI_BAR_TABLE_ITEM(name, text, flags, group) { text, flags, group },
static const bartype g_bartypes[BAR_UNKNOWN] = { KAPI_BARTYPE_LIST(KAPI_BAR_TABLE_ITEM) };
#undef KAPI_BAR_TABLE_ITEM

_Static_assert(BAR_UNKNOWN == 41, "a BAR_ENA table has 41 entries");

/* Which of the types enabled in `in` can be read together: of the types of one group the one
   enabled in prev stays (else the first); keep[] gets the result. Returns how many were dropped. */
static int resolve(const int32_t *in, const int32_t *prev, int32_t *keep)
{
	int i, j, dropped = 0;
	for (i = 0; i < BAR_UNKNOWN; i++)
		keep[i] = in[i] != 0;
	for (i = 0; i < BAR_UNKNOWN; i++)
	{
		int winner = -1;
		if (!keep[i] || g_bartypes[i].group == 0)
			continue;
		for (j = i; j < BAR_UNKNOWN && winner < 0; j++)
			if (keep[j] && g_bartypes[j].group == g_bartypes[i].group && prev != NULL && prev[j])
				winner = j;
		if (winner < 0)
			winner = i;
		for (j = i; j < BAR_UNKNOWN; j++)
			if (j != winner && keep[j] && g_bartypes[j].group == g_bartypes[i].group)
			{
				keep[j] = 0;
				dropped++;
			}
	}
	return dropped;
}

static RECERR check_type(int type, const char *func)
{
	RECERR rc = kapi_check_sid(0, func);
	if (rc == RECERR_OK && (type < 0 || type >= BAR_UNKNOWN))
		rc = kapi_error(RECERR_InvalidArgument, "%s: there is no barcode type %d", func, type);
	return rc;
}

static RECERR bar_name(int type, const char **name)
{
	RECERR rc = check_type(type, "kRecGetBarTypeName");
	if (rc == RECERR_OK)
		*name = g_bartypes[type].name;
	return rc;
}

/* RECERR kRecGetBarTypeName(BAR_TYPE type, LPCSTR *name): the name (owned by the engine). */
KAPI_EXPORT RECERR kRecGetBarTypeName(int32_t type, const char **name)
{
	LOCKED(bar_name(type, name));
}

static RECERR bar_info(int type, BAR_INFO *info)
{
	RECERR rc = check_type(type, "kRecGetBarInfo");
	if (rc == RECERR_OK)
	{
		memset(info, 0, sizeof(*info));
		info->BarFlags = g_bartypes[type].flags;
		info->BarID = type;
		strncpy(info->BarName, g_bartypes[type].name, sizeof(info->BarName) - 1);
	}
	return rc;
}

/* RECERR kRecGetBarInfo(BAR_TYPE type, BAR_INFO *info): flags (BARF_ bits), id and name. */
KAPI_EXPORT RECERR kRecGetBarInfo(int32_t type, BAR_INFO *info)
{
	LOCKED(bar_info(type, info));
}

static RECERR set_bar_types(int sid, const int32_t *table)
{
	int vals[BAR_UNKNOWN], i;
	RECERR rc = kapi_check_sid(sid, "kRecSetBarTypes");
	if (rc != RECERR_OK)
		return rc;
	if (table == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecSetBarTypes: no table given");
	for (i = 0; i < BAR_UNKNOWN; i++)
		vals[i] = table[i] != 0;
	return kapi_setting_put_ints(sid, "Kernel.OcrMgr.BarTypes", vals);
}

/* RECERR kRecSetBarTypes(int sid, const BAR_ENA *table): the enabled types (Kernel.OcrMgr.BarTypes). */
KAPI_EXPORT RECERR kRecSetBarTypes(int32_t sid, const int32_t *table)
{
	LOCKED(set_bar_types(sid, table));
}

static RECERR get_bar_types(int sid, int32_t *table, int resolved, const char *func)
{
	const int *vals;
	int count, i;
	int32_t in[BAR_UNKNOWN];
	RECERR rc = kapi_check_sid(sid, func);
	if (rc == RECERR_OK && table == NULL)
		rc = kapi_error(RECERR_InvalidArgument, "%s: no table given", func);
	if (rc == RECERR_OK && kapi_setting_int_array(sid, "Kernel.OcrMgr.BarTypes", &vals, &count) != RECERR_OK)
		rc = kapi_error(SE_NOT_FOUND, "%s: Kernel.OcrMgr.BarTypes cannot be read", func);
	if (rc != RECERR_OK)
		return rc;
	for (i = 0; i < BAR_UNKNOWN; i++)
		in[i] = i < count && vals[i];
	if (resolved)
		resolve(in, NULL, table);
	else
		memcpy(table, in, sizeof(in));
	return RECERR_OK;
}

/* RECERR kRecGetBarTypes(int sid, BAR_ENA *table): the enabled types. */
KAPI_EXPORT RECERR kRecGetBarTypes(int32_t sid, int32_t *table)
{
	LOCKED(get_bar_types(sid, table, FALSE, "kRecGetBarTypes"));
}

/* RECERR kRecGetAutoBarTypes(int sid, BAR_ENA *table): the enabled types full-page recognition
   reads: of types that print the same symbols only the first. */
KAPI_EXPORT RECERR kRecGetAutoBarTypes(int32_t sid, int32_t *table)
{
	LOCKED(get_bar_types(sid, table, TRUE, "kRecGetAutoBarTypes"));
}

static RECERR check_bar_types(int sid, const int32_t *in, int32_t *out, const int32_t *prev)
{
	int32_t keep[BAR_UNKNOWN];
	int i, dropped;
	RECERR rc = kapi_check_sid(sid, "kRecCheckBarTypes");
	if (rc != RECERR_OK)
		return rc;
	if (in == NULL)
		return kapi_error(RECERR_InvalidArgument, "kRecCheckBarTypes: no table given");
	dropped = resolve(in, prev, keep);
	for (i = 0; out != NULL && i < BAR_UNKNOWN; i++)
		out[i] = in[i] != 0 && !keep[i];
	return dropped ? RECERR_BarTypesConflict : RECERR_OK;
}

/* RECERR kRecCheckBarTypes(int sid, const BAR_ENA *in, BAR_ENA *out, const BAR_ENA *prev)
   RECERR_BarTypesConflict when types of `in` print the same symbols; out (optional) gets the
   types that cannot be read with the others: of such types the one enabled in prev (optional)
   stays, else the first. */
KAPI_EXPORT RECERR kRecCheckBarTypes(int32_t sid, const int32_t *in, int32_t *out, const int32_t *prev)
{
	LOCKED(check_bar_types(sid, in, out, prev));
}
