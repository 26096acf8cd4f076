using System;

namespace Galtarix.OmniPageCSDK.ArgTypes
{
	#region Error codes

	/// <summary>
	/// Result code of the engine calls.
	/// </summary>
	/// <remarks>
	/// Zero is success and every success name is an alias of it. An error code has the severity bit
	/// (ERR_SEV_ERROR, 0x80000000) set, so it is negative; a warning code has it clear, so it is
	/// positive. Both carry ERR_FAC_ITF (0x00040000) and the module id in bits 8 to 15.
	/// </remarks>
	public enum RECERR : int
	{
		/// <summary>
		/// The call succeeded.
		/// </summary>
		RECERR_OK = 0,
		/// <summary>
		/// Same as RECERR_OK.
		/// </summary>
		REC_OK = RECERR_OK,
		/// <summary>
		/// Same as RECERR_OK.
		/// </summary>
		NOERROR = RECERR_OK,
		/// <summary>
		/// Same as RECERR_OK.
		/// </summary>
		SUCCESS = RECERR_OK,
		/// <summary>
		/// Same as RECERR_OK.
		/// </summary>
		RCOK = RECERR_OK,
		/// <summary>
		/// Same as RECERR_OK.
		/// </summary>
		RECERR_None = RECERR_OK,
		/// <summary>
		/// Same as RECERR_OK.
		/// </summary>
		OK = RECERR_OK,
		/// <summary>
		/// An argument is out of range or otherwise not acceptable.
		/// </summary>
		RECERR_InvalidArgument = unchecked((int)0x8004C001),
		/// <summary>
		/// Memory could not be allocated.
		/// </summary>
		RECERR_OutOfMemoryError = unchecked((int)0x8004C002),
		/// <summary>
		/// The buffer given for a setting value is too small.
		/// </summary>
		SE_BUFFER_TOO_SMALL = unchecked((int)0x8004C101),
		/// <summary>
		/// The setting type does not fit the request.
		/// </summary>
		SE_INVALID_PARAMETER_TYPE = unchecked((int)0x8004C102),
		/// <summary>
		/// The data has not been initialized.
		/// </summary>
		SE_UNINITIALIZED_DATA = unchecked((int)0x8004C103),
		/// <summary>
		/// The bits per pixel and palette combination of the image is not supported.
		/// </summary>
		RECERR_UnsupportedBitsPerPixel = unchecked((int)0x8004C40D),
		/// <summary>
		/// Image processing error 217: there was nothing to process.
		/// </summary>
		RECERR_IP217 = unchecked((int)0x8004C4D9),
		/// <summary>
		/// The scanner is not available.
		/// </summary>
		RCSCANNER_NOTAVAILABLE = unchecked((int)0x8004C501),
		/// <summary>
		/// The scanner interface is not ready.
		/// </summary>
		RCSCANNER_INTERFACE_NOTREADY = unchecked((int)0x8004C51B),
		/// <summary>
		/// The scanner is not ready.
		/// </summary>
		RCSCANNER_NOTREADY = unchecked((int)0x8004C549),
		/// <summary>
		/// The PDF file has no restrictions set.
		/// </summary>
		RecRestrictionsNotSetErr = unchecked((int)0x8004C601),
		/// <summary>
		/// The pixel format of the bitmap is not supported.
		/// </summary>
		RECERR_UnsupportedPixelFormat = unchecked((int)0x8004C708),
		/// <summary>
		/// Warning: the end of the user dictionary section or item list was reached.
		/// </summary>
		RECERR_UDEndOfList = 0x0004D00B,
		/// <summary>
		/// Warning: no more occurrence of the searched words was found.
		/// </summary>
		RecWordNotFound = 0x0004E001,
		/// <summary>
		/// The engine has not been started with kRecInit.
		/// </summary>
		RECERR_NotInitialized = unchecked((int)0x8004C003),
		/// <summary>
		/// The engine was already started.
		/// </summary>
		RECERR_AlreadyInitialized = 0x0004C004,
		/// <summary>
		/// There is no settings collection with this id.
		/// </summary>
		RECERR_InvalidSID = unchecked((int)0x8004C005),
		/// <summary>
		/// No more settings collection can be created.
		/// </summary>
		RECERR_NoMoreSID = unchecked((int)0x8004C006),
		/// <summary>
		/// The handle is not valid.
		/// </summary>
		RECERR_InvalidHandle = unchecked((int)0x8004C007),
		/// <summary>
		/// The file does not exist.
		/// </summary>
		RECERR_FileNotFound = unchecked((int)0x8004C008),
		/// <summary>
		/// The file could not be read or written.
		/// </summary>
		RECERR_FileIOError = unchecked((int)0x8004C009),
		/// <summary>
		/// The document classification project is not trained.
		/// </summary>
		RECERR_DCNotTrained = unchecked((int)0x8004CD01),
		/// <summary>
		/// Warning: some of the barcode types print the same symbols; only one of them can be read.
		/// </summary>
		RECERR_BarTypesConflict = 0x0004C901,
		/// <summary>
		/// There is no setting with this name.
		/// </summary>
		SE_NOT_FOUND = unchecked((int)0x8004C104),
		/// <summary>
		/// The setting handle is not valid.
		/// </summary>
		SE_INVALID_HANDLE = unchecked((int)0x8004C105),
		/// <summary>
		/// The index is outside the setting's array or element list.
		/// </summary>
		SE_INDEX_OUT_OF_RANGE = unchecked((int)0x8004C106),
		/// <summary>
		/// A setting with this name already exists.
		/// </summary>
		SE_ALREADY_EXISTS = unchecked((int)0x8004C107),
		/// <summary>
		/// A built-in setting cannot be deleted.
		/// </summary>
		SE_READ_ONLY = unchecked((int)0x8004C108),
		/// <summary>
		/// The settings file has a line the engine cannot read.
		/// </summary>
		SE_FILE_SYNTAX = unchecked((int)0x8004C109),
		/// <summary>
		/// The progress monitor stopped the operation.
		/// </summary>
		RECERR_Canceled = unchecked((int)0x8004C201),
		/// <summary>
		/// The page does not fit its form template.
		/// </summary>
		RECERR_FormTemplateMismatch = unchecked((int)0x8004CF01),
	}

