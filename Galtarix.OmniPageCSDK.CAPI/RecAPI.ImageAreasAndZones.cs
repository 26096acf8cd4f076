using Galtarix.OmniPageCSDK.ArgTypes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace Galtarix.OmniPageCSDK.CAPI
{
    public sealed partial class RecAPI
    {

        /// <summary>
        /// kRecRotateImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecRotateImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecRotateImgArea(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pSrcRect, IMG_ROTATE Rotation, [In, Out] IMG_INFO pImg, out IntPtr ppBitmap);
        /// <summary>
        /// kRecRotateImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecRotateImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecRotateImgArea(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pSrcRect, IMG_ROTATE Rotation, [In, Out] IMG_INFO pImg, out IntPtr ppBitmap);
        /// <summary>
        /// Rotate an image page by specified degrees. This function gets the desired
        /// rotated image part, rotates it to the desired angle and returns the byte[] 
        /// Format: Bitmap Windows Format. 
        /// Rotated image even after rotating by 90 or 180 or 270 are not in word alignment.
        /// To know the Format given by this API kRecGetImgFormat() has to be used.
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with.</param>
        /// <param name="pSrcRect">
        /// Source rectangle to operate on. If this argument is set to NULL, the operation is applied to the 
        /// whole image.
        /// Source rectangle is used to copy some image area and perform rotation on it.
        ///  It's typical to set this parameter to zone 
        /// area (as returned by kRecGetZoneInfo()) to separate some problematic image 
        /// area (containing graphics, ruler or underlines) from the recognition process.
        /// </param>
        /// <param name="Rotation">The rotation angle (IMG_ROTATE_90, IMG_ROTATE_180, IMG_ROTATE_270 ).</param>
        /// <param name="pImg">Address of buffer that receives image properties.</param>
        /// <param name="ppBitmap">Windows bitmap with options</param>
        /// <returns> </returns>
        public static RECERR kRecRotateImgArea(int				sid,
                                       IntPtr			hPage,
                                       IMAGEINDEX				iiImg,
                                       RECT pSrcRect,
                                       IMG_ROTATE		Rotation,
                                       out IMG_INFO			pImg, out byte[] ppBitmap)
        {
            // The native call fills this instance in place, so it must exist before the call; its
            // BytesPerLine and Size.cy then give the buffer length.
            pImg = new IMG_INFO();
            IntPtr pNativeBitmap;
            RECERR err = _kRecRotateImgArea(sid, hPage, iiImg, ref pSrcRect, Rotation, pImg, out pNativeBitmap);
            // A failed rotation gives no buffer: nothing is copied or freed, and ppBitmap is null.
            if (pNativeBitmap == IntPtr.Zero)
            {
                ppBitmap = null;
                return err;
            }
            // Buffer size is stride times height, e.g. 1700 bytes per line by 2200 lines gives
            // 3,740,000 bytes. The product is computed in int.
            int length = (int)pImg.BytesPerLine * pImg.Size.cy;
            ppBitmap = new byte[length];
            // The engine owns pNativeBitmap; the pixels are copied into managed memory first because
            // the pointer is released on the next line and must not be read after that.
            Marshal.Copy(pNativeBitmap, ppBitmap, 0, length);
            // The native buffer is released here, so the managed copy is the only data still
            // usable after return.
            _kRecFree(pNativeBitmap);
            return err;


        }

        /// <summary>
        /// Rotate an image page by specified degrees. This function gets the desired
        /// rotated image part, rotates it to the desired angle and returns the byte[] 
        /// Format: Bitmap Windows Format. 
        /// Rotated image even after rotating by 90 or 180 or 270 are not in word alignment.
        /// To know the Format given by this API kRecGetImgFormat() has to be used.
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with.</param>
        /// <param name="Rotation">The rotation angle (IMG_ROTATE_90, IMG_ROTATE_180, IMG_ROTATE_270 ).</param>
        /// <param name="pImg">Address of buffer that receives image properties.</param>
        /// <param name="ppBitmap">Windows bitmap with options</param>
        /// <returns> </returns>
        public static RECERR kRecRotateImgArea(int			sid,
                                       IntPtr			hPage,
                                       IMAGEINDEX			iiImg,
                                       IMG_ROTATE		Rotation,
                                       out IMG_INFO		pImg, out byte[] ppBitmap)
        {
            pImg = new IMG_INFO();
            IntPtr pNativeBitmap;
            // IntPtr.Zero in place of a rectangle makes the engine rotate the whole image rather
            // than an area.
            RECERR err = _kRecRotateImgArea(sid, hPage, iiImg, IntPtr.Zero, Rotation, pImg, out pNativeBitmap);
            if (pNativeBitmap == IntPtr.Zero)
            {
                ppBitmap = null;
                return err;
            }
            // Same size rule as the rectangle overload: stride times height, taken from the
            // IMG_INFO the engine filled.
            int length = (int)pImg.BytesPerLine * pImg.Size.cy;
            ppBitmap = new byte[length];
            Marshal.Copy(pNativeBitmap, ppBitmap, 0, length);
            _kRecFree(pNativeBitmap);
            return err;


        }
        /// <summary>
        /// Rotate an image page by specified degrees. This function gets the desired
        /// rotated image part, rotates it to the desired angle and returns the bitmap; 
        /// The image part is always aligned to byte bounds. If the original image is not aligned, 
        /// the padding for the destination image is always 32-bit (OP_PADDING_32). In other case, 
        /// while rotating at 90 and 270 degrees, the padding will be 8-bit (OP_PADDING_8) 
        /// because the destination image will no longer be aligned to word bounds. The IMG_INFO
        ///  structure can be used to verify if this operation was successful for your particular case
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with.</param>
        /// <param name="pSrcRect">
        /// Source rectangle to operate on. If this argument is set to NULL, the operation is applied to the 
        /// whole image.
        /// Source rectangle is used to copy some image area and perform rotation on it.
        ///  It's typical to set this parameter to zone 
        /// area (as returned by kRecGetZoneInfo()) to separate some problematic image 
        /// area (containing graphics, ruler or underlines) from the recognition process.
        /// </param>
        /// <param name="Rotation">The rotation angle (IMG_ROTATE_90, IMG_ROTATE_180, IMG_ROTATE_270 ).</param>
        /// <param name="pImg">Address of buffer that receives image properties.</param>
        /// <param name="bmp">Windows bitmap to that to write the resultant page</param>
        /// <returns> </returns>
        public static RECERR kRecRotateImgArea(int				sid,
                                       IntPtr			hPage,
                                       IMAGEINDEX				iiImg,
                                       RECT pSrcRect,
                                       IMG_ROTATE		Rotation,
                                       out IMG_INFO			pImg, out Bitmap bmp)
        {
            IMG_LINEORDER lineOrder;
            IMG_PADDING padding;
            IMG_RGBORDER rgbOrder;

            // The current image format is read first; the Bitmap built below expects the layout
            // BitmapImgFormat stands for (top-down lines, 4-byte padding, BGR order), so any other format
            // is replaced in a temporary settings collection.
            RECERR rErr = kRecGetImgFormat(sid, out lineOrder, out padding, out rgbOrder);
            bool bCreated = false;
            // nSID starts as the caller's session and is replaced only when a temporary collection
            // is made, so the caller's own settings are never changed.
            int nSID = sid;
            if ((lineOrder != BitmapImgFormat.IMG_LINEORDER_TOPDOWN) ||
                (padding != BitmapImgFormat.IMG_PADDING_32) ||
                (rgbOrder != BitmapImgFormat.IMG_RGBORDER_NORMAL))
            {
                // change the image settigs to our settings
                nSID = kRecCreateSettingsCollection(sid);
                bCreated = true;
                // The required format is set only in the copied collection; the rotation and the
                // conversion below must both use nSID so they see the same layout.
                kRecSetImgFormat(nSID, BitmapImgFormat.IMG_LINEORDER_TOPDOWN, BitmapImgFormat.IMG_PADDING_32, BitmapImgFormat.IMG_RGBORDER_NORMAL);
            }

            pImg = new IMG_INFO();

            IntPtr ppBitmap;
            // Rotation runs under nSID so the returned buffer already has the layout
            // ConvertImg2Bitmap expects.
            RECERR err = _kRecRotateImgArea(nSID, hPage, iiImg, ref pSrcRect, Rotation, pImg, out ppBitmap);

            // The conversion needs the native pointer, so it runs before _kRecFree releases that
            // buffer.
            RECERR convertErr = ConvertImg2Bitmap(nSID, hPage, iiImg, pImg, ppBitmap, out bmp);
            // Error precedence: a format-query error comes first, then the rotation error, then
            // the conversion error; only the first non-OK code is returned.
            if (rErr == RECERR.RECERR_OK) rErr = err;
            _kRecFree(ppBitmap);
            // The temporary collection exists only when bCreated is set, and it is deleted only
            // after both native calls that use nSID have finished.
            if (bCreated)
            { // Release the temporary settings collection
                kRecDeleteSettingsCollection(nSID);
            }


            if (rErr == RECERR.RECERR_OK) rErr = err;
            if (rErr == RECERR.RECERR_OK) rErr = convertErr;
            return rErr;
        }

        /// <summary>
        /// Whole-image variant of the Bitmap overload: same format switch, same cleanup order and
        /// same error precedence, with no source rectangle.
        /// </summary>
        public static RECERR kRecRotateImgArea(int sid,
                                        IntPtr			hPage,
                                        IMAGEINDEX iiImg,
                                        IMG_ROTATE Rotation,
                                        out IMG_INFO pImg, out Bitmap bmp)
        {
            IMG_LINEORDER lineOrder;
            IMG_PADDING padding;
            IMG_RGBORDER rgbOrder;

            // The format is checked against the Bitmap layout BitmapImgFormat stands for before rotating.
            RECERR rErr = kRecGetImgFormat(sid, out lineOrder, out padding, out rgbOrder);
            bool bCreated = false;
            int nSID = sid;
            if ((lineOrder != BitmapImgFormat.IMG_LINEORDER_TOPDOWN) ||
                (padding != BitmapImgFormat.IMG_PADDING_32) ||
                (rgbOrder != BitmapImgFormat.IMG_RGBORDER_NORMAL))
            {
                // change the image settigs to our settings
                nSID = kRecCreateSettingsCollection(sid);
                bCreated = true;
                kRecSetImgFormat(nSID, BitmapImgFormat.IMG_LINEORDER_TOPDOWN, BitmapImgFormat.IMG_PADDING_32, BitmapImgFormat.IMG_RGBORDER_NORMAL);
            }

            pImg = new IMG_INFO();

            IntPtr ppBitmap;
            // IntPtr.Zero selects the whole image instead of an area.
            RECERR err = _kRecRotateImgArea(nSID, hPage, iiImg, IntPtr.Zero, Rotation, pImg, out ppBitmap);

            // Converted while ppBitmap is still valid; it is freed only afterwards.
            RECERR convertErr = ConvertImg2Bitmap(nSID, hPage, iiImg, pImg, ppBitmap, out bmp);
            if (rErr == RECERR.RECERR_OK) rErr = err;
            _kRecFree(ppBitmap);
            if (bCreated)
            { // Release the temporary settings collection
                // Deleted only when this method created it, so a caller's session is never
                // deleted.
                kRecDeleteSettingsCollection(nSID);
            }


            // The first non-OK code wins, in the order format query, rotation, conversion.
            if (rErr == RECERR.RECERR_OK) rErr = err;
            if (rErr == RECERR.RECERR_OK) rErr = convertErr;
            return rErr;
        }

        /// <summary>
        /// kRecInvertImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecInvertImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecInvertImgArea(int sid, IntPtr hPage, ref RECT pRect);
        /// <summary>
        /// kRecInvertImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecInvertImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecInvertImgArea(int sid, IntPtr hPage, IntPtr pRect);
        /// <summary>
        /// Invert an image page
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="pRect">Coordinates of the image rectangle to be inverted. 
        /// NULL - the whole page.</param>
        /// <returns> </returns>
        public static RECERR kRecInvertImgArea(int sid,
                                      IntPtr hPage,
                                      RECT pRect)
        {
            // The rectangle is passed by reference because the native side takes a pointer; the
            // overload without a rectangle passes a null pointer for the whole page.
            return _kRecInvertImgArea(sid, hPage, ref pRect);
        }

        public static RECERR kRecInvertImgArea(int sid,
                                      IntPtr hPage)
        {
            // A null rectangle pointer applies the inversion to the whole page.
            return _kRecInvertImgArea(sid, hPage, IntPtr.Zero);
        }

        /// <summary>
        /// kRecClearImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecClearImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecClearImgArea(int sid, IntPtr hPage, ref RECT pRect);
        /// <summary>
        /// kRecClearImgArea wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecClearImgArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecClearImgArea(int sid, IntPtr hPage, IntPtr pRect);
        /// <summary>
        /// Clear an image page
        /// (make it white).
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="pRect">Coordinates of the image rectangle to be cleared. NULL - the whole page.
        /// </param>
        /// <returns> </returns>
        public static RECERR kRecClearImgArea(int sid,
                                     IntPtr hPage,
                                     RECT pRect)
        {
            return _kRecClearImgArea(sid, hPage, ref pRect);
        }

        public static RECERR kRecClearImgArea(int sid,
                                     IntPtr hPage)
        {
            // A null rectangle pointer clears the whole page.
            return _kRecClearImgArea(sid, hPage, IntPtr.Zero);
        }

        /// <summary>
        /// kRecTransformImgByMatrix wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImgByMatrix", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImgByMatrix(int sid, IntPtr hPage, ref SIZE newsize, double[] pMatrix);
        /// <summary>
        /// kRecTransformImgByMatrix wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImgByMatrix", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImgByMatrix(int sid, IntPtr hPage, IntPtr newsize, double[] pMatrix);
        /// <summary>
        /// Transforms image in specified page. The primary usage is 
        /// mirroring of the image, but any image transform with 3x3 affine matrix above is supported.
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="newsize">Size in pixels after transform (can be WxH or HxW)</param>
        /// <param name="pMatrix">The matrix of transformation (array of at least 8 doubles).</param>
        /// <returns> </returns>
        public static RECERR kRecTransformImgByMatrix(int sid,
                                             IntPtr hPage,
                                             SIZE newsize,
                                             double[] pMatrix)
        {
            // The native side reads at least 8 doubles from the matrix, so shorter arrays are
            // rejected here before the call. A null array throws rather than returning an error
            // code.
            if (pMatrix.Length < 8)
                return RECERR.RECERR_InvalidArgument;
            return _kRecTransformImgByMatrix(sid, hPage, ref newsize, pMatrix);
        }

        public static RECERR kRecTransformImgByMatrix(int sid, IntPtr hPage, double[] pMatrix)
        {
            if (pMatrix.Length < 8)
                return RECERR.RECERR_InvalidArgument;

            // IntPtr.Zero is passed in place of a new size.
            return _kRecTransformImgByMatrix(sid, hPage, IntPtr.Zero, pMatrix);
        }

        /// <summary>
        /// kRecTransformImgByPoints wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImgByPoints", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImgByPoints(int sid, IntPtr hPage, ref SIZE newsize, POINT[] pOriginal, POINT[] pTransformed, int nPoints);
        /// <summary>
        /// kRecTransformImgByPoints wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecTransformImgByPoints", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecTransformImgByPoints(int sid, IntPtr hPage, IntPtr newsize, POINT[] pOriginal, POINT[] pTransformed, int nPoints);
        /// <summary>
        /// Transforms image in specified page. The primary usage is deskewing image 
        /// aligning content and elements of paper form horizontally or vertically. The points pOriginal and
        ///  pTransformed are participating in the transformation, that is usually applied in the scan workflow.
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="newsize">Size in pixels after transform (can be WxH or HxW)</param>
        /// <param name="pOriginal">The original points.</param>
        /// <param name="pTransformed">The resultant points.</param>
        /// <returns> </returns>
        public static RECERR kRecTransformImgByPoints(int sid,
                                              IntPtr hPage,
                                              SIZE newsize,
                                              POINT[] pOriginal,
                                              POINT[] pTransformed)
        {
            // Both arrays are passed with one shared count, so differing lengths are rejected; the
            // count is that of pOriginal.
            if (pOriginal.Length != pTransformed.Length)
                return RECERR.RECERR_InvalidArgument;

            return _kRecTransformImgByPoints(sid, hPage, ref newsize, pOriginal, pTransformed, pOriginal.Length);
        }

        /// <summary>
        /// Transforms image in specified page. The primary usage is deskewing image 
        /// aligning content and elements of paper form horizontally or vertically. The points pOriginal and
        ///  pTransformed are participating in the transformation, that is usually applied in the scan workflow.
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="pOriginal">The original points.</param>
        /// <param name="pTransformed">The resultant points.</param>
        /// <returns> </returns>
        public static RECERR kRecTransformImgByPoints(int sid,
                                              IntPtr hPage,
                                              POINT[] pOriginal,
                                              POINT[] pTransformed)
        {
            if (pOriginal.Length != pTransformed.Length)
                return RECERR.RECERR_InvalidArgument;

            // IntPtr.Zero is passed for the size; the pairing rule for the two arrays still
            // applies.
            return _kRecTransformImgByPoints(sid, hPage, IntPtr.Zero, pOriginal, pTransformed, pOriginal.Length);
        }

        /// <summary>
        /// kRecSetImgPalette wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetImgPalette", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetImgPalette(IntPtr hPage, byte[] pPal);
        /// <summary>
        /// Sets new palette for the specified image page. Makes difference between 0 - black and 1 - white 
        /// levels in monochrome image to be recognized.
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="pPal">Pointer to the 768-byte buffer for the palette</param>
        /// <returns> </returns>
        public static RECERR kRecSetImgPalette(IntPtr hPage,
                                      byte[] pPal)
        {
            // Null passes through to the engine as is; a non-null palette must hold at least 768
            // bytes, which is 256 entries of 3 bytes.
            if (pPal != null && pPal.Length < 768)
                return RECERR.RECERR_InvalidArgument;
            return _kRecSetImgPalette(hPage, pPal);
        }

        /// <summary>
        /// kRecGetImgPalette wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgPalette", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, [Out] byte[] pPal);
        /// <summary>
        /// Gets palette of the image
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with.</param>
        /// <param name="pPal">Pointer to a 768-byte buffer that receives the palette</param>
        /// <returns> </returns>
        public static RECERR kRecGetImgPalette(int sid,
                                      IntPtr hPage,
                                      IMAGEINDEX iiImg,
                                      out byte[] pPal)
        {
            // A 768-byte buffer, 256 entries times 3 bytes, is allocated for the engine to fill;
            // the managed array is handed over directly.
            pPal = new byte[768];
            return _kRecGetImgPalette(sid, hPage, iiImg, pPal);
        }

        /// <summary>
        /// kRecLineRemoval wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecLineRemoval", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecLineRemoval(int sid, IntPtr hPage, ref RECT pRect);
        /// <summary>
        /// kRecLineRemoval wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecLineRemoval", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecLineRemoval(int sid, IntPtr hPage, IntPtr pRect);
        public static RECERR kRecLineRemoval(int sid,
                     IntPtr hPage,
                     RECT pRect)
        {
            // The rectangle goes by reference; the overload without one passes a null pointer for
            // the whole page.
            return _kRecLineRemoval(sid, hPage, ref pRect);
        }

        public static RECERR kRecLineRemoval(int sid,
                                    IntPtr hPage)
        {
            return _kRecLineRemoval(sid, hPage, IntPtr.Zero);
        }

        /// <summary>
        /// kRecGetImgInfo wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetImgInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetImgInfo(int sid, IntPtr hPage, IMAGEINDEX iiImg, [In, Out] IMG_INFO pImg);
        /// <summary>
        /// Gets information about image page
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with.</param>
        /// <param name="pImg">Address of a structure that receives image properties.</param>
        /// <returns> </returns>
        public static RECERR kRecGetImgInfo(int sid,
                                   IntPtr hPage,
                                   IMAGEINDEX iiImg,
                                   out IMG_INFO pImg)
        {
            // The structure is created first because the native call fills an existing instance.
            pImg = new IMG_INFO();
            return _kRecGetImgInfo(sid, hPage, iiImg, pImg);
        }

        /// <summary>
        /// kRecGetLineInfo wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetLineInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetLineInfo(IntPtr hPage, IMAGEINDEX iiImg, [In, Out] RLINE pLine, int nLine);
        /// <summary>
        /// Retrieve information about found image line.
        /// </summary>
        /// <param name="hPage">The opened OCR page handle.</param>
        /// <param name="iiImg">The image part of the page to work with.</param>
        /// <param name="pLine">Line information is to be stored here.</param>
        /// <param name="nLine">Line number (the first line is 1)</param>
        /// <returns> </returns>
        public static RECERR kRecGetLineInfo(IntPtr hPage,
                                    IMAGEINDEX iiImg,
                                    out RLINE pLine,
                                    int nLine)
        {
            // nLine counts from 1, unlike the zone numbers elsewhere in this class, which count
            // from 0.
            pLine = new RLINE();
            return _kRecGetLineInfo(hPage, iiImg, pLine, nLine);
        }

        /// <summary>
        /// kRecGetFrameInfo wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetFrameInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetFrameInfo(IntPtr hPage, IMAGEINDEX iiImg, [In, Out] CELL_INFO pFrame, int nFrame);
        /// <summary>
        /// Reads information of a pRLArea of type RLA_FRAME
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The image part of the page to work with.</param>
        /// <param name="pFrame">Receives the CELL_INFO of the frame.</param>
        /// <param name="nFrame">nFrame Frame number.</param>
        /// <returns> </returns>
        public static RECERR kRecGetFrameInfo(IntPtr hPage,
                                     IMAGEINDEX iiImg,
                                     out CELL_INFO pFrame,
                                     int nFrame)
        {
            pFrame = new CELL_INFO();
            return _kRecGetFrameInfo(hPage, iiImg, pFrame, nFrame);
        }

        /// <summary>
        /// kRecDetectFillingMethod wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecDetectFillingMethod", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecDetectFillingMethod(int sid, IntPtr hPage, IntPtr pFillingMethod);
        /// <summary>
        /// Automatically define the appropriate filling method for each zone controlled by Rdr Engine
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <returns> </returns>
        public static RECERR kRecDetectFillingMethod(int sid,
                                            IntPtr hPage)
        {
            // A null pointer is passed as the third native argument, so that argument is never set
            // from here.
            return _kRecDetectFillingMethod(sid, hPage, IntPtr.Zero);
        }

        /// <summary>
        /// kRecGetOCRZoneInfo wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetOCRZoneInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetOCRZoneInfo(IntPtr hPage, IMAGEINDEX iiImage, [In, Out] _ZONE pZone, int nZone);
        /// <summary>
        /// Find specified OCR zone number on the page and return information about it including 
        /// its coordinates, delimiters etc. You can control the OCR process by changing configuration
        /// of predefined zones 
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImage">The specified image of the page to that to work with.</param>
        /// <param name="pZone">Address of a structure that receives zone info.</param>
        /// <param name="nZone">Sequential number of the required zone (0 to n-1).
        /// Use function kRecGetOCRZoneLayout to obtain layout of the page containing
        /// the number of all of the zones.</param>
        /// <returns> </returns>
        public static RECERR kRecGetOCRZoneInfo(IntPtr hPage,
                                       IMAGEINDEX iiImage,
                                       out ZONE pZone,
                                       int nZone)
        {
            // The native side fills the internal _ZONE layout, which is then wrapped in the public
            // ZONE type; pZone is built even when the call fails.
            _ZONE aZone = new _ZONE();
            RECERR rErr = _kRecGetOCRZoneInfo(hPage, iiImage, aZone, nZone);
            pZone = new ZONE(aZone);

            return rErr;
        }

        /// <summary>
        /// Find specified zone number on the page and return information about it including 
        /// its coordinates, delimiters etc. You can control the recognition process by changing configuration
        /// of predefined zones 
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with.</param>
        /// <param name="pZone">Address of a structure that receives zone info.</param>
        /// <param name="nZone">Sequential number of the required zone (0 to n-1).
        /// Use function kRecGetZoneLayout to obtain layout of the page containing
        /// the number of all of the zones.</param>
        /// <returns> </returns>

        /// <summary>
        /// kRecGetZoneInfo wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetZoneInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetZoneInfo(IntPtr hPage, IMAGEINDEX iiImg, [In, Out] _ZONE pZone, int nZone);
        public static RECERR kRecGetZoneInfo(IntPtr hPage,
                                    IMAGEINDEX iiImg,
                                    out ZONE pZone,
                                    int nZone)
        {
            // The native layout is filled first and then converted to the public ZONE type,
            // whatever the result code.
            _ZONE aZone = new _ZONE();
            RECERR rErr = _kRecGetZoneInfo(hPage, iiImg, aZone, nZone);
            pZone = new ZONE(aZone);

            return rErr;
        }


        /// <summary>
        /// Initializes the specified ZONE structure, clearing its type, bounding box, filter, filling method,
        /// recognition module, checking settings and user data.
        /// After you have called kRecInitZone you can add your own zone with kRecInsertZone.
        /// Alternatively, you can create a zone from scratch with kRecAddZoneRect
        /// </summary>
        /// <param name="zone">The zone to be initialized.</param>
        /// <returns> </returns>
        public static RECERR kRecInitZone([In, Out] ZONE zone)
        {
			// Only managed fields are reset here; no native call is made, so the result is always
			// RECERR_OK.
			zone.chk_control = 0;
            zone.chk_fn = null;
            zone.chk_sect = null;
            zone.filter = 0;
            zone.fm = 0;
            zone.rectBBox.left = zone.rectBBox.right = zone.rectBBox.top = zone.rectBBox.bottom = 0;
            zone.rm = 0;
			zone.type = 0;
            zone.userdata = 0;

            return RECERR.RECERR_OK;
        }

        /// <summary>
        /// kRecInsertZone wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecInsertZone", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecInsertZone(IntPtr hPage, IMAGEINDEX iiImg, [In] _ZONE pZone, int nZone);
        /// <summary>
        /// Inserts the specified ZONE structure into the zone list. kRecInitZone is normally used to populate the ZONE,  
        /// before calling kRecInsertZone. Alternatively you can call kRecAddZoneRect to create and insert a hot zone in one step.
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with.
        /// The pZone structure is to be inserted into the zone list of its specified image part.</param>
        /// <param name="pZone">Address of a structure to insert.</param>
        /// <param name="nZone">Number of the zone preceding pZone.</param>
        /// <returns> </returns>
        public static RECERR kRecInsertZone(IntPtr hPage, IMAGEINDEX iiImg, [In] ZONE pZone, int nZone)
        {
			// The public ZONE is converted to the native layout before the callback is recorded
			// and the call is made.
			_ZONE _zone = new _ZONE(pZone);

			// A native call-back delegate must stay reachable while the engine can call it.
			// Recording it per page in checkWordCallBacks keeps the garbage collector from
			// collecting it.
			if (_zone.chk_fn != null)
			{
				if (!checkWordCallBacks.ContainsKey(hPage))
				{
					// TryAdd does nothing if another thread added the page first, so the
					// dictionary that was added wins.
					checkWordCallBacks.TryAdd(hPage,
						new Dictionary<CHECKWORD_CB.CallBackDelegate, bool>());
				}
				// The inner Dictionary is not thread-safe; adding to the same page from several
				// threads at once is not guarded here.
				if (!checkWordCallBacks[hPage].ContainsKey(_zone.chk_fn))
				{
					// Each delegate is recorded once per page; a repeat is skipped rather than
					// throwing on a duplicate key.
					checkWordCallBacks[hPage].Add(_zone.chk_fn, true);
				}
			}
            return _kRecInsertZone(hPage, iiImg, _zone, nZone);
        }

        /// <summary>
        /// kRecAddZoneRect wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecAddZoneRect", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecAddZoneRect(IntPtr hPage, IMAGEINDEX iiImg, ref RECT pRect, int nZone);
        /// <summary>
        /// Create a zone with the specified coordinates and insert it into zone list.
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with. 
        /// The zone is to be inserted into the zone list of its specified image part.</param>
        /// <param name="pRect">Coordinates of the new zone.</param>
        /// <param name="nZone">Number of the zone preceding pZone.</param>
        /// <returns> </returns>
        public static RECERR kRecAddZoneRect(IntPtr hPage,
                                    IMAGEINDEX iiImg,
                                    RECT pRect,
                                    int nZone)
        {
            return _kRecAddZoneRect(hPage, iiImg, ref pRect, nZone);
        }

        /// <summary>
        /// kRecSubZoneRect wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSubZoneRect", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSubZoneRect(IntPtr hPage, IMAGEINDEX iiImg, ref RECT pRect, int nZone);
        /// <summary>
        /// Subtracts a zone with the required coordinates from the zone list.
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with.
        /// The zone is subtracted from the zone list of its specified image part.</param>
        /// <param name="pRect">Coordinates of the zone to be subtracted.</param>
        /// <param name="nZone">Number of the zone to subtract from.</param>
        /// <returns> </returns>
        public static RECERR kRecSubZoneRect(IntPtr hPage,
                                    IMAGEINDEX iiImg,
                                    RECT pRect,
                                    int nZone)
        {
            return _kRecSubZoneRect(hPage, iiImg, ref pRect, nZone);
        }

        /// <summary>
        /// kRecUpdateZone wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecUpdateZone", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecUpdateZone(IntPtr hPage, IMAGEINDEX iiImg, [In] _ZONE pZone, int nZone);
        /// <summary>
        /// Updates the characteristic and processing options used to specify the properties and behavior of the specified zone.
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with. 
        /// The zone to be updated is specified by its image part and zone number.</param>
        /// <param name="pZone">Address of a structure to update.</param>
        /// <param name="nZone">Sequential number of the required zone (0 to n-1).
        /// Use function kRecGetZoneLayout to obtain layout of the page containing
        /// the number of all of the zones.</param>
        /// <returns> </returns>
        public static RECERR kRecUpdateZone(IntPtr hPage,
                                   IMAGEINDEX iiImg,
                                   [In] ZONE pZone,
                                   int nZone)
        {
			// Same callback retention as kRecInsertZone: the delegate is recorded per page before
			// the engine gets a pointer to it.
			_ZONE _zone = new _ZONE(pZone);

			if (_zone.chk_fn != null)
			{
				if (!checkWordCallBacks.ContainsKey(hPage))
				{
					checkWordCallBacks.TryAdd(hPage,
						new Dictionary<CHECKWORD_CB.CallBackDelegate, bool>());
				}
				// The check avoids the exception Dictionary.Add throws on a duplicate key.
				if (!checkWordCallBacks[hPage].ContainsKey(_zone.chk_fn))
				{
					checkWordCallBacks[hPage].Add(_zone.chk_fn, true);
				}
			}
            return _kRecUpdateZone(hPage, iiImg, _zone, nZone);
        }

        /// <summary>
        /// kRecSetZoneLayout wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetZoneLayout", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetZoneLayout(IntPtr hPage, IMAGEINDEX iiImg, RECT[] pRects, int nRects, int nZone);
        /// <summary>
        /// Prepare an array of your own layout to read from page - rect area(s) which contain characters to be read.
        /// Please note that camera image paths have to be closed and opened again when you change their zone layout.
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with.
        /// pRects is to be saved in the specified image.</param>
        /// <param name="pRects">Address of an array of rectangles to be assigned to the specified image.</param>
        /// <param name="nZone">The zone the layout is assigned to.</param>
        /// <returns> </returns>
        public static RECERR kRecSetZoneLayout(IntPtr hPage,
                                      IMAGEINDEX iiImg,
                                      RECT[] pRects,
                                      int nZone)
        {
            // The count is taken from the array, so a null pRects throws before the call.
            return _kRecSetZoneLayout(hPage, iiImg, pRects, pRects.Length, nZone);
        }

        /// <summary>
        /// kRecGetOCRZoneLayout wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetOCRZoneLayout", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetOCRZoneLayout(IntPtr hPage, IMAGEINDEX iiImg, out IntPtr ppRects, out int nRects, int nZone);
        /// <summary>
        /// Find the user-defined OCR zones on the page and return its layout as an array of rectangles.
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The image to get the zone coordinates from.</param>
        /// <param name="ppRects">The address of an array of rectangles that receive the zone layout of the specified image.</param>
        /// <param name="nZone">Zone - OCR zone to get the layout of (currently only OCR zones are supported and this parameter is not used).</param>
        /// <returns> </returns>
        public static RECERR kRecGetOCRZoneLayout(IntPtr hPage,
                                         IMAGEINDEX iiImg,
                                         out RECT[] ppRects,
                                         int nZone)
        {
            int nNoOfRects = 0;
            IntPtr pRegions;
            // The engine allocates the rectangle array and returns its count; the caller's copy is
            // sized from that count.
            RECERR err = _kRecGetOCRZoneLayout(hPage, iiImg, out pRegions, out nNoOfRects, nZone);
            ppRects = new RECT[nNoOfRects];
            // Bytes copied are the RECT size times the count, e.g. 3 rectangles of 16 bytes give
            // 48 bytes. A count of 0 gives an empty array.
            MoveMemory(ppRects, pRegions, Marshal.SizeOf(typeof(RECT)) * nNoOfRects);
            // The engine's array is released after copying; only ppRects remains valid.
            _kRecFree(pRegions);
            return err;
        }

        /// <summary>
        /// kRecUpdateOCRZone wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecUpdateOCRZone", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecUpdateOCRZone(IntPtr hPage, IMAGEINDEX iiImg, [In] _ZONE pZone, int nZone);
        /// <summary>
        /// Adjusts the zone specified, but doesn’t work with all parameters. Specifically, it only supports  
        /// hot zone offset and size adjustment, and zone template properties - fxform, fyform and adaptive.
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="iiImg">The specified image of the page to that to work with.
        /// The zone to be updated is specified by its image part and zone number.</param>
        /// <param name="pZone">Address of a structure to update.</param>
        /// <param name="nZone">Sequential number of the required zone (0 to n-1).
        /// Use function kRecGetZoneLayout to obtain layout of the page containing
        /// the number of all of the zones.</param>
        /// <returns> </returns>
        public static RECERR kRecUpdateOCRZone(IntPtr hPage,
                                      IMAGEINDEX iiImg,
                                      [In] ZONE pZone,
                                      int nZone)
        {
			// The callback is kept alive per page in the same way as in kRecInsertZone and
			// kRecUpdateZone.
			_ZONE _zone = new _ZONE(pZone);

			if (_zone.chk_fn != null)
			{
				if (!checkWordCallBacks.ContainsKey(hPage))
				{
					checkWordCallBacks.TryAdd(hPage,
						new Dictionary<CHECKWORD_CB.CallBackDelegate, bool>());
				}
				if (!checkWordCallBacks[hPage].ContainsKey(_zone.chk_fn))
				{
					checkWordCallBacks[hPage].Add(_zone.chk_fn, true);
				}
			}
            return _kRecUpdateOCRZone(hPage, iiImg, _zone, nZone);
        }

        /// <summary>
        /// kRecLocateHandwriting wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecLocateHandwriting", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecLocateHandwriting(int sid, IntPtr hPage, LOCATEHANDWRITINGMODE mode, ref RECT UserRect);
        /// <summary>
        /// Check the specified selected area of the page image for the existence of handwriting.
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="mode">Defines whether handwritten areas inside the selected area will be merged to a single area
        /// or handwritten areas will be selected within the user's selection. Default is LHM_SEARCH_IN_RECT</param>
        /// <param name="UserRect">Coordinates related to the selected area.</param>
        /// <returns> </returns>
        public static RECERR kRecLocateHandwriting(int sid,
                                      IntPtr hPage,
                                      LOCATEHANDWRITINGMODE mode,
                                      RECT UserRect)
        {
            return _kRecLocateHandwriting(sid, hPage, mode, ref UserRect);
        }

        /// <summary>
        /// kRecCreateHandwritingPage wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecCreateHandwritingPage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecCreateHandwritingPage(int sid, IntPtr hPage, out IntPtr phPage, CREATEHANDWRINGPAGEMODE mode, ref RECT UserRect);
        /// <summary>
        /// Create a new page from the specified one using the cropping parameters.
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="phPage">Handle of the crop result</param>
        /// <param name="mode">Crop mode (bitmap). Use just one CMF_CROP_FIXED, CMF_CROP_FIXED_HW, or CMF_CROP_IDX.
        /// Use CMF_AUTO_ROTATE to auto-rotate the resulting image. Auto-rotation works only when the input image turns out to be upside-down.
        /// Disk images are not supported.</param>
        /// <param name="UserRect">Crop area definition rectangle.</param>
        /// <returns>RecError code.</returns>
        public static RECERR kRecCreateHandwritingPage(int sid,
                                      IntPtr hPage, out IntPtr phPage,
                                      CREATEHANDWRINGPAGEMODE mode,
                                      RECT UserRect)
        {
            return _kRecCreateHandwritingPage(sid, hPage, out phPage, mode, ref UserRect);
        }

        /// <summary>
        /// kRecGetZoneLayout wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetZoneLayout", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetZoneLayout(IntPtr hPage, IMAGEINDEX iiImg, out IntPtr ppRects, out int nRects, int nZone);
        /// <summary>
        /// Find the specified SDK zone on the page and return its layout as an array of rectangles.
        /// </summary>
        /// <param name="hPage">Opened OCR page to work with.</param>
        /// <param name="iiImg">The image to get the zone coordinates from.</param>
        /// <param name="ppRects">An address of an array of rectangles that receive zone layout of the specified image.</param>
        /// <param name="nZone">The zone to get the layout of. Use SDK constants RZONE_READ_AREA, RZONE_ORIENTING_AREA,
        /// RZONE_BOMBPROOF_AREA, RZONE_REREADING_AREA, RZONE_IMAGE_AREA, or an OCR block id.</param>
        /// <returns>RecError code.</returns>
        public static RECERR kRecGetZoneLayout(IntPtr hPage,
                                      IMAGEINDEX iiImg,
                                      out RECT[] ppRects,
                                      int nZone)
        {
            int nNoOfRects = 0;
            IntPtr pRegions;
            // The returned count sizes the managed array; the copy happens before the native block
            // is freed.
            RECERR err = _kRecGetZoneLayout(hPage, iiImg, out pRegions, out nNoOfRects, nZone);
            ppRects = new RECT[nNoOfRects];
            // Byte count is the RECT size times the count; with 0 rectangles nothing is copied.
            MoveMemory(ppRects, pRegions, Marshal.SizeOf(typeof(RECT)) * nNoOfRects);
            _kRecFree(pRegions);

            return err;
        }

        /// <summary>
        /// kRecGetZoneNodeArray wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetZoneNodeArray", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetZoneNodeArray(IntPtr hPage, IMAGEINDEX iiImg, out IntPtr ppPoints, out int nPoints, int nZone);
        public static RECERR kRecGetZoneNodeArray(IntPtr hPage,
                                      IMAGEINDEX iiImg,
                                      out POINT[] ppPoints,
                                      int nZone)
        {
            int nNoOfPoints = 0;
            IntPtr pPoints;
            // The count from the engine here is a number of points, not rectangles, and the array
            // is sized in POINT elements.
            RECERR err = _kRecGetZoneNodeArray(hPage, iiImg, out pPoints, out nNoOfPoints, nZone);
            ppPoints = new POINT[nNoOfPoints];
            // Copy length is the POINT size times the count, e.g. 4 points of 8 bytes give 32
            // bytes.
            MoveMemory(ppPoints, pPoints, Marshal.SizeOf(typeof(POINT)) * nNoOfPoints);
            _kRecFree(pPoints);

            return err;
        }

        /// <summary>
        /// kRecGetOCRZoneNodeArray wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetOCRZoneNodeArray", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetOCRZoneNodeArray(IntPtr hPage, IMAGEINDEX iiImg, out IntPtr ppPoints, out int nPoints, int nZone);
        public static RECERR kRecGetOCRZoneNodeArray(IntPtr hPage, IMAGEINDEX iiImg, out POINT[] ppPoints, int nZone)
        {
            int nNoOfPoints = 0;
            IntPtr pPoints;
            // Same pattern as kRecGetZoneNodeArray, for OCR zones: copy first, then free.
            RECERR err = _kRecGetOCRZoneNodeArray(hPage, iiImg, out pPoints, out nNoOfPoints, nZone);
            ppPoints = new POINT[nNoOfPoints];
            MoveMemory(ppPoints, pPoints, Marshal.SizeOf(typeof(POINT)) * nNoOfPoints);
            _kRecFree(pPoints);

            return err;
        }

        /// <summary>
        /// kRecGetZoneFormFieldName wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetZoneFormFieldName", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetZoneFormFieldName(IntPtr hPage, int nZone, out IntPtr ppFormFieldName);
        public static RECERR kRecGetZoneFormFieldName(IntPtr hPage,
                                     int nZone,
                                     out string ppFormFieldName)
        {
            IntPtr name;
            RECERR res = _kRecGetZoneFormFieldName(hPage, nZone, out name);
            // The string is read as UTF-16; PtrToStringUni returns null for a null pointer, so a
            // missing name gives a null string.
            ppFormFieldName = Marshal.PtrToStringUni(name);
            // The native string is freed after the managed copy exists.
            _kRecFree(name);
            return res;
        }

        /// <summary>
        /// kRecGetZoneNameW wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetZoneNameW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetZoneNameW(IntPtr hPage, int nZone, out IntPtr ppName);
        public static RECERR kRecGetZoneName(IntPtr hPage,
                                     int nZone,
                                     out string ppName)
        {
            IntPtr name;
            RECERR res = _kRecGetZoneNameW(hPage, nZone, out name);
            // The wide-character entry point is used, matching the UTF-16 read here.
            ppName = Marshal.PtrToStringUni(name);
            _kRecFree(name);
            return res;
        }

        /// <summary>
        /// kRecGetOCRZoneFormFieldName wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetOCRZoneFormFieldName", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetOCRZoneFormFieldName(IntPtr hPage, int nZone, out IntPtr ppFormFieldName);
        public static RECERR kRecGetOCRZoneFormFieldName(IntPtr hPage,
                                                int nZone,
                                                out string ppFormFieldName)
        {
            IntPtr name;
            RECERR res = _kRecGetOCRZoneFormFieldName(hPage, nZone, out name);
            // Copied to a managed string before the engine's memory is released.
            ppFormFieldName = Marshal.PtrToStringUni(name);
            _kRecFree(name);
            return res;
        }

        /// <summary>
        /// kRecGetOCRZoneNameW wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetOCRZoneNameW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetOCRZoneNameW(IntPtr hPage, int nZone, out IntPtr ppName);
        public static RECERR kRecGetOCRZoneName(IntPtr hPage,
                                                int nZone,
                                                out string ppName)
        {
            IntPtr name;
            // The wide entry point returns UTF-16, read with PtrToStringUni and then freed.
            RECERR res = _kRecGetOCRZoneNameW(hPage, nZone, out name);
            ppName = Marshal.PtrToStringUni(name);
            _kRecFree(name);
            return res;
        }


        /// <summary>
        /// kRecUpdateAnchorZone wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecUpdateAnchorZone", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecUpdateAnchorZone(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pRect, int nZone);
        public static RECERR kRecUpdateAnchorZone(int sid,
                                                  IntPtr hPage,
                                                  IMAGEINDEX iiImg,
                                                  RECT pRect,
                                                  int nZone)
        {
            return _kRecUpdateAnchorZone(sid, hPage, iiImg, ref pRect, nZone);
        }


        /// <summary>
        /// kRecGetAnchorText wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetAnchorText", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetAnchorText(IntPtr hPage, int nZone, out IntPtr pText);
        public static RECERR kRecGetAnchorText(IntPtr hPage, int nZone, out string Text)
        {
            IntPtr text;
            RECERR res = _kRecGetAnchorText(hPage, nZone, out text);
            // The anchor text is copied out as UTF-16 before the native memory is freed.
            Text = Marshal.PtrToStringUni(text);
            _kRecFree(text);
            return res;
        }


        /// <summary>
        /// kRecGetAnchorRegExp wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetAnchorRegExp", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetAnchorRegExp(IntPtr hPage, int nZone, out IntPtr pRegExp);
        public static RECERR kRecGetAnchorRegExp(IntPtr hPage, int nZone, out string RegExp)
        {
            IntPtr expression;
            RECERR res = _kRecGetAnchorRegExp(hPage, nZone, out expression);
            // The expression is copied as UTF-16, then its native buffer is released.
            RegExp = Marshal.PtrToStringUni(expression);
            _kRecFree(expression);
            return res;
        }

        /// <summary>
        /// kRecGetAnchorDrift wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetAnchorDrift", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetAnchorDrift(IntPtr hPage, IMAGEINDEX iiImg, int nZone, out SIZE drift);
        public static RECERR kRecGetAnchorDrift(IntPtr hPage, IMAGEINDEX iiImg, int nZone, out SIZE drift)
        {
            return _kRecGetAnchorDrift(hPage, iiImg, nZone, out drift);
        }

        /// <summary>
        /// kRecSetZoneBarTypes wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetZoneBarTypes", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetZoneBarTypes(IntPtr hPage, int nZone, [In] BAR_ENA[] pBarEna, [MarshalAs(UnmanagedType.Bool)] bool BarBinary);
        /// <summary>
        /// Sets enabled 1D barcodes for a specified zone. The parameter BarBinary is used only for CRM_PDF_BARCODE modules.
        /// </summary>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="nZone">The number of zone with a template attribute.</param>
        /// <param name="pBarEna">The barcode parameters.</param>
        /// <param name="BarBinary">Use binary form of barcode data.</param>
        /// <returns> </returns> 
        public static RECERR kRecSetZoneBarTypes(IntPtr hPage, int nZone, [In] BAR_ENA[] pBarEna, bool BarBinary)
        {
            // The native side uses one entry per barcode type, so the array must hold at least
            // BECount entries.
            if (pBarEna.Length < (int)BAR_ENA_TYPE.BECount)
                return RECERR.RECERR_InvalidArgument;
            return _kRecSetZoneBarTypes(hPage, nZone, pBarEna, BarBinary);
        }

        /// <summary>
        /// kRecGetZoneBarTypes wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetZoneBarTypes", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetZoneBarTypes(int sid, IntPtr hPage, int nZone, [Out] BAR_ENA[] pBarEna, [MarshalAs(UnmanagedType.Bool)] out bool BarBinary, [MarshalAs(UnmanagedType.Bool)] out bool bZonelevel);
        /// <summary>
        /// Gets enabled 1D barcodes for a specified zone
        /// </summary>
        /// <param name="sid">The SCE session handle. Use 0 to specify default settings.</param>
        /// <param name="hPage">The opened OCR page to work with.</param>
        /// <param name="nZone">The number of zone.</param>
        /// <param name="pBarEna">The barcode parameters.</param>
        /// <param name="BarBinary">Use binary form of barcode data(Only for CRM_PDF_BARCODE modules).</param>
        /// <param name="bZonelevel">Zone level settings</param>
        /// <returns> </returns>
        public static RECERR kRecGetZoneBarTypes(int sid,
                                    IntPtr hPage,
                                    int nZone,
                                    out BAR_ENA[] pBarEna,
                                    out bool BarBinary,
                                    out bool bZonelevel)
        {
            // Sized to BECount entries so the engine can fill one entry per barcode type.
            pBarEna = new BAR_ENA[(int)BAR_ENA_TYPE.BECount];
            return _kRecGetZoneBarTypes(sid, hPage, nZone, pBarEna, out BarBinary, out bZonelevel);
        }


        /// <summary>
        /// kRecGetOCRZoneBarTypes wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetOCRZoneBarTypes", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetOCRZoneBarTypes(int sid, IntPtr hPage, int nZone, [Out] BAR_ENA[] pBarEna, [MarshalAs(UnmanagedType.Bool)] out bool BarBinary, [MarshalAs(UnmanagedType.Bool)] out bool bZonelevel);
        public static RECERR kRecGetOCRZoneBarTypes(int sid, IntPtr hPage, int nZone, out BAR_ENA[] pBarEna, out bool BarBinary, out bool bZonelevel)
        {
            // Same BECount sizing as kRecGetZoneBarTypes.
            pBarEna = new BAR_ENA[(int)BAR_ENA_TYPE.BECount];
            return _kRecGetOCRZoneBarTypes(sid, hPage, nZone, pBarEna, out BarBinary, out bZonelevel);
        }
	
        /// <summary>
        /// kRecSetZoneRefAnchors wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecSetZoneRefAnchors", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSetZoneRefAnchors(IntPtr hPage, int nZone, REF_ANCHOR_MODE mode, [In] int[] refAnchors);
 	public static RECERR kRecSetZoneRefAnchors(IntPtr hPage, int nZone, [In] int[] refAnchors)
        {
            REF_ANCHOR_MODE mode;
            // Only 0, 1, 2 or 4 anchors map to a mode; 3 or more than 4 is rejected, and the array
            // length alone picks the mode.
            switch (refAnchors.Length)
            {
                case 0: mode = REF_ANCHOR_MODE.REF_ANCHOR_NONE; break;
                case 1: mode = REF_ANCHOR_MODE.REF_ANCHOR_1; break;
                case 2: mode = REF_ANCHOR_MODE.REF_ANCHOR_2; break;
                case 4: mode = REF_ANCHOR_MODE.REF_ANCHOR_4; break;
                default: return RECERR.RECERR_InvalidArgument;
            }
            return _kRecSetZoneRefAnchors(hPage, nZone, mode, refAnchors);
        }

        /// <summary>
        /// kRecGetZoneRefAnchors wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetZoneRefAnchors", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetZoneRefAnchors(IntPtr hPage, int nZone, out REF_ANCHOR_MODE mode, [Out] int[] refAnchors);
        public static RECERR kRecGetZoneRefAnchors(IntPtr hPage, int nZone, out int[] refAnchors)
        {
            // refAnchors stays null when the native call fails.
            refAnchors = null;
            // Four slots cover the largest mode, REF_ANCHOR_4, so the engine can write up to four
            // ids.
            int[] anchorArray = new int[4];
            REF_ANCHOR_MODE mode;
            RECERR res = _kRecGetZoneRefAnchors(hPage, nZone, out mode, anchorArray);
            if (res != RECERR.RECERR_OK)
            {
                return res;
            }
            int nAnchors;
            switch (mode)
            {
                case REF_ANCHOR_MODE.REF_ANCHOR_NONE:
                    nAnchors = 0;
                    break;
                case REF_ANCHOR_MODE.REF_ANCHOR_1:
                    nAnchors = 1;
                    break;
                case REF_ANCHOR_MODE.REF_ANCHOR_2:
                    nAnchors = 2;
                    break;
                case REF_ANCHOR_MODE.REF_ANCHOR_4:
                    nAnchors = 4;
                    break;
                // An unrecognised mode is treated as no anchors, giving an empty array rather than
                // an error.
                default:
                    nAnchors = 0;
                    break;
            }
            // Only the first nAnchors ids are copied; unused slots of anchorArray are dropped.
            refAnchors = new int[nAnchors];
            for (int i = 0; i < nAnchors; i++)
            {
                refAnchors[i] = anchorArray[i];
            }
            return RECERR.RECERR_OK;
        }

        /// <summary>
        /// kRecGetTemplateAttributeW wrapper method.
        /// </summary>
        [DllImport("kernelapi", EntryPoint="kRecGetTemplateAttributeW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecGetTemplateAttributeW(IntPtr hPage, string key, out IntPtr value);
        public static RECERR kRecGetTemplateAttribute(IntPtr hPage,
                                         string key,
                                         out string value)
        {
            IntPtr valuePtr;
            // The key goes to the wide entry point; the returned value is read as UTF-16 and then
            // freed.
            RECERR res = _kRecGetTemplateAttributeW(hPage, key, out valuePtr);
            value = Marshal.PtrToStringUni(valuePtr);
            _kRecFree(valuePtr);
            return res;
        }
    }
}
