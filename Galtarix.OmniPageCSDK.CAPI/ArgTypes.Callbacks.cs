using System;
using System.Runtime.InteropServices;

namespace Galtarix.OmniPageCSDK.ArgTypes
{
	/// <summary>
	/// Progress monitor; derive from it and override ProgressMonitorCallBack to follow or stop a long job.
	/// </summary>
	public class PROGMON_CB
	{
		/// <summary>
		/// The function the engine calls regularly during a time consuming job.
		/// </summary>
		/// <param name="percent">The part of the job done, in percent.</param>
		/// <param name="context">The context given at registration (zero).</param>
		/// <returns>True to go on, false to stop the job.</returns>
		[return: MarshalAs(UnmanagedType.Bool)]
		public delegate bool CallBackDelegate(int percent, IntPtr context);

		/// <summary>
		/// Called regularly during a time consuming job. This one always goes on.
		/// </summary>
		/// <param name="percent">The part of the job done, in percent.</param>
		/// <param name="context">The context given at registration (zero).</param>
		/// <returns>True to go on, false to stop the job.</returns>
		[return: MarshalAs(UnmanagedType.Bool)]
		public virtual bool ProgressMonitorCallBack(int percent, IntPtr context)
		{
			return true;
		}
	}

	/// <summary>
	/// Page callback of the one-touch processing and of the scanning; it is disposed when the call it was given to returns.
	/// </summary>
	public class ONETOUCH_CB : IDisposable
	{
		/// <summary>
		/// The function the engine calls after each page.
		/// </summary>
		/// <param name="page">The zero-based index of the page.</param>
		/// <param name="rc">The result of the page.</param>
		/// <param name="context">The context given to the call (zero).</param>
		/// <returns>True to go on with the next page, false to stop.</returns>
		[return: MarshalAs(UnmanagedType.Bool)]
		public delegate bool CallBackDelegate(int page, RECERR rc, IntPtr context);

		/// <summary>
		/// Called after each page. This one always goes on.
		/// </summary>
		/// <param name="page">The zero-based index of the page.</param>
		/// <param name="rc">The result of the page.</param>
		/// <param name="context">The context given to the call (zero).</param>
		/// <returns>True to go on with the next page, false to stop.</returns>
		[return: MarshalAs(UnmanagedType.Bool)]
		public virtual bool OneTouchCallBack(int page, RECERR rc, IntPtr context)
		{
			return true;
		}

		/// <summary>
		/// Called when the processing or scanning call returns. This one releases nothing.
		/// </summary>
		public virtual void Dispose()
		{
		}
	}

	/// <summary>
	/// Holds the type of the word checking function of a zone (ZONE.chk_fn).
	/// </summary>
	public static class CHECKWORD_CB
	{
		/// <summary>
		/// The function the engine calls to check a recognized word of the zone.
		/// </summary>
		/// <param name="word">The word.</param>
		/// <param name="userdata">The userdata of the zone.</param>
		/// <returns>True if the word is accepted.</returns>
		[return: MarshalAs(UnmanagedType.Bool)]
		public delegate bool CallBackDelegate([MarshalAs(UnmanagedType.LPWStr)] string word, int userdata);
	}

