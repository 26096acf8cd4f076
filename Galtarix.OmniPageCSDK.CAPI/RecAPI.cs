/*
 * Wraps entry points of the native "kernelapi" library in static methods of the partial RecAPI
 * class. Each public method prepares managed buffers (StringBuilders sized by constants, pre-sized
 * arrays, fresh info objects) and calls a private DllImport declaration. It then copies the
 * results into out parameters and returns the native RECERR unchanged. Some wrappers check array
 * or string lengths first and return POCRE_PARAMETER without calling native code. The "GetAll"
 * helpers call a First function, then call Next until it fails, and accept one specific error code
 * as the normal end of the list. kRecInit and kRecQuit reset the shared progressMonitors and
 * checkWordCallBacks collections, and kRecDeleteSettingsCollection removes its own entry from
 * progressMonitors.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
using Galtarix.OmniPageCSDK.ArgTypes;
namespace Galtarix.OmniPageCSDK.CAPI
{
    public sealed partial class RecAPI
    {
        /// <summary>
        /// Copies size bytes from unmanaged memory at src into the RECT array dest; size counts
        /// bytes, not elements, so it must not exceed the byte length of dest, since the final copy
        /// writes through a raw pointer with no bounds check.
        /// </summary>
        static void MoveMemory([Out] RECT[] dest, IntPtr src, int size)
        {
            // The array is pinned so the garbage collector cannot move it while its raw address is
            // being written through.
            GCHandle hObject = GCHandle.Alloc(dest, GCHandleType.Pinned);
            IntPtr pObject = Marshal.UnsafeAddrOfPinnedArrayElement(dest, 0);

            // Marshal.Copy has no pointer-to-pointer overload, so the bytes are staged in a
            // managed array: src to bRAW, then bRAW to the pinned array.
            byte[] bRAW = new byte[size];
            Marshal.Copy(src, bRAW, 0, size);
            Marshal.Copy(bRAW, 0, pObject, size);
            bRAW = null;

            // The pin is released only after both copies; releasing it earlier would let the array
            // move and leave pObject pointing at stale memory.
            hObject.Free();
        }
        /// <summary>
        /// Same pinned, byte-staged copy as the RECT version, here into a POINT array; size is
        /// again a byte count.
        /// </summary>
        static void MoveMemory([Out] POINT[] dest, IntPtr src, int size)
        {
            GCHandle hObject = GCHandle.Alloc(dest, GCHandleType.Pinned);
            IntPtr pObject = Marshal.UnsafeAddrOfPinnedArrayElement(dest, 0);

            byte[] bRAW = new byte[size];
            Marshal.Copy(src, bRAW, 0, size);
            Marshal.Copy(bRAW, 0, pObject, size);
            bRAW = null;

            hObject.Free();
        }
        /// <summary>
        /// Same pinned copy into a uint array; for n values size is n * 4 bytes.
        /// </summary>
        static void MoveMemory([Out] uint[] dest, IntPtr src, int size)
        {
            GCHandle hObject = GCHandle.Alloc(dest, GCHandleType.Pinned);
            IntPtr pObject = Marshal.UnsafeAddrOfPinnedArrayElement(dest, 0);

            byte[] bRAW = new byte[size];
            Marshal.Copy(src, bRAW, 0, size);
            Marshal.Copy(bRAW, 0, pObject, size);
            bRAW = null;

            hObject.Free();
        }
        /// <summary>
        /// Same pinned copy into a KRECMODULEINFO array; size must cover whole elements in bytes.
        /// </summary>
        static void MoveMemory([Out] KRECMODULEINFO[] dest, IntPtr src, int size)
        {
            GCHandle hObject = GCHandle.Alloc(dest, GCHandleType.Pinned);
            IntPtr pObject = Marshal.UnsafeAddrOfPinnedArrayElement(dest, 0);

            byte[] bRAW = new byte[size];
            Marshal.Copy(src, bRAW, 0, size);
            Marshal.Copy(bRAW, 0, pObject, size);
            bRAW = null;

            hObject.Free();
        }
        /// <summary>
        /// Reverse direction: copies size bytes out of a RECT array into unmanaged memory at dest.
        /// </summary>
        static void MoveMemory(IntPtr dest, [In] RECT[] src, int size)
        {
            // src is pinned, so its address taken on the next line stays valid for the copy.
            GCHandle hObject = GCHandle.Alloc(src, GCHandleType.Pinned);
            IntPtr pObject = Marshal.UnsafeAddrOfPinnedArrayElement(src, 0);

            byte[] bRAW = new byte[size];
            // Bytes are read from the pinned array's address into the staging buffer and then
            // written to dest.
            Marshal.Copy(pObject, bRAW, 0, size);
            Marshal.Copy(bRAW, 0, dest, size);
            bRAW = null;

            hObject.Free();
        }
        /// <summary>
        /// Both ends are unmanaged pointers, so nothing is pinned; the bytes still pass through a
        /// managed buffer because Marshal.Copy needs an array on one side.
        /// </summary>
        static void MoveMemory(IntPtr dest, IntPtr src, int size)
        {
            byte[] bRAW = new byte[size];
            Marshal.Copy(src, bRAW, 0, size);
            Marshal.Copy(bRAW, 0, dest, size);
            bRAW = null;
        }
        /// <summary>
        /// The recognition module sits in bits 5 to 9 of a LETTERINFO; for example, info 0x60 gives
        /// (0x60 &gt;&gt; 5) &amp; 0x1F = 3.
        /// </summary>
        public static RECOGNITIONMODULE RH_OCRENGINE(LETTERINFO info) { return (RECOGNITIONMODULE)(((int)info >> 5) & 0x1F); }
        /// <summary>
        /// Builds only the module field by shifting left 5; the value is not masked, so it must be
        /// 0 to 31 or it spills into bit 10 and above, where RH_OCRTYPE reads.
        /// </summary>
        public static LETTERINFO RH_OCRENGINE_SET(RECOGNITIONMODULE oeng) { return (LETTERINFO)((int)oeng << 5); }
        /// <summary>
        /// The filling method sits in bits 10 to 14; for example, info 0x0C00 gives (0x0C00
        /// &gt;&gt; 10) &amp; 0x1F = 3.
        /// </summary>
        public static FILLINGMETHOD RH_OCRTYPE(LETTERINFO info) { return (FILLINGMETHOD)(((int)info >> 10) & 0x1F); }
        /// <summary>
        /// Shifts the filling method into bits 10 to 14; values above 31 would reach bit 15 and up,
        /// since no mask is applied.
        /// </summary>
        public static LETTERINFO RH_OCRTYPE_SET(FILLINGMETHOD otype) { return (LETTERINFO)((int)otype << 10); }
        /// <summary>
        /// The barcode type uses a 6-bit field at bits 24 to 29, so it ranges 0 to 63; for example,
        /// 0x05000000 gives 5.
        /// </summary>
        public static BAR_TYPE RH_BARTYPE(LETTERINFO info) { return (BAR_TYPE)(((int)info >> 24) & 0x3F); }
        /// <summary>
        /// Shifts the barcode type into bit 24 and up, with no mask, so the result combines with
        /// the other fields by OR.
        /// </summary>
        public static LETTERINFO RH_BARTYPE_SET(BAR_TYPE btype) { return (LETTERINFO)((int)btype << 24); }
        /// <summary>
        /// The module id is bits 8 to 15 of the error code; for example, 0x1234 gives (0x1234
        /// &gt;&gt; 8) &amp; 0xFF = 0x12.
        /// </summary>
        public static MODULEID ERR_GET_MODULEID(RECERR err) { return (MODULEID)(((int)err >> 8) & 0xff); }
        /// <summary>
        /// Reads cnt length-prefixed strings from a char array: the char at ndx holds the length L,
        /// the next L chars are the text, and one more char is skipped before the next entry, so
        /// ndx advances by L + 2. For example, with chars [3,'a','b','c',x,2,'d','e',y], ndx 0 and
        /// cnt 2, it returns "abc" and then "de" starting at index 5. ndx is a copy, so the
        /// caller's value is unchanged, and a length running past the array end makes Append throw.
        /// </summary>
        public static string[] GETALLALTERNATIVES(char[] stringstart, UInt32 ndx, UInt32 cnt)
        {
            string[] result = new string[cnt];
            for (uint i = 0; i < cnt; i++)
            {
                // The capacity of L + 1 is only a starting size; the text copied is exactly L
                // chars.
                StringBuilder sb = new StringBuilder(stringstart[ndx] + 1);
                sb.Append(stringstart, (int)(ndx + 1), stringstart[ndx]);
                result[i] = sb.ToString();
                ndx += (uint)(stringstart[ndx] + 2);
            }
            return result;
        }
        /// <summary>
        /// kRecGetThumbnailImgInfo wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetThumbnailImgInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetThumbnailImgInfo(int sid, [In, Out] IMG_INFO pThumbnail, out uint color);
        /// <summary>
        /// A new IMG_INFO is created here and handed to the native call to fill, so callers need
        /// not pre-allocate one.
        /// </summary>
        public static RECERR kRecGetThumbnailImgInfo(int sid, out IMG_INFO pThumbnail, out UInt32 color)
        {
            pThumbnail = new IMG_INFO();
            return _kRecGetThumbnailImgInfo(sid, pThumbnail, out color); }
        /// <summary>
        /// kRecGetTrainingFileName wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetTrainingFileName", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetTrainingFileName(int sid, [Out] StringBuilder fileName, int buflen);
        public static RECERR kRecGetTrainingFileName(int sid, out String fileName)
        {
            // The buffer holds REC_MAX_PATH ANSI chars, and its capacity is passed as the limit
            // the native side may write.
            StringBuilder sb = new StringBuilder(REC_MAX_PATH); RECERR result = _kRecGetTrainingFileName(sid, sb, sb.Capacity);
            fileName = sb.ToString();
            return result;
        }
        /// <summary>
        /// kRecGetBarTypeName wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetBarTypeName", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetBarTypeName(BAR_TYPE Bartype, out IntPtr pBarname);
        public static RECERR kRecGetBarTypeName(BAR_TYPE Bartype, out String pBarname)
        {
            pBarname = null;
            // Only types from 0 up to BAR_UNKNOWN - 1 reach the native call; any other value
            // returns POCRE_PARAMETER with pBarname left null.
            if (((int)Bartype >= BAR_UNKNOWN) || ((int)Bartype < 0)) { return (RECERR)RECERRV3.POCRE_PARAMETER; }
            IntPtr Barname;
            RECERR result = _kRecGetBarTypeName(Bartype, out Barname);
            // The name is copied into a managed string from the pointer the native call returned;
            // a zero pointer gives null.
            pBarname = Marshal.PtrToStringAnsi(Barname);
            return result;
        }
        /// <summary>
        /// kRecGetBarInfo wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetBarInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetBarInfo(BAR_TYPE BarType, [In, Out] _BAR_INFO pBarInfo);
        /// <summary>
        /// The native call fills the internal _BAR_INFO; its three fields are then copied one by
        /// one into the caller's BAR_INFO, even when result reports an error.
        /// </summary>
        public static RECERR kRecGetBarInfo(BAR_TYPE BarType, out BAR_INFO BarInfo)
        {
            _BAR_INFO _barInfo = new _BAR_INFO();
            RECERR result = _kRecGetBarInfo(BarType, _barInfo);
            BarInfo.BarFlags = _barInfo.BarFlags;
            BarInfo.BarID = _barInfo.BarID;
            BarInfo.BarName = _barInfo.BarName;
            return result;
        }
        /// <summary>
        /// kRecSetHnrParams wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetHnrParams", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetHnrParams(int sid, ref HNR_BOXDATA pCharbox, [MarshalAs(UnmanagedType.Bool)] bool bSpaceincl);
        /// <summary>
        /// The box data is passed by ref so the native side gets a pointer to this method's
        /// parameter rather than the value itself.
        /// </summary>
        public static RECERR kRecSetHnrParams(int sid, HNR_BOXDATA pCharbox, [MarshalAs(UnmanagedType.Bool)] Boolean bSpaceincl) { return _kRecSetHnrParams(sid, ref pCharbox, bSpaceincl); }
        /// <summary>
        /// kRecGetStringSettingW wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetStringSettingW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetStringSettingW(int sid, string setting, out IntPtr the_value);
        /// <summary>
        /// kRecFree wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecFree", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern RECERR _kRecFree(IntPtr p);
        /// <summary>
        /// Uses the wide-char entry point, so the returned pointer is read as UTF-16; the string is
        /// copied before kRecFree releases the native buffer, because reading it after the free
        /// would touch released memory.
        /// </summary>
        public static RECERR kRecGetStringSetting(int sid, String setting, out String the_value)
        {
            IntPtr value;
            RECERR result = _kRecGetStringSettingW(sid, setting, out value);
            the_value = Marshal.PtrToStringUni(value);
            _kRecFree(value);
            return result;
        }
        /// <summary>
        /// kRecSetBarTypes wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetBarTypes", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetBarTypes(int sid, BAR_ENA[] pBarEna);
        public static RECERR kRecSetBarTypes(int sid, BAR_ENA[] pBarEna)
        {
            // The array must hold at least BAR_UNKNOWN entries, one per barcode type; shorter
            // arrays are rejected before the native call, and a null array throws.
            if (pBarEna.Length < BAR_UNKNOWN)
                return (RECERR)RECERRV3.POCRE_PARAMETER;
            return _kRecSetBarTypes(sid, pBarEna);
        }
        /// <summary>
        /// kRecCheckBarTypes wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecCheckBarTypes", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecCheckBarTypes(int sid, [In] BAR_ENA[] pBarEnaIn, [Out] BAR_ENA[] pBarEnaOut, [In] BAR_ENA[] pBarEnaPrev);
        public static RECERR kRecCheckBarTypes(int sid, [In] BAR_ENA[] pBarEnaIn, [Out] BAR_ENA[] pBarEnaOut, [In] BAR_ENA[] pBarEnaPrev)
        {
            // The input table is required and throws if null; the output and previous tables may
            // be null and are then passed on as null, but any table given must have at least
            // BAR_UNKNOWN entries.
            if (pBarEnaIn.Length < BAR_UNKNOWN ||
                (pBarEnaOut != null && pBarEnaOut.Length < BAR_UNKNOWN) ||
                (pBarEnaPrev != null && pBarEnaPrev.Length < BAR_UNKNOWN))
                return (RECERR)RECERRV3.POCRE_PARAMETER;
            return _kRecCheckBarTypes(sid, pBarEnaIn, pBarEnaOut, pBarEnaPrev);
        }
        /// <summary>
        /// kRecGetBarTypes wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetBarTypes", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetBarTypes(int sid, [Out] BAR_ENA[] pBarEna);
        public static RECERR kRecGetBarTypes(int sid, out BAR_ENA[] pBarEna)
        {
            // Allocated with exactly BAR_UNKNOWN entries, which is the minimum length
            // kRecSetBarTypes and kRecCheckBarTypes accept, so the result can be passed back to
            // them.
            pBarEna = new BAR_ENA[BAR_UNKNOWN];
            return _kRecGetBarTypes(sid, pBarEna);
        }
        /// <summary>
        /// kRecInit wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecInit", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecInit(string companyName, string productName);
        /// <summary>
        /// The callback collections are cleared whatever the native result is, but the Settings
        /// handles are set up only when the result is non-negative; InitHandles runs before
        /// InitHandlesPlus.
        /// </summary>
        public static RECERR kRecInit(String companyName, String productName) { RECERR result = _kRecInit(companyName, productName); progressMonitors.Clear(); checkWordCallBacks.Clear(); if (result >= 0) { Settings.InitHandles(); Settings.InitHandlesPlus(); } return result; }
        /// <summary>
        /// kRecQuit wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecQuit", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecQuit();
        /// <summary>
        /// The callback collections are cleared after the native quit, even if it reports an error.
        /// </summary>
        public static RECERR kRecQuit() { RECERR result = _kRecQuit(); progressMonitors.Clear(); checkWordCallBacks.Clear(); return result; }
        /// <summary>
        /// kRecGetUILang wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetUILang", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetUILang([Out] StringBuilder lang, int buflen);
        /// <summary>
        /// The buffer is 4 chars, and the same 4 is passed as the native limit.
        /// </summary>
        public static RECERR kRecGetUILang(out String lang) { StringBuilder sbLang = new StringBuilder(4); RECERR result = _kRecGetUILang(sbLang, 4); lang = sbLang.ToString(); return result; }
        /// <summary>
        /// kRecGetSerialNumber wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetSerialNumber", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetSerialNumber([Out] StringBuilder sn, int buflen);
        /// <summary>
        /// The buffer capacity and the limit passed to the native side are both MAX_RECSERIALNO.
        /// </summary>
        public static RECERR kRecGetSerialNumber(out String sn) { StringBuilder sbSn = new StringBuilder(MAX_RECSERIALNO); RECERR result = _kRecGetSerialNumber(sbSn, MAX_RECSERIALNO); sn = sbSn.ToString(); return result; }
        /// <summary>
        /// kRecSaveImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSaveImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSaveImgArea(int sid, IntPtr hIFile, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, ref RECT pRect, [MarshalAs(UnmanagedType.Bool)] bool bAppend);
        /// <summary>
        /// kRecSaveImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSaveImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSaveImgArea(int sid, IntPtr hIFile, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, IntPtr pRect, [MarshalAs(UnmanagedType.Bool)] bool bAppend);
        /// <summary>
        /// The rectangle is passed by ref, so the native side receives a pointer to this method's
        /// copy of it.
        /// </summary>
        public static RECERR kRecSaveImgArea(int sid, IntPtr hIFile, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, RECT pRect, [MarshalAs(UnmanagedType.Bool)] Boolean bAppend)
        { return _kRecSaveImgArea(sid, hIFile, Imgfileformat, hPage, img, ref pRect, bAppend); }
        /// <summary>
        /// This overload takes no rectangle and passes IntPtr.Zero as the rectangle pointer through
        /// the second import.
        /// </summary>
        public static RECERR kRecSaveImgArea(int sid, IntPtr hIFile, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, [MarshalAs(UnmanagedType.Bool)] Boolean bAppend)
        { return _kRecSaveImgArea(sid, hIFile, Imgfileformat, hPage, img, IntPtr.Zero, bAppend); }
        /// <summary>
        /// kRecSaveImgAreaF wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSaveImgAreaF", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSaveImgAreaF(int sid, string pFilename, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, ref RECT pRect, [MarshalAs(UnmanagedType.Bool)] bool bAppend);
        /// <summary>
        /// kRecSaveImgAreaF wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSaveImgAreaF", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSaveImgAreaF(int sid, string pFilename, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, IntPtr pRect, [MarshalAs(UnmanagedType.Bool)] bool bAppend);
        /// <summary>
        /// Same as kRecSaveImgArea, but names the target file by path instead of taking a file
        /// handle; the rectangle goes by pointer.
        /// </summary>
        public static RECERR kRecSaveImgAreaF(int sid, String pFilename, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, RECT pRect, [MarshalAs(UnmanagedType.Bool)] Boolean bAppend)
        { return _kRecSaveImgAreaF(sid, pFilename, Imgfileformat, hPage, img, ref pRect, bAppend); }
        /// <summary>
        /// Passes IntPtr.Zero as the rectangle pointer through the IntPtr import of
        /// kRecSaveImgAreaF.
        /// </summary>
        public static RECERR kRecSaveImgAreaF(int sid, String pFilename, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, [MarshalAs(UnmanagedType.Bool)] Boolean bAppend)
        { return _kRecSaveImgAreaF(sid, pFilename, Imgfileformat, hPage, img, IntPtr.Zero, bAppend); }
        /// <summary>
        /// kRecGetImgFilePageInfo wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgFilePageInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgFilePageInfo(int sid, IntPtr hIFile, int nPage, [In, Out] IMG_INFO pImg, out IMF_FORMAT pFormat);
        /// <summary>
        /// A fresh IMG_INFO is handed to the native call to fill for page nPage; the format comes
        /// back through pFormat.
        /// </summary>
        public static RECERR kRecGetImgFilePageInfo(int sid, IntPtr hIFile, int nPage, out IMG_INFO pImg, out IMF_FORMAT pFormat) { pImg = new IMG_INFO(); return _kRecGetImgFilePageInfo(sid, hIFile, nPage, pImg, out pFormat); }

        /// <summary>
        /// kRecDeleteSettingsCollection wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecDeleteSettingsCollection", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecDeleteSettingsCollection(int sid);
        /// <summary>
        /// Any progress monitor delegate registered for this sid is removed before the native
        /// collection is deleted, so the dictionary no longer keeps a reference for it.
        /// </summary>
        public static RECERR kRecDeleteSettingsCollection(int sid) { if (progressMonitors.ContainsKey(sid)) { PROGMON_CB.CallBackDelegate del; progressMonitors.TryRemove(sid, out del); } return _kRecDeleteSettingsCollection(sid); }
        /// <summary>
        /// kRecGetCodePage wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetCodePage", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetCodePage(int sid, StringBuilder pCodePageName, int buflen);
        /// <summary>
        /// The wide-char buffer holds MAXCPNAMELEN - 1 chars, and the limit is passed in bytes, two
        /// per char; for example, a capacity of N chars is passed as 2N.
        /// </summary>
        public static RECERR kRecGetCodePage(int sid, out String pCodePageName) { StringBuilder sb = new StringBuilder(MAXCPNAMELEN - 1); RECERR result = _kRecGetCodePage(sid, sb, (MAXCPNAMELEN - 1) * 2); pCodePageName = sb.ToString(); return result; }

        /// <summary>
        /// kRecGetCodePageInfo wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetCodePageInfo", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetCodePageInfo(string pCodePageName, StringBuilder pDesc, int buflen, out OUTCODEPAGETYPE pCodePageType);
        /// <summary>
        /// The description buffer uses the same MAXCPNAMELEN - 1 chars, with its byte limit set to
        /// twice that.
        /// </summary>
        public static RECERR kRecGetCodePageInfo(String pCodePageName, out String pDesc, out OUTCODEPAGETYPE pCodePageType) { StringBuilder sb = new StringBuilder(MAXCPNAMELEN - 1); RECERR result = _kRecGetCodePageInfo(pCodePageName, sb, (MAXCPNAMELEN - 1) * 2, out pCodePageType); pDesc = sb.ToString(); return result; }

        /// <summary>
        /// kRecCheckCodePage wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecCheckCodePage", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecCheckCodePage(int sid, StringBuilder pMissingChrs, int buflen);
        /// <summary>
        /// The caller sizes the StringBuilder; its Capacity times two is passed as the byte limit,
        /// and a null builder throws.
        /// </summary>
        public static RECERR kRecCheckCodePage(int sid, StringBuilder pMissingChrs) { return _kRecCheckCodePage(sid, pMissingChrs, pMissingChrs.Capacity * 2); }
        /// <summary>
        /// kRecGetFirstCodePage wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetFirstCodePage", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetFirstCodePage(StringBuilder pCodePageName, int buflen);
        /// <summary>
        /// The limit is sb.Capacity * 2 bytes, because this entry point writes UTF-16.
        /// </summary>
        public static RECERR kRecGetFirstCodePage(out String pCodePageName) { StringBuilder sb = new StringBuilder(MAXCPNAMELEN - 1); RECERR result = _kRecGetFirstCodePage(sb, sb.Capacity * 2); pCodePageName = sb.ToString(); return result; }
        /// <summary>
        /// kRecGetNextCodePage wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetNextCodePage", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetNextCodePage(StringBuilder pCodePageName, int buflen);
        /// <summary>
        /// The native call takes no handle or index, so the position reached after
        /// kRecGetFirstCodePage is kept on the native side; kRecGetFirstCodePage must run before
        /// this.
        /// </summary>
        public static RECERR kRecGetNextCodePage(out String pCodePageName) { StringBuilder sb = new StringBuilder(MAXCPNAMELEN - 1); RECERR result = _kRecGetNextCodePage(sb, sb.Capacity * 2); pCodePageName = sb.ToString(); return result; }
        /// <summary>
        /// Builds the full list of code page names; if the first call fails, its error is returned
        /// and codepages stays null.
        /// </summary>
        public static RECERR kRecGetAllCodePages(out String[] codepages)
        {
            List<String> pages = new List<string>();
            codepages = null;
            String cp;
            RECERR kRecResult = kRecGetFirstCodePage(out cp);
            if (kRecResult != RECERR.NOERROR)
            {
                return kRecResult;
            }
            pages.Add(cp.ToString());
            // Collects names until a call returns anything other than NOERROR; for three pages A,
            // B and C, First gives A, Next gives B and C, and the fourth call ends the loop.
            do
            {
                kRecResult = kRecGetNextCodePage(out cp);
                if ((kRecResult == RECERR.NOERROR))
                {
                    pages.Add(cp.ToString());
                }
            } while (kRecResult == RECERR.NOERROR);
            // Only OCRCB_PP_NO_CODEPAGE counts as a normal end of the list; any other error is
            // returned with codepages still null and the names gathered so far dropped.
            if ((RECERRV4)kRecResult != RECERRV4.OCRCB_PP_NO_CODEPAGE)
            {
                return kRecResult;
            }
            codepages = pages.ToArray();

            return RECERR.NOERROR;
        }

        /// <summary>
        /// kRecConvertCodePage2Unicode wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecConvertCodePage2Unicode", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecConvertCodePage2Unicode(int sid, byte[] pChar, ref UIntPtr pBuffLen, out char pUniCode);
        public static RECERR kRecConvertCodePage2Unicode(int sid, Byte[] pChar, ref UIntPtr pBuffLen, out Char pUniCode)
        {
            // The incoming pBuffLen is ignored: the length sent is pChar.Length, and the value the
            // native call leaves in buffLen is returned through pBuffLen. A null pChar throws.
            UIntPtr buffLen = (UIntPtr)pChar.Length;
            RECERR result = _kRecConvertCodePage2Unicode(sid, pChar, ref buffLen, out pUniCode);
            pBuffLen = buffLen;
            return result;
        }

        /// <summary>
        /// kRecConvertUnicode2CodePage wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecConvertUnicode2CodePage", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecConvertUnicode2CodePage(int sid, char UniCode, [Out] byte[] pExport, ref UIntPtr pBuffLen);
        /// <summary>
        /// A single char converts to at most four bytes; buffLen goes in as the buffer size and comes
        /// back as the bytes written, and only those are copied out.
        /// </summary>
        public static RECERR kRecConvertUnicode2CodePage(int sid, char UniCode, out Byte[] pExport)
        {
            UIntPtr buffLen = (UIntPtr)4;
            Byte[] buff = new byte[4];
            RECERR result = _kRecConvertUnicode2CodePage(sid, UniCode, buff, ref buffLen);
            // The output array is sized to the byte count the native call reported; a count above
            // 4 would make Array.Copy throw, because buff has only 4 bytes.
            pExport = new byte[(UInt32)buffLen];
            Array.Copy(buff, pExport, (UInt32)buffLen);
            return result;
        }

        /// <summary>
        /// kRecGetFilterPlus wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetFilterPlus", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetFilterPlus(int sid, StringBuilder pFilterPlus, int buflen);
        /// <summary>
        /// The caller's StringBuilder capacity times two is the byte limit for this wide-char call.
        /// </summary>
        public static RECERR kRecGetFilterPlus(int sid, StringBuilder pFilterPlus) { return _kRecGetFilterPlus(sid, pFilterPlus, pFilterPlus.Capacity * 2); }
        /// <summary>
        /// kRecSetLanguages wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetLanguages", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetLanguages(int sid, LANG_ENA[] pLanguages);
        public static RECERR kRecSetLanguages(int sid, LANG_ENA[] pLanguages)
        {
            // A table longer than _LAST_LANGUAGES_ is rejected; a shorter one is padded, so the
            // native side always receives exactly _LAST_LANGUAGES_ entries.
            if (pLanguages.Length > _LAST_LANGUAGES_)
            {
                return (RECERR)RECERRV3.POCRE_PARAMETER;
            }
            else
            {
                LANG_ENA[] temp;
                temp = new LANG_ENA[_LAST_LANGUAGES_];
                // Copies the caller's entries and fills the rest with LANG_DIS; for example, with
                // two entries given, positions 0 and 1 are copied and every later position is
                // disabled.
                for (int i = 0; i < _LAST_LANGUAGES_; i++)
                {
                    if (i < pLanguages.Length)
                    {
                        temp[i] = pLanguages[i];
                    }
                    else
                    {
                        temp[i] = LANG_ENA.LANG_DIS;
                    }
                }
                return _kRecSetLanguages(sid, temp);
            }
        }
        /// <summary>
        /// kRecGetLanguages wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetLanguages", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetLanguages(int sid, [Out] LANG_ENA[] pLanguages);
        /// <summary>
        /// The native call fills a full _LAST_LANGUAGES_ table, which is then copied into the
        /// caller's array whatever its length: a shorter array gets only the first entries, and
        /// positions past the table are set to LANG_DIS. The copy is made even when result reports
        /// an error.
        /// </summary>
        public static RECERR kRecGetLanguages(int sid, LANG_ENA[] pLanguages)
        {
            LANG_ENA[] temp;
            RECERR result;

            temp = new LANG_ENA[_LAST_LANGUAGES_];
            result = _kRecGetLanguages(sid, temp);

            for (int i = 0; i < pLanguages.Length; i++)
            {
                if (i < temp.Length)
                {
                    pLanguages[i] = temp[i];
                }
                else
                {
                    pLanguages[i] = LANG_ENA.LANG_DIS;
                }
            }

            return result;
        }
        /// <summary>
        /// kRecGetPageLanguages wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetPageLanguages", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetPageLanguages(IntPtr hPage, [Out] LANG_ENA[] pLanguages);
        public static RECERR kRecGetPageLanguages(IntPtr hPage, LANG_ENA[] pLanguages)
        {
            // The native side writes straight into the caller's array, so it must hold at least
            // _LAST_LANGUAGES_ entries; shorter arrays are rejected before the call.
            if (pLanguages.Length < _LAST_LANGUAGES_)
            {
                return (RECERR)RECERRV3.POCRE_PARAMETER;
            }
            else
            {
                return _kRecGetPageLanguages(hPage, pLanguages);
            }
        }
        /// <summary>
        /// kRecGetLanguagesPlus wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetLanguagesPlus", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetLanguagesPlus(int sid, StringBuilder pOcrLplus, int buflen);
        /// <summary>
        /// The byte limit is twice the caller's StringBuilder capacity, because the call is
        /// wide-char.
        /// </summary>
        public static RECERR kRecGetLanguagesPlus(int sid, StringBuilder pOcrLplus) { return _kRecGetLanguagesPlus(sid, pOcrLplus, pOcrLplus.Capacity * 2); }

        /// <summary>
        /// kRecGetLanguageInfo wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetLanguageInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetLanguageInfo(LANGUAGES lang, [In, Out] LANGUAGE_INFO pInfo);
        /// <summary>
        /// A new LANGUAGE_INFO is created and handed to the native call to fill.
        /// </summary>
        public static RECERR kRecGetLanguageInfo(LANGUAGES lang, out LANGUAGE_INFO pInfo) { pInfo = new LANGUAGE_INFO(); return _kRecGetLanguageInfo(lang, pInfo); }
        /// <summary>
        /// kRecFindLanguageEx wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecFindLanguageEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecFindLanguageEx(LANGUAGE_CODE coding, string pLangName, out LANGUAGES pLanguage, IntPtr pLanguages);
        /// <summary>
        /// kRecFindLanguageEx wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecFindLanguageEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecFindLanguageEx(LANGUAGE_CODE coding, string pLangName, out LANGUAGES pLanguage, [Out] LANG_ENA[] pLanguages);
        /// <summary>
        /// Passes IntPtr.Zero as the language table through the first import when only the single
        /// language is wanted.
        /// </summary>
        public static RECERR kRecFindLanguageEx(LANGUAGE_CODE coding, String pLangName, out LANGUAGES pLanguage) { return _kRecFindLanguageEx(coding, pLangName, out pLanguage, IntPtr.Zero); }
        public static RECERR kRecFindLanguageEx(LANGUAGE_CODE coding, String pLangName, out LANGUAGES pLanguage, out LANG_ENA[] pLanguages)
        {
            // The table is allocated with _LAST_LANGUAGES_ entries before the native call writes
            // into it.
            pLanguages = new LANG_ENA[_LAST_LANGUAGES_];
            return _kRecFindLanguageEx(coding, pLangName, out pLanguage, pLanguages);
        }

        /// <summary>
        /// kRecFindLanguages wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecFindLanguages", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecFindLanguages([In] LANGUAGE_INFO pInfo, [Out] LANG_ENA[] pLanguages);
        public static RECERR kRecFindLanguages(LANGUAGE_INFO pInfo, out LANG_ENA[] pLanguages)
        {
            // The output table is sized to _LAST_LANGUAGES_ entries, the same length
            // kRecSetLanguages sends.
            pLanguages = new LANG_ENA[_LAST_LANGUAGES_];
            return _kRecFindLanguages(pInfo, pLanguages);
        }

        /// <summary>
        /// Same First/Next collection as kRecGetAllCodePages, but for spell-check languages; here
        /// OCRCB_PP_LNG_NOT_FOUND marks the normal end, and any other error leaves spelllangs null.
        /// </summary>
        public static RECERR kRecGetAllSpellLanguages(out LANGUAGES[] spelllangs)
        {
            List<LANGUAGES> langs = new List<LANGUAGES>();
            spelllangs = null;
            LANGUAGES lng;
            RECERR kRecResult = kRecGetFirstSpellLanguage(out lng);
            if (kRecResult != RECERR.NOERROR)
            {
                return kRecResult;
            }
            langs.Add(lng);
            do
            {
                kRecResult = kRecGetNextSpellLanguage(out lng);
                if ((kRecResult == RECERR.NOERROR))
                {
                    langs.Add(lng);
                }
            } while (kRecResult == RECERR.NOERROR);
            if ((RECERRV4)kRecResult != RECERRV4.OCRCB_PP_LNG_NOT_FOUND)
            {
                return kRecResult;
            }
            spelllangs = langs.ToArray();

            return RECERR.NOERROR;
        }

        /// <summary>
        /// kRecGetFirstVerticalDict wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetFirstVerticalDict", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetFirstVerticalDict(out LANGUAGES pLang, [Out] StringBuilder name);
        /// <summary>
        /// No length is passed to the native call; the buffer is DICTDESCLEN ANSI chars.
        /// </summary>
        public static RECERR kRecGetFirstVerticalDict(out LANGUAGES pLang, out String name) { StringBuilder sb = new StringBuilder(DICTDESCLEN); RECERR result = _kRecGetFirstVerticalDict(out pLang, sb); name = sb.ToString(); return result; }
        /// <summary>
        /// kRecGetNextVerticalDict wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetNextVerticalDict", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetNextVerticalDict(out LANGUAGES pLang, [Out] StringBuilder name);
        /// <summary>
        /// Continues the native-side enumeration that kRecGetFirstVerticalDict starts, into a
        /// buffer of the same DICTDESCLEN size.
        /// </summary>
        public static RECERR kRecGetNextVerticalDict(out LANGUAGES pLang, out String name) { StringBuilder sb = new StringBuilder(DICTDESCLEN); RECERR result = _kRecGetNextVerticalDict(out pLang, sb); name = sb.ToString(); return result; }
        /// <summary>
        /// Returns two parallel arrays in which index i of vertdictlangs is the language of
        /// dictionary i in vertdicts; as with spell languages, OCRCB_PP_LNG_NOT_FOUND ends the list
        /// normally.
        /// </summary>
        public static RECERR kRecGetAllVerticalDicts(out LANGUAGES[] vertdictlangs, out String[] vertdicts)
        {
            List<String> dicts = new List<string>();
            List<LANGUAGES> langs = new List<LANGUAGES>();
            vertdictlangs = null;
            vertdicts = null;
            String name;
            LANGUAGES lang;
            RECERR kRecResult = kRecGetFirstVerticalDict(out lang, out name);
            if (kRecResult != RECERR.NOERROR)
            {
                return kRecResult;
            }
            dicts.Add(name);
            langs.Add(lang);
            do
            {
                kRecResult = kRecGetNextVerticalDict(out lang, out name);
                if ((kRecResult == RECERR.NOERROR))
                {
                    dicts.Add(name);
                    langs.Add(lang);
                }
            } while (kRecResult == RECERR.NOERROR);
            // Any end code other than OCRCB_PP_LNG_NOT_FOUND is returned, with both out arrays
            // left null.
            if ((RECERRV4)kRecResult != RECERRV4.OCRCB_PP_LNG_NOT_FOUND)
            {
                return kRecResult;
            }
            vertdicts = dicts.ToArray();
            vertdictlangs = langs.ToArray();

            return RECERR.NOERROR;
        }
        /// <summary>
        /// kRecSetVerticalDictionaries wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetVerticalDictionaries", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetVerticalDictionaries(int sid, VDICTDESC[] desc, int nDesc);
        /// <summary>
        /// Every name must be at most DICTDESCLEN - 1 chars, which leaves one place in the
        /// description field; one name that is too long rejects the whole call before the native
        /// side runs, and a null element throws.
        /// </summary>
        public static RECERR kRecSetVerticalDictionaries(int sid, String[] name)
        {
            if (name != null)
            {
                VDICTDESC[] desc = new VDICTDESC[name.Length];
                for (int i = 0; i < name.Length; i++)
                {
                    if (name[i].Length > DICTDESCLEN - 1) { return (RECERR)RECERRV3.POCRE_PARAMETER; }
                    desc[i].desc = name[i];
                }
                return _kRecSetVerticalDictionaries(sid, desc, desc.Length);
            }
            // A null array is sent as a null table with a count of 0.
            return _kRecSetVerticalDictionaries(sid, null, 0);
        }
        /// <summary>
        /// kRecGetVerticalDictionaries wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetVerticalDictionaries", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetVerticalDictionaries(int sid, [Out] VDICTDESC[] desc, int nDesc, out int numberOfDicts);
        public static RECERR kRecGetVerticalDictionaries(int sid, out String[] names)
        {
            names = null;
            int numberOfDicts;
            // The first call passes no buffer and asks only for the count, so the array can be
            // sized to fit.
            RECERR result = _kRecGetVerticalDictionaries(sid, null, 0, out numberOfDicts);
            if (result != RECERR.NOERROR) { return result; }
            VDICTDESC[] desc = new VDICTDESC[numberOfDicts];
            // numberOfDicts goes in as the array size and comes back as the count written, which
            // then sizes names.
            result = _kRecGetVerticalDictionaries(sid, desc, numberOfDicts, out numberOfDicts);
            names = new String[numberOfDicts];
            for (int i = 0; i < numberOfDicts; i++) { names[i] = desc[i].desc; }
            return result;
        }
        /// <summary>
        /// Returns only the number of selected dictionaries, using the same null-buffer query as
        /// the first step above.
        /// </summary>
        public static RECERR kRecGetVerticalDictionaries(int sid, out int nNames) { return _kRecGetVerticalDictionaries(sid, null, 0, out nNames); }
        /// <summary>
        /// kRecSetUserDictionary wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetUserDictionary", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetUserDictionary(int sid, string pFilename, IntPtr pDefaultSection);
        /// <summary>
        /// The default section pointer is always passed as IntPtr.Zero.
        /// </summary>
        public static RECERR kRecSetUserDictionary(int sid, String pFilename) { return _kRecSetUserDictionary(sid, pFilename, IntPtr.Zero); }
        /// <summary>
        /// kRecGetUserDictionary wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetUserDictionary", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetUserDictionary(int sid, [Out] StringBuilder pFilename, int filebuflen, [Out] StringBuilder pDefaultSection, int sectionbuflen);
        /// <summary>
        /// kRecGetUserDictionary wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetUserDictionary", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetUserDictionary(int sid, [Out] StringBuilder pFilename, int filebuflen, IntPtr pDefaultSection, int sectionbuflen);
        [Obsolete("Deprecated method")]
        public static RECERR kRecGetUserDictionary(int sid, out String pFilename, out String pDefaultSection)
        {
            // The section buffer is MAXSECTNAMELEN chars and the file buffer is REC_MAX_PATH
            // chars; each capacity is passed as that buffer's limit.
            StringBuilder section = new StringBuilder(MAXSECTNAMELEN);
            StringBuilder file = new StringBuilder(REC_MAX_PATH);
            RECERR result = _kRecGetUserDictionary(sid, file, file.Capacity, section, section.Capacity);
            pFilename = file.ToString();
            pDefaultSection = section.ToString();
            return result;
        }

        public static RECERR kRecGetUserDictionary(int sid, out String pFilename)
        {
            StringBuilder file = new StringBuilder(REC_MAX_PATH);
            // The section pointer is IntPtr.Zero with length 0, so only the file name comes back.
            RECERR result = _kRecGetUserDictionary(sid, file, file.Capacity, IntPtr.Zero, 0);
            pFilename = file.ToString();
            return result;
        }

        /// <summary>
        /// kRecGetFirstSectionUD wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetFirstSectionUD", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetFirstSectionUD(int sid, StringBuilder pSection, int buflen);
        /// <summary>
        /// The section name comes back as UTF-16 into MAXSECTNAMELEN chars, with twice the capacity
        /// passed as the byte limit.
        /// </summary>
        [Obsolete("Deprecated method")]
        public static RECERR kRecGetFirstSectionUD(int sid, out String pSection) { StringBuilder sb = new StringBuilder(MAXSECTNAMELEN); RECERR result = _kRecGetFirstSectionUD(sid, sb, sb.Capacity * 2); pSection = sb.ToString(); return result; }
    }
}