	/// <summary>
	/// Older names of result codes; each value is the RECERR code of the same meaning.
	/// </summary>
	public enum RECERRV3 : int
	{
		/// <summary>
		/// Wrong parameter; same code as RECERR.RECERR_InvalidArgument.
		/// </summary>
		POCRE_PARAMETER = (int)RECERR.RECERR_InvalidArgument,
	}

	/// <summary>
	/// Result codes that end an enumeration; each value is a RECERR warning code.
	/// </summary>
	public enum RECERRV4 : int
	{
		/// <summary>
		/// There is no more code page to list.
		/// </summary>
		OCRCB_PP_NO_CODEPAGE = 0x0004C801,
		/// <summary>
		/// There is no more language to list.
		/// </summary>
		OCRCB_PP_LNG_NOT_FOUND = 0x0004C802,
	}

	/// <summary>
	/// Module id held in bits 8 to 15 of a RECERR code.
	/// </summary>
	public enum MODULEID
	{
	}

	/// <summary>
	/// Additional information to a recognition or image cleanup error.
	/// </summary>
	public enum RETCODEINFO
	{
	}

	#endregion Error codes

	#region Settings

	/// <summary>
	/// Type of a setting.
	/// </summary>
	/// <remarks>
	/// Four families of names are in use: STSTYPES_*, STS_*, RCST_* and kSTS*. A name of one family
	/// is an alias of the name of another family that stands for the same type, so one type code
	/// of the engine matches all of them.
	/// </remarks>
	public enum STSTYPES
	{
		/// <summary>
		/// Integer setting.
		/// </summary>
		STSTYPES_INT = 1,
		/// <summary>
		/// Boolean setting.
		/// </summary>
		STSTYPES_BOOL = 2,
		/// <summary>
		/// Integer setting whose values are the elements of an enumeration.
		/// </summary>
		STSTYPES_ENUM = 3,
		/// <summary>
		/// Double setting.
		/// </summary>
		STSTYPES_DOUBLE = 4,
		/// <summary>
		/// Narrow string setting.
		/// </summary>
		STSTYPES_STRING = 5,
		/// <summary>
		/// Unicode string setting.
		/// </summary>
		STSTYPES_USTRING = 6,
		/// <summary>
		/// Integer array setting.
		/// </summary>
		STSTYPES_INT_ARRAY = 7,
		/// <summary>
		/// Boolean array setting.
		/// </summary>
		STSTYPES_BOOL_ARRAY = 8,
		/// <summary>
		/// Set: a boolean for each element of an enumeration.
		/// </summary>
		STSTYPES_SET = 9,
		/// <summary>
		/// Array setting whose values are the elements of an enumeration.
		/// </summary>
		STSTYPES_ENUM_ARRAY = 10,
		/// <summary>
		/// Double array setting.
		/// </summary>
		STSTYPES_DOUBLE_ARRAY = 11,

		/// <summary>
		/// Same as STSTYPES_ENUM.
		/// </summary>
		STS_I2 = STSTYPES_ENUM,
		/// <summary>
		/// Same as STSTYPES_INT.
		/// </summary>
		STS_I4 = STSTYPES_INT,
		/// <summary>
		/// Same as STSTYPES_BOOL.
		/// </summary>
		STS_BOOL = STSTYPES_BOOL,
		/// <summary>
		/// Same as STSTYPES_DOUBLE.
		/// </summary>
		STS_R8 = STSTYPES_DOUBLE,
		/// <summary>
		/// Same as STSTYPES_STRING.
		/// </summary>
		STS_STR = STSTYPES_STRING,
		/// <summary>
		/// Same as STSTYPES_USTRING.
		/// </summary>
		STS_STRW = STSTYPES_USTRING,
		/// <summary>
		/// Same as STSTYPES_BOOL_ARRAY.
		/// </summary>
		STS_BOOLARR = STSTYPES_BOOL_ARRAY,
		/// <summary>
		/// Same as STSTYPES_SET.
		/// </summary>
		STS_BOOLARREXT = STSTYPES_SET,
		/// <summary>
		/// Same as STSTYPES_DOUBLE_ARRAY.
		/// </summary>
		STS_R8ARR = STSTYPES_DOUBLE_ARRAY,
		/// <summary>
		/// Same as STSTYPES_ENUM_ARRAY.
		/// </summary>
		STS_I2ARR = STSTYPES_ENUM_ARRAY,
		/// <summary>
		/// Same as STSTYPES_INT_ARRAY.
		/// </summary>
		STS_I4ARR = STSTYPES_INT_ARRAY,

		/// <summary>
		/// Same as STSTYPES_ENUM.
		/// </summary>
		RCST_INT_ENUM = STSTYPES_ENUM,
		/// <summary>
		/// Same as STSTYPES_ENUM_ARRAY.
		/// </summary>
		RCST_INT_ARRAY_ENUM = STSTYPES_ENUM_ARRAY,
		/// <summary>
		/// Same as STSTYPES_SET.
		/// </summary>
		RCST_INT_ENUM_ARRAY = STSTYPES_SET,

