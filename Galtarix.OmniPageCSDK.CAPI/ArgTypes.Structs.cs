using System;
using System.Runtime.InteropServices;

namespace Galtarix.OmniPageCSDK.ArgTypes
{
	// The types passed to the engine use Sequential layout with Pack = 2, as the interop types in
	// RecAPI do (VDICTDESC, _IOSTREAM_CB, _SEnumTypeElement). Inline strings use ByValTStr with a
	// fixed SizeConst; without a CharSet they are narrow strings.

	#region Value structs

	/// <summary>
	/// A rectangle given by its left, top, right and bottom coordinates (4 ints, 16 bytes).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public struct RECT
	{
		/// <summary>
		/// The x coordinate of the left edge.
		/// </summary>
		public int left;
		/// <summary>
		/// The y coordinate of the top edge.
		/// </summary>
		public int top;
		/// <summary>
		/// The x coordinate of the right edge.
		/// </summary>
		public int right;
		/// <summary>
		/// The y coordinate of the bottom edge.
		/// </summary>
		public int bottom;
	}

	/// <summary>
	/// A size given by its width and height (2 ints).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public struct SIZE
	{
		/// <summary>
		/// The width.
		/// </summary>
		public int cx;
		/// <summary>
		/// The height.
		/// </summary>
		public int cy;
	}

	/// <summary>
	/// A point given by its x and y coordinates (2 ints, 8 bytes).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public struct POINT
	{
		/// <summary>
		/// The x coordinate.
		/// </summary>
		public int x;
		/// <summary>
		/// The y coordinate.
		/// </summary>
		public int y;
	}

	/// <summary>
	/// Information about a barcode type.
	/// </summary>
	public struct BAR_INFO
	{
		/// <summary>
		/// Flags of the barcode type.
		/// </summary>
		public uint BarFlags;
		/// <summary>
		/// Identifier of the barcode type.
		/// </summary>
		public int BarID;
		/// <summary>
		/// Name of the barcode type.
		/// </summary>
		public string BarName;
	}

	/// <summary>
	/// Box sizes for handprint recognition.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public struct HNR_BOXDATA
	{
		/// <summary>
		/// Height of the boxes.
		/// </summary>
		public int box_height;
		/// <summary>
		/// Width of the boxes.
		/// </summary>
		public int box_width;
		/// <summary>
		/// Space between the boxes.
		/// </summary>
		public int box_space;

		/// <summary>
		/// Creates the box data from its three sizes.
		/// </summary>
		/// <param name="height">Height of the boxes.</param>
		/// <param name="width">Width of the boxes.</param>
		/// <param name="space">Space between the boxes.</param>
		public HNR_BOXDATA(int height, int width, int space)
		{
			box_height = height;
			box_width = width;
			box_space = space;
		}
	}

	/// <summary>
	/// An element of an enumeration setting: its symbolic name and its value.
	/// </summary>
	public struct SEnumTypeElement
	{
		/// <summary>
		/// The symbolic name of the element.
		/// </summary>
		public string id;
		/// <summary>
		/// The value of the element.
		/// </summary>
		public int val;
	}

	/// <summary>
	/// Information about a built-in recognition module; copied as raw bytes, so it holds ints only.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public struct KRECMODULEINFO
	{
		/// <summary>
		/// The recognition module.
		/// </summary>
		public RECOGNITIONMODULE module;
		/// <summary>
		/// The version of the module.
		/// </summary>
		public int version;
	}

	/// <summary>
	/// A nonfatal error met while processing.
	/// </summary>
	public struct RPPERROR
	{
		/// <summary>
		/// The error code.
		/// </summary>
		public RECERR rc;
		/// <summary>
		/// The object (zone) the error belongs to.
		/// </summary>
		public int obj;
		/// <summary>
		/// The page the error belongs to.
		/// </summary>
		public int page;
	}

	#endregion Value structs

	#region Structures filled by the engine

	/// <summary>
	/// Properties of an image.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class IMG_INFO
	{
		/// <summary>
		/// The width and height of the image in pixels.
		/// </summary>
		public SIZE Size;
		/// <summary>
		/// The horizontal and vertical resolution in dots per inch.
		/// </summary>
		public SIZE DPI;
		/// <summary>
		/// The number of bits per pixel.
		/// </summary>
		public ushort BitsPerPixel;
		/// <summary>
		/// The number of bytes in one line of the image, padding included.
		/// </summary>
		public uint BytesPerLine;
		/// <summary>
		/// Whether the image has a palette.
		/// </summary>
		[MarshalAs(UnmanagedType.Bool)]
		public bool IsPalette;
		/// <summary>
		/// Reserved; set it to zero.
		/// </summary>
		public IntPtr DummyS;
	}

