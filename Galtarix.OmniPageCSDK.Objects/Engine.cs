using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;

using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// The engine's file and page file functions that the object layer calls directly, and the
	/// error code last recorded through CSDKException.Check.
	/// </summary>
	public static class Engine
	{
		/// <summary>
		/// How kRecOpenW opens an engine file. The flags combine with |.
		/// </summary>
		[Flags]
		internal enum FILEOPENFLAGS
		{
			RC_CREATE = 1,
			RC_WRITE = 2
		}

		/// <summary>
		/// What kRecSetSerializationFlag keeps along with the image in the page file. One flag is
		/// passed per call.
		/// </summary>
		internal enum PAGE_SFLAGS
		{
			SFLAGS_SAVELETTERS = 1,
			SFLAGS_SAVEFRAMES = 2
		}

		private static RECERR recerr = 0;

		/// <summary>
		/// The error code last recorded: every code passed to CSDKException.Check is stored here,
		/// and a caller may store one itself. It is a single value for the whole process.
		/// </summary>
		public static RECERR RECERR
		{
			[SecuritySafeCritical]
			get
			{
				return recerr;
			}
			[SecuritySafeCritical]
			set
			{
				recerr = value;
			}
		}

		/// <summary>
		/// Creates an empty file with a new random name and returns its path. path is the folder,
		/// or the system temp folder when null; prefix starts the file name and may be null.
		/// </summary>
		[SecuritySafeCritical]
		internal static string GetTempFileName( string path, string prefix )
		{
			string filename = Path.Combine( path ?? Path.GetTempPath(), prefix + Path.GetRandomFileName() );
			// CreateNew fails rather than reuse a file that already exists.
			using( new FileStream( filename, FileMode.CreateNew ) )
			{ }
			return filename;
		}

		/// <summary>
		/// Opens an engine file. A name starting with '*' is an engine memory file.
		/// </summary>
		[DllImport( "kernelapi", EntryPoint = "kRecOpenW", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall )]
		[SuppressUnmanagedCodeSecurity]
		internal static extern RECERR kRecOpenW( string path, FILEOPENFLAGS flags, out IntPtr file );

		[DllImport( "kernelapi", EntryPoint = "kRecWrite", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall )]
		[SuppressUnmanagedCodeSecurity]
		internal static extern RECERR kRecWrite( IntPtr file, byte[] buffer, uint count, out uint written );

		[DllImport( "kernelapi", EntryPoint = "kRecClose", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall )]
		[SuppressUnmanagedCodeSecurity]
		internal static extern RECERR kRecClose( IntPtr file );

		/// <summary>
		/// Removes an engine file and hands back its contents as a native block of size bytes,
		/// which the caller releases with kRecFree.
		/// </summary>
		[DllImport( "kernelapi", EntryPoint = "kRecRemoveW", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall )]
		[SuppressUnmanagedCodeSecurity]
		internal static extern RECERR kRecRemoveW( string path, out IntPtr block, out IntPtr size );

		[DllImport( "kernelapi", EntryPoint = "kRecFree", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall )]
		[SuppressUnmanagedCodeSecurity]
		internal static extern RECERR kRecFree( IntPtr block );

		/// <summary>
		/// Binds the page file to the image handle; kRecClosePageFile then saves the image there.
		/// </summary>
		[DllImport( "kernelapi", EntryPoint = "kRecCreatePageFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall )]
		[SuppressUnmanagedCodeSecurity]
		internal static extern RECERR kRecCreatePageFile( int sid, IntPtr hpage, string file );

		/// <summary>
		/// Loads the image saved in the page file into a new handle, bound to that same file.
		/// </summary>
		[DllImport( "kernelapi", EntryPoint = "kRecOpenPageFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall )]
		[SuppressUnmanagedCodeSecurity]
		internal static extern RECERR kRecOpenPageFile( int sid, string file, out IntPtr hpage );

		[DllImport( "kernelapi", EntryPoint = "kRecClosePageFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall )]
		[SuppressUnmanagedCodeSecurity]
		internal static extern RECERR kRecClosePageFile( int sid, IntPtr hpage );

		[DllImport( "kernelapi", EntryPoint = "kRecClosePageFileNoSave", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall )]
		[SuppressUnmanagedCodeSecurity]
		internal static extern RECERR kRecClosePageFileNoSave( int sid, IntPtr hpage );

		[DllImport( "kernelapi", EntryPoint = "kRecSetSerializationFlag", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall )]
		[SuppressUnmanagedCodeSecurity]
		internal static extern RECERR kRecSetSerializationFlag( IntPtr hpage, PAGE_SFLAGS flag, [MarshalAs( UnmanagedType.Bool )] bool on );

		[DllImport( "kernelapi", EntryPoint = "kRecDuplicateImg", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall )]
		[SuppressUnmanagedCodeSecurity]
		internal static extern RECERR kRecDuplicateImg( int sid, IntPtr hpage, out IntPtr hpagedup );
	}
}