		/// <summary>
		/// Same as STSTYPES_INT.
		/// </summary>
		kSTSIntType = STSTYPES_INT,
		/// <summary>
		/// Same as STSTYPES_BOOL.
		/// </summary>
		kSTSBoolType = STSTYPES_BOOL,
		/// <summary>
		/// Same as STSTYPES_ENUM.
		/// </summary>
		kSTSOptionType = STSTYPES_ENUM,
		/// <summary>
		/// Same as STSTYPES_STRING.
		/// </summary>
		kSTSStringType = STSTYPES_STRING,
		/// <summary>
		/// Same as STSTYPES_INT_ARRAY.
		/// </summary>
		kSTSIntArrayType = STSTYPES_INT_ARRAY,
		/// <summary>
		/// Same as STSTYPES_BOOL_ARRAY.
		/// </summary>
		kSTSBoolArrayType = STSTYPES_BOOL_ARRAY,
		/// <summary>
		/// Same as STSTYPES_ENUM_ARRAY.
		/// </summary>
		kSTSOptionArrayType = STSTYPES_ENUM_ARRAY,
		/// <summary>
		/// Same as STSTYPES_SET.
		/// </summary>
		kSTSSetOptionArrayType = STSTYPES_SET,
	}

	/// <summary>
	/// Flags of a setting; 0 means no flag.
	/// </summary>
	[Flags]
	public enum STSFLAGS
	{
		/// <summary>
		/// A mark of the caller's own, kept with the setting it was created with.
		/// </summary>
		STSF_USER1 = 1,
		/// <summary>
		/// A second mark of the caller's own, kept with the setting it was created with.
		/// </summary>
		STSF_USER2 = 2,
	}

	#endregion Settings

	#region Images

	/// <summary>
	/// Selects one of the images a page holds.
	/// </summary>
	public enum IMAGEINDEX
	{
		/// <summary>
		/// The black-and-white image of the page.
		/// </summary>
		II_BW = 0,
		/// <summary>
		/// The image of the page as it is now, in its own depth.
		/// </summary>
		II_CURRENT = 1,
		/// <summary>
		/// The image as it was loaded, before any change.
		/// </summary>
		II_ORIGINAL = 2,
	}

	/// <summary>
	/// Order of the image lines in memory.
	/// </summary>
	public enum IMG_LINEORDER
	{
		/// <summary>
		/// The first line in memory is the top line of the image.
		/// </summary>
		TOP_DOWN = 0,
		/// <summary>
		/// The first line in memory is the bottom line of the image.
		/// </summary>
		BOTTOM_UP = 1,
	}

	/// <summary>
	/// Padding at the end of the image lines in memory.
	/// </summary>
	public enum IMG_PADDING
	{
		/// <summary>
		/// Each line is padded to a 4-byte boundary.
		/// </summary>
		PAD_DWORDBOUNDARY = 0,
		/// <summary>
		/// Each line is padded to a byte boundary only.
		/// </summary>
		PAD_BYTEBOUNDARY = 1,
	}

	/// <summary>
	/// Order of the color components of a pixel in memory.
	/// </summary>
	public enum IMG_RGBORDER
	{
		/// <summary>
		/// Blue, green, red.
		/// </summary>
		COLOR_BGR = 0,
		/// <summary>
		/// Red, green, blue.
		/// </summary>
		COLOR_RGB = 1,
	}

	/// <summary>
	/// Rotation of an image.
	/// </summary>
	public enum IMG_ROTATE
	{
		/// <summary>
		/// No rotation.
		/// </summary>
		ROT_NO = 0,
		/// <summary>
		/// A quarter turn clockwise.
		/// </summary>
		ROT_RIGHT = 1,
		/// <summary>
		/// A half turn.
		/// </summary>
		ROT_DOWN = 2,
		/// <summary>
		/// A quarter turn counterclockwise.
		/// </summary>
		ROT_LEFT = 3,
	}

	/// <summary>
	/// Conversion of an image to black-and-white or to another depth.
	/// </summary>
	public enum IMG_CONVERSION
	{
		/// <summary>
		/// The threshold is found from the image; the brightness lowers it.
		/// </summary>
		CNV_AUTO = 0,
		/// <summary>
		/// The threshold given is used: darker grey levels become black.
		/// </summary>
		CNV_GLOBAL = 1,
	}

	/// <summary>
	/// Inversion mode of the image.
	/// </summary>
	public enum IMG_INVERT
	{
	}

	/// <summary>
	/// Deskew mode of the image.
	/// </summary>
	public enum IMG_DESKEW
	{
	}

	/// <summary>
	/// Stretch mode used when an image area is resized.
	/// </summary>
	public enum IMG_STRETCHMODE
	{
		/// <summary>
		/// Each target pixel takes the nearest source pixel.
		/// </summary>
		STRETCH_DELETE = 0,
		/// <summary>
		/// Each target pixel averages the source pixels it covers.
		/// </summary>
		STRETCH_AVG = 1,
	}

	/// <summary>
	/// Resolution enhancement mode.
	/// </summary>
	public enum IMG_RESENH
	{
		/// <summary>
		/// The resolution is kept.
		/// </summary>
		RE_NO = 0,
		/// <summary>
		/// The resolution is doubled.
		/// </summary>
		RE_DOUBLE = 1,
	}

	/// <summary>
	/// Image decomposition mode.
	/// </summary>
	public enum IMG_DECOMP
	{
	}

	/// <summary>
	/// Flags of an image.
	/// </summary>
	[Flags]
	public enum IMG_FLAGS
	{
		/// <summary>
		/// The image was changed since it was loaded; the engine sets it, a caller may clear it.
		/// </summary>
		IF_MODIFIED = 1,
	}

	/// <summary>
	/// Image file format.
	/// </summary>
	public enum IMF_FORMAT
	{
		/// <summary>
		/// TIFF, uncompressed (or a compression with no name of its own here); multi-page.
		/// </summary>
		FF_TIF = 0,
		/// <summary>
		/// TIFF with LZW compression; multi-page.
		/// </summary>
		FF_TIF_LZW = 1,
		/// <summary>
		/// TIFF with CCITT group 4 compression, black-and-white only; multi-page.
		/// </summary>
		FF_TIF_G4 = 2,
		/// <summary>
		/// Windows bitmap.
		/// </summary>
		FF_BMP = 3,
		/// <summary>
		/// PNG.
		/// </summary>
		FF_PNG = 4,
		/// <summary>
		/// JPEG, greyscale or 24-bit color only.
		/// </summary>
		FF_JPG = 5,
		/// <summary>
		/// Portable anymap (PBM, PGM, PPM).
		/// </summary>
		FF_PNM = 6,
	}