	/// <summary>
	/// Properties of a compressed image held in memory.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class COMPRESSED_IMG_INFO
	{
		/// <summary>
		/// The file format of the compressed data.
		/// </summary>
		public IMF_FORMAT format;
	}

	/// <summary>
	/// A zone of a page.
	/// </summary>
	/// <remarks>
	/// The engine gets and returns the _ZONE layout; the zone calls of RecAPI convert between the two.
	/// </remarks>
	[StructLayout(LayoutKind.Sequential)]
	public class ZONE
	{
		/// <summary>
		/// The type of the zone.
		/// </summary>
		public int type;
		/// <summary>
		/// The bounding box of the zone.
		/// </summary>
		public RECT rectBBox;
		/// <summary>
		/// The character filter of the zone.
		/// </summary>
		public CHR_FILTER filter;
		/// <summary>
		/// The filling method of the zone.
		/// </summary>
		public FILLINGMETHOD fm;
		/// <summary>
		/// The recognition module of the zone.
		/// </summary>
		public RECOGNITIONMODULE rm;
		/// <summary>
		/// Control flags of the word checking.
		/// </summary>
		public uint chk_control;
		/// <summary>
		/// The function that checks the words of the zone; null for none.
		/// </summary>
		public CHECKWORD_CB.CallBackDelegate chk_fn;
		/// <summary>
		/// The user dictionary section (data rule) used to check the words; at most 15 characters.
		/// </summary>
		public string chk_sect;
		/// <summary>
		/// A value kept for the caller.
		/// </summary>
		public int userdata;

		/// <summary>
		/// Creates an empty zone.
		/// </summary>
		public ZONE()
		{
		}

		/// <summary>
		/// Creates a zone from the engine layout.
		/// </summary>
		/// <param name="zone">The zone in the engine layout.</param>
		internal ZONE(_ZONE zone)
		{
			type = zone.type;
			rectBBox = zone.rectBBox;
			filter = zone.filter;
			fm = zone.fm;
			rm = zone.rm;
			chk_control = zone.chk_control;
			chk_fn = zone.chk_fn;
			chk_sect = zone.chk_sect;
			userdata = zone.userdata;
		}
	}

	/// <summary>
	/// Information about a cell of a table or a frame.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class CELL_INFO
	{
		/// <summary>
		/// The rectangle of the cell.
		/// </summary>
		public RECT rect;
		/// <summary>
		/// The width of the border lines.
		/// </summary>
		public int lineWidth;
		/// <summary>
		/// The style of the border lines.
		/// </summary>
		public RLSTYLE lineStyle;
		/// <summary>
		/// The color of the border lines.
		/// </summary>
		public int lineColor;
	}

	/// <summary>
	/// Information about a cell of a comb.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class COMB_CELL_INFO
	{
		/// <summary>
		/// The rectangle of the cell.
		/// </summary>
		public RECT rect;
	}

	/// <summary>
	/// A recognized letter.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class LETTER
	{
		/// <summary>
		/// The bounding box of the letter.
		/// </summary>
		public RECT rect;
		/// <summary>
		/// The index of the zone the letter belongs to.
		/// </summary>
		public int zone;
		/// <summary>
		/// The character code (UTF-16).
		/// </summary>
		[MarshalAs(UnmanagedType.U2)]
		public char code;
		/// <summary>
		/// The error level (RE_ERROR_LEVEL_MASK) and the RE_SUSPECT_* bits.
		/// </summary>
		public uint err;
		/// <summary>
		/// The packed recognition module, filling method and barcode type.
		/// </summary>
		public LETTERINFO info;
		/// <summary>
		/// The index of the alternatives in the choice string.
		/// </summary>
		public uint ndxChoice;
		/// <summary>
		/// The number of alternatives in the choice string.
		/// </summary>
		public uint cntChoice;
		/// <summary>
		/// The index of the suggestions in the suggestion string.
		/// </summary>
		public uint ndxSuggestion;
		/// <summary>
		/// The number of suggestions in the suggestion string.
		/// </summary>
		public uint cntSuggestion;
	}

	/// <summary>
	/// A class matched by a document classification.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class CLASSIFY_INFO
	{
		/// <summary>
		/// The handle of the class.
		/// </summary>
		public IntPtr classhandle;
		/// <summary>
		/// The confidence of the match.
		/// </summary>
		public int confidency;
	}

	/// <summary>
	/// Statistics of the recognition.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class STATISTIC
	{
		/// <summary>
		/// The number of recognized characters.
		/// </summary>
		public int nChars;
		/// <summary>
		/// The number of suspect characters.
		/// </summary>
		public int nSuspectChars;
		/// <summary>
		/// The number of rejected characters.
		/// </summary>
		public int nRejectedChars;
		/// <summary>
		/// The number of recognized words.
		/// </summary>
		public int nWords;
	}