	/// <summary>
	/// Stream handlers the engine uses for its I/O; derive from it and override the handlers.
	/// </summary>
	/// <remarks>
	/// A stream is an IntPtr chosen by ROpenStreamCallBack. Names are UTF-16. These handlers serve no
	/// stream: Ris_stream_fCallBack says false and every other one fails.
	/// </remarks>
	public class IOStreamCB
	{
		/// <summary>
		/// Opens a stream.
		/// </summary>
		/// <param name="name">The name of the stream.</param>
		/// <param name="mode">The open mode.</param>
		/// <returns>The stream, or zero on failure.</returns>
		public delegate IntPtr ROpenStreamDelegate([MarshalAs(UnmanagedType.LPWStr)] string name, int mode);
		/// <summary>
		/// Reads from a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="buffer">The buffer to fill.</param>
		/// <param name="count">The number of bytes to read.</param>
		/// <returns>The number of bytes read, or -1 on failure.</returns>
		public delegate int read_stream_fDelegate(IntPtr stream, IntPtr buffer, int count);
		/// <summary>
		/// Writes to a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="buffer">The bytes to write.</param>
		/// <param name="count">The number of bytes to write.</param>
		/// <returns>The number of bytes written, or -1 on failure.</returns>
		public delegate int write_stream_fDelegate(IntPtr stream, IntPtr buffer, int count);
		/// <summary>
		/// Tells the position in a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <returns>The position, or -1 on failure.</returns>
		public delegate long tell_stream_fDelegate(IntPtr stream);
		/// <summary>
		/// Moves the position in a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="origin">0: from the start, 1: from the current position, 2: from the end.</param>
		/// <returns>The new position, or -1 on failure.</returns>
		public delegate long seek_stream_fDelegate(IntPtr stream, long offset, int origin);
		/// <summary>
		/// Closes a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <returns>0 on success, -1 on failure.</returns>
		public delegate int RCloseStreamDelegate(IntPtr stream);
		/// <summary>
		/// Checks whether a stream can be accessed.
		/// </summary>
		/// <param name="name">The name of the stream.</param>
		/// <param name="mode">The access asked for.</param>
		/// <returns>0 if it can be accessed, -1 otherwise.</returns>
		public delegate int access_stream_fDelegate([MarshalAs(UnmanagedType.LPWStr)] string name, int mode);
		/// <summary>
		/// Writes the buffered data of a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <returns>0 on success, -1 on failure.</returns>
		public delegate int commit_stream_fDelegate(IntPtr stream);
		/// <summary>
		/// Cuts a stream at its current position.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <returns>0 on success, -1 on failure.</returns>
		public delegate int trim_stream_fDelegate(IntPtr stream);
		/// <summary>
		/// Tells whether a name is a stream of these handlers.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>True if these handlers serve the name.</returns>
		[return: MarshalAs(UnmanagedType.Bool)]
		public delegate bool is_stream_fDelegate([MarshalAs(UnmanagedType.LPWStr)] string name);

		/// <summary>
		/// Opens a stream. This one fails.
		/// </summary>
		/// <param name="name">The name of the stream.</param>
		/// <param name="mode">The open mode.</param>
		/// <returns>The stream, or zero on failure.</returns>
		public virtual IntPtr ROpenStreamCallBack(string name, int mode)
		{
			return IntPtr.Zero;
		}

		/// <summary>
		/// Reads from a stream. This one fails.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="buffer">The buffer to fill.</param>
		/// <param name="count">The number of bytes to read.</param>
		/// <returns>The number of bytes read, or -1 on failure.</returns>
		public virtual int Rread_stream_fCallBack(IntPtr stream, IntPtr buffer, int count)
		{
			return -1;
		}

		/// <summary>
		/// Writes to a stream. This one fails.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="buffer">The bytes to write.</param>
		/// <param name="count">The number of bytes to write.</param>
		/// <returns>The number of bytes written, or -1 on failure.</returns>
		public virtual int Rwrite_stream_fCallBack(IntPtr stream, IntPtr buffer, int count)
		{
			return -1;
		}

		/// <summary>
		/// Tells the position in a stream. This one fails.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <returns>The position, or -1 on failure.</returns>
		public virtual long Rtell_stream_fCallBack(IntPtr stream)
		{
			return -1;
		}

		/// <summary>
		/// Moves the position in a stream. This one fails.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="origin">0: from the start, 1: from the current position, 2: from the end.</param>
		/// <returns>The new position, or -1 on failure.</returns>
		public virtual long Rseek_stream_fCallBack(IntPtr stream, long offset, int origin)
		{
			return -1;
		}

		/// <summary>
		/// Closes a stream. This one fails.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <returns>0 on success, -1 on failure.</returns>
		public virtual int RCloseStreamCallBack(IntPtr stream)
		{
			return -1;
		}

		/// <summary>
		/// Checks whether a stream can be accessed. This one says no.
		/// </summary>
		/// <param name="name">The name of the stream.</param>
		/// <param name="mode">The access asked for.</param>
		/// <returns>0 if it can be accessed, -1 otherwise.</returns>
		public virtual int Raccess_stream_fCallBack(string name, int mode)
		{
			return -1;
		}

		/// <summary>
		/// Writes the buffered data of a stream. This one fails.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <returns>0 on success, -1 on failure.</returns>
		public virtual int Rcommit_stream_fCallBack(IntPtr stream)
		{
			return -1;
		}

		/// <summary>
		/// Cuts a stream at its current position. This one fails.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <returns>0 on success, -1 on failure.</returns>
		public virtual int Rtrim_stream_fCallBack(IntPtr stream)
		{
			return -1;
		}

		/// <summary>
		/// Tells whether a name is a stream of these handlers. This one says false for every name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>True if these handlers serve the name.</returns>
		[return: MarshalAs(UnmanagedType.Bool)]
		public virtual bool Ris_stream_fCallBack(string name)
		{
			return false;
		}
	}
}