	/// <summary>
	/// Flags for starting to write an image line by line.
	/// </summary>
	public enum START_CONV
	{
	}

	/// <summary>
	/// Flags of the image conversion.
	/// </summary>
	[Flags]
	public enum CONVIMG_FLAGS
	{
	}

	/// <summary>
	/// Flags of the automatic cropping.
	/// </summary>
	[Flags]
	public enum CROP_FLAGS
	{
	}

	/// <summary>
	/// Flags of the area filling.
	/// </summary>
	[Flags]
	public enum FILLAREA_FLAGS
	{
	}

	/// <summary>
	/// Structuring element of the erosion and dilation.
	/// </summary>
	public enum ERO_DIL_TYPE
	{
		/// <summary>
		/// One pixel in every direction (3 x 3).
		/// </summary>
		ED_SQUARE = 0,
		/// <summary>
		/// One pixel left and right (3 x 1).
		/// </summary>
		ED_HORZ = 1,
		/// <summary>
		/// One pixel up and down (1 x 3).
		/// </summary>
		ED_VERT = 2,
	}

	/// <summary>
	/// Despeckle method.
	/// </summary>
	public enum DESPECKLE_METHOD
	{
	}

	/// <summary>
	/// Punch hole detection and removal mode.
	/// </summary>
	[Flags]
	public enum PHOLE_FLAGS
	{
		/// <summary>
		/// Detect the punch holes.
		/// </summary>
		PHOLE_DETECT = 1,
		/// <summary>
		/// Remove the punch holes.
		/// </summary>
		PHOLE_REMOVE = 2,
		/// <summary>
		/// Remove the punch holes at the locations given.
		/// </summary>
		SPP_GET_PH_LOC = 4,
	}

	/// <summary>
	/// Mode of creating a page from handwriting; a combination of flags.
	/// </summary>
	[Flags]
	public enum CREATEHANDWRINGPAGEMODE
	{
		/// <summary>
		/// The new page is the area given.
		/// </summary>
		CMF_CROP_FIXED = 0,
		/// <summary>
		/// The new page is the writing within the area given.
		/// </summary>
		CMF_CROP_FIXED_HW = 1,
	}

	/// <summary>
	/// Mode of locating handwriting.
	/// </summary>
	public enum LOCATEHANDWRITINGMODE
	{
		/// <summary>
		/// Each block of writing in the area becomes a zone.
		/// </summary>
		LHM_SEARCH_IN_RECT = 0,
		/// <summary>
		/// The writing in the area becomes one zone.
		/// </summary>
		LHM_MERGE_IN_RECT = 1,
	}

	/// <summary>
	/// Flags for JPEG encoding.
	/// </summary>
	[Flags]
	public enum JPG_CODING_FLAGS
	{
	}

	/// <summary>
	/// Encryption of PDF output.
	/// </summary>
	public enum IMF_PDFENCRYPTION
	{
	}

	/// <summary>
	/// Image quality of the output.
	/// </summary>
	public enum IMF_IMAGEQUALITY
	{
	}

	/// <summary>
	/// MRC compression level of the output.
	/// </summary>
	public enum IMF_MRCLEVEL
	{
	}

	/// <summary>
	/// PDF compatibility level of the output.
	/// </summary>
	public enum IMF_PDFCOMPATIBILITY
	{
	}

	/// <summary>
	/// Encryption level of a PDF file.
	/// </summary>
	public enum ENCRYPT_LEVEL
	{
	}

	/// <summary>
	/// Which password of a PDF file is meant.
	/// </summary>
	public enum PDF_PASSWORD_MODE
	{
	}

	/// <summary>
	/// Restrictions of a PDF file.
	/// </summary>
	public enum PDF_RESTRICTIONS
	{
		/// <summary>
		/// Everything is allowed.
		/// </summary>
		PDF_PERMISSIONS_ALLOWED_ALL = 0,
	}

	/// <summary>
	/// Recognition mode for PDF input.
	/// </summary>
	public enum PDF_REC_MODE
	{
	}

	/// <summary>
	/// Processing mode for PDF input.
	/// </summary>
	public enum PDF_PROC_MODE
	{
	}

	/// <summary>
	/// Open mode of an image file.
	/// </summary>
	public enum FILEOPENMODE
	{
		/// <summary>
		/// Opens an existing file for reading.
		/// </summary>
		IMGF_READ = 0,
		/// <summary>
		/// Opens a file to change it, creating it when it does not exist.
		/// </summary>
		IMGF_RDWR = 1,
		/// <summary>
		/// Creates the file anew, replacing any existing one.
		/// </summary>
		IMGF_REWRITE = 2,
	}

	#endregion Images

	#region Recognition

	/// <summary>
	/// Page description mode.
	/// </summary>
	public enum PAGEDESCRIPTION
	{
	}

	/// <summary>
	/// Recognition module.
	/// </summary>
	/// <remarks>Values fit in 5 bits, as LETTERINFO holds them there.</remarks>
	public enum RECOGNITIONMODULE
	{
	}

	/// <summary>
	/// Filling method of the text.
	/// </summary>
	/// <remarks>Values fit in 5 bits, as LETTERINFO holds them there.</remarks>
	public enum FILLINGMETHOD
	{
		/// <summary>
		/// The session's default filling method.
		/// </summary>
		FM_DEFAULT = 0,
		/// <summary>
		/// Machine print.
		/// </summary>
		FM_OMNIFONT = 1,
		/// <summary>
		/// Handwriting.
		/// </summary>
		FM_HANDPRINT = 2,
		/// <summary>
		/// Bar codes.
		/// </summary>
		FM_BARCODE = 3,
	}

	/// <summary>
	/// Trade-off between recognition speed and accuracy.
	/// </summary>
	public enum RMTRADEOFF
	{
	}

