/*
 * Declares constants and native bindings for a document-recognition engine, with each extern
 * forwarding to an entry point in the "kernelapi" library using StdCall and skipping the runtime
 * security stack walk per call. An int sid names a settings collection, such as the one
 * kRecCreateSettingsCollection returns, while IntPtr setting handles found through
 * kRecSettingGetHandle or kRecSettingGetNextChild name nodes whose values are read or written per
 * sid. Scanner calls come in Capa, Get and Set groups: query what the device allows, then read or
 * change it. Most calls return a RECERR status rather than throwing. Strings marshal as ANSI or
 * UTF-16 depending on each declaration.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.CAPI
{
	public sealed partial class RecAPI
	{
		#region Wrapper constants
		/// <summary>
		/// The path buffer size, in characters, that the file name getters allocate.
		/// </summary>
		public static readonly int REC_MAX_PATH = 260;
		/// <summary>
		/// The buffer size, in characters, for the serial number.
		/// </summary>
		public static readonly int MAX_RECSERIALNO = 32;
		/// <summary>
		/// The first value past the barcode types, so it is also the length of a full BAR_ENA
		/// table: types 0 to 40 give 41 entries.
		/// </summary>
		public static readonly int BAR_UNKNOWN = 41;
		/// <summary>
		/// The length of a full LANG_ENA table, one entry for each of the languages 0 to 126.
		/// </summary>
		public static readonly int _LAST_LANGUAGES_ = 127;

		/// <summary>
		/// The image format ConvertImg2Bitmap needs. It copies the engine's rows straight into a
		/// GDI+ bitmap, so these are the values GetImgArea sets for the same reason: the first line
		/// in memory is the top line, lines are padded to 32 bits and pixels are stored blue,
		/// green, red.
		/// </summary>
		internal static class BitmapImgFormat
		{
			/// <summary>
			/// Top-down order lets rows be copied into the bitmap in the same sequence; a bottom-up
			/// engine image copied row by row would show vertically flipped. The three fields
			/// follow the parameter order of kRecSetImgFormat, and kRecGetImgFormat returns the
			/// same three values to compare against. They are static readonly rather than const, so
			/// they cannot appear in switch case labels or attribute arguments.
			/// </summary>
			public static readonly IMG_LINEORDER IMG_LINEORDER_TOPDOWN = IMG_LINEORDER.TOP_DOWN;
			/// <summary>
			/// GDI+ requires each bitmap row stride to be a multiple of four bytes, so an engine
			/// row must carry the same padding before it can be copied whole. For example, a 24-bit
			/// row 101 pixels wide holds 303 bytes of pixels and is padded to 304; at 100 pixels it
			/// is exactly 300 and gets no padding.
			/// </summary>
			public static readonly IMG_PADDING IMG_PADDING_32 = IMG_PADDING.PAD_DWORDBOUNDARY;
			/// <summary>
			/// Matches the byte layout of GDI+ 24-bit and 32-bit pixel formats, where the lowest
			/// byte of each pixel is blue. If the engine delivered red first, the red and blue
			/// channels would appear swapped in the bitmap.
			/// </summary>
			public static readonly IMG_RGBORDER IMG_RGBORDER_NORMAL = IMG_RGBORDER.COLOR_BGR;
		}
		#endregion Wrapper constants


		#region Session, settings collections and versions
		/// <summary>
		/// kRecSetDefaults wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetDefaults", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetDefaults(int sid);
		/// <summary>
		/// kRecCreateSettingsCollection wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCreateSettingsCollection", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern int kRecCreateSettingsCollection(int sid);
		/// <summary>
		/// kRecGetVersion wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetVersion", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern int kRecGetVersion();
		#endregion Session, settings collections and versions

		#region Image format
		/// <summary>
		/// kRecGetImgFormat wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetImgFormat", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetImgFormat(int sid, out IMG_LINEORDER LineOrder, out IMG_PADDING Padding, out IMG_RGBORDER RGBOrder);
		/// <summary>
		/// kRecSetImgFormat wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetImgFormat", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetImgFormat(int sid, IMG_LINEORDER LineOrder, IMG_PADDING Padding, IMG_RGBORDER RGBOrder);
		/// <summary>
		/// kRecIsMultipageImgFileFormat wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecIsMultipageImgFileFormat", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecIsMultipageImgFileFormat(IMF_FORMAT format, [MarshalAs(UnmanagedType.Bool)] out bool multipage);
		/// <summary>
		/// kRecStartWriteImgEx wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecStartWriteImgEx", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecStartWriteImgEx(int sid, [In] IMG_INFO img, START_CONV flags, IntPtr palette, out IntPtr handle);
		/// <summary>
		/// kRecRemoveRedEye wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecRemoveRedEye", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecRemoveRedEye(IntPtr page, ref RECT pRect);
		/// <summary>
		/// kRecDetectFillingMethod wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecDetectFillingMethod", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecDetectFillingMethod(int sid, IntPtr hPage, out FILLINGMETHOD pFillingMethod);
		#endregion Image format

		#region Recognition and languages
		/// <summary>
		/// kRecRecognize wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecRecognize", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecRecognize(int sid, IntPtr hPage, string pFilename);
		/// <summary>
		/// kRecGetMorFaxed wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetMorFaxed", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetMorFaxed(int sid, [MarshalAs(UnmanagedType.Bool)] out bool bMorFaxed);
		/// <summary>
		/// kRecSetMorFaxed wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetMorFaxed", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetMorFaxed(int sid, [MarshalAs(UnmanagedType.Bool)] bool bMorFaxed);
		/// <summary>
		/// kRecSetCodePage wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetCodePage", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetCodePage(int sid, string pCodePageName);
		/// <summary>
		/// kRecGetFirstSpellLanguage wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetFirstSpellLanguage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetFirstSpellLanguage(out LANGUAGES pLang);
		/// <summary>
		/// kRecGetNextSpellLanguage wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetNextSpellLanguage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetNextSpellLanguage(out LANGUAGES pLang);
		/// <summary>
		/// kRecGetUDState wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetUDState", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetUDState(int sid, [MarshalAs(UnmanagedType.Bool)] out bool bState);
		/// <summary>
		/// kRecGetItemCount wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetItemCount", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetItemCount(int sid, uint flags, out UIntPtr pItemCount);
		#endregion Recognition and languages

		#region Scanner
		/// <summary>
		/// kRecCheckScannerInterface wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCheckScannerInterface", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCheckScannerInterface(int sid);
		/// <summary>
		/// kRecCheckScannerReady wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecCheckScannerReady", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecCheckScannerReady(int sid);
		/// <summary>
		/// kRecScannerWizard wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecScannerWizard", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecScannerWizard(IntPtr hWnd, string pProduct);
		/// <summary>
		/// kRecScannerWizardByName wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecScannerWizardByName", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecScannerWizardByName(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)] string pScanner, string pProduct, [MarshalAs(UnmanagedType.Bool)] bool bSilent);
		/// <summary>
		/// kRecSetScannerSelected wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScannerSelected", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScannerSelected(int sid, string pScanner, [MarshalAs(UnmanagedType.Bool)] out bool pbNotAvailable);
		/// <summary>
		/// kRecSetScanDefaults wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanDefaults", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanDefaults(int sid);
		/// <summary>
		/// kRecSetScanParamsBySettings wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanParamsBySettings", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanParamsBySettings(int sid);
		/// <summary>
		/// kRecGetScanParamSource wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanParamSource", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanParamSource(int sid, [MarshalAs(UnmanagedType.Bool)] out bool bFromSettings);
		/// <summary>
		/// kRecSetScanParamSource wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanParamSource", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanParamSource(int sid, [MarshalAs(UnmanagedType.Bool)] bool bFromSettings);
		/// <summary>
		/// kRecGetScanErrorMode wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanErrorMode", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanErrorMode(int sid, [MarshalAs(UnmanagedType.Bool)] out bool bIgnore);
		/// <summary>
		/// kRecSetScanErrorMode wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanErrorMode", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanErrorMode(int sid, [MarshalAs(UnmanagedType.Bool)] bool bIgnore);
		/// <summary>
		/// kRecGetScanStartModeCapa wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanStartModeCapa", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanStartModeCapa(int sid, out RSDST modes);
		/// <summary>
		/// kRecGetScanStartMode wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanStartMode", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanStartMode(int sid, out RSDST mode);
		/// <summary>
		/// kRecSetScanStartMode wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanStartMode", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanStartMode(int sid, RSDST mode);
		/// <summary>
		/// kRecGetScanPaperSourceCapa wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanPaperSourceCapa", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanPaperSourceCapa(int sid, out RSDPS modes);
		/// <summary>
		/// kRecGetScanPaperSource wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanPaperSource", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanPaperSource(int sid, out RSDPS paperSource);
		/// <summary>
		/// kRecSetScanPaperSource wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanPaperSource", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanPaperSource(int sid, RSDPS paperSource);
		/// <summary>
		/// kRecGetScanDuplexCapa wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanDuplexCapa", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanDuplexCapa(int sid, out RSDDX modes);
		/// <summary>
		/// kRecGetScanDuplex wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanDuplex", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanDuplex(int sid, out RSDDX mode);
		/// <summary>
		/// kRecSetScanDuplex wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanDuplex", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanDuplex(int sid, RSDDX mode);
		/// <summary>
		/// kRecGetScanResolutionCapa wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanResolutionCapa", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanResolutionCapa(int sid, out RSDRS res);
		/// <summary>
		/// kRecGetScanResolution wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanResolution", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanResolution(int sid, out uint res);
		/// <summary>
		/// kRecSetScanResolution wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanResolution", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanResolution(int sid, uint res);
		/// <summary>
		/// kRecGetScannerSize wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScannerSize", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScannerSize(int sid, out SIZE size);
		/// <summary>
		/// kRecGetScannerFlatbedSize wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScannerFlatbedSize", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScannerFlatbedSize(int sid, out SIZE size);
		/// <summary>
		/// kRecGetScannerADFSize wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScannerADFSize", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScannerADFSize(int sid, out SIZE size);
		/// <summary>
		/// kRecGetScannerTransparencySize wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScannerTransparencySize", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScannerTransparencySize(int sid, out SIZE size);
		/// <summary>
		/// kRecGetScanPaperSize wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanPaperSize", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanPaperSize(int sid, out SIZE size);
		/// <summary>
		/// kRecGetScanArea wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanArea", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanArea(int sid, out RECT area);
		/// <summary>
		/// kRecIsScanPaperSizeSupported wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecIsScanPaperSizeSupported", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecIsScanPaperSizeSupported(int sid, RSDPP paper, [MarshalAs(UnmanagedType.Bool)] bool portrait, RSDPS paperSource, [MarshalAs(UnmanagedType.Bool)] out bool supported);
		/// <summary>
		/// kRecGetScanStandardPaperSize wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanStandardPaperSize", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanStandardPaperSize(RSDPP paper, out SIZE size);
		/// <summary>
		/// kRecGetScanOrientationCapa wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanOrientationCapa", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanOrientationCapa(int sid, out RSDOR orientation);
		/// <summary>
		/// kRecGetScanOrientation wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanOrientation", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanOrientation(int sid, out RSDOR orientation);
		/// <summary>
		/// kRecSetScanOrientation wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanOrientation", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanOrientation(int sid, RSDOR orientation);
		/// <summary>
		/// kRecGetScanAutoBrightnessCapa wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanAutoBrightnessCapa", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanAutoBrightnessCapa(int sid, [MarshalAs(UnmanagedType.Bool)] out bool capa);
		/// <summary>
		/// kRecGetScanBrightnessMaxVal wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanBrightnessMaxVal", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanBrightnessMaxVal(int sid, out uint maxVal);
		/// <summary>
		/// kRecGetScanBrightnessDefVal wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanBrightnessDefVal", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanBrightnessDefVal(int sid, out uint defVal);
		/// <summary>
		/// kRecGetScanBrightnessVal wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanBrightnessVal", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanBrightnessVal(int sid, out uint val);
		/// <summary>
		/// kRecSetScanBrightnessVal wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanBrightnessVal", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanBrightnessVal(int sid, uint val);
		/// <summary>
		/// kRecGetScanBrightness wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanBrightness", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanBrightness(int sid, out uint percent);
		/// <summary>
		/// kRecSetScanBrightness wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanBrightness", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanBrightness(int sid, uint percent);
		/// <summary>
		/// kRecGetScanContrastMaxVal wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanContrastMaxVal", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanContrastMaxVal(int sid, out uint maxVal);
		/// <summary>
		/// kRecGetScanContrastDefVal wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanContrastDefVal", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanContrastDefVal(int sid, out uint defVal);
		/// <summary>
		/// kRecGetScanContrastVal wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanContrastVal", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanContrastVal(int sid, out uint val);
		/// <summary>
		/// kRecSetScanContrastVal wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanContrastVal", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanContrastVal(int sid, uint val);
		/// <summary>
		/// kRecGetScanContrast wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanContrast", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanContrast(int sid, out uint percent);
		/// <summary>
		/// kRecSetScanContrast wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanContrast", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanContrast(int sid, uint percent);
		/// <summary>
		/// kRecGetScanBitsPerSampleCapa wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanBitsPerSampleCapa", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanBitsPerSampleCapa(int sid, out RSDII modes);
		/// <summary>
		/// kRecGetScanBitsPerSample wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanBitsPerSample", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanBitsPerSample(int sid, out RSDII mode);
		/// <summary>
		/// kRecSetScanBitsPerSample wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanBitsPerSample", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanBitsPerSample(int sid, RSDII mode);
		/// <summary>
		/// kRecGetScanDropoutCapa wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanDropoutCapa", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanDropoutCapa(int sid, out RSDLC capa);
		/// <summary>
		/// kRecGetScanDropout wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanDropout", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanDropout(int sid, out RSDLC color);
		/// <summary>
		/// kRecSetScanDropout wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSetScanDropout", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSetScanDropout(int sid, RSDLC color);
		/// <summary>
		/// kRecGetScanAdjustCapa wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanAdjustCapa", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanAdjustCapa(int sid, out RSDAD capa);
		/// <summary>
		/// kRecGetScanADF wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecGetScanADF", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecGetScanADF(int sid, out RSDAS adf);
		#endregion Scanner

		#region RCSETTING
		/// <summary>
		/// kRecSettingLoad wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingLoadW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingLoad(int sid, string filename);
		/// <summary>
		/// kRecSettingGetHandle wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetHandle", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetHandle(IntPtr root_of_query, string symb_name, out IntPtr ret_handle, [MarshalAs(UnmanagedType.Bool)] out bool has_setting);
		/// <summary>
		/// kRecSettingGetType wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetType", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetType(IntPtr sett, out STSTYPES the_type);
		/// <summary>
		/// kRecSettingHasSetting wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingHasSetting", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingHasSetting(IntPtr sett, [MarshalAs(UnmanagedType.Bool)] out bool has_setting);
		/// <summary>
		/// kRecSettingIsFlagSet wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingIsFlagSet", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingIsFlagSet(IntPtr sett, STSFLAGS flags, [MarshalAs(UnmanagedType.Bool)] out bool is_set);
		/// <summary>
		/// kRecSettingGetNextChild wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetNextChild", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetNextChild(IntPtr the_parent, IntPtr prev_child, out IntPtr the_child);
		/// <summary>
		/// kRecSettingGetNumberOfEnumElements wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetNumberOfEnumElements", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetNumberOfEnumElements(IntPtr sett, out int the_number);
		/// <summary>
		/// kRecSettingClone wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingClone", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingClone(IntPtr sett, string clone_name);
		/// <summary>
		/// kRecSettingGetCloneOrigin wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetCloneOrigin", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetCloneOrigin(IntPtr sett, out IntPtr the_origin);
		/// <summary>
		/// kRecSettingDelete wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingDelete", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingDelete(IntPtr sett);
		/// <summary>
		/// kRecSettingDeleteSubtree wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingDeleteSubtree", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingDeleteSubtree(IntPtr sett);
		/// <summary>
		/// kRecSettingCopyValues wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingCopyValues", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingCopyValues(IntPtr sett, int src_sid, int dst_sid, [MarshalAs(UnmanagedType.Bool)] bool whole_subtree);
		/// <summary>
		/// kRecSettingSetToDefault wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingSetToDefault", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingSetToDefault(int sid, IntPtr sett, [MarshalAs(UnmanagedType.Bool)] bool whole_subtree);
		/// <summary>
		/// kRecSettingSetArrayToDefaultAt wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingSetArrayToDefaultAt", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingSetArrayToDefaultAt(int sid, IntPtr sett, int index);
		/// <summary>
		/// kRecSettingCreateDouble wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingCreateDouble", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingCreateDouble(out IntPtr created_setting, IntPtr root_of_creation, string symb_name, STSFLAGS flags, double def_value);
		/// <summary>
		/// kRecSettingCreateString wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingCreateString", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingCreateString(out IntPtr created_setting, IntPtr root_of_creation, string symb_name, STSFLAGS flags, string def_value);
		/// <summary>
		/// kRecSettingCreateUString wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingCreateUString", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingCreateUString(out IntPtr created_setting, IntPtr root_of_creation, string symb_name, STSFLAGS flags, [MarshalAs(UnmanagedType.LPWStr)] string def_value);
		/// <summary>
		/// kRecSettingGetInt wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetInt", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetInt(int sid, IntPtr sett, out int the_value);
		/// <summary>
		/// kRecSettingGetIntDefault wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetIntDefault", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetIntDefault(IntPtr sett, out int the_default);
		/// <summary>
		/// kRecSettingSetInt wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingSetInt", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingSetInt(int sid, IntPtr sett, int new_value);
		/// <summary>
		/// kRecSettingGetDouble wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetDouble", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetDouble(int sid, IntPtr sett, out double the_value);
		/// <summary>
		/// kRecSettingGetDoubleDefault wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetDoubleDefault", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetDoubleDefault(IntPtr sett, out double the_default);
		/// <summary>
		/// kRecSettingSetDouble wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingSetDouble", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingSetDouble(int sid, IntPtr sett, double new_value);
		/// <summary>
		/// kRecSettingSetString wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingSetString", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingSetString(int sid, IntPtr sett, string new_value);
		/// <summary>
		/// kRecSettingSetUString wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingSetUString", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingSetUString(int sid, IntPtr sett, string new_value);
		/// <summary>
		/// kRecSettingGetIntArrayAt wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetIntArrayAt", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetIntArrayAt(int sid, IntPtr sett, int index, out int the_value);
		/// <summary>
		/// kRecSettingGetIntArrayDefaultAt wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetIntArrayDefaultAt", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetIntArrayDefaultAt(IntPtr sett, int index, out int the_default);
		/// <summary>
		/// kRecSettingSetIntArrayAt wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingSetIntArrayAt", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingSetIntArrayAt(int sid, IntPtr sett, int index, int new_value);
		/// <summary>
		/// kRecSettingGetDoubleArrayAt wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetDoubleArrayAt", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetDoubleArrayAt(int sid, IntPtr sett, int index, out double the_value);
		/// <summary>
		/// kRecSettingGetDoubleArrayDefaultAt wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetDoubleArrayDefaultAt", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingGetDoubleArrayDefaultAt(IntPtr sett, int index, out double the_default);
		/// <summary>
		/// kRecSettingSetDoubleArrayAt wrapper method.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="kRecSettingSetDoubleArrayAt", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR kRecSettingSetDoubleArrayAt(int sid, IntPtr sett, int index, double new_value);
		#endregion RCSETTING
	}
}