	/// <summary>
	/// The two pages found on the image of an open book.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class CUT_INFO
	{
		/// <summary>
		/// The rectangle of the left page.
		/// </summary>
		public RECT rectLeft;
		/// <summary>
		/// The rectangle of the right page.
		/// </summary>
		public RECT rectRight;
	}

	/// <summary>
	/// A ruling line found on the image.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class RLINE
	{
		/// <summary>
		/// The start point of the line.
		/// </summary>
		public POINT start;
		/// <summary>
		/// The end point of the line.
		/// </summary>
		public POINT end;
		/// <summary>
		/// The width of the line.
		/// </summary>
		public int width;
		/// <summary>
		/// The style of the line.
		/// </summary>
		public RLSTYLE style;
	}

	/// <summary>
	/// Name and kind of a language.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class LANGUAGE_INFO
	{
		/// <summary>
		/// The English name of the language; at most 63 characters.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string EnglishName;
		/// <summary>
		/// The kind of the language.
		/// </summary>
		public int Kind;
	}

	/// <summary>
	/// Result of the preprocessing of a page.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class PREPROC_INFO
	{
		/// <summary>
		/// The rotation applied to the image.
		/// </summary>
		public IMG_ROTATE rotation;
		/// <summary>
		/// The slope corrected by the deskew.
		/// </summary>
		public int slope;
	}

	/// <summary>
	/// Data of an OCR zone.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class ZONEDATA
	{
		/// <summary>
		/// The type of the zone.
		/// </summary>
		public int type;
		/// <summary>
		/// The bounding box of the zone.
		/// </summary>
		public RECT rectBBox;
		/// <summary>
		/// The index of the first letter of the zone.
		/// </summary>
		public int firstLetter;
		/// <summary>
		/// The number of letters of the zone.
		/// </summary>
		public int letterCount;
	}

	/// <summary>
	/// A text found in a document; it is handed back to redact or process it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
	public class FoundText
	{
		/// <summary>
		/// The index of the page the text is on.
		/// </summary>
		public int pageIndex;
		/// <summary>
		/// The position of the first letter of the text on the page.
		/// </summary>
		public int position;
		/// <summary>
		/// The number of letters of the text.
		/// </summary>
		public int length;
		/// <summary>
		/// The bounding box of the text.
		/// </summary>
		public RECT rect;
		/// <summary>
		/// The text found; at most 63 characters.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string text;
		/// <summary>
		/// The text with the surrounding characters asked for; at most 255 characters.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		public string environment;
	}

	#endregion Structures filled by the engine

	#region Interop layouts used by RecAPI

	/// <summary>
	/// The engine layout of ZONE.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal sealed class _ZONE
	{
		public int type;
		public RECT rectBBox;
		public CHR_FILTER filter;
		public FILLINGMETHOD fm;
		public RECOGNITIONMODULE rm;
		public uint chk_control;
		/// <summary>
		/// Passed to the engine as a function pointer.
		/// </summary>
		[MarshalAs(UnmanagedType.FunctionPtr)]
		public CHECKWORD_CB.CallBackDelegate chk_fn;
		/// <summary>
		/// SizeConst equals MAXSECTNAMELEN; the name is stored inline with its terminator.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string chk_sect;
		public int userdata;

		public _ZONE()
		{
		}

		public _ZONE(ZONE zone)
		{
			type = zone.type;
			rectBBox = zone.rectBBox;
			filter = zone.filter;
			fm = zone.fm;
			rm = zone.rm;
			chk_control = zone.chk_control;
			chk_fn = zone.chk_fn;
			chk_sect = zone.chk_sect;
			userdata = zone.userdata;
		}
	}

	/// <summary>
	/// The engine layout of BAR_INFO.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal sealed class _BAR_INFO
	{
		public uint BarFlags;
		public int BarID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string BarName;
	}

	/// <summary>
	/// A node of the engine's list of nonfatal errors.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal sealed class _RPPERRORS
	{
		/// <summary>
		/// The next node; zero at the end of the list.
		/// </summary>
		public IntPtr next;
		public RECERR rc;
		public int obj;
		public int page;
	}

	/// <summary>
	/// The engine layout of CELL_INFO, as an element of an array.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct CELL_INFO_Internal
	{
		public RECT rect;
		public int lineWidth;
		public RLSTYLE lineStyle;
		public int lineColor;

		public CELL_INFO_Internal(CELL_INFO cell)
		{
			rect = cell.rect;
			lineWidth = cell.lineWidth;
			lineStyle = cell.lineStyle;
			lineColor = cell.lineColor;
		}
	}

	#endregion Interop layouts used by RecAPI
}