	/// <summary>
	/// Retaining of the colors.
	/// </summary>
	public enum RETAINCOLOR
	{
	}

	/// <summary>
	/// Character filter.
	/// </summary>
	public enum CHR_FILTER
	{
	}

	/// <summary>
	/// Frame type of the OMR zones.
	/// </summary>
	public enum OMR_FRAME
	{
	}

	/// <summary>
	/// Sensitivity of the OMR recognition.
	/// </summary>
	public enum OMR_SENSE
	{
	}

	/// <summary>
	/// Handprint recognition style.
	/// </summary>
	public enum HNR_STYLE
	{
	}

	/// <summary>
	/// Packed information of a letter.
	/// </summary>
	/// <remarks>
	/// The recognition module is in bits 5 to 9, the filling method in bits 10 to 14 and the barcode
	/// type in bits 24 to 29; see RecAPI.RH_OCRENGINE, RH_OCRTYPE and RH_BARTYPE.
	/// </remarks>
	public enum LETTERINFO
	{
		/// <summary>
		/// The letter is the last of its word.
		/// </summary>
		R_ENDOFWORD = 1,
		/// <summary>
		/// The letter is the last of its line.
		/// </summary>
		R_ENDOFLINE = 2,
		/// <summary>
		/// The letter is the last of its zone.
		/// </summary>
		R_ENDOFZONE = 4,
	}

	/// <summary>
	/// How letters are set on a page.
	/// </summary>
	public enum LETTERSTRENGTH
	{
	}

	/// <summary>
	/// Barcode type; the valid values are 0 to 40.
	/// </summary>
	public enum BAR_TYPE
	{
		/// <summary>
		/// Code 39.
		/// </summary>
		BAR_CODE39 = 0,
		/// <summary>
		/// Code 39 Full ASCII.
		/// </summary>
		BAR_CODE39_EXTENDED = 1,
		/// <summary>
		/// Code 93.
		/// </summary>
		BAR_CODE93 = 2,
		/// <summary>
		/// Code 128.
		/// </summary>
		BAR_CODE128 = 3,
		/// <summary>
		/// GS1-128.
		/// </summary>
		BAR_GS1_128 = 4,
		/// <summary>
		/// Codabar.
		/// </summary>
		BAR_CODABAR = 5,
		/// <summary>
		/// Interleaved 2 of 5.
		/// </summary>
		BAR_INTERLEAVED2OF5 = 6,
		/// <summary>
		/// ITF-14.
		/// </summary>
		BAR_ITF14 = 7,
		/// <summary>
		/// Industrial 2 of 5.
		/// </summary>
		BAR_INDUSTRIAL2OF5 = 8,
		/// <summary>
		/// Matrix 2 of 5.
		/// </summary>
		BAR_MATRIX2OF5 = 9,
		/// <summary>
		/// IATA 2 of 5.
		/// </summary>
		BAR_IATA2OF5 = 10,
		/// <summary>
		/// EAN-13.
		/// </summary>
		BAR_EAN13 = 11,
		/// <summary>
		/// EAN-8.
		/// </summary>
		BAR_EAN8 = 12,
		/// <summary>
		/// UPC-A.
		/// </summary>
		BAR_UPCA = 13,
		/// <summary>
		/// UPC-E.
		/// </summary>
		BAR_UPCE = 14,
		/// <summary>
		/// EAN/UPC 2-digit add-on.
		/// </summary>
		BAR_ADDON2 = 15,
		/// <summary>
		/// EAN/UPC 5-digit add-on.
		/// </summary>
		BAR_ADDON5 = 16,
		/// <summary>
		/// Code 11.
		/// </summary>
		BAR_CODE11 = 17,
		/// <summary>
		/// MSI Plessey.
		/// </summary>
		BAR_MSI = 18,
		/// <summary>
		/// Plessey.
		/// </summary>
		BAR_PLESSEY = 19,
		/// <summary>
		/// Telepen.
		/// </summary>
		BAR_TELEPEN = 20,
		/// <summary>
		/// Pharmacode.
		/// </summary>
		BAR_PHARMACODE = 21,
		/// <summary>
		/// PZN.
		/// </summary>
		BAR_PZN = 22,
		/// <summary>
		/// Code 32.
		/// </summary>
		BAR_CODE32 = 23,
		/// <summary>
		/// GS1 DataBar.
		/// </summary>
		BAR_DATABAR = 24,
		/// <summary>
		/// GS1 DataBar Limited.
		/// </summary>
		BAR_DATABAR_LIMITED = 25,
		/// <summary>
		/// GS1 DataBar Expanded.
		/// </summary>
		BAR_DATABAR_EXPANDED = 26,
		/// <summary>
		/// POSTNET.
		/// </summary>
		BAR_POSTNET = 27,
		/// <summary>
		/// PLANET.
		/// </summary>
		BAR_PLANET = 28,
		/// <summary>
		/// Intelligent Mail.
		/// </summary>
		BAR_IMB = 29,
		/// <summary>
		/// RM4SCC.
		/// </summary>
		BAR_RM4SCC = 30,
		/// <summary>
		/// KIX.
		/// </summary>
		BAR_KIX = 31,
		/// <summary>
		/// Australia Post.
		/// </summary>
		BAR_AUSPOST = 32,
		/// <summary>
		/// Japan Post.
		/// </summary>
		BAR_JAPANPOST = 33,
		/// <summary>
		/// PDF417.
		/// </summary>
		BAR_PDF417 = 34,
		/// <summary>
		/// MicroPDF417.
		/// </summary>
		BAR_MICROPDF417 = 35,
		/// <summary>
		/// QR Code.
		/// </summary>
		BAR_QRCODE = 36,
		/// <summary>
		/// Micro QR Code.
		/// </summary>
		BAR_MICROQR = 37,
		/// <summary>
		/// Data Matrix.
		/// </summary>
		BAR_DATAMATRIX = 38,
		/// <summary>
		/// Aztec Code.
		/// </summary>
		BAR_AZTEC = 39,
		/// <summary>
		/// MaxiCode.
		/// </summary>
		BAR_MAXICODE = 40,
	}

