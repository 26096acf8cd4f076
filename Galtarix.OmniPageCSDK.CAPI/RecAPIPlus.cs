using System;
using System.Runtime.InteropServices;
using System.Security;
using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.CAPI
{
	/// <summary>
	/// The document-level functions of the engine: documents built from pages, their conversion,
	/// and text search and redaction in them.
	/// </summary>
	public sealed class RecAPIPlus
	{
		#region Output formats
		/// <summary>
		/// Gets the names of all available output formats.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecGetAllOutputFormats", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		private static extern RECERR _RecGetAllOutputFormats(out int nFormats, out IntPtr pNames);
		/// <summary>
		/// Gets the names of all available output formats.
		/// </summary>
		public static RECERR RecGetAllOutputFormats(out string[] formatName)
		{
			IntPtr Str = IntPtr.Zero;
			int nFormats = 0;

			RECERR ret = _RecGetAllOutputFormats(out nFormats, out Str);
			if (nFormats == 0)
			{
				formatName = null;
				return ret;
			}

			try
			{
				formatName = new string[nFormats];
				IntPtr pStr = Str;
				for (int i = 0; i < nFormats; i++)
				{
					formatName[i] = Marshal.PtrToStringUni(pStr);
					// The names are packed back to back, each a null-terminated UTF-16 string, so
					// the next one starts past this one's characters and its terminator.
					pStr = (IntPtr)((long)pStr + (formatName[i].Length * 2) + 2);
				}
			}
			finally
			{
				RecAPI._kRecFree(Str);
			}

			return ret;
		}
		#endregion Output formats

		#region Documents
		/// <summary>
		/// Creates a document file and opens it.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecCreateDoc", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecCreateDoc(int sid, string pFilename, out IntPtr phDoc, DOCOPENMODE mode);
		/// <summary>
		/// Opens an existing document file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecOpenDoc", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecOpenDoc(int sid, string pFilename, out IntPtr phDoc);
		/// <summary>
		/// Closes a document opened by RecCreateDoc or RecOpenDoc.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecCloseDoc", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecCloseDoc(int sid, IntPtr hDoc);
		/// <summary>
		/// Saves a document into the named file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecSaveDoc", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecSaveDoc(int sid, IntPtr hDoc, string pFilename);
		/// <summary>
		/// Deletes a document file.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecDeleteDoc", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecDeleteDoc(string pFilename);
		/// <summary>
		/// Gets the number of pages of a document.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecGetPageCount", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecGetPageCount(int sid, IntPtr hDoc, out int nPages);
		/// <summary>
		/// Deletes a page of a document.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecDeletePage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecDeletePage(int sid, IntPtr hDoc, int nPage);
		/// <summary>
		/// Moves a page of a document from one index to another.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecMovePage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecMovePage(int sid, IntPtr hDoc, int nFrom, int nTo);
		/// <summary>
		/// Inserts a page into a document at the given index.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecInsertPage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecInsertPage(int sid, IntPtr hDoc, IntPtr hPage, int nPage);
		/// <summary>
		/// Replaces the page of a document at the given index.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecUpdatePage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecUpdatePage(int sid, IntPtr hDoc, int nPage, IntPtr hPage);
		/// <summary>
		/// Gets a page of a document as a new image handle.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecGetPage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecGetPage(int sid, IntPtr hDoc, int nPage, out IntPtr phPage);
		/// <summary>
		/// Gets the recognition statistics of a page of a document.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecGetPageStatistics", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		private static extern RECERR _RecGetPageStatistics(int sid, IntPtr hDoc, int nPage, [Out] STATISTIC pStat);
		/// <summary>
		/// Gets the recognition statistics of a page of a document.
		/// </summary>
		public static RECERR RecGetPageStatistics(int sid, IntPtr hDoc, int nPage, out STATISTIC pStat)
		{
			// Created before the call so the native side has an object to fill in.
			pStat = new STATISTIC();
			return _RecGetPageStatistics(sid, hDoc, nPage, pStat);
		}
		/// <summary>
		/// Converts a document into the named file, in the output format of the settings.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecConvert2Doc", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecConvert2Doc(int sid, IntPtr hDoc, string pFilename);
		#endregion Documents

		#region SET
		/// <summary>
		/// Opens the SET dialog for the given pages of a document.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecSETDialog", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		private static extern RECERR _RecSETDialog(IntPtr hWnd, int sid, IntPtr hDoc, int[] pPages, int nPages, string pTemplate, out IntPtr ppNewTemplate);
		/// <summary>
		/// Opens the SET dialog for the given pages of a document.
		/// </summary>
		public static RECERR RecSETDialog(IntPtr hWnd, int sid, IntPtr hDoc, int[] pPages, string pTemplate, out string pNewTemplate)
		{
			IntPtr pStr = IntPtr.Zero;
			// The page count is pPages.Length, so pPages must not be null.
			RECERR ret = _RecSETDialog(hWnd, sid, hDoc, pPages, pPages.Length, pTemplate, out pStr);
			// Copied to a managed string before the native buffer is released.
			pNewTemplate = Marshal.PtrToStringUni(pStr);
			RecAPI._kRecFree(pStr);
			return ret;
		}
		/// <summary>
		/// Executes SET for the given pages of a document.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecExecuteSET", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		private static extern RECERR _RecExecuteSET(int sid, IntPtr hDoc, int[] pPages, int nPages, string pTemplate);
		/// <summary>
		/// Executes SET for the given pages of a document.
		/// </summary>
		public static RECERR RecExecuteSET(int sid, IntPtr hDoc, int[] pPages, string pTemplate)
		{
			return _RecExecuteSET(sid, hDoc, pPages, pPages.Length, pTemplate);
		}
		#endregion SET

		#region Text search
		/// <summary>
		/// Starts a search for the given words in a document and returns the first match.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecFindTextFirst", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		private static extern RECERR _RecFindTextFirst(IntPtr hDoc, int nPage, int position, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPWStr)] string[] pWords, FindTextFlags flags, int envLength, out IntPtr phFind, out IntPtr ppFound);
		/// <summary>
		/// Starts a search for the given words in a document and returns the first match.
		/// </summary>
		public static RECERR RecFindTextFirst(IntPtr hDoc, int nPage, int position, string[] pWords, FindTextFlags flags, int envLength, out IntPtr phFind, out FoundText pFound)
		{
			IntPtr pFt = IntPtr.Zero;
			RECERR ret = _RecFindTextFirst(hDoc, nPage, position, pWords, flags, envLength, out phFind, out pFt);
			// A zero pointer, as when no word was found, gives a null FoundText.
			pFound = (FoundText)Marshal.PtrToStructure(pFt, typeof(FoundText));
			RecAPI._kRecFree(pFt);
			return ret;
		}
		/// <summary>
		/// Returns the next match of a search started by RecFindTextFirst.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecFindTextNext", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		private static extern RECERR _RecFindTextNext(IntPtr hFind, out IntPtr ppFound);
		/// <summary>
		/// Returns the next match of a search started by RecFindTextFirst.
		/// </summary>
		public static RECERR RecFindTextNext(IntPtr hFind, out FoundText pFound)
		{
			IntPtr pFt = IntPtr.Zero;
			RECERR ret = _RecFindTextNext(hFind, out pFt);
			pFound = (FoundText)Marshal.PtrToStructure(pFt, typeof(FoundText));
			RecAPI._kRecFree(pFt);
			return ret;
		}
		/// <summary>
		/// Ends a search started by RecFindTextFirst.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecFindTextClose", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecFindTextClose(IntPtr hFind);
		/// <summary>
		/// Marks a match of a search for redaction.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecRedactText", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecRedactText(IntPtr hFind, [In] FoundText pFound);
		/// <summary>
		/// Redacts every match marked in a document since the last call.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecExecuteRedaction", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecExecuteRedaction(IntPtr hDoc);
		/// <summary>
		/// Sets or clears the action flags of a match of a search.
		/// </summary>
		[DllImport("kernelapi", EntryPoint="RecProcessText", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[SuppressUnmanagedCodeSecurity]
		public static extern RECERR RecProcessText(IntPtr hFind, [In] FoundText pFound, FindTextAction action, [MarshalAs(UnmanagedType.Bool)] bool bSet);
		#endregion Text search
	}
}
