using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Security;
using System.Collections.Generic;
using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.CAPI
{
    public sealed partial class RecAPI
    {
        /// <summary>
        /// kRecSetCBProgMon wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetCBProgMon", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetCBProgMon(int sid, IntPtr callback, IntPtr pContext);
        /// <summary>
        /// kRecSetCBProgMon wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetCBProgMon", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetCBProgMon(int sid, PROGMON_CB.CallBackDelegate callback, IntPtr pContext);
        /// <summary>
        /// Install the callback function; called regularly during time consuming OCR activity.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static RECERR kRecSetCBProgMon(int sid, PROGMON_CB callback)
        {
            PROGMON_CB.CallBackDelegate cb;
            if (callback == null)
            {
                // Dropping the stored delegate lets it be collected. The native side is then given
                // a zero pointer so it stops calling back. An sid with no entry is harmless here.
                progressMonitors.TryRemove(sid, out cb);
                return _kRecSetCBProgMon(sid, IntPtr.Zero, IntPtr.Zero);
            }

            PROGMON_CB.CallBackDelegate callbackfct = callback.ProgressMonitorCallBack;
            // Stored per session id so the delegate stays reachable while native code holds its
            // function pointer. Without this entry the garbage collector could reclaim it between
            // calls and the next progress callback would jump into freed memory. A second
            // registration for the same sid replaces the earlier delegate.
            progressMonitors[sid] = callbackfct;
            return _kRecSetCBProgMon(sid, callbackfct, IntPtr.Zero);
        }

        /// <summary>
        /// kRecGetStatistics wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetStatistics", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetStatistics(int sid, [In, Out] STATISTIC pStat);
        /// <summary>
        /// Requests statistical information following processing
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="pStat"></param>
        /// <returns></returns>
        public static RECERR kRecGetStatistics(int sid, out STATISTIC pStat)
        {
            // Created before the call so the native side has an object to fill in.
            pStat = new STATISTIC();
            return _kRecGetStatistics(sid, pStat);
        }

        /// <summary>
        /// kRecProcessPages wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecProcessPages", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecProcessPages(int sid, string pDocFile, [In] IntPtr[] pImageFiles, ONETOUCH_CB.CallBackDelegate callback, IntPtr pContext, string pTemplate);
        /// <summary>
        /// kRecProcessPages wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecProcessPages", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecProcessPages(int sid, string pDocFile, [In] IntPtr[] pImageFiles, IntPtr callback, IntPtr pContext, string pTemplate);
        /// <summary>
        /// kRecProcessPages wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecProcessPages", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecProcessPages(int sid, string pDocFile, IntPtr pImageFiles, ONETOUCH_CB.CallBackDelegate callback, IntPtr pContext, string pTemplate);
        /// <summary>
        /// kRecProcessPages wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecProcessPages", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecProcessPages(int sid, string pDocFile, IntPtr pImageFiles, IntPtr callback, IntPtr pContext, string pTemplate);
        /// <summary>
        /// Processes an array of images using a template, produces a single file output in a specified format.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="pDocFile"></param>
        /// <param name="pImageFiles"></param>
        /// <param name="callback"></param>
        /// <param name="pTemplate"></param>
        /// <returns></returns>
        public static RECERR kRecProcessPages(int sid, string pDocFile, string[] pImageFiles, ONETOUCH_CB callback, string pTemplate)
        {
            RECERR ret = RECERR.RECERR_IP217;
            // The callback is disposed as soon as processing returns, so a caller cannot reuse the
            // same ONETOUCH_CB afterwards. A null callback is allowed, because using skips Dispose
            // on null.
            using (callback)
            {
                if (pImageFiles != null)
                {
                    // One slot larger than the list. No count is passed, so the last slot holds a
                    // zero pointer that marks the end of the list for the native side.
                    IntPtr[] pFileNames = new IntPtr[pImageFiles.Length + 1];
                    try
                    {
                        for (int i = 0; i < pImageFiles.Length; i++)
                        {
                            pFileNames[i] = Marshal.StringToHGlobalUni(pImageFiles[i]);
                        }
                        pFileNames[pImageFiles.Length] = (IntPtr)0;


                        if (callback != null)
                        {
                            // Unlike the progress monitor, this delegate is only held in a local.
                            // That works because the native call is synchronous and the delegate
                            // is only needed until it returns.
                            ONETOUCH_CB.CallBackDelegate callbackfct = callback.OneTouchCallBack;
                            ret = _kRecProcessPages(sid, pDocFile, pFileNames, callbackfct, IntPtr.Zero, pTemplate);
                        }
                        else
                            ret = _kRecProcessPages(sid, pDocFile, pFileNames, IntPtr.Zero, IntPtr.Zero, pTemplate);

                    }
                    finally
                    {
                        // Only the string slots are freed, not the terminator. If
                        // StringToHGlobalUni throws partway, the slots not yet filled are still
                        // zero and are skipped, so only what was actually allocated gets released.
                        for (int i = 0; i < pImageFiles.Length; i++)
                        {
                            if (pFileNames[i] != IntPtr.Zero)
                                Marshal.FreeHGlobal(pFileNames[i]);
                        }
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        ONETOUCH_CB.CallBackDelegate callbackfct = callback.OneTouchCallBack;
                        ret = _kRecProcessPages(sid, pDocFile, IntPtr.Zero, callbackfct, IntPtr.Zero, pTemplate);
                    }
                    else
                        ret = _kRecProcessPages(sid, pDocFile, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, pTemplate);
                }
            }



            return ret;

        }

        /// <summary>
        /// kRecProcessPagesEx wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecProcessPagesEx", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecProcessPagesEx(int sid, string pDocFile, [In] IntPtr[] pImageFiles, ONETOUCH_CB.CallBackDelegate callback, IntPtr pContext, string pTemplate);
        /// <summary>
        /// kRecProcessPagesEx wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecProcessPagesEx", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecProcessPagesEx(int sid, string pDocFile, [In] IntPtr[] pImageFiles, IntPtr callback, IntPtr pContext, string pTemplate);
        /// <summary>
        /// kRecProcessPagesEx wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecProcessPagesEx", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecProcessPagesEx(int sid, string pDocFile, IntPtr pImageFiles, ONETOUCH_CB.CallBackDelegate callback, IntPtr pContext, string pTemplate);
        /// <summary>
        /// kRecProcessPagesEx wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecProcessPagesEx", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecProcessPagesEx(int sid, string pDocFile, IntPtr pImageFiles, IntPtr callback, IntPtr pContext, string pTemplate);
        /// <summary>
        /// Processes an array of images using a template, produces a specified number of output files in a specified format.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="pDocFile"></param>
        /// <param name="pImageFiles"></param>
        /// <param name="callback"></param>
        /// <param name="pTemplate"></param>
        /// <returns></returns>
        public static RECERR kRecProcessPagesEx(int sid, string pDocFile, string[] pImageFiles, ONETOUCH_CB callback, string pTemplate)
        {
            RECERR ret = RECERR.RECERR_IP217;

            using (callback)
            {
                if (pImageFiles != null)
                {
                    IntPtr[] pFileNames = new IntPtr[pImageFiles.Length + 1];
                    try
                    {
                        for (int i = 0; i < pImageFiles.Length; i++)
                        {
                            pFileNames[i] = Marshal.StringToHGlobalUni(pImageFiles[i]);
                        }
                        pFileNames[pImageFiles.Length] = (IntPtr)0;

                        if (callback != null)
                        {
                            ONETOUCH_CB.CallBackDelegate callbackfct = callback.OneTouchCallBack;
                            ret = _kRecProcessPagesEx(sid, pDocFile, pFileNames, callbackfct, IntPtr.Zero, pTemplate);
                        }
                        else
                            ret = _kRecProcessPagesEx(sid, pDocFile, pFileNames, IntPtr.Zero, IntPtr.Zero, pTemplate);
                    }
                    finally
                    {
                        for (int i = 0; i < pImageFiles.Length; i++)
                        {
                            if (pFileNames[i] != IntPtr.Zero)
                                Marshal.FreeHGlobal(pFileNames[i]);
                        }
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        ONETOUCH_CB.CallBackDelegate callbackfct = callback.OneTouchCallBack;
                        ret = _kRecProcessPagesEx(sid, pDocFile, IntPtr.Zero, callbackfct, IntPtr.Zero, pTemplate);
                    }
                    else
                        ret = _kRecProcessPagesEx(sid, pDocFile, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, pTemplate);
                }
            }

            return ret;
        }

        /// <summary>
        /// kRecGetRPPErrorList wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetRPPErrorList", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetRPPErrorList(ref IntPtr ppRPPErrs);
        /// <summary>
        /// Returns the list of all nonfatal errors that have been encountered while executing Recognition
        /// module functions.
        /// </summary>
        /// <param name="rppErrs"></param>
        /// <returns></returns>
        public static RECERR kRecGetRPPErrorList(out RPPERROR[] rppErrs)
        {
            IntPtr pRPPErrs = IntPtr.Zero;
            RECERR ret = _kRecGetRPPErrorList(ref pRPPErrs);
            List<RPPERROR> errlist = new List<RPPERROR>();
            // Walks a native singly linked list through each node's next pointer until it reaches
            // zero. With no errors, or when the call leaves the pointer untouched, the loop never
            // runs and the caller gets an empty array, never null.
            while (pRPPErrs != IntPtr.Zero)
            {
                _RPPERRORS item = new _RPPERRORS();
                // This PtrToStructure overload fills an existing object in place, so a fresh
                // _RPPERRORS is made for every node rather than reusing one.
                Marshal.PtrToStructure(pRPPErrs, item);
                pRPPErrs = item.next;
                errlist.Add(new RPPERROR { rc = item.rc, obj = item.obj, page = item.page });
            }
            rppErrs = errlist.ToArray();

            return ret;
        }

        /// <summary>
        /// kRecMakePagesSearchable wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecMakePagesSearchable", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecMakePagesSearchable(int sid, string pFilename, int fromPage, [In] IntPtr[] ahPage, int nPage, IMAGEINDEX iiImg);
        /// <summary>
        /// Makes pages in the existing OmniPage document file searchable by storing the recognized text in the file.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="pFilename"></param>
        /// <param name="fromPage"></param>
        /// <param name="ahPage"></param>
        /// <param name="iiImg"></param>
        /// <returns></returns>
        public static RECERR kRecMakePagesSearchable(int sid
            , string pFilename
            , int fromPage
            , [In]IntPtr[] ahPage
            , IMAGEINDEX iiImg)
        {
            // The count is taken from the array itself, so the two cannot disagree. A null array
            // throws before the native call.
            return _kRecMakePagesSearchable(sid, pFilename, fromPage, ahPage, ahPage.Length, iiImg);
        }

        /// <summary>
        /// Makes pages in the existing OmniPage document file searchable by storing the recognized text in the file.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="pFilename"></param>
        /// <param name="fromPage"></param>
        /// <param name="ahPage"></param>
        /// <param name="iiImg"></param>
        /// <returns></returns>
        public static RECERR kRecMakePagesSearchable(int sid
            , string pFilename
            , int fromPage
            , IntPtr ahPage
            , IMAGEINDEX iiImg)
        {
            // A single page is wrapped in a one-element array so that the same native entry point
            // serves both overloads, with a count of 1.
            return _kRecMakePagesSearchable(sid, pFilename, fromPage, new IntPtr[] { ahPage }, 1, iiImg);
        }

        public static RECERR kRecRemoveRedEye(IntPtr page, RECT pRect)
        {
            // The rectangle reaches this wrapper by value, so any change the native side makes
            // through the reference stays local and is not seen by the caller.
            return kRecRemoveRedEye(page, ref pRect);
        }

        /// <summary>
        /// kRecLockBitmap wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecLockBitmap", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecLockBitmap(IntPtr page, IMAGEINDEX iiImg, [MarshalAs(UnmanagedType.Bool)] bool forWrite, [In, Out] IMG_INFO Img, out IntPtr pBitmap);
        public static RECERR kRecLockBitmap(IntPtr page
            , IMAGEINDEX iiImg
            , [MarshalAs(UnmanagedType.Bool)] bool forWrite
            , out IMG_INFO Img
            , out IntPtr pBitmap)
        {

            // Created before the call so the native side has an object to fill in. The bitmap
            // pointer comes straight from native code and is not copied here.
            Img = new IMG_INFO();
            return _kRecLockBitmap(page, iiImg, forWrite, Img, out pBitmap);
        }

        /// <summary>
        /// kRecGetImgAreaEx wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgAreaEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgAreaEx(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, ref RECT pSrcRect, ref SIZE pDstSize, IMG_STRETCHMODE StretchMode, IMG_LINEORDER LineOrder, IMG_RGBORDER RGBOrder, [MarshalAs(UnmanagedType.Bool)] bool strict, IMG_PADDING Padding, [In, Out] IMG_INFO Img, out IntPtr pBitmap);
        /// <summary>
        /// kRecGetImgAreaEx wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgAreaEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgAreaEx(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, IntPtr pSrcRect, ref SIZE pDstSize, IMG_STRETCHMODE StretchMode, IMG_LINEORDER LineOrder, IMG_RGBORDER RGBOrder, [MarshalAs(UnmanagedType.Bool)] bool strict, IMG_PADDING Padding, [In, Out] IMG_INFO Img, out IntPtr pBitmap);
        /// <summary>
        /// kRecGetImgAreaEx wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgAreaEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgAreaEx(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, ref RECT pSrcRect, IntPtr pDstSize, IMG_STRETCHMODE StretchMode, IMG_LINEORDER LineOrder, IMG_RGBORDER RGBOrder, [MarshalAs(UnmanagedType.Bool)] bool strict, IMG_PADDING Padding, [In, Out] IMG_INFO Img, out IntPtr pBitmap);
        /// <summary>
        /// kRecGetImgAreaEx wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgAreaEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgAreaEx(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, IntPtr pSrcRect, IntPtr pDstSize, IMG_STRETCHMODE StretchMode, IMG_LINEORDER LineOrder, IMG_RGBORDER RGBOrder, [MarshalAs(UnmanagedType.Bool)] bool strict, IMG_PADDING Padding, [In, Out] IMG_INFO Img, out IntPtr pBitmap);
        /// <summary>
        /// Returns pointer to the image in memory, transforms the image if necessary and converts it to a
        /// requested color space and byte alignment.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="pDstSize"></param>
        /// <param name="StretchMode"></param>
        /// <param name="LineOrder"></param>
        /// <param name="RGBOrder"></param>
        /// <param name="strict"></param>
        /// <param name="Padding"></param>
        /// <param name="Img"></param>
        /// <param name="pBitmap"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgAreaEx(int sid
            , IntPtr hPageIn
            , IMAGEINDEX iiImg
            , RECT pSrcRect
            , SIZE pDstSize
            , IMG_STRETCHMODE StretchMode
            , IMG_LINEORDER LineOrder
            , IMG_RGBORDER RGBOrder
            , [MarshalAs(UnmanagedType.Bool)] bool strict
            , IMG_PADDING Padding
            , out IMG_INFO Img
            , out IntPtr pBitmap)
        {
            // This overload returns the native buffer itself. Unlike the byte-array overloads, it
            // does not copy or free the buffer, so releasing it is left to the caller.
            Img = new IMG_INFO();
            return _kRecGetImgAreaEx(sid, hPageIn, iiImg, ref pSrcRect, ref pDstSize, StretchMode, LineOrder, RGBOrder, strict, Padding, Img, out pBitmap);
        }

        /// <summary>
        /// Returns an array of bytes representing the image in memory, transforms the image if necessary and
        /// converts it to the required color space and byte alignment.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="pDstSize"></param>
        /// <param name="StretchMode"></param>
        /// <param name="LineOrder"></param>
        /// <param name="RGBOrder"></param>
        /// <param name="strict"></param>
        /// <param name="Padding"></param>
        /// <param name="Img"></param>
        /// <param name="pBitmap"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgAreaEx(int sid
            , IntPtr hPageIn
            , IMAGEINDEX iiImg
            , RECT pSrcRect
            , SIZE pDstSize
            , IMG_STRETCHMODE StretchMode
            , IMG_LINEORDER LineOrder
            , IMG_RGBORDER RGBOrder
            , [MarshalAs(UnmanagedType.Bool)] bool strict
            , IMG_PADDING Padding
            , out IMG_INFO Img
            , out byte[] pBitmap)
        {
            IntPtr pBmp;
            RECERR ret = RECERR.RECERR_OK;
            Img = new IMG_INFO();
            ret = _kRecGetImgAreaEx(sid, hPageIn, iiImg, ref pSrcRect, ref pDstSize, StretchMode, LineOrder, RGBOrder, strict, Padding, Img, out pBmp);
            // On failure nothing is copied or freed, and pBitmap is returned as null.
            if (ret != RECERR.RECERR_OK)
            {
                pBitmap = null;
                return ret;
            }
            // The size uses BytesPerLine, not width times pixel size, so it covers each row's
            // padding too. For example, 1000 bytes per line and 1400 lines give 1,400,000 bytes.
            // Copying a shorter length would lose the trailing rows.
            int bytes = (int)(Img.BytesPerLine * Img.Size.cy);
            pBitmap = new byte[bytes];
            Marshal.Copy(pBmp, pBitmap, 0, bytes);
            // The native buffer is released as soon as its contents are copied. The returned array
            // belongs to the caller and does not depend on native memory.
            _kRecFree(pBmp);
            return ret;

        }

        /// <summary>
        /// Returns an array of bytes representing the image in memory, transforms the image if necessary and
        /// converts it to the required color space and byte alignment.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="pDstSize"></param>
        /// <param name="StretchMode"></param>
        /// <param name="LineOrder"></param>
        /// <param name="RGBOrder"></param>
        /// <param name="strict"></param>
        /// <param name="Padding"></param>
        /// <param name="Img"></param>
        /// <param name="pBitmap"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgAreaEx(int sid
            , IntPtr hPageIn
            , IMAGEINDEX iiImg
            , SIZE pDstSize
            , IMG_STRETCHMODE StretchMode
            , IMG_LINEORDER LineOrder
            , IMG_RGBORDER RGBOrder
            , [MarshalAs(UnmanagedType.Bool)] bool strict
            , IMG_PADDING Padding
            , out IMG_INFO Img
            , out byte[] pBitmap)
        {
            IntPtr pBmp;
            RECERR ret = RECERR.RECERR_OK;
            Img = new IMG_INFO();
            // A zero pointer replaces the source rectangle, so no area is passed to the native
            // side.
            ret = _kRecGetImgAreaEx(sid, hPageIn, iiImg, IntPtr.Zero, ref pDstSize, StretchMode, LineOrder, RGBOrder, strict, Padding, Img, out pBmp);
            if (ret != RECERR.RECERR_OK)
            {
                pBitmap = null;
                return ret;
            }
            int bytes = (int)(Img.BytesPerLine * Img.Size.cy);
            pBitmap = new byte[bytes];
            Marshal.Copy(pBmp, pBitmap, 0, bytes);
            _kRecFree(pBmp);
            return ret;

        }

        /// <summary>
        /// Returns an array of bytes representing the image in memory, transforms the image if necessary and
        /// converts it to the required color space and byte alignment.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="StretchMode"></param>
        /// <param name="LineOrder"></param>
        /// <param name="RGBOrder"></param>
        /// <param name="strict"></param>
        /// <param name="Padding"></param>
        /// <param name="Img"></param>
        /// <param name="pBitmap"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgAreaEx(int sid
            , IntPtr hPageIn
            , IMAGEINDEX iiImg
            , RECT pSrcRect
            , IMG_STRETCHMODE StretchMode
            , IMG_LINEORDER LineOrder
            , IMG_RGBORDER RGBOrder
            , [MarshalAs(UnmanagedType.Bool)] bool strict
            , IMG_PADDING Padding
            , out IMG_INFO Img
            , out byte[] pBitmap)
        {
            IntPtr pBmp;
            RECERR ret = RECERR.RECERR_OK;
            Img = new IMG_INFO();
            // A zero pointer replaces the destination size, so no size is passed to the native
            // side.
            ret = _kRecGetImgAreaEx(sid, hPageIn, iiImg, ref pSrcRect, IntPtr.Zero, StretchMode, LineOrder, RGBOrder, strict, Padding, Img, out pBmp);
            if (ret != RECERR.RECERR_OK)
            {
                pBitmap = null;
                return ret;
            }
            int bytes = (int)(Img.BytesPerLine * Img.Size.cy);
            pBitmap = new byte[bytes];
            Marshal.Copy(pBmp, pBitmap, 0, bytes);
            _kRecFree(pBmp);
            return ret;
        }

        /// <summary>
        /// Returns an array of bytes representing the image in memory, transforms the image if necessary and
        /// converts it to the required color space and byte alignment.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="StretchMode"></param>
        /// <param name="LineOrder"></param>
        /// <param name="RGBOrder"></param>
        /// <param name="strict"></param>
        /// <param name="Padding"></param>
        /// <param name="Img"></param>
        /// <param name="pBitmap"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgAreaEx(int sid
            , IntPtr hPageIn
            , IMAGEINDEX iiImg
            , IMG_STRETCHMODE StretchMode
            , IMG_LINEORDER LineOrder
            , IMG_RGBORDER RGBOrder
            , [MarshalAs(UnmanagedType.Bool)] bool strict
            , IMG_PADDING Padding
            , out IMG_INFO Img
            , out byte[] pBitmap)
        {
            IntPtr pBmp;
            RECERR ret = RECERR.RECERR_OK;
            Img = new IMG_INFO();
            // Both the rectangle and the size are passed as zero pointers.
            ret = _kRecGetImgAreaEx(sid, hPageIn, iiImg, IntPtr.Zero, IntPtr.Zero, StretchMode, LineOrder, RGBOrder, strict, Padding, Img, out pBmp);
            if (ret != RECERR.RECERR_OK)
            {
                pBitmap = null;
                return ret;
            }
            int bytes = (int)(Img.BytesPerLine * Img.Size.cy);
            pBitmap = new byte[bytes];
            Marshal.Copy(pBmp, pBitmap, 0, bytes);
            _kRecFree(pBmp);
            return ret;
        }

        public static RECERR GetImgAreaEx(int sid
            , IntPtr hPageIn
            , IMAGEINDEX iiImg
            , bool hasRect
            , RECT pSrcRect
            , bool hasSize
            , SIZE pDstSize
            , IMG_STRETCHMODE StretchMode
            , IMG_LINEORDER LineOrder
            , IMG_RGBORDER RGBOrder
            , [MarshalAs(UnmanagedType.Bool)] bool strict
            , IMG_PADDING Padding
            , out IMG_INFO Img
            , out System.Drawing.Bitmap bmp)
        {
            IntPtr pBmp;
            RECERR ret = RECERR.RECERR_OK;
            Img = new IMG_INFO();
            // Four branches are needed because an omitted rectangle or size has to reach the
            // native side as a zero pointer, not as an empty struct passed by reference. When a
            // flag is false, the RECT or SIZE passed in is ignored.
            if (hasRect && hasSize) // Both rect and size
            {
                ret = _kRecGetImgAreaEx(sid, hPageIn, iiImg, ref pSrcRect, ref pDstSize, StretchMode, LineOrder, RGBOrder, strict, Padding, Img, out pBmp);
            } else if (hasRect && !hasSize) // Only rect
            {
                ret = _kRecGetImgAreaEx(sid, hPageIn, iiImg, ref pSrcRect, IntPtr.Zero, StretchMode, LineOrder, RGBOrder, strict, Padding, Img, out pBmp);
            } else if (!hasRect && hasSize) // Only size
            {
                ret = _kRecGetImgAreaEx(sid, hPageIn, iiImg, IntPtr.Zero, ref pDstSize, StretchMode, LineOrder, RGBOrder, strict, Padding, Img, out pBmp);
            } else // Neither rect nor size
            {
                ret = _kRecGetImgAreaEx(sid, hPageIn, iiImg, IntPtr.Zero, IntPtr.Zero, StretchMode, LineOrder, RGBOrder, strict, Padding, Img, out pBmp);
            }
            if (ret != RECERR.RECERR_OK)
            {
                bmp = null;
                return ret;
            }

            // pBmp is freed right after this call, whatever it returns. ConvertImg2Bitmap
            // therefore has to be finished with the native buffer before it returns.
            ret = ConvertImg2Bitmap(sid, hPageIn, iiImg, Img, pBmp, out bmp);
            _kRecFree(pBmp);
            return ret;
        }

        /// <summary>
        /// Returns an array of bytes representing the image in memory, transforms the image if necessary and
        /// converts it to the required color space and byte alignment.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="pDstSize"></param>
        /// <param name="StretchMode"></param>
        /// <param name="LineOrder"></param>
        /// <param name="RGBOrder"></param>
        /// <param name="strict"></param>
        /// <param name="Padding"></param>
        /// <param name="Img"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgAreaEx(int sid
            , IntPtr hPageIn
            , IMAGEINDEX iiImg
            , RECT pSrcRect
            , SIZE pDstSize
            , IMG_STRETCHMODE StretchMode
            , IMG_LINEORDER LineOrder
            , IMG_RGBORDER RGBOrder
            , [MarshalAs(UnmanagedType.Bool)] bool strict
            , IMG_PADDING Padding
            , out IMG_INFO Img
            , out System.Drawing.Bitmap bmp)
        {
            return GetImgAreaEx(sid, hPageIn, iiImg, true, pSrcRect, true, pDstSize, StretchMode, LineOrder, RGBOrder, strict, Padding, out Img, out bmp);
        }

        /// <summary>
        /// Returns an array of bytes representing the image in memory, transforms the image if necessary and
        /// converts it to the required color space and byte alignment.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="pDstSize"></param>
        /// <param name="StretchMode"></param>
        /// <param name="LineOrder"></param>
        /// <param name="RGBOrder"></param>
        /// <param name="strict"></param>
        /// <param name="Padding"></param>
        /// <param name="Img"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgAreaEx(int sid
            , IntPtr hPageIn
            , IMAGEINDEX iiImg
            , SIZE pDstSize
            , IMG_STRETCHMODE StretchMode
            , IMG_LINEORDER LineOrder
            , IMG_RGBORDER RGBOrder
            , [MarshalAs(UnmanagedType.Bool)] bool strict
            , IMG_PADDING Padding
            , out IMG_INFO Img
            , out System.Drawing.Bitmap bmp)
        {
            // The empty RECT is only a placeholder; hasRect is false, so it is never sent to the
            // native side.
            return GetImgAreaEx(sid, hPageIn, iiImg, false, new RECT(), true, pDstSize, StretchMode, LineOrder, RGBOrder, strict, Padding, out Img, out bmp);
        }

        /// <summary>
        /// Returns an array of bytes representing the image in memory, transforms the image if necessary and
        /// converts it to the required color space and byte alignment.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="StretchMode"></param>
        /// <param name="LineOrder"></param>
        /// <param name="RGBOrder"></param>
        /// <param name="strict"></param>
        /// <param name="Padding"></param>
        /// <param name="Img"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgAreaEx(int sid
            , IntPtr hPageIn
            , IMAGEINDEX iiImg
            , RECT pSrcRect
            , IMG_STRETCHMODE StretchMode
            , IMG_LINEORDER LineOrder
            , IMG_RGBORDER RGBOrder
            , [MarshalAs(UnmanagedType.Bool)] bool strict
            , IMG_PADDING Padding
            , out IMG_INFO Img
            , out System.Drawing.Bitmap bmp)
        {
            // The empty SIZE is only a placeholder; hasSize is false, so it is never sent to the
            // native side.
            return GetImgAreaEx(sid, hPageIn, iiImg, true, pSrcRect, false, new SIZE(), StretchMode, LineOrder, RGBOrder, strict, Padding, out Img, out bmp);
        }

        /// <summary>
        /// Returns an array of bytes representing the image in memory, transforms the image if necessary and
        /// converts it to the required color space and byte alignment.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="StretchMode"></param>
        /// <param name="LineOrder"></param>
        /// <param name="RGBOrder"></param>
        /// <param name="strict"></param>
        /// <param name="Padding"></param>
        /// <param name="Img"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgAreaEx(int sid
            , IntPtr hPageIn
            , IMAGEINDEX iiImg
            , IMG_STRETCHMODE StretchMode
            , IMG_LINEORDER LineOrder
            , IMG_RGBORDER RGBOrder
            , [MarshalAs(UnmanagedType.Bool)] bool strict
            , IMG_PADDING Padding
            , out IMG_INFO Img
            , out System.Drawing.Bitmap bmp)
        {
            return GetImgAreaEx(sid, hPageIn, iiImg, false, new RECT(), false, new SIZE(), StretchMode, LineOrder, RGBOrder, strict, Padding, out Img, out bmp);
        }

        /// <summary>
        /// kRecForceDespeckleImg wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecForceDespeckleImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecForceDespeckleImg(int sid, IntPtr hPage, ref RECT pRect, DESPECKLE_METHOD method, int level);
        /// <summary>
        /// kRecForceDespeckleImg wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecForceDespeckleImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecForceDespeckleImg(int sid, IntPtr hPage, IntPtr pRect, DESPECKLE_METHOD method, int level);
        /// <summary>
        /// Removes small black spots and/or horizontal and vertical lines,
        /// leaving all other black areas intact.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="pRect"></param>
        /// <param name="method"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static RECERR kRecForceDespeckleImg(int sid, IntPtr hPage, RECT pRect, DESPECKLE_METHOD method, int level)
        {
            return _kRecForceDespeckleImg(sid, hPage, ref pRect, method, level);
        }

        /// <summary>
        /// Removes small black spots and/or horizontal and vertical lines,
        /// leaving all other black areas intact.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="method"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static RECERR kRecForceDespeckleImg(int sid, IntPtr hPage, DESPECKLE_METHOD method, int level)
        {
            // A zero pointer stands in for the rectangle, so no area is passed to the native side.
            return _kRecForceDespeckleImg(sid, hPage, IntPtr.Zero, method, level);
        }

        /// <summary>
        /// Packs R into the low byte, then G, then B, with A in the high byte. For example,
        /// REC_ARGB(0x80, 0x11, 0x22, 0x33) gives 0x80332211. Inputs are not masked, so each must
        /// be in 0 to 255. A value such as r = 256 spills into the green byte, and a negative value
        /// sets every higher bit.
        /// </summary>
        public static uint REC_ARGB(int a, int r, int g, int b) { return ((uint)((((r) | ((g) << 8)) | (((b) << 16) | ((a) << 24))))); }
        public static uint REC_RGBA(int r, int g, int b, int a) { return REC_ARGB(a, r, g, b); }
        /// <summary>
        /// The top byte is zero, so the result carries no alpha or flag bits.
        /// </summary>
        public static uint REC_RGB(int r, int g, int b) { return REC_ARGB(0, r, g, b); }
        /// <summary>
        /// No mask is needed, because shifting a uint right by 24 leaves only the top byte.
        /// </summary>
        public static byte REC_GetAValue(uint argb) { return (byte)((argb) >> 24); }
        /// <summary>
        /// The alpha byte also serves as the color flags byte, so this returns exactly what
        /// REC_GetAValue returns.
        /// </summary>
        public static byte REC_GetColorFlags(uint argb) { return REC_GetAValue(argb); }
        public static byte REC_GetRValue(uint argb) { return (byte)((argb) & 0xFF); }
        public static byte REC_GetGValue(uint argb) { return (byte)(((argb) >> 8) & 0xFF); }
        public static byte REC_GetBValue(uint argb) { return (byte)(((argb) >> 16) & 0xFF); }

        /// <summary>
        /// kRecFillImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecFillImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecFillImgArea(int sid, IntPtr hPage, ref RECT lpRect, uint color, FILLAREA_FLAGS flags);
        /// <summary>
        /// kRecFillImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecFillImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecFillImgArea(int sid, IntPtr hPage, IntPtr lpRect, uint color, FILLAREA_FLAGS flags);
        public static RECERR kRecFillImgArea(int sid, IntPtr hPage, RECT lpRect, uint color, FILLAREA_FLAGS flags)
        {
            return _kRecFillImgArea(sid, hPage, ref lpRect, color, flags);
        }

        public static RECERR kRecFillImgArea(int sid, IntPtr hPage, uint color, FILLAREA_FLAGS flags)
        {
            // A zero pointer replaces the rectangle, so no fill area is passed to the native side.
            return _kRecFillImgArea(sid, hPage, IntPtr.Zero, color, flags);
        }

        /// <summary>
        /// kRecCopyImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecCopyImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecCopyImgArea(int sid, IntPtr hPageDst, ref RECT rectDst, IntPtr hPageSrc, ref RECT rectSrc);
        /// <summary>
        /// kRecCopyImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecCopyImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecCopyImgArea(int sid, IntPtr hPageDst, IntPtr rectDst, IntPtr hPageSrc, ref RECT rectSrc);
        /// <summary>
        /// kRecCopyImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecCopyImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecCopyImgArea(int sid, IntPtr hPageDst, ref RECT rectDst, IntPtr hPageSrc, IntPtr rectSrc);
        /// <summary>
        /// kRecCopyImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecCopyImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecCopyImgArea(int sid, IntPtr hPageDst, IntPtr rectDst, IntPtr hPageSrc, IntPtr rectSrc);
        public static RECERR kRecCopyImgArea(int sid, IntPtr hPageDst, RECT rectDst, IntPtr hPageSrc, RECT rectSrc)
        {
            return _kRecCopyImgArea(sid, hPageDst, ref rectDst, hPageSrc, ref rectSrc);
        }

        public static RECERR kRecCopyImgArea(int sid, IntPtr hPageDst, IntPtr hPageSrc, RECT rectSrc)
        {
            // A zero pointer replaces the destination rectangle; only the source area is given.
            return _kRecCopyImgArea(sid, hPageDst, IntPtr.Zero, hPageSrc, ref rectSrc);
        }

        public static RECERR kRecCopyImgArea(int sid, IntPtr hPageDst, RECT rectDst, IntPtr hPageSrc)
        {
            // A zero pointer replaces the source rectangle; only the destination area is given.
            return _kRecCopyImgArea(sid, hPageDst, ref rectDst, hPageSrc, IntPtr.Zero);
        }

        public static RECERR kRecCopyImgArea(int sid, IntPtr hPageDst, IntPtr hPageSrc)
        {
            // Neither rectangle is given; both reach the native side as zero pointers.
            return _kRecCopyImgArea(sid, hPageDst, IntPtr.Zero, hPageSrc, IntPtr.Zero);
        }

        /// <summary>
        /// kRecMergeImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecMergeImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecMergeImgArea(int sid, IntPtr hPageDst, ref RECT rectDst, IntPtr hPageSrc, ref RECT rectSrc, uint color);
        /// <summary>
        /// kRecMergeImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecMergeImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecMergeImgArea(int sid, IntPtr hPageDst, IntPtr rectDst, IntPtr hPageSrc, ref RECT rectSrc, uint color);
        /// <summary>
        /// kRecMergeImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecMergeImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecMergeImgArea(int sid, IntPtr hPageDst, ref RECT rectDst, IntPtr hPageSrc, IntPtr rectSrc, uint color);
        /// <summary>
        /// kRecMergeImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecMergeImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecMergeImgArea(int sid, IntPtr hPageDst, IntPtr rectDst, IntPtr hPageSrc, IntPtr rectSrc, uint color);
        public static RECERR kRecMergeImgArea(int sid, IntPtr hPageDst, RECT rectDst, IntPtr hPageSrc, RECT rectSrc, uint color)
        {
            return _kRecMergeImgArea(sid, hPageDst, ref rectDst, hPageSrc, ref rectSrc, color);
        }

        public static RECERR kRecMergeImgArea(int sid, IntPtr hPageDst, IntPtr hPageSrc, RECT rectSrc, uint color)
        {
            // A zero pointer replaces the destination rectangle; only the source area is given.
            return _kRecMergeImgArea(sid, hPageDst, IntPtr.Zero, hPageSrc, ref rectSrc, color);
        }

        public static RECERR kRecMergeImgArea(int sid, IntPtr hPageDst, RECT rectDst, IntPtr hPageSrc, uint color)
        {
            // A zero pointer replaces the source rectangle; only the destination area is given.
            return _kRecMergeImgArea(sid, hPageDst, ref rectDst, hPageSrc, IntPtr.Zero, color);
        }

        public static RECERR kRecMergeImgArea(int sid, IntPtr hPageDst, IntPtr hPageSrc, uint color)
        {
            // Neither rectangle is given; both reach the native side as zero pointers.
            return _kRecMergeImgArea(sid, hPageDst, IntPtr.Zero, hPageSrc, IntPtr.Zero, color);
        }

        /// <summary>
        /// kRecRemovePunchHoles wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecRemovePunchHoles", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecRemovePunchHoles(int sid, IntPtr hPage, [In] RECT[] ROIs, int nROIs, ref IntPtr pHoles, ref int nHoles, PHOLE_FLAGS flags, uint minDiameter, uint maxDiameter);
        /// <summary>
        /// kRecRemovePunchHoles wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecRemovePunchHoles", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecRemovePunchHoles(int sid, IntPtr hPage, IntPtr ROIs, int nROIs, ref IntPtr pHoles, ref int nHoles, PHOLE_FLAGS flags, uint minDiameter, uint maxDiameter);
        /// <summary>
        /// Removes punch holes from the image.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="Holes"></param>
        /// <returns></returns>
        public static RECERR kRecRemovePunchHoles(int sid, IntPtr hPage, RECT[] Holes)
        {
            int nHoles = Holes.Length;
            // The byte size is the marshaled RECT size times the hole count; three holes need
            // three times SizeOf(RECT). A null Holes throws here, before anything is allocated.
            IntPtr pArr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT)) * Holes.Length);
            try
            {
                // The native block is filled from Holes before the call; the native function reads
                // the rectangles from this block, not from the managed array.
                MoveMemory(pArr, Holes, Marshal.SizeOf(typeof(RECT)) * Holes.Length);
                // The count and the array pointer are passed by reference, so the native side can
                // update them. This wrapper returns only the error code.
                return _kRecRemovePunchHoles(sid, hPage, IntPtr.Zero, 0, ref pArr, ref nHoles, PHOLE_FLAGS.SPP_GET_PH_LOC, 0, UInt32.MaxValue);
            }
            finally
            {
                // Released in finally so that the block is freed even if the native call throws.
                Marshal.FreeHGlobal(pArr);
            }
        }
    }
}