	/// <summary>
	/// Enabled state of a barcode type; the default value means disabled.
	/// </summary>
	public enum BAR_ENA
	{
		/// <summary>
		/// The barcode type is enabled.
		/// </summary>
		Enabled = 1,
	}

	/// <summary>
	/// Sizes of the barcode type tables.
	/// </summary>
	public enum BAR_ENA_TYPE
	{
		/// <summary>
		/// Number of entries of a barcode table: one per barcode type.
		/// </summary>
		BECount = 41,
	}

	/// <summary>
	/// Language; the values 0 to 126 index the language tables.
	/// </summary>
	public enum LANGUAGES
	{
		/// <summary>
		/// English (ISO 639-1 "en").
		/// </summary>
		ENG = 0,
		/// <summary>
		/// German (ISO 639-1 "de").
		/// </summary>
		DEU = 1,
		/// <summary>
		/// French (ISO 639-1 "fr").
		/// </summary>
		FRA = 2,
		/// <summary>
		/// Italian (ISO 639-1 "it").
		/// </summary>
		ITA = 3,
		/// <summary>
		/// Spanish (ISO 639-1 "es").
		/// </summary>
		SPA = 4,
		/// <summary>
		/// Portuguese (ISO 639-1 "pt").
		/// </summary>
		POR = 5,
		/// <summary>
		/// Dutch (ISO 639-1 "nl").
		/// </summary>
		NLD = 6,
		/// <summary>
		/// Danish (ISO 639-1 "da").
		/// </summary>
		DAN = 7,
		/// <summary>
		/// Norwegian (ISO 639-1 "no").
		/// </summary>
		NOR = 8,
		/// <summary>
		/// Swedish (ISO 639-1 "sv").
		/// </summary>
		SWE = 9,
		/// <summary>
		/// Finnish (ISO 639-1 "fi").
		/// </summary>
		FIN = 10,
		/// <summary>
		/// Icelandic (ISO 639-1 "is").
		/// </summary>
		ISL = 11,
		/// <summary>
		/// Polish (ISO 639-1 "pl").
		/// </summary>
		POL = 12,
		/// <summary>
		/// Czech (ISO 639-1 "cs").
		/// </summary>
		CES = 13,
		/// <summary>
		/// Slovak (ISO 639-1 "sk").
		/// </summary>
		SLK = 14,
		/// <summary>
		/// Hungarian (ISO 639-1 "hu").
		/// </summary>
		HUN = 15,
		/// <summary>
		/// Slovenian (ISO 639-1 "sl").
		/// </summary>
		SLV = 16,
		/// <summary>
		/// Croatian (ISO 639-1 "hr").
		/// </summary>
		HRV = 17,
		/// <summary>
		/// Romanian (ISO 639-1 "ro").
		/// </summary>
		RON = 18,
		/// <summary>
		/// Turkish (ISO 639-1 "tr").
		/// </summary>
		TUR = 19,
		/// <summary>
		/// Estonian (ISO 639-1 "et").
		/// </summary>
		EST = 20,
		/// <summary>
		/// Latvian (ISO 639-1 "lv").
		/// </summary>
		LAV = 21,
		/// <summary>
		/// Lithuanian (ISO 639-1 "lt").
		/// </summary>
		LIT = 22,
		/// <summary>
		/// Catalan (ISO 639-1 "ca").
		/// </summary>
		CAT = 23,
		/// <summary>
		/// Russian (ISO 639-1 "ru").
		/// </summary>
		RUS = 24,
		/// <summary>
		/// Ukrainian (ISO 639-1 "uk").
		/// </summary>
		UKR = 25,
		/// <summary>
		/// Bulgarian (ISO 639-1 "bg").
		/// </summary>
		BUL = 26,
		/// <summary>
		/// Greek (ISO 639-1 "el").
		/// </summary>
		ELL = 27,
	}

	/// <summary>
	/// Enabled state of a language.
	/// </summary>
	public enum LANG_ENA
	{
		/// <summary>
		/// The language is disabled.
		/// </summary>
		LANG_DIS = 0,
		/// <summary>
		/// The language is enabled.
		/// </summary>
		LANG_ENABLED = 1,
	}

	/// <summary>
	/// Coding of a language name.
	/// </summary>
	public enum LANGUAGE_CODE
	{
		/// <summary>
		/// The two-letter ISO 639-1 code, such as "de".
		/// </summary>
		LANGCODE_ISO639_1 = 0,
		/// <summary>
		/// The three-letter ISO 639-2 code, such as "deu".
		/// </summary>
		LANGCODE_ISO639_2 = 1,
		/// <summary>
		/// The English name, such as "German".
		/// </summary>
		LANGCODE_NAME = 2,
	}

	/// <summary>
	/// Type of a code page.
	/// </summary>
	public enum OUTCODEPAGETYPE
	{
		/// <summary>
		/// A Windows code page.
		/// </summary>
		CODEPAGE_WINDOWS = 0,
		/// <summary>
		/// A DOS code page.
		/// </summary>
		CODEPAGE_DOS = 1,
		/// <summary>
		/// An ISO 8859 code page.
		/// </summary>
		CODEPAGE_ISO = 2,
		/// <summary>
		/// A Macintosh code page.
		/// </summary>
		CODEPAGE_MAC = 3,
		/// <summary>
		/// A Unicode encoding.
		/// </summary>
		CODEPAGE_UNICODE = 4,
	}

	/// <summary>
	/// Style of a ruling line.
	/// </summary>
	public enum RLSTYLE
	{
	}

	#endregion Recognition

	#region Zones

