using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.CAPI
{
	public sealed partial class RecAPI
	{
		#region API log
		/// <summary>
		/// Writes the entry record of an API call to the engine log and returns the handle that the
		/// matching leave_recapiLogO call takes.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="enter_recapiLogO", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern IntPtr enter_recapiLogO(string function, string args, string file, int line);
		/// <summary>
		/// Writes the exit record of an API call opened by enter_recapiLogO to the engine log.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="leave_recapiLogO", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void leave_recapiLogO(IntPtr hLog, string function, int rc, string file, int line);
		#endregion API log

		#region Image loading, creation and line writing
		/// <summary>
		/// Loads a page of an image file into a new image handle. nPage is zero based; -1
		/// (IMGF_NEXTPAGE) loads the first.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLoadImgF", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLoadImgF(int sid, string pFilename, out IntPtr phPage, int nPage);
		/// <summary>
		/// Loads a page of an image file and keeps it as a compressed data stream.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLoadImgDataStreamF", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLoadImgDataStreamF(int sid, string pFilename, out IntPtr phPage, int nPage);
		/// <summary>
		/// Loads a page of an opened image file (or of IMGF_SCANNER) into a new image handle.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLoadImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLoadImg(int sid, IntPtr hIFile, out IntPtr phPage, int nPage);
		/// <summary>
		/// Loads a page of an opened image file and keeps it as a compressed data stream.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLoadImgDataStream", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLoadImgDataStream(int sid, IntPtr hIFile, out IntPtr phPage, int nPage);
		/// <summary>
		/// Creates an image handle from an uncompressed bitmap in memory described by pImg.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLoadImgM", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLoadImgM(int sid, byte[] pBitmap, [In] IMG_INFO pImg, out IntPtr phPage);
		/// <summary>
		/// Creates an image handle from nSize bytes of compressed image data in memory.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLoadImgMC", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLoadImgMC(int sid, byte[] pBitmap, int nSize, [In] COMPRESSED_IMG_INFO pImg, out IntPtr phPage);
		/// <summary>
		/// Creates an image handle from compressed image data in memory and keeps it as a data stream.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLoadImgDataStreamMC", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLoadImgDataStreamMC(int sid, byte[] pBitmap, int nSize, [In] COMPRESSED_IMG_INFO pImg, out IntPtr phPage);
		/// <summary>
		/// Decompresses the data stream of an image loaded as a data stream.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDecompressImgDataStream", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDecompressImgDataStream(int sid, IntPtr hPage);
		/// <summary>
		/// Releases the data stream kept for an image.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecFreeImgDataStream", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecFreeImgDataStream(int sid, IntPtr hPage);
		/// <summary>
		/// Creates a blank image of the given size, resolution and depth.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCreateImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCreateImg(int sid, int width, int height, int dpix, int dpiy, ushort bitsPerPixel, out IntPtr phPage);
		/// <summary>
		/// Starts writing an image line by line, with the given color palette.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecStartWriteImgEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecStartWriteImgEx(int sid, [In] IMG_INFO img, START_CONV flags, byte[] palette, out IntPtr handle);
		/// <summary>
		/// Writes the next line of an image started by kRecStartWriteImgEx.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecWriteImgEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecWriteImgEx(IntPtr handle, byte[] pBuffer);
		/// <summary>
		/// Finishes writing an image started by kRecStartWriteImgEx and returns its image handle.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecStopWriteImgEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecStopWriteImgEx(IntPtr handle, out IntPtr phPage);
		#endregion Image loading, creation and line writing

		#region Image files
		/// <summary>
		/// Opens an image file for reading or writing.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecOpenImgFile", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecOpenImgFile(string pFilename, out IntPtr phIFile, FILEOPENMODE mode, IMF_FORMAT filetype);
		/// <summary>
		/// Closes an image file opened by kRecOpenImgFile.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCloseImgFile", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCloseImgFile(IntPtr hIFile);
		/// <summary>
		/// Gets the number of pages in an opened image file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetImgFilePageCount", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetImgFilePageCount(IntPtr hIFile, out int nPages);
		/// <summary>
		/// Gets the index of the current page of an opened image file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetImgFilePageIndex", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetImgFilePageIndex(IntPtr hIFile, out int nPage);
		/// <summary>
		/// Deletes a page from an opened image file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDeleteImgFilePage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDeleteImgFilePage(int sid, IntPtr hIFile, int nPage);
		/// <summary>
		/// Copies a page of one opened image file into another at the given index.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCopyImgFilePage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCopyImgFilePage(int sid, IntPtr hIFile, int nPage, IntPtr hIFileSrc, int nPageSrc);
		/// <summary>
		/// Replaces a page of an opened image file with a page of another one.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecReplaceImgFilePage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecReplaceImgFilePage(int sid, IntPtr hIFile, int nPage, IntPtr hIFileSrc, int nPageSrc);
		/// <summary>
		/// Compacts an image file, dropping the space of deleted pages.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecPackImgFile", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecPackImgFile(int sid, string pFilename);
		/// <summary>
		/// Inserts an image of a page into an opened image file at the given index.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecInsertImgFilePage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecInsertImgFilePage(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr hIFile, int nPage, IMF_FORMAT Imgfileformat);
		/// <summary>
		/// Replaces a page of an opened image file with an image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecUpdateImgFilePage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecUpdateImgFilePage(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr hIFile, int nPage, IMF_FORMAT Imgfileformat);
		/// <summary>
		/// Saves an image of a page into an opened image file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSaveImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSaveImg(int sid, IntPtr hIFile, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX iiImg, [MarshalAs(UnmanagedType.Bool)] bool bAppend);
		/// <summary>
		/// Saves an image of a page into an opened image file, converting it to a depth the format
		/// accepts.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSaveImgForce", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSaveImgForce(int sid, IntPtr hIFile, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX iiImg, [MarshalAs(UnmanagedType.Bool)] bool bAppend);
		/// <summary>
		/// Saves an image of a page into the named file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSaveImgF", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSaveImgF(int sid, string pFilename, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX iiImg, [MarshalAs(UnmanagedType.Bool)] bool bAppend);
		/// <summary>
		/// Saves an image of a page into the named file, converting it to a depth the format accepts.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSaveImgForceF", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSaveImgForceF(int sid, string pFilename, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX iiImg, [MarshalAs(UnmanagedType.Bool)] bool bAppend);
		/// <summary>
		/// Tells whether an image of a page can be saved in the given file format without conversion.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecMatchImgFileFormat", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecMatchImgFileFormat(int sid, IntPtr hPage, IMAGEINDEX iiImg, IMF_FORMAT Imgfileformat, [MarshalAs(UnmanagedType.Bool)] out bool bMatches);
		/// <summary>
		/// Gets the encryption level of an opened PDF file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetPDFEncLevel", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetPDFEncLevel(IntPtr hIFile, out ENCRYPT_LEVEL level);
		/// <summary>
		/// Gets the permissions of an opened PDF file for the given password mode.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetPDFRestrictions", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetPDFRestrictions(int sid, IntPtr hIFile, PDF_PASSWORD_MODE mode, out PDF_RESTRICTIONS restrictions);
		/// <summary>
		/// Sets the password used to open an encrypted PDF file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetPdfPassword", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetPdfPassword(IntPtr hIFile, string pPassword);
		/// <summary>
		/// Sets a user or owner password for an opened PDF file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetPdfPasswordEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetPdfPasswordEx(int sid, IntPtr hIFile, string pPassword, PDF_PASSWORD_MODE mode);
		#endregion Image files

		#region Image processing
		/// <summary>
		/// Rotates or mirrors the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecRotateImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecRotateImg(int sid, IntPtr hPage, IMG_ROTATE rotation);
		/// <summary>
		/// Detects the skew and the orientation of the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDetectImgSkew", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDetectImgSkew(int sid, IntPtr hPage, out int slope, out IMG_ROTATE rotation);
		/// <summary>
		/// Deskews the image of a page by the given slope.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDeskewImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDeskewImg(int sid, IntPtr hPage, int slope);
		/// <summary>
		/// Corrects the perspective distortion of the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRec3DDeskewImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRec3DDeskewImg(int sid, IntPtr hPage);
		/// <summary>
		/// Removes speckles from the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDespeckleImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDespeckleImg(int sid, IntPtr hPage);
		/// <summary>
		/// Tells whether the image of a page is blank.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDetectBlankPage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDetectBlankPage(int sid, IntPtr hPage, [MarshalAs(UnmanagedType.Bool)] out bool bIsBlank);
		/// <summary>
		/// Creates a black-and-white copy of the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecConvertImg2BW", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecConvertImg2BW(int sid, IntPtr hPage, IMG_CONVERSION conversion, int brightness, int threshold, IMG_RESENH resenh, out IntPtr phPageBW);
		/// <summary>
		/// Converts the image of a page to the given depth.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecConvertImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecConvertImg(int sid, IntPtr hPage, ushort bitsPerPixel, CONVIMG_FLAGS flags);
		/// <summary>
		/// Tells whether an image of a page has a color palette.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecIsImgPalette", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecIsImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, [MarshalAs(UnmanagedType.Bool)] out bool bIsPalette);
		/// <summary>
		/// Stretches the color channels of the image of a page between the given black and white
		/// points.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecImgAutoEnhance", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecImgAutoEnhance(IntPtr hPage, byte blackPointRed, byte whitePointRed, byte blackPointGreen, byte whitePointGreen, byte blackPointBlue, byte whitePointBlue);
		/// <summary>
		/// Detects the color weights to use for dropping out the background color of an area.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDetectDropoutColorWeights", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDetectDropoutColorWeights(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pRect, out int red, out int green, out int blue);
		/// <summary>
		/// Drops one of the images of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDropImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDropImg(IntPtr hPage, IMAGEINDEX iiImg);
		/// <summary>
		/// Enhances the image of a page as a whiteboard picture: evens out its background to white.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecEnhanceWhiteboardImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecEnhanceWhiteboardImg(IntPtr hPage);
		/// <summary>
		/// Crops the image of a page to its content, keeping the given margins.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecAutoCropImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecAutoCropImg(int sid, IntPtr hPage, int lrMargin, int tbMargin, CROP_FLAGS flags);
		/// <summary>
		/// Erodes the black parts of the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecImgErosion", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecImgErosion(int sid, IntPtr hPage, ERO_DIL_TYPE type);
		/// <summary>
		/// Dilates the black parts of the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecImgDilatation", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecImgDilatation(int sid, IntPtr hPage, ERO_DIL_TYPE type);
		/// <summary>
		/// Removes dark borders up to maxWidth pixels wide from the edges of the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecRemoveBorders", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecRemoveBorders(int sid, IntPtr hPage, uint maxWidth);
		/// <summary>
		/// Sets the resolution of the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetImgResolution", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetImgResolution(IntPtr hPage, SIZE dpi);
		/// <summary>
		/// Gets an image flag of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetImgFlags", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetImgFlags(IntPtr hPage, IMG_FLAGS flag, [MarshalAs(UnmanagedType.Bool)] out bool bValue);
		/// <summary>
		/// Sets an image flag of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetImgFlags", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetImgFlags(IntPtr hPage, IMG_FLAGS flag, [MarshalAs(UnmanagedType.Bool)] bool bValue);
		/// <summary>
		/// Gets the engine-owned metadata of the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetImgMetaData", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetImgMetaData(IntPtr hPage, out IntPtr pMetaData);
		/// <summary>
		/// Gets the number of frames on the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetFrameCount", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetFrameCount(IntPtr hPage, out int nFrames);
		/// <summary>
		/// Gets the number of lines detected on the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetLineCount", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetLineCount(IntPtr hPage, out int nLines);
		/// <summary>
		/// Unlocks an image bitmap locked by kRecLockBitmap.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecUnlockBitmap", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecUnlockBitmap(IntPtr hPage, IMAGEINDEX iiImg);
		/// <summary>
		/// Splits the image of a book spread into two page images along the cut described by info.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCreateBookPages", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCreateBookPages(int sid, IntPtr hPage, out IntPtr phPage1, out IntPtr phPage2, [In] CUT_INFO info);
		/// <summary>
		/// Preprocesses the image of a page as the settings ask (deskew, rotation, despeckle).
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecPreprocessImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecPreprocessImg(int sid, IntPtr hPage);
		/// <summary>
		/// Removes the lines found in an area of an image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecRemoveLines", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		private static extern RECERR _kRecRemoveLines(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pRect);
		/// <summary>
		/// Removes the lines found in an area of an image of a page.
		/// </summary>
		public static RECERR kRecRemoveLines(int sid, IntPtr hPage, IMAGEINDEX iiImg, RECT pRect)
		{
			// pRect is a by-value parameter, so the native side gets a pointer to this method's
			// copy.
			return _kRecRemoveLines(sid, hPage, iiImg, ref pRect);
		}
		/// <summary>
		/// Erases the objects of the image of a page that lie outside the given rectangles.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecEraseOuterObjects", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		private static extern RECERR _kRecEraseOuterObjects(int sid, IntPtr hPage, RECT[] pRects, int nRects);
		/// <summary>
		/// Erases the objects of the image of a page that lie outside the given rectangles.
		/// </summary>
		public static RECERR kRecEraseOuterObjects(int sid, IntPtr hPage, RECT[] pRects)
		{
			// The rectangle count is pRects.Length, so pRects must not be null.
			return _kRecEraseOuterObjects(sid, hPage, pRects, pRects.Length);
		}
		/// <summary>
		/// Gets the result of the preprocessing of the image of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetPreprocessInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		private static extern RECERR _kRecGetPreprocessInfo(IntPtr hPage, [Out] PREPROC_INFO pInfo);
		/// <summary>
		/// Gets the result of the preprocessing of the image of a page.
		/// </summary>
		public static RECERR kRecGetPreprocessInfo(IntPtr hPage, out PREPROC_INFO pInfo)
		{
			// Created before the call so the native side has an object to fill in.
			pInfo = new PREPROC_INFO();
			return _kRecGetPreprocessInfo(hPage, pInfo);
		}
		#endregion Image processing

		#region Zones
		/// <summary>
		/// Gets the number of user zones of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetZoneCount", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetZoneCount(IntPtr hPage, out int nZones);
		/// <summary>
		/// Gets the number of OCR zones of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetOCRZoneCount", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetOCRZoneCount(IntPtr hPage, out int nZones);
		/// <summary>
		/// Deletes a user zone of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDeleteZone", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDeleteZone(IntPtr hPage, int nZone);
		/// <summary>
		/// Deletes every user zone of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDeleteAllZones", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDeleteAllZones(IntPtr hPage);
		/// <summary>
		/// Replaces the user zones of a page with copies of its OCR zones.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCopyOCRZones", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCopyOCRZones(IntPtr hPage);
		/// <summary>
		/// Runs page layout analysis and creates the OCR zones of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLocateZones", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLocateZones(int sid, IntPtr hPage);
		/// <summary>
		/// Runs page layout analysis with the given filling-method mode and creates the OCR zones of a
		/// page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLocateZonesEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLocateZonesEx(int sid, IntPtr hPage, int fm_mode);
		/// <summary>
		/// Releases the recognition data (OCR zones and letters) of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecFreeRecognitionData", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecFreeRecognitionData(IntPtr hPage);
		/// <summary>
		/// Reorders the user zones of a page; order holds one entry for each user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetZoneOrder", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetZoneOrder(IntPtr hPage, int[] order);
		/// <summary>
		/// Loads the user zones of a page from a zone file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLoadZones", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLoadZones(IntPtr hPage, string pFilename);
		/// <summary>
		/// Saves the user zones of a page into a zone file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSaveZones", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSaveZones(IntPtr hPage, string pFilename);
		/// <summary>
		/// Saves the OCR zones of a page into a zone file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSaveOCRZones", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSaveOCRZones(IntPtr hPage, string pFilename);
		/// <summary>
		/// Sets the name of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetZoneName", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetZoneName(IntPtr hPage, int nZone, string pName);
		/// <summary>
		/// Sets the name of an OCR zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetOCRZoneName", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetOCRZoneName(IntPtr hPage, int nZone, string pName);
		/// <summary>
		/// Sets the form field name of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetZoneFormFieldName", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetZoneFormFieldName(IntPtr hPage, int nZone, string pFormFieldName);
		/// <summary>
		/// Sets the form field name of an OCR zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetOCRZoneFormFieldName", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetOCRZoneFormFieldName(IntPtr hPage, int nZone, string pFormFieldName);
		/// <summary>
		/// Sets an attribute of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetZoneAttribute", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetZoneAttribute(IntPtr hPage, int nZone, string key, string value);
		/// <summary>
		/// Gets the FTE state of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetUserZoneFTEState", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetUserZoneFTEState(IntPtr hPage, int nZone, out FTE_ZONE_STATE state);
		/// <summary>
		/// Gets the FTE state of an OCR zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetOCRZoneFTEState", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetOCRZoneFTEState(IntPtr hPage, int nZone, out FTE_ZONE_STATE state);
		/// <summary>
		/// Gets the index of the drop-out color zone of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetDropOutColorZoneIndex", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetDropOutColorZoneIndex(IntPtr hPage, out int nZone);
		/// <summary>
		/// Inserts a drop-out color zone covering pRect at the given index.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecInsertDropOutColorZone", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecInsertDropOutColorZone(IntPtr hPage, IMAGEINDEX iiImg, ref RECT pRect, int nZone);
		/// <summary>
		/// Gets the data of an OCR zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetOCRZoneData", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		private static extern RECERR _kRecGetOCRZoneData(IntPtr hPage, IMAGEINDEX iiImg, [Out] ZONEDATA pData, int nZone);
		/// <summary>
		/// Gets the data of an OCR zone.
		/// </summary>
		public static RECERR kRecGetOCRZoneData(IntPtr hPage, IMAGEINDEX iiImg, out ZONEDATA pData, int nZone)
		{
			// Created before the call so the native side has an object to fill in.
			pData = new ZONEDATA();
			return _kRecGetOCRZoneData(hPage, iiImg, pData, nZone);
		}
		#endregion Zones

		#region Anchor zones
		/// <summary>
		/// Gets the anchor content and anchor type of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetAnchorInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetAnchorInfo(IntPtr hPage, int nZone, ref ANCHORCONTENT content, ref ANCHORTYPE type);
		/// <summary>
		/// Inserts an anchor zone of the given content and type at the given index.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecInsertAnchorZone", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecInsertAnchorZone(int sid, IntPtr hPage, ANCHORCONTENT content, ANCHORTYPE type, int nZone);
		/// <summary>
		/// Sets the anchor content of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetAnchorContent", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetAnchorContent(IntPtr hPage, int nZone, ANCHORCONTENT content);
		/// <summary>
		/// Sets the anchor type of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetAnchorType", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetAnchorType(IntPtr hPage, int nZone, ANCHORTYPE type);
		/// <summary>
		/// Gets an anchor flag of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetAnchorFlag", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetAnchorFlag(IntPtr hPage, int nZone, ANCHORFLAG flag, [MarshalAs(UnmanagedType.Bool)] out bool bValue);
		/// <summary>
		/// Sets an anchor flag of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetAnchorFlag", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetAnchorFlag(IntPtr hPage, int nZone, ANCHORFLAG flag, [MarshalAs(UnmanagedType.Bool)] bool bValue);
		/// <summary>
		/// Sets the anchor text of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetAnchorText", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetAnchorText(IntPtr hPage, int nZone, string Text);
		/// <summary>
		/// Sets the regular expression of an anchor zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetAnchorRegExp", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetAnchorRegExp(IntPtr hPage, int nZone, string RegExp);
		/// <summary>
		/// Sets the allowed drift of an anchor zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetAnchorDrift", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetAnchorDrift(IntPtr hPage, IMAGEINDEX iiImg, int nZone, SIZE drift);
		/// <summary>
		/// Gets the reference point of an anchor zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetAnchorRefPoint", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetAnchorRefPoint(IntPtr hPage, int nZone, out ANCHOR_REF_POINT refPoint);
		/// <summary>
		/// Sets the reference point of an anchor zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetAnchorRefPoint", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetAnchorRefPoint(IntPtr hPage, int nZone, ANCHOR_REF_POINT refPoint);
		#endregion Anchor zones

		#region Comb zones
		/// <summary>
		/// Detects the comb structure of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLocateComb", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLocateComb(int sid, IntPtr hPage, int nZone);
		/// <summary>
		/// Creates comb information for a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCreateCombInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCreateCombInfo(IntPtr hPage, int nZone, [MarshalAs(UnmanagedType.Bool)] bool bTopBorder, COMB_SPLITTER_HEIGHT splitterHeight);
		/// <summary>
		/// Deletes the comb information of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDeleteCombInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDeleteCombInfo(IntPtr hPage, int nZone);
		/// <summary>
		/// Tells whether a user zone is a comb.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecIsComb", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecIsComb(IntPtr hPage, int nZone, [MarshalAs(UnmanagedType.Bool)] out bool bIsComb);
		/// <summary>
		/// Gets the number of cells of a comb zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetCombCellCount", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetCombCellCount(IntPtr hPage, int nZone, out int nCells);
		/// <summary>
		/// Sets the comb information of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetCombInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetCombInfo(IntPtr hPage, int nZone, [MarshalAs(UnmanagedType.Bool)] bool bTopBorder, COMB_SPLITTER_HEIGHT splitterHeight);
		/// <summary>
		/// Gets the comb information of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetCombInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetCombInfo(IntPtr hPage, int nZone, [MarshalAs(UnmanagedType.Bool)] out bool bTopBorder, out COMB_SPLITTER_HEIGHT splitterHeight);
		#endregion Comb zones

		#region Table zones
		/// <summary>
		/// Detects the table structure of a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLocateTable", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLocateTable(int sid, IntPtr hPage, int nZone, [MarshalAs(UnmanagedType.Bool)] bool bForce);
		/// <summary>
		/// Detects the columns of a table zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLocateTableColumns", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLocateTableColumns(int sid, IntPtr hPage, int nZone);
		/// <summary>
		/// Creates an empty table structure for a user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCreateTableInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCreateTableInfo(IntPtr hPage, int nZone);
		/// <summary>
		/// Gets the number of cells of a table user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetCellCount", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetCellCount(IntPtr hPage, int nZone, out int nCells);
		/// <summary>
		/// Gets the number of cells of a table OCR zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetOCRCellCount", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetOCRCellCount(IntPtr hPage, int nZone, out int nCells);
		/// <summary>
		/// Gets the number of rows and columns of a table user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetTableDimensions", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetTableDimensions(IntPtr hPage, int nZone, out int nRows, out int nColumns);
		/// <summary>
		/// Gets the number of rows and columns of a table OCR zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetOCRTableDimensions", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetOCRTableDimensions(IntPtr hPage, int nZone, out int nRows, out int nColumns);
		/// <summary>
		/// Sets the name of a cell of a table user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetCellName", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetCellName(IntPtr hPage, int nZone, int nCell, string pName);
		/// <summary>
		/// Sets the name of a cell of a table OCR zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetOCRCellName", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetOCRCellName(IntPtr hPage, int nZone, int nCell, string pName);
		/// <summary>
		/// Finds the cell and the cell border of a table zone nearest to a point.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetPointInfoFromTable", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetPointInfoFromTable(IntPtr hPage, IMAGEINDEX iiImg, int nZone, POINT point, int xDist, int yDist, out int nCell, out BORDERINDEX border);
		/// <summary>
		/// Gets the row and column position in a table zone of the cell containing a point.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetTabPositionInTable", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetTabPositionInTable(IntPtr hPage, IMAGEINDEX iiImg, int nZone, POINT point, out POINT position);
		/// <summary>
		/// Sets the background color of a cell of a table user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetCellColor", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetCellColor(IntPtr hPage, int nZone, int nCell, uint color);
		/// <summary>
		/// Gets the background color of a cell of a table user zone.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetCellColor", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetCellColor(IntPtr hPage, int nZone, int nCell, out uint color);
		/// <summary>
		/// Moves a border of a cell of a table user zone to a new position.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecMoveCellBorder", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecMoveCellBorder(IntPtr hPage, IMAGEINDEX iiImg, int nZone, int nCell, BORDERINDEX border, POINT newPosition);
		/// <summary>
		/// Gets the line along which a border of a cell of a table user zone can be dragged, and its
		/// limits.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDragCellBorder", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDragCellBorder(IntPtr hPage, IMAGEINDEX iiImg, int nZone, int nCell, BORDERINDEX border, out POINT xy, out POINT from, out POINT to, out POINT min, out POINT max);
		#endregion Table zones

		#region Form templates
		/// <summary>
		/// Sets a template attribute of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetTemplateAttribute", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetTemplateAttribute(IntPtr hPage, string key, string value);
		/// <summary>
		/// Turns the user zones of a page into a form template.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCreateFormTemplate", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCreateFormTemplate(int sid, IntPtr hPage);
		/// <summary>
		/// Applies a loaded form template to a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecApplyFormTemplate", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecApplyFormTemplate(int sid, IntPtr hPage, IntPtr hFormTemplate);
		/// <summary>
		/// Applies the form template stored in a file to a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecApplyFormTemplateFile", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecApplyFormTemplateFile(int sid, IntPtr hPage, string pTemplateFile);
		/// <summary>
		/// Applies the form template of a match found by kRecFindFormTemplate to a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecApplyFormTemplateEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecApplyFormTemplateEx(int sid, IntPtr hPage, IntPtr hMatchingId);
		/// <summary>
		/// Adapts a loaded form template to a page, using the page of the original form.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecAdaptFormTemplate", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecAdaptFormTemplate(int sid, IntPtr hPage, IntPtr hFormTemplate, IntPtr hPageOriForm);
		/// <summary>
		/// Adapts the form template stored in a file to a page, using the image file of the original
		/// form.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecAdaptFormTemplateFile", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecAdaptFormTemplateFile(int sid, IntPtr hPage, string pTemplateFile, string pOriFormFile);
		/// <summary>
		/// Checks the form template of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCheckFormTemplate", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCheckFormTemplate(int sid, IntPtr hPage);
		/// <summary>
		/// Saves the form template of a page into a file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSaveFormTemplate", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSaveFormTemplate(int sid, IntPtr hPage, string pFilename);
		/// <summary>
		/// Sets the form template name of a page.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetFormTemplateName", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetFormTemplateName(IntPtr hPage, string pName);
		/// <summary>
		/// Loads a form template from a file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLoadFormTemplate", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLoadFormTemplate(int sid, out IntPtr phFormTemplate, string pFilename);
		/// <summary>
		/// Releases a form template loaded by kRecLoadFormTemplate.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecFreeFormTemplate", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecFreeFormTemplate(IntPtr hFormTemplate);
		/// <summary>
		/// Releases a collection of matching form templates returned by kRecFindFormTemplate.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecFreeFormTemplateCollection", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecFreeFormTemplateCollection(IntPtr hCollection);
		/// <summary>
		/// Gets the match following hPrevMatch in a collection of matching form templates; a zero
		/// handle ends the chain.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetNextMatchingTemplate", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetNextMatchingTemplate(IntPtr hPrevMatch, out IntPtr phMatch, out int nTemplateId);
		#endregion Form templates

		#region RCSETTING
		/// <summary>
		/// Tells whether a setting holds its default value.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingIsDefault", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingIsDefault(int sid, IntPtr sett, [MarshalAs(UnmanagedType.Bool)] out bool is_default);
		/// <summary>
		/// Sets a setting, with its subtree when recursive, back to its default value, and the clones
		/// made of them too.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingSetToDefaultPlusC", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingSetToDefaultPlusC(int sid, IntPtr sett, [MarshalAs(UnmanagedType.Bool)] bool recursive);
		#endregion RCSETTING

		#region Document classification
		/// <summary>
		/// Creates a document classification project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCreateDCProject", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCreateDCProject(int sid, string pProjectFile, uint flags, out IntPtr phDCProject);
		/// <summary>
		/// Opens a document classification project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecOpenDCProject", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecOpenDCProject(int sid, string pProjectFile, out IntPtr phDCProject);
		/// <summary>
		/// Saves a document classification project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSaveDCProject", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSaveDCProject(int sid, IntPtr hDCProject);
		/// <summary>
		/// Exports a document classification project into a file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecExportDCProject", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecExportDCProject(int sid, IntPtr hDCProject, string pExportFile);
		/// <summary>
		/// Closes a document classification project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCloseDCProject", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCloseDCProject(IntPtr hDCProject);
		/// <summary>
		/// Tells whether a document classification project has unsaved changes.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecIsDCProjectChanged", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecIsDCProjectChanged(IntPtr hDCProject, [MarshalAs(UnmanagedType.Bool)] out bool bChanged);
		/// <summary>
		/// Tells whether a document classification project is trained.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecIsDCProjectTrained", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecIsDCProjectTrained(IntPtr hDCProject, [MarshalAs(UnmanagedType.Bool)] out bool bTrained);
		/// <summary>
		/// Trains a document classification project; confidence receives its training confidence.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecTrainDCProject", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecTrainDCProject(int sid, IntPtr hDCProject, out int confidence);
		/// <summary>
		/// Calculates the best confidence threshold of a trained project for the given error weights.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCalculateBestDCConfidence", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCalculateBestDCConfidence(int sid, IntPtr hDCProject, double wMisClassified, double wFalseNegative, double wFalsePositive, out int confidence);
		/// <summary>
		/// Gets the confidence threshold of a document classification project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetDCConfidenceThreshold", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetDCConfidenceThreshold(IntPtr hDCProject, out int confidence);
		/// <summary>
		/// Sets the confidence threshold of a document classification project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetDCConfidenceThreshold", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetDCConfidenceThreshold(IntPtr hDCProject, int confidence);
		/// <summary>
		/// Gets the classifier type of a document classification project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetDCClassifier", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetDCClassifier(IntPtr hDCProject, out int classifier);
		/// <summary>
		/// Sets the classifier type of a document classification project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetDCClassifier", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetDCClassifier(IntPtr hDCProject, int classifier);
		/// <summary>
		/// Switches the caching of a document classification project on (1) or off (0).
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetDCCacheMode", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetDCCacheMode(IntPtr hDCProject, int mode);
		/// <summary>
		/// Clears the meta words of a project for the given language.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecClearDCMetaWords", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecClearDCMetaWords(IntPtr hDCProject, LANGUAGES lang);
		/// <summary>
		/// Sets the meta words of a project for the given language, as XML.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetDCMetaWords", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetDCMetaWords(IntPtr hDCProject, LANGUAGES lang, string pMetaWordsXml);
		/// <summary>
		/// Clears the stop words of a project for the given language.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecClearDCStopWords", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecClearDCStopWords(IntPtr hDCProject, LANGUAGES lang);
		/// <summary>
		/// Sets the stop words of a project for the given language, as XML.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetDCStopWords", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetDCStopWords(IntPtr hDCProject, LANGUAGES lang, string pStopWordsXml);
		/// <summary>
		/// Gets the first class of a document classification project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetFirstDCClass", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetFirstDCClass(IntPtr hDCProject, out IntPtr phDCClass);
		/// <summary>
		/// Gets the class following hDCClass; a zero handle ends the walk.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetNextDCClass", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetNextDCClass(IntPtr hDCClass, out IntPtr phDCClass);
		/// <summary>
		/// Gets the alien class of a document classification project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetDCAlienClassHandle", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetDCAlienClassHandle(IntPtr hDCProject, out IntPtr phDCClass);
		/// <summary>
		/// Adds a class to a document classification project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecAddDCClass", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecAddDCClass(IntPtr hDCProject, string pClassName, out IntPtr phDCClass);
		/// <summary>
		/// Deletes a class from its project.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDeleteDCClass", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDeleteDCClass(IntPtr hDCClass);
		/// <summary>
		/// Sets the name of a class.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetDCClassName", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetDCClassName(IntPtr hDCClass, string pName);
		/// <summary>
		/// Sets an attribute of a class.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetDCClassAttribute", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetDCClassAttribute(IntPtr hDCClass, string pKey, string pValue);
		/// <summary>
		/// Tells whether a class is hidden.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecIsDCClassHidden", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecIsDCClassHidden(IntPtr hDCClass, [MarshalAs(UnmanagedType.Bool)] out bool bHidden);
		/// <summary>
		/// Hides a class.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecHideDCClass", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecHideDCClass(IntPtr hDCClass);
		/// <summary>
		/// Unhides a class.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecUnhideDCClass", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecUnhideDCClass(IntPtr hDCClass);
		/// <summary>
		/// Clears the N-grams of a class for the given language.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecClearDCClassNGrams", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecClearDCClassNGrams(IntPtr hDCClass, LANGUAGES lang);
		/// <summary>
		/// Sets the N-grams of a class for the given language, as XML.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetDCClassNGrams", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetDCClassNGrams(IntPtr hDCClass, LANGUAGES lang, string pNGramsXml);
		/// <summary>
		/// Adds a page of an image file to a class as a training document.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecAddDCDocument", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecAddDCDocument(int sid, IntPtr hDCClass, string pFileName, int nPage, out IntPtr phDCDocument);
		/// <summary>
		/// Gets the first document of a class.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetFirstDCDocument", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetFirstDCDocument(IntPtr hDCClass, out IntPtr phDCDocument);
		/// <summary>
		/// Gets the document following hDCDocument; a zero handle ends the walk.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetNextDCDocument", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetNextDCDocument(IntPtr hDCDocument, out IntPtr phDCDocument);
		/// <summary>
		/// Deletes a document from its class.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDeleteDCDocument", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDeleteDCDocument(IntPtr hDCDocument);
		/// <summary>
		/// Moves a document to another class.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecMoveDCDocument", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecMoveDCDocument(IntPtr hDCDocument, IntPtr hDCClass);
		/// <summary>
		/// Loads the image of a document into a new image handle.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecLoadDCImg", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecLoadDCImg(int sid, IntPtr hDCDocument, out IntPtr phPage);
		/// <summary>
		/// Sets an attribute of a document.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetDCDocumentAttribute", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetDCDocumentAttribute(IntPtr hDCDocument, string pKey, string pValue);
		/// <summary>
		/// Tells whether a document is hidden.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecIsDCDocumentHidden", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecIsDCDocumentHidden(IntPtr hDCDocument, [MarshalAs(UnmanagedType.Bool)] out bool bHidden);
		/// <summary>
		/// Hides a document.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecHideDCDocument", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecHideDCDocument(IntPtr hDCDocument);
		/// <summary>
		/// Unhides a document.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecUnhideDCDocument", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecUnhideDCDocument(IntPtr hDCDocument);
		/// <summary>
		/// Evaluates a classification result against the expected class and gives the match decision
		/// and the selected class.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecEvalDCMatchInfo", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecEvalDCMatchInfo(int projectType, IntPtr hDCPredictedClass, int confidenceLevel, IntPtr hDCTargetClass, int confidenceThr, out int matchDecision, out IntPtr phDCSelectedClass);
		#endregion Document classification
	}
}