	/// <summary>
	/// Number of reference anchors of a zone.
	/// </summary>
	public enum REF_ANCHOR_MODE
	{
		/// <summary>
		/// No anchor.
		/// </summary>
		REF_ANCHOR_NONE = 0,
		/// <summary>
		/// One anchor.
		/// </summary>
		REF_ANCHOR_1 = 1,
		/// <summary>
		/// Two anchors.
		/// </summary>
		REF_ANCHOR_2 = 2,
		/// <summary>
		/// Four anchors.
		/// </summary>
		REF_ANCHOR_4 = 3,
	}

	/// <summary>
	/// Form template state of a zone.
	/// </summary>
	public enum FTE_ZONE_STATE
	{
		/// <summary>
		/// The state has not been read.
		/// </summary>
		uninitialized = 0,
		/// <summary>
		/// The zone is not a form template field.
		/// </summary>
		FTE_ZONE_STATE_NONE = 1,
	}

	/// <summary>
	/// Form recognition state of an OCR zone.
	/// </summary>
	public enum FORMRECOGNITIONSTATE
	{
		/// <summary>
		/// The zone content is not readable.
		/// </summary>
		FORMRECOGNITIONSTATE_NOTREADABLE = 0,
		/// <summary>
		/// The zone content was read.
		/// </summary>
		FORMRECOGNITIONSTATE_RECOGNIZED = 1,
		/// <summary>
		/// The zone holds nothing to read.
		/// </summary>
		FORMRECOGNITIONSTATE_EMPTY = 2,
	}

	/// <summary>
	/// Content type of an anchor zone.
	/// </summary>
	public enum ANCHORCONTENT
	{
		/// <summary>
		/// 64-bit integer content; a zone with this content is an input zone.
		/// </summary>
		ANCHORCONTENT_INT64 = 0,
		/// <summary>
		/// Text content; a zone with this content is an anchor zone.
		/// </summary>
		ANCHORCONTENT_TEXT = 1,
	}

	/// <summary>
	/// Type of an anchor zone.
	/// </summary>
	public enum ANCHORTYPE
	{
		/// <summary>
		/// Simple objects.
		/// </summary>
		ANCHOR_SIMPLEOBJECTS = 0,
	}

	/// <summary>
	/// Flag of an anchor zone.
	/// </summary>
	public enum ANCHORFLAG
	{
		/// <summary>
		/// The anchor must be found for its zones to be placed.
		/// </summary>
		ANCHORFLAG_REQUIRED = 1,
	}

	/// <summary>
	/// Reference point of an anchor zone.
	/// </summary>
	public enum ANCHOR_REF_POINT
	{
		/// <summary>
		/// The top-left corner.
		/// </summary>
		ANCHOR_REF_TOPLEFT = 0,
		/// <summary>
		/// The top-right corner.
		/// </summary>
		ANCHOR_REF_TOPRIGHT = 1,
		/// <summary>
		/// The bottom-left corner.
		/// </summary>
		ANCHOR_REF_BOTTOMLEFT = 2,
		/// <summary>
		/// The bottom-right corner.
		/// </summary>
		ANCHOR_REF_BOTTOMRIGHT = 3,
		/// <summary>
		/// The centre.
		/// </summary>
		ANCHOR_REF_CENTER = 4,
	}

	/// <summary>
	/// Border of a table cell.
	/// </summary>
	public enum BORDERINDEX
	{
		/// <summary>
		/// No border.
		/// </summary>
		BORDER_NONE = 0,
		/// <summary>
		/// The left border.
		/// </summary>
		BORDER_LEFT = 1,
		/// <summary>
		/// The top border.
		/// </summary>
		BORDER_TOP = 2,
		/// <summary>
		/// The right border.
		/// </summary>
		BORDER_RIGHT = 3,
		/// <summary>
		/// The bottom border.
		/// </summary>
		BORDER_BOTTOM = 4,
	}

	/// <summary>
	/// Height of the splitters of a comb.
	/// </summary>
	public enum COMB_SPLITTER_HEIGHT
	{
		/// <summary>
		/// The teeth run the full height of the comb.
		/// </summary>
		COMB_SPLITTER_FULL = 0,
		/// <summary>
		/// The teeth are shorter than the comb.
		/// </summary>
		COMB_SPLITTER_PART = 1,
	}

	#endregion Zones

	#region Output

	/// <summary>
	/// Level of the output.
	/// </summary>
	public enum OUTPUTLEVEL
	{
	}

	/// <summary>
	/// Format of the DTXT output.
	/// </summary>
	public enum DTXTOUTPUTFORMATS
	{
		/// <summary>
		/// Plain UTF-8 text: a line per text line, an empty line between zones, a form feed between pages.
		/// </summary>
		DTXT_TXT = 0,
	}

	/// <summary>
	/// Flags of saving a page.
	/// </summary>
	[Flags]
	public enum HPAGESaveFlags
	{
	}

	/// <summary>
	/// Mode of the document formatter.
	/// </summary>
	public enum DocFormatter_Mode
	{
	}

	/// <summary>
	/// Open mode of a document.
	/// </summary>
	public enum DOCOPENMODE
	{
		/// <summary>
		/// Creates the document file anew, replacing an existing one.
		/// </summary>
		DOC_CREATE = 0,
		/// <summary>
		/// Creates the document file; fails when a file of that name exists.
		/// </summary>
		DOC_CREATE_NEW = 1,
	}

	/// <summary>
	/// Flags of a text search.
	/// </summary>
	[Flags]
	public enum FindTextFlags
	{
		/// <summary>
		/// A word matches only as a whole word, not inside a longer one.
		/// </summary>
		FTF_WHOLEWORD = 1,
		/// <summary>
		/// A word matches only in the same case.
		/// </summary>
		FTF_MATCHCASE = 2,
	}

	/// <summary>
	/// Action applied to a found text.
	/// </summary>
	[Flags]
	public enum FindTextAction
	{
		/// <summary>
		/// The found text is redacted by the next RecExecuteRedaction.
		/// </summary>
		FTA_REDACT = 1,
	}

	/// <summary>
	/// Document classifier.
	/// </summary>
	public enum DOCCLASSIFIER
	{
		/// <summary>
		/// A page is compared with the centroid of each class's documents.
		/// </summary>
		DOCCLASSIFIER_CENTROID = 0,
		/// <summary>
		/// A page is compared with each class's nearest document.
		/// </summary>
		DOCCLASSIFIER_NEARESTDOCUMENT = 1,
	}

	#endregion Output

	#region Scanner

	/// <summary>
	/// Location of the scanner initialization file.
	/// </summary>
	public enum SCAN_INI
	{
	}

	/// <summary>
	/// Paper size of the scanner.
	/// </summary>
	public enum RSDPP
	{
		/// <summary>
		/// The paper has the size of the scanned page.
		/// </summary>
		RSDPP_AUTO = 0,
		/// <summary>
		/// ISO A3, 297 x 420 mm.
		/// </summary>
		RSDPP_A3 = 1,
		/// <summary>
		/// ISO A4, 210 x 297 mm.
		/// </summary>
		RSDPP_A4 = 2,
		/// <summary>
		/// ISO A5, 148 x 210 mm.
		/// </summary>
		RSDPP_A5 = 3,
		/// <summary>
		/// US Letter, 8.5 x 11 inches.
		/// </summary>
		RSDPP_LETTER = 4,
		/// <summary>
		/// US Legal, 8.5 x 14 inches.
		/// </summary>
		RSDPP_LEGAL = 5,
	}

	/// <summary>
	/// Paper orientation of the scanner.
	/// </summary>
	public enum RSDPO
	{
		/// <summary>
		/// The short edge of the paper is horizontal.
		/// </summary>
		RSDPO_PORTRAIT = 0,
		/// <summary>
		/// The long edge of the paper is horizontal.
		/// </summary>
		RSDPO_LANDSCAPE = 1,
	}

	/// <summary>
	/// Paper source of the scanner.
	/// </summary>
	[Flags]
	public enum RSDPS
	{
		/// <summary>
		/// The flatbed: one page per scan.
		/// </summary>
		RSDPS_FLATBED = 1,
		/// <summary>
		/// The automatic document feeder: every page it holds per scan.
		/// </summary>
		RSDPS_ADF = 2,
	}

	/// <summary>
	/// Start mode of the scanning operation.
	/// </summary>
	[Flags]
	public enum RSDST
	{
		/// <summary>
		/// Scanning starts when the scan is called.
		/// </summary>
		RSDST_IMMEDIATE = 1,
	}

	/// <summary>
	/// Duplex mode of the scanner.
	/// </summary>
	[Flags]
	public enum RSDDX
	{
		/// <summary>
		/// One side of each sheet.
		/// </summary>
		RSDDX_SIMPLEX = 1,
		/// <summary>
		/// Both sides of each sheet (with the feeder).
		/// </summary>
		RSDDX_DUPLEX = 2,
	}

	/// <summary>
	/// Resolution mode of the scanner.
	/// </summary>
	[Flags]
	public enum RSDRS
	{
		/// <summary>
		/// 100 dpi.
		/// </summary>
		RSDRS_100 = 1,
		/// <summary>
		/// 150 dpi.
		/// </summary>
		RSDRS_150 = 2,
		/// <summary>
		/// 200 dpi.
		/// </summary>
		RSDRS_200 = 4,
		/// <summary>
		/// 300 dpi.
		/// </summary>
		RSDRS_300 = 8,
		/// <summary>
		/// 400 dpi.
		/// </summary>
		RSDRS_400 = 16,
		/// <summary>
		/// 600 dpi.
		/// </summary>
		RSDRS_600 = 32,
	}

	/// <summary>
	/// Orientation of the scanner.
	/// </summary>
	[Flags]
	public enum RSDOR
	{
		/// <summary>
		/// The page is scanned upright.
		/// </summary>
		RSDOR_PORTRAIT = 1,
		/// <summary>
		/// The page is scanned turned by 90 degrees.
		/// </summary>
		RSDOR_LANDSCAPE = 2,
	}

	/// <summary>
	/// Image type (bits per sample) of the scanner.
	/// </summary>
	[Flags]
	public enum RSDII
	{
		/// <summary>
		/// Black and white, 1 bit per pixel.
		/// </summary>
		RSDII_BW = 1,
		/// <summary>
		/// Grayscale, 8 bits per pixel.
		/// </summary>
		RSDII_GRAY = 2,
		/// <summary>
		/// Colour, 24 bits per pixel.
		/// </summary>
		RSDII_COLOR = 4,
	}

	/// <summary>
	/// Dropout color of the scanner.
	/// </summary>
	[Flags]
	public enum RSDLC
	{
		/// <summary>
		/// No colour is dropped.
		/// </summary>
		RSDLC_NONE = 0,
		/// <summary>
		/// Red is dropped: the gray image is the red channel.
		/// </summary>
		RSDLC_RED = 1,
		/// <summary>
		/// Green is dropped: the gray image is the green channel.
		/// </summary>
		RSDLC_GREEN = 2,
		/// <summary>
		/// Blue is dropped: the gray image is the blue channel.
		/// </summary>
		RSDLC_BLUE = 4,
	}

	/// <summary>
	/// Adjustment capability of the scanner.
	/// </summary>
	[Flags]
	public enum RSDAD
	{
		/// <summary>
		/// The brightness can be adjusted.
		/// </summary>
		RSDAD_BRIGHTNESS = 1,
		/// <summary>
		/// The contrast can be adjusted.
		/// </summary>
		RSDAD_CONTRAST = 2,
	}

	/// <summary>
	/// ADF mode of the scanner.
	/// </summary>
	public enum RSDAS
	{
		/// <summary>
		/// The feeder holds no page.
		/// </summary>
		RSDAS_EMPTY = 0,
		/// <summary>
		/// The feeder holds a page to scan.
		/// </summary>
		RSDAS_LOADED = 1,
	}

	#endregion Scanner
}
