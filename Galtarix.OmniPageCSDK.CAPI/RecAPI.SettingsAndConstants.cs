using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.CAPI
{
	/// <summary>
	/// Represents a wrapper class for OmniPage Recognition API functions library.
	/// </summary>
	public sealed partial class RecAPI
	{
		/// <summary>
		/// This is static readonly rather than const, so callers read the value at run time. A
		/// change here takes effect without recompiling code that uses it.
		/// </summary>
		public static readonly int RECAPI_VERSION = 2210;

		#region Unicode char codes
		/// <summary>
		/// U+FFFD is the Unicode replacement character and U+FFFF is a noncharacter, so neither can
		/// be mistaken for ordinary text.
		/// </summary>
		public static readonly char UNICODE_REJECTED = '\uFFFD';
		public static readonly char UNICODE_MISSING  = '\xFFFF';
		#endregion Unicode char codes

		#region RECCOLOR constants
        /// <summary>
        /// The marker values sit in the top byte, above the 24 bits a color uses (REC_WHITE is
        /// 0x00FFFFFF), so no real color equals them. REC_DEFAULT_BGCOLOR is REC_DEFAULT_COLOR with
        /// the 0x01000000 bit added.
        /// </summary>
        public static readonly uint REC_UNDEF_COLOR = 0x01000000;
        public static readonly uint REC_TRANSPARENT_COLOR = 0x02000000;
		public static readonly uint REC_DEFAULT_COLOR = 0x80000000;
        public static readonly uint REC_DEFAULT_BGCOLOR = 0x81000000;
		public static readonly uint REC_BLACK = 0;
        public static readonly uint REC_WHITE = 0x00FFFFFF;
		#endregion RECCOLOR constants

		#region RECDICTDESC
        public static readonly int MAXSECTNAMELEN = 16;
        public static readonly int MAXCPNAMELEN = 32;
        public static readonly int DICTDESCLEN = 64;
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		private struct VDICTDESC 
		{
			/// <summary>
			/// SizeConst equals DICTDESCLEN. The text is stored inline in the struct, so at most 63
			/// characters plus the terminator fit.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=64)] public string desc;
			
		}
		#endregion RECDICTDESC

		#region RECUDEXPLAN, RECUDCARDINALITY, RECUDITEM, RECCHSET

		 #region RECUDITEM bit paterns

        /// <summary>
        /// The UI_ patterns below are single bits that combine with OR; for example, UI_CHSET_LWR |
        /// UI_CHSET_DIG = 0x0500. UI_LITERAL is zero, so it cannot be detected with AND, and
        /// UI_ALWAYS_OK has every bit set.
        /// </summary>
        public static readonly int MAXUDITEMLEN = 64;

		/// <summary>
		/// Successful match has zero length.
		/// </summary>
		public static readonly uint UI_LITERAL = 0x0000;

		/// <summary>
		/// Item is a regular expression.
		/// </summary>
		public static readonly uint UI_REGEXP = 0x0001;

		/// <summary>
		/// One of the keywords of the same type belonging to the item list should match.
		/// </summary>
		public static readonly uint UI_WLIST = 0x0002;

		/// <summary>
		/// Item is a file-based list. Keywords list should be checked word by word.
		/// </summary>
		public static readonly uint UI_WLISTF = 0x0004;

		/// <summary>
		/// Exact keyword match should be performed. In most cases exact match means
		/// that characters should be matched regardless of whether they are capital
		/// or small.
		/// </summary>
		public static readonly uint UI_CASESENSITIVE = 0x0008;

		/// <summary>
		/// Number of characters (at least 1) equals to user-specified length.
		/// </summary>
		public static readonly uint UI_LENGTH = 0x0080;

		/// <summary>
		/// Item may contain any characters in the range [a..z].
		/// </summary>
		public static readonly uint UI_CHSET_LWR = 0x0100;

		/// <summary>
		/// Item may contain any characters in the range [A..Z].
		/// </summary>
		public static readonly uint UI_CHSET_UPR = 0x0200;

		/// <summary>
		/// Item may contain any characters in the range [0..9].
		/// </summary>
		public static readonly uint UI_CHSET_DIG = 0x0400;

		/// <summary>
		/// Item may contain any of the following: '%&amp;$*+/|().'
		/// </summary>
		public static readonly uint UI_CHSET_SPC = 0x0800;

		/// <summary>
		/// Item may contain any of the following: '¤¢°T'
		/// </summary>
		public static readonly uint UI_CHSET_NUM = 0x1000;

		/// <summary>
		/// Character '.' may occur in UDItem.
		/// </summary>
		public static readonly uint UI_CHSET_DOT = 0x2000;

		/// <summary>
		/// Character ',' may occur in UDItem.
		/// </summary>
		public static readonly uint UI_CHSET_CMA = 0x4000;

		/// <summary>
		/// Character '-' may occur in UDItem.
		/// </summary>
		public static readonly uint UI_CHSET_HYP = 0x8000;

		/// <summary>
		/// Character "\" may occur in UDItem.
		/// </summary>
		public static readonly uint UI_CHSET_SLA = 0x10000;

		/// <summary>
		/// Item may contain any of the following: '`!^(&lt;[{)]&gt;?_</summary>
		public static readonly uint UI_CHSET_OTH = 0x20000;

		/// <summary>
		/// Any characters in UDItem.str may match.
		/// </summary>
		public static readonly uint UI_ALWAYS_OK = 0xFFFFFFFF;
		 #endregion RECUDITEM bit paterns
		#endregion RECUDEXPLAN, RECUDCARDINALITY, RECUDITEM, RECCHSET

		#region RECIMGFILTER parameter

		/// <summary>
		/// (IntPtr)(-1) has every bit set in both 32-bit and 64-bit processes.
		/// </summary>
		public static readonly IntPtr IMGF_SCANNER = (IntPtr)(-1);
    /// <summary>
    /// The negative value cannot collide with a zero-based page index such as IMGF_FIRSTPAGE.
    /// </summary>
    public static readonly int IMGF_NEXTPAGE = -1;
        public static readonly int IMGF_FIRSTPAGE = 0;
		#endregion RECIMGFILTER parameter

		#region RECSIZE parameters
        public static readonly int RSDPP_TOLERANCE = 120;
		#endregion RECSIZE parameters

		#region RECSPECVAL
      /// <summary>
      /// 0x7FFFFFFF equals int.MaxValue, so this marker also fits a signed 32-bit value. INV_SPECID
      /// and LAST_SPECID are the two highest uint values.
      /// </summary>
      public static readonly uint SPEC_VAL = 0x7FFFFFFF;
        public static readonly uint INV_SPECID = 0xFFFFFFFF;
        public static readonly uint LAST_SPECID = 0xFFFFFFFE;
		#endregion RECSPECVAL

		#region kRecGetRecResult
        public static readonly uint RE_SUSPECT_WORD = 0x080;
        public static readonly uint RE_SUSPECT_THR = 0x040;
        /// <summary>
        /// The mask keeps the low 7 bits, 0 to 127, and RE_SUSPECT_WORD is the bit just above it.
        /// For example, 0xC5 &amp; 0x7F = 0x45.
        /// </summary>
        public static readonly uint RE_ERROR_LEVEL_MASK = 0x07F;
		#endregion kRecGetRecResult

		#region Cluster and version info stuff
		// Error facilities
        public static readonly uint ERR_SEV_ERROR = 0x80000000;
       /// <summary>
       /// The severity and facility bits combine with OR: 0x80000000 | 0x00040000 = 0x80040000.
       /// </summary>
       public static readonly uint ERR_FAC_ITF   = 0x00040000;

		#endregion Cluster and version info stuff

		#region RECPROCTIMING
            /// <summary>
            /// This equals uint.MaxValue.
            /// </summary>
            public static readonly uint INFINITE = 0xFFFFFFFF;
		#endregion RECPROCTIMING

		#region DScanner settings

        /// <summary>
        /// This reuses SPEC_VAL, so comparing against either constant gives the same result.
        /// </summary>
        public static readonly uint AUTOBRIGHTNESS  = SPEC_VAL;

		#endregion DScanner settings

		#region kRecSetCheckWordCB
        /// <summary>
        /// A ConcurrentDictionary covers concurrent access to the outer map only; the inner
        /// Dictionary has no such support. Static storage keeps each delegate reachable for as long
        /// as it stays in the map.
        /// </summary>
        internal static ConcurrentDictionary<IntPtr, Dictionary<CHECKWORD_CB.CallBackDelegate, bool>> checkWordCallBacks = new ConcurrentDictionary<IntPtr, Dictionary<CHECKWORD_CB.CallBackDelegate, bool>>();
		#endregion kRecSetCheckWordCB

		#region RECSTREAMCB

		/// <summary>
		/// Being a class with sequential layout, this is marshaled by reference, and its fields
		/// follow declaration order. Each delegate field becomes a native function pointer, so
		/// reordering the fields changes what the native side sees.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2), SecuritySafeCritical]
		internal sealed class _IOSTREAM_CB
		{		
			// Callbacks as Delegates
			[MarshalAs(UnmanagedType.FunctionPtr)]
			public IOStreamCB.ROpenStreamDelegate		ropen_stream;
			[MarshalAs(UnmanagedType.FunctionPtr)]
			public IOStreamCB.read_stream_fDelegate		rread_stream;
			[MarshalAs(UnmanagedType.FunctionPtr)]
			public IOStreamCB.write_stream_fDelegate		rwrite_stream;
			[MarshalAs(UnmanagedType.FunctionPtr)]
			public IOStreamCB.tell_stream_fDelegate		rtell_stream;
			[MarshalAs(UnmanagedType.FunctionPtr)]
			public IOStreamCB.seek_stream_fDelegate		rseek_stream;
			[MarshalAs(UnmanagedType.FunctionPtr)]
			public IOStreamCB.RCloseStreamDelegate		rclose_stream;
			[MarshalAs(UnmanagedType.FunctionPtr)]
			public IOStreamCB.access_stream_fDelegate		raccess_stream;
			[MarshalAs(UnmanagedType.FunctionPtr)]
			public IOStreamCB.commit_stream_fDelegate		rcommit_stream;
			[MarshalAs(UnmanagedType.FunctionPtr)]
			public IOStreamCB.trim_stream_fDelegate		rtrim_stream;
			[MarshalAs(UnmanagedType.FunctionPtr)]
			public IOStreamCB.is_stream_fDelegate		ris_stream;
		}

		/// <summary>
		/// Static, so once assigned, the delegates it holds stay reachable for the life of the
		/// process unless it is reset.
		/// </summary>
		private static _IOSTREAM_CB   g_StreamAPI = null;
		#endregion RECSTREAMCB

		#region RECPROGMONCB
        /// <summary>
        /// This is a static map keyed by int, so every registered delegate stays reachable until it
        /// is removed.
        /// </summary>
        internal static ConcurrentDictionary<int, PROGMON_CB.CallBackDelegate> progressMonitors = new ConcurrentDictionary<int, PROGMON_CB.CallBackDelegate>();
		#endregion RECPROGMONCB

		#region kRecSettingCreateInt()
		/// <summary>
		/// Pack = 2 adds no tail padding. The element is 12 bytes in a 64-bit process (an 8-byte
		/// pointer plus a 4-byte int) and 8 bytes in a 32-bit one.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		private struct _SEnumTypeElement
		{
			public IntPtr	id;
			public int		val;
		}
		#endregion kRecSettingCreateInt()

		#region RCSETTING
		/// <summary>
        /// kRecSettingGetIntArrayDefault wrapper method.
        /// </summary>
		/// <param name="sett">kRecSettingGetIntArrayDefault wrapper method - sett parameter.</param>
		/// <param name="the_value">kRecSettingGetIntArrayDefault wrapper method - the_value parameter.</param>
		/// <returns>kRecSettingGetIntArrayDefault wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetIntArrayDefault. 
		/// Instead of returning a pointer to the unmanaged array of int32s on the caller, it converts the unmanaged array of int32s to a managed array of ints.
		/// as the return value.
		/// </remarks>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetIntArrayDefault", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetIntArrayDefault(IntPtr sett, out IntPtr the_value);
		/// <summary>
        /// kRecSettingGetIntArrayDefault wrapper method.
        /// </summary>
		/// <param name="sett">kRecSettingGetIntArrayDefault wrapper method - sett parameter.</param>
		/// <param name="the_value">kRecSettingGetIntArrayDefault wrapper method - the_value parameter.</param>
		/// <returns>kRecSettingGetIntArrayDefault wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetIntArrayDefault. 
		/// Instead of returning a pointer to the unmanaged array of int32s on the caller, it converts the unmanaged array of int32s to a managed array of ints.
		/// as the return value.
		/// </remarks>
		public static RECERR kRecSettingGetIntArrayDefault(IntPtr sett, out int[] the_value)
		{
			IntPtr	pint;
			RECERR	rc = RecAPI._kRecSettingGetIntArrayDefault(sett, out pint);
			if (rc == RECERR.SUCCESS)
			{
				int n = 0;
				// The native call returns only a pointer, so the element count comes from a
				// separate size query on the same setting. That query's code becomes the method's
				// result.
				rc = kRecSettingGetSizeOfArray(sett, out n);
				
				the_value = new int[n];
				// Copies n elements into a new managed array; with n = 4 that is 16 bytes read
				// from pint. The unmanaged block is not released here.
				Marshal.Copy(pint, the_value, 0, n);
			}
			else
			{
				// A failure of the first native call always yields a null array, never an empty
				// one.
				the_value = null;
			}
			return rc;
		}
		/// <summary>
        /// kRecSettingGetDoubleArrayDefault wrapper method.
        /// </summary>
		/// <param name="sett">kRecSettingGetDoubleArrayDefault wrapper method - sett parameter.</param>
		/// <param name="the_value">kRecSettingGetDoubleArrayDefault wrapper method - the_value parameter.</param>
		/// <returns>kRecSettingGetDoubleArrayDefault wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetDoubleArrayDefault. 
		/// Instead of returning a pointer to the unmanaged array of doubles on the caller, it converts the unmanaged array of doubles to a managed array of doubles.
		/// as the return value.
		/// </remarks>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetDoubleArrayDefault", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetDoubleArrayDefault(IntPtr sett, out IntPtr the_value);
		/// <summary>
        /// kRecSettingGetDoubleArrayDefault wrapper method.
        /// </summary>
		/// <param name="sett">kRecSettingGetDoubleArrayDefault wrapper method - sett parameter.</param>
		/// <param name="the_value">kRecSettingGetDoubleArrayDefault wrapper method - the_value parameter.</param>
		/// <returns>kRecSettingGetDoubleArrayDefault wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetDoubleArrayDefault. 
		/// Instead of returning a pointer to the unmanaged array of doubles on the caller, it converts the unmanaged array of doubles to a managed array of doubles.
		/// as the return value.
		/// </remarks>
		public static RECERR kRecSettingGetDoubleArrayDefault(IntPtr sett, out double[] the_value)
		{
			IntPtr pdouble = IntPtr.Zero;
			RECERR rc = RecAPI._kRecSettingGetDoubleArrayDefault(sett, out pdouble);
			if (rc == RECERR.SUCCESS)
			{
				int n = 0;
				// The count again comes from the size query, and its code replaces the first
				// call's result.
				rc = kRecSettingGetSizeOfArray(sett, out n);

				the_value = new double[n];
				// With n = 3, this copies 24 bytes, eight per double.
				Marshal.Copy(pdouble, the_value, 0, n);
			}
			else
			{
				// As for the int version, a failed first call yields null, not an empty array.
				the_value = null;
			}
			return rc;
		}
		/// <summary>
        /// kRecSettingGetSymbolic wrapper method.
        /// </summary>
		/// <param name="sid">kRecSettingGetSymbolic wrapper method - sid parameter.</param>
		/// <param name="sett">kRecSettingGetSymbolic wrapper method - sett parameter.</param>
		/// <param name="the_value">kRecSettingGetSymbolic wrapper method - the_value parameter.</param>
		/// <returns>kRecSettingGetSymbolic wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetSymbolic.
		/// This method automatically allocates the memory need in the*the_value parameter.
		/// </remarks>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetSymbolic", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetSymbolic(int sid, IntPtr sett, [Out] StringBuilder the_value, ref uint buffer_size);
		/// <summary>
        /// kRecSettingGetSymbolic wrapper method.
        /// </summary>
		/// <param name="sid">kRecSettingGetSymbolic wrapper method - sid parameter.</param>
		/// <param name="sett">kRecSettingGetSymbolic wrapper method - sett parameter.</param>
		/// <param name="the_value">kRecSettingGetSymbolic wrapper method - the_value parameter.</param>
		/// <returns>kRecSettingGetSymbolic wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetSymbolic.
		/// This method automatically allocates the memory need in the*the_value parameter.
		/// </remarks>
		public static RECERR kRecSettingGetSymbolic(int sid, IntPtr sett, out string the_value)
		{
			uint n = 32;
			StringBuilder sb = new StringBuilder(32);
			// The first call uses a 32-character buffer. n is passed by reference, and the code
			// treats the value it holds afterwards as the needed capacity.
			RECERR rc = _kRecSettingGetSymbolic(sid, sett, sb, ref n);
			// Only a too-small buffer triggers a retry, and only one. Any other result, success or
			// failure, goes straight to the string conversion.
			if (rc == RECERR.SE_BUFFER_TOO_SMALL)
			{			
				// EnsureCapacity returns the capacity actually reached; anything below n means the
				// value still cannot fit, so a null string comes back with the too-small code. For
				// a 50-character value, the first call reports n = 50, the builder grows to at
				// least 50, and the second call fills it.
				if (sb.EnsureCapacity((int)n) < n)
				{
					the_value = null;
					return rc;
				}
				// This is the last attempt. If it still reports the buffer as too small, that code
				// is returned together with whatever the builder holds.
				rc = _kRecSettingGetSymbolic(sid, sett, sb, ref n);
			}
			// The string is built from the builder on every path except the capacity check, so a
			// failed call can still yield an empty string rather than null.
			the_value = sb.ToString();
			return rc;
		}
		/// <summary>
        /// kRecSettingGetEnumElement wrapper method.
        /// </summary>
		/// <param name="sett">kRecSettingGetEnumElement wrapper method - sett parameter.</param>
		/// <param name="index">kRecSettingGetEnumElement wrapper method - index parameter.</param>
		/// <param name="str_value">kRecSettingGetEnumElement wrapper method - str_value parameter.</param>
		/// <param name="int_value">kRecSettingGetEnumElement wrapper method - int_value parameter.</param>
		/// <returns>kRecSettingGetEnumElement wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetEnumElement.
		/// This wrapper converts from native char * to a managed string.
		///	The calling code does not need to worry about allocating or releasing memory.
		/// </remarks>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetEnumElement", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetEnumElement(IntPtr sett, int index, out IntPtr str_value, out int int_value);
		/// <summary>
        /// kRecSettingGetEnumElement wrapper method.
        /// </summary>
		/// <param name="sett">kRecSettingGetEnumElement wrapper method - sett parameter.</param>
		/// <param name="index">kRecSettingGetEnumElement wrapper method - index parameter.</param>
		/// <param name="str_value">kRecSettingGetEnumElement wrapper method - str_value parameter.</param>
		/// <param name="int_value">kRecSettingGetEnumElement wrapper method - int_value parameter.</param>
		/// <returns>kRecSettingGetEnumElement wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetEnumElement.
		/// This wrapper converts from native char * to a managed string.
		///	The calling code does not need to worry about allocating or releasing memory.
		/// </remarks>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetEnumElement", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetEnumElement_IntValue(IntPtr  sett, int index, IntPtr str_value, out int int_value);
		/// <summary>
        /// kRecSettingGetEnumElement wrapper method.
        /// </summary>
		/// <param name="sett">kRecSettingGetEnumElement wrapper method - sett parameter.</param>
		/// <param name="index">kRecSettingGetEnumElement wrapper method - index parameter.</param>
		/// <param name="str_value">kRecSettingGetEnumElement wrapper method - str_value parameter.</param>
		/// <param name="int_value">kRecSettingGetEnumElement wrapper method - int_value parameter.</param>
		/// <returns>kRecSettingGetEnumElement wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetEnumElement.
		/// This wrapper converts from native char * to a managed string.
		///	The calling code does not need to worry about allocating or releasing memory.
		/// </remarks>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetEnumElement", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingGetEnumElement_StrValue(IntPtr sett, int index, out IntPtr str_value, IntPtr int_value);
		/// <summary>
        /// kRecSettingGetEnumElement wrapper method.
        /// </summary>
		/// <param name="sett">kRecSettingGetEnumElement wrapper method - sett parameter.</param>
		/// <param name="index">kRecSettingGetEnumElement wrapper method - index parameter.</param>
		/// <param name="str_value">kRecSettingGetEnumElement wrapper method - str_value parameter.</param>
		/// <param name="int_value">kRecSettingGetEnumElement wrapper method - int_value parameter.</param>
		/// <returns>kRecSettingGetEnumElement wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetEnumElement.
		/// This wrapper converts from native char * to a managed string.
		///	The calling code does not need to worry about allocating or releasing memory.
		/// </remarks>
		public static RECERR kRecSettingGetEnumElement(IntPtr sett, int index, out string str_value, out int int_value)
		{
			IntPtr pstr;
			RECERR rc = RecAPI._kRecSettingGetEnumElement(sett, index, out pstr, out int_value);
			// PtrToStringAnsi returns null for a zero pointer, so str_value is null when the
			// native side supplies no text. The conversion runs whatever rc says.
			str_value = Marshal.PtrToStringAnsi(pstr);
			return rc;
		}
		/// <summary>
        /// kRecSettingGetEnumElement wrapper method.
        /// </summary>
		/// <param name="sett">kRecSettingGetEnumElement wrapper method - sett parameter.</param>
		/// <param name="index">kRecSettingGetEnumElement wrapper method - index parameter.</param>
		/// <param name="int_value">kRecSettingGetEnumElement wrapper method - int_value parameter.</param>
		/// <returns>kRecSettingGetEnumElement wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetEnumElement.
		/// Only the integer value of the element is retrieved.
		/// </remarks>
		public static RECERR kRecSettingGetEnumElement(IntPtr sett, int index, out int int_value)
		{
			// This overload maps the same entry point with the string argument declared as a plain
			// pointer, so that zero can be passed and only the integer comes back.
			return RecAPI._kRecSettingGetEnumElement_IntValue(sett, index, IntPtr.Zero, out int_value);
		}
		/// <summary>
        /// kRecSettingGetEnumElement wrapper method.
        /// </summary>
		/// <param name="sett">kRecSettingGetEnumElement wrapper method - sett parameter.</param>
		/// <param name="index">kRecSettingGetEnumElement wrapper method - index parameter.</param>
		/// <param name="str_value">kRecSettingGetEnumElement wrapper method - str_value parameter.</param>
		/// <returns>kRecSettingGetEnumElement wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetEnumElement.
		/// This wrapper converts from native char * to a managed string.
		///	The calling code does not need to worry about allocating or releasing memory.
		/// </remarks>
		public static RECERR kRecSettingGetEnumElement(IntPtr sett, int index, out string str_value)
		{
			IntPtr pstr;
			// This uses the same entry point with zero passed in place of the integer pointer, so
			// only the text is requested. The text is copied into a managed string below.
			RECERR rc = RecAPI._kRecSettingGetEnumElement_StrValue(sett, index, out pstr, IntPtr.Zero);
			str_value = Marshal.PtrToStringAnsi(pstr);
			return rc;
		}
		/// <summary>
        /// kRecSettingSetIntArray wrapper method.
        /// </summary>
		/// <param name="sid">kRecSettingSetIntArray wrapper method - sid parameter.</param>
		/// <param name="sett">kRecSettingSetIntArray wrapper method - sett parameter.</param>
		/// <param name="new_value">kRecSettingSetIntArray wrapper method - new_value parameter.</param>
		/// <returns>kRecSettingSetIntArray wrapper method return value.</returns>
		[DllImport("kernelapi", EntryPoint="kRecSettingSetIntArray", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingSetIntArray(int sid, IntPtr sett, int[] new_value);
		/// <summary>
        /// kRecSettingSetIntArray wrapper method.
        /// </summary>
		/// <param name="sid">kRecSettingSetIntArray wrapper method - sid parameter.</param>
		/// <param name="sett">kRecSettingSetIntArray wrapper method - sett parameter.</param>
		/// <param name="new_value">kRecSettingSetIntArray wrapper method - new_value parameter.</param>
		/// <returns>kRecSettingSetIntArray wrapper method return value.</returns>
		public static RECERR kRecSettingSetIntArray(int sid, IntPtr sett, int[] new_value)
		{
			int n = 0;
			RECERR rc = kRecSettingGetSizeOfArray(sett, out n);
			
			// The managed array must hold at least as many elements as the setting; longer arrays
			// are passed whole. With a size of 4, a three-element array returns
			// SE_BUFFER_TOO_SMALL without a native call, while a six-element array goes through. A
			// null array throws NullReferenceException here, before any native write.
			if (n > new_value.Length)
			{
				return RECERR.SE_BUFFER_TOO_SMALL;
			}
			if (rc != RECERR.SUCCESS)
			{
				return rc;
			}

			// Only the array pointer reaches the native side, with no element count alongside it.
			return RecAPI._kRecSettingSetIntArray(sid, sett, new_value);
		}
		/// <summary>
        /// kRecSettingSetDoubleArray wrapper method.
        /// </summary>
		/// <param name="sid">kRecSettingSetDoubleArray wrapper method - sid parameter.</param>
		/// <param name="sett">kRecSettingSetDoubleArray wrapper method - sett parameter.</param>
		/// <param name="new_value">kRecSettingSetDoubleArray wrapper method - new_value parameter.</param>
		/// <returns>kRecSettingSetDoubleArray wrapper method return value.</returns>
		[DllImport("kernelapi", EntryPoint="kRecSettingSetDoubleArray", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingSetDoubleArray(int sid, IntPtr sett, double[] new_value);
		/// <summary>
        /// kRecSettingSetDoubleArray wrapper method.
        /// </summary>
		/// <param name="sid">kRecSettingSetDoubleArray wrapper method - sid parameter.</param>
		/// <param name="sett">kRecSettingSetDoubleArray wrapper method - sett parameter.</param>
		/// <param name="new_value">kRecSettingSetDoubleArray wrapper method - new_value parameter.</param>
		/// <returns>kRecSettingSetDoubleArray wrapper method return value.</returns>
		public static RECERR kRecSettingSetDoubleArray(int sid, IntPtr sett, double[] new_value)
		{
			int n = 0;
			RECERR rc = kRecSettingGetSizeOfArray(sett, out n);
			// The same length rule as the int version applies. With a setting size of 2, a
			// one-element array is refused without a native call.
			if (n > new_value.Length)
			{
				return RECERR.SE_BUFFER_TOO_SMALL;
			}
			if (rc != RECERR.SUCCESS)
			{
				return rc;
			}

			return RecAPI._kRecSettingSetDoubleArray(sid, sett, new_value);
            }
		/// <summary>
        /// kRecSettingGetSizeOfArray wrapper method.
        /// </summary>
		/// <param name="sett">kRecSettingGetSizeOfArray wrapper method - sett parameter.</param>
		/// <param name="the_size">kRecSettingGetSizeOfArray wrapper method - the_size parameter.</param>
		/// <returns>kRecSettingGetSizeOfArray wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingGetSizeOfArray.
		/// </remarks>
		[DllImport("kernelapi", EntryPoint="kRecSettingGetSizeOfArray", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public static extern RECERR kRecSettingGetSizeOfArray(IntPtr sett, out int the_size);
	
		/// <summary>
        /// kRecSettingCreateInt wrapper method.
        /// </summary>
		/// <param name="created_setting">kRecSettingCreateInt wrapper method - created_setting parameter.</param>
		/// <param name="type">kRecSettingCreateInt wrapper method - type parameter.</param>
		/// <param name="root_of_creation">kRecSettingCreateInt wrapper method - root_of_creation parameter.</param>
		/// <param name="symb_name">kRecSettingCreateInt wrapper method - symb_name parameter.</param>
		/// <param name="flags">kRecSettingCreateInt wrapper method - flags parameter.</param>
		/// <param name="def_value">kRecSettingCreateInt wrapper method - def_value parameter.</param>
		/// <param name="enum_elements">kRecSettingCreateInt wrapper method - enum_elements parameter.</param>
		/// <returns>kRecSettingCreateInt wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingCreateInt.
		/// In addition to type mapping the method converts the managed enum_elements array to ans unmanaged _SEnumTypeElement array on the fly.
		/// </remarks>
		[DllImport("kernelapi", EntryPoint="kRecSettingCreateInt", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingCreateInt(out IntPtr created_setting, STSTYPES type, IntPtr root_of_creation, string symb_name, STSFLAGS flags, int def_value, _SEnumTypeElement[] enum_elements);
		/// <summary>
        /// kRecSettingCreateInt wrapper method.
        /// </summary>
		/// <param name="created_setting">kRecSettingCreateInt wrapper method - created_setting parameter.</param>
		/// <param name="type">kRecSettingCreateInt wrapper method - type parameter.</param>
		/// <param name="root_of_creation">kRecSettingCreateInt wrapper method - root_of_creation parameter.</param>
		/// <param name="symb_name">kRecSettingCreateInt wrapper method - symb_name parameter.</param>
		/// <param name="flags">kRecSettingCreateInt wrapper method - flags parameter.</param>
		/// <param name="def_value">kRecSettingCreateInt wrapper method - def_value parameter.</param>
		/// <param name="enum_elements">kRecSettingCreateInt wrapper method - enum_elements parameter.</param>
		/// <returns>kRecSettingCreateInt wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingCreateInt.
		/// </remarks>
		public static RECERR kRecSettingCreateInt(out IntPtr created_setting, STSTYPES type, IntPtr root_of_creation, string symb_name, STSFLAGS flags, int def_value, SEnumTypeElement[] enum_elements)
		{
			// An RCST_INT_ENUM setting must come with at least one element. Otherwise the method
			// returns before any allocation or native call, with created_setting set to zero.
			if (type == STSTYPES.RCST_INT_ENUM)
			{
				if (enum_elements == null || enum_elements.Length == 0)
				{
					created_setting = IntPtr.Zero;
					return RECERR.SE_INVALID_PARAMETER_TYPE;
				}
			}

			// The array gets one slot more than the caller's list, and that slot is never written.
			// The native call takes no element count, so it always receives a list ending in an
			// entry with a null id and a value of 0. With three caller elements, the native side
			// sees four entries, the last one all zero.
			_SEnumTypeElement[] enum_values = (enum_elements != null) ? new _SEnumTypeElement[enum_elements.Length + 1] : null;

			// This initial value is never returned. Either the native call assigns rc, or an
			// exception leaves the method through the finally block.
			RECERR	rc = RECERR.SE_UNINITIALIZED_DATA;
			try
			{

			if (enum_elements != null)
			{
				for (int i = 0; i < enum_elements.Length; i++)
				{
					enum_values[i].val	= enum_elements[i].val;
					// Each id becomes its own unmanaged ANSI copy. It lives only until the finally
					// block frees it, after the native call has returned.
					enum_values[i].id	= Marshal.StringToHGlobalAnsi(enum_elements[i].id);
				}
			}

			// enum_values is null, and reaches the native side as a null pointer, only when the
			// caller passed no element list.
			rc = RecAPI._kRecSettingCreateInt(out created_setting, type, root_of_creation, symb_name, flags, def_value, enum_values);
			}
			finally
			{

			if (enum_values != null)
			{
				for (int i = 0; i < enum_values.Length; i++)
				{
					// Slots past the last allocated string, including the trailing one, still hold
					// IntPtr.Zero from array creation. This loop therefore frees exactly the
					// strings allocated so far, even when the filling loop threw partway through.
					if (enum_values[i].id != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(enum_values[i].id);
					}
				}
			}

			}
			return rc;
		}
		/// <summary>
        /// kRecSettingCreateInt wrapper method.
        /// </summary>
		/// <param name="created_setting">kRecSettingCreateInt wrapper method - created_setting parameter.</param>
		/// <param name="type">kRecSettingCreateInt wrapper method - type parameter.</param>
		/// <param name="symb_name">kRecSettingCreateInt wrapper method - symb_name parameter.</param>
		/// <param name="flags">kRecSettingCreateInt wrapper method - flags parameter.</param>
		/// <param name="def_value">kRecSettingCreateInt wrapper method - def_value parameter.</param>
		/// <param name="enum_elements">kRecSettingCreateInt wrapper method - enum_elements parameter.</param>
		/// <returns>kRecSettingCreateInt wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingCreateInt.
		/// </remarks>
		public static RECERR kRecSettingCreateInt(out IntPtr created_setting, STSTYPES type, string symb_name, STSFLAGS flags, int def_value, SEnumTypeElement[] enum_elements)
		{
			return kRecSettingCreateInt(out created_setting, type, IntPtr.Zero, symb_name, flags, def_value, enum_elements);
		}
		/// <summary>
        /// kRecSettingCreateInt wrapper method.
        /// </summary>
		/// <param name="created_setting">kRecSettingCreateInt wrapper method - created_setting parameter.</param>
		/// <param name="type">kRecSettingCreateInt wrapper method - type parameter.</param>
		/// <param name="root_of_creation">kRecSettingCreateInt wrapper method - root_of_creation parameter.</param>
		/// <param name="symb_name">kRecSettingCreateInt wrapper method - symb_name parameter.</param>
		/// <param name="flags">kRecSettingCreateInt wrapper method - flags parameter.</param>
		/// <param name="def_value">kRecSettingCreateInt wrapper method - def_value parameter.</param>
		/// <returns>kRecSettingCreateInt wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingCreateInt.
		/// </remarks>
		public static RECERR kRecSettingCreateInt(out IntPtr created_setting, STSTYPES type, IntPtr root_of_creation, string symb_name, STSFLAGS flags, int def_value)
		{
			// This overload always passes a null element list, so an RCST_INT_ENUM type always
			// fails here with SE_INVALID_PARAMETER_TYPE.
			return kRecSettingCreateInt(out created_setting, type, root_of_creation, symb_name, flags, def_value, null);
		}
		/// <summary>
        /// kRecSettingCreateInt wrapper method.
        /// </summary>
		/// <param name="created_setting">kRecSettingCreateInt wrapper method - created_setting parameter.</param>
		/// <param name="type">kRecSettingCreateInt wrapper method - type parameter.</param>
		/// <param name="symb_name">kRecSettingCreateInt wrapper method - symb_name parameter.</param>
		/// <param name="flags">kRecSettingCreateInt wrapper method - flags parameter.</param>
		/// <param name="def_value">kRecSettingCreateInt wrapper method - def_value parameter.</param>
		/// <returns>kRecSettingCreateInt wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingCreateInt.
		/// </remarks>
		public static RECERR kRecSettingCreateInt(out IntPtr created_setting, STSTYPES type, string symb_name, STSFLAGS flags, int def_value)
		{
			// This overload forwards to the one without an element list, so the RCST_INT_ENUM rule
			// makes that type fail here too.
			return kRecSettingCreateInt(out created_setting, type, IntPtr.Zero, symb_name, flags, def_value);
		}
		/// <summary>
        /// kRecSettingCreateIntArray wrapper method.
        /// </summary>
		/// <param name="created_setting">kRecSettingCreateIntArray wrapper method - created_setting parameter.</param>
		/// <param name="type">kRecSettingCreateIntArray wrapper method - type parameter.</param>
		/// <param name="root_of_creation">kRecSettingCreateIntArray wrapper method - root_of_creation parameter.</param>
		/// <param name="symb_name">kRecSettingCreateIntArray wrapper method - symb_name parameter.</param>
		/// <param name="flags">kRecSettingCreateIntArray wrapper method - flags parameter.</param>
		/// <param name="def_values">kRecSettingCreateIntArray wrapper method - def_values parameter.</param>
		/// <param name="enum_elements">kRecSettingCreateIntArray wrapper method - enum_elements parameter.</param>
		/// <returns>kRecSettingCreateIntArray wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingCreateIntArray.
		/// In addition to type mapping the method converts the managed enum_elements array to ans unmanaged _SEnumTypeElement array on the fly.
		/// </remarks>
		[DllImport("kernelapi", EntryPoint="kRecSettingCreateIntArray", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingCreateIntArray(out IntPtr created_setting, STSTYPES type, IntPtr root_of_creation, string symb_name, int size, STSFLAGS flags, int[] def_values, _SEnumTypeElement[] enum_elements);

		/// <summary>
        /// kRecSettingCreateIntArray wrapper method.
        /// </summary>
		/// <param name="created_setting">kRecSettingCreateIntArray wrapper method - created_setting parameter.</param>
		/// <param name="type">kRecSettingCreateIntArray wrapper method - type parameter.</param>
		/// <param name="root_of_creation">kRecSettingCreateIntArray wrapper method - root_of_creation parameter.</param>
		/// <param name="symb_name">kRecSettingCreateIntArray wrapper method - symb_name parameter.</param>
		/// <param name="flags">kRecSettingCreateIntArray wrapper method - flags parameter.</param>
		/// <param name="def_values">kRecSettingCreateIntArray wrapper method - def_values parameter.</param>
		/// <param name="enum_elements">kRecSettingCreateIntArray wrapper method - enum_elements parameter.</param>
		/// <returns>kRecSettingCreateIntArray wrapper method return value.</returns>
		/// <remarks>
		/// This method is a convenience wrapper for the native MC API method kRecSettingCreateIntArray.
		/// </remarks>
		public static RECERR kRecSettingCreateIntArray(out IntPtr created_setting, STSTYPES type, IntPtr root_of_creation, string symb_name, STSFLAGS flags, int[] def_values, SEnumTypeElement[] enum_elements)
		{
			
            // Both enum array types need a non-empty element list, under the same rule and with
            // the same result code as kRecSettingCreateInt.
            if (type == STSTYPES.RCST_INT_ARRAY_ENUM || type == STSTYPES.RCST_INT_ENUM_ARRAY)
			{
				if (enum_elements == null || enum_elements.Length == 0)
				{
					created_setting = IntPtr.Zero;
					return RECERR.SE_INVALID_PARAMETER_TYPE;
				}
			}

			// One extra zeroed slot, as in kRecSettingCreateInt, so the list always ends in an
			// entry with a null id and a value of 0.
			_SEnumTypeElement[] enum_values = (enum_elements != null) ? new _SEnumTypeElement[enum_elements.Length + 1] : null;
			
			RECERR	rc = RECERR.SE_UNINITIALIZED_DATA;
			
			try
			{
			
			if (enum_elements != null)
			{
				for (int i = 0; i < enum_elements.Length; i++)
				{
					enum_values[i].val	= enum_elements[i].val;
					enum_values[i].id	= Marshal.StringToHGlobalAnsi(enum_elements[i].id);
				}
			}

		
			// The array size comes from def_values.Length, so def_values must not be null. Five
			// default values create a five-element array setting.
			rc = RecAPI._kRecSettingCreateIntArray(out created_setting, type, root_of_creation, symb_name, def_values.Length, flags, def_values, enum_values);
			
			}
			finally
			{
			
			// Unallocated slots still hold IntPtr.Zero, so only the strings actually allocated are
			// freed, whether or not an exception occurred.
			if (enum_values != null)
			{
				for (int i = 0; i < enum_values.Length; i++)
				{
					if (enum_values[i].id != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(enum_values[i].id);
					}
				}
			}

			}
			
			return rc;
		}
		
		/// <summary>
        /// kRecSettingCreateDoubleArray wrapper method.
        /// </summary>
		/// <param name="created_setting">kRecSettingCreateDoubleArray wrapper method - created_setting parameter.</param>
		/// <param name="root_of_creation">kRecSettingCreateDoubleArray wrapper method - root_of_creation parameter.</param>
		/// <param name="symb_name">kRecSettingCreateDoubleArray wrapper method - symb_name parameter.</param>
		/// <param name="flags">kRecSettingCreateDoubleArray wrapper method - flags parameter.</param>
		/// <param name="def_value">kRecSettingCreateDoubleArray wrapper method - def_value parameter.</param>
		/// <returns>kRecSettingCreateDoubleArray wrapper method return value.</returns>
		[DllImport("kernelapi", EntryPoint="kRecSettingCreateDoubleArray", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern RECERR _kRecSettingCreateDoubleArray(out IntPtr created_setting, IntPtr root_of_creation, string symb_name, int size, STSFLAGS flags, double[] def_value);
		/// <summary>
        /// kRecSettingCreateDoubleArray wrapper method.
        /// </summary>
		/// <param name="created_setting">kRecSettingCreateDoubleArray wrapper method - created_setting parameter.</param>
		/// <param name="root_of_creation">kRecSettingCreateDoubleArray wrapper method - root_of_creation parameter.</param>
		/// <param name="symb_name">kRecSettingCreateDoubleArray wrapper method - symb_name parameter.</param>
		/// <param name="flags">kRecSettingCreateDoubleArray wrapper method - flags parameter.</param>
		/// <param name="def_value">kRecSettingCreateDoubleArray wrapper method - def_value parameter.</param>
		/// <returns>kRecSettingCreateDoubleArray wrapper method return value.</returns>
		public static RECERR kRecSettingCreateDoubleArray(out IntPtr created_setting, IntPtr root_of_creation, string symb_name, STSFLAGS flags, double[] def_value)
		{
			// The size argument is def_value.Length, so def_value must not be null. A
			// three-element array creates a three-element setting.
			return _kRecSettingCreateDoubleArray(out created_setting, root_of_creation, symb_name, def_value.Length, flags, def_value);
		}
		/// <summary>
        /// kRecSettingSave wrapper method.
        /// </summary>
		/// <param name="sid">kRecSettingSave wrapper method - sid parameter.</param>
		/// <param name="root_of_subtree">kRecSettingSave wrapper method - root_of_subtree parameter.</param>
		/// <param name="filename">kRecSettingSave wrapper method - filename parameter.</param>
		/// <param name="save_all">kRecSettingSave wrapper method - save_all parameter.</param>
		/// <param name="append">kRecSettingSave wrapper method - append parameter.</param>
		/// <returns>kRecSettingSave wrapper method return value.</returns>
		[DllImport("kernelapi", EntryPoint="kRecSettingSaveW", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public static extern RECERR kRecSettingSave(int sid, IntPtr root_of_subtree, string filename, [MarshalAs(UnmanagedType.Bool)] bool save_all, [MarshalAs(UnmanagedType.Bool)] bool append);
		/// <summary>
        /// kRecSettingSave wrapper method.
        /// </summary>
		/// <param name="sid">kRecSettingSave wrapper method - sid parameter.</param>
		/// <param name="filename">kRecSettingSave wrapper method - filename parameter.</param>
		/// <param name="save_all">kRecSettingSave wrapper method - save_all parameter.</param>
		/// <param name="append">kRecSettingSave wrapper method - append parameter.</param>
		/// <returns>kRecSettingSave wrapper method return value.</returns>
		public static RECERR kRecSettingSave(int sid, string filename, bool save_all, bool append)
		{
			// The wide-character entry point is declared with CharSet.Unicode, so filename is
			// passed as UTF-16 and is not narrowed to the ANSI code page. Both flags marshal as
			// 4-byte BOOL values. This overload passes a zero root_of_subtree.
			return kRecSettingSave(sid, IntPtr.Zero, filename, save_all, append);
		}
		#endregion RCSETTING
	}

	/// <summary>
	/// This is the base for every setting exception below, so catching it catches them all.
	/// </summary>
	public class	SettingBaseException	:	System.ApplicationException
	{
		public SettingBaseException(string errorString) : base(errorString)
		{
		}
	}

	public class	SettingException	:	SettingBaseException
	{
		public RECERR	rc;

		/// <summary>
		/// The message embeds the code name, for example "Setting error exception:
		/// SE_BUFFER_TOO_SMALL", and rc keeps the code itself.
		/// </summary>
		public SettingException(RECERR err) : base( String.Format("Setting error exception: {0}", err.ToString()) )
		{
			this.rc = err;
		}

	}

	public class	NoMoreSettingCollectionException	:	SettingBaseException
	{
		public NoMoreSettingCollectionException() : base( "Cannot create more setting collection exception" )
		{
		}
	}

	public class	NoSettingException	:	SettingBaseException
	{
		public NoSettingException() : base( "Setting not found exception" )
		{
		}
	}

	public class	SettingTypeException	:	SettingBaseException
	{
		public string	settingType;
		public string	valueType;
		
		public SettingTypeException(string settingTypeName) 
			: base( String.Format("Invalid setting type exception: {0}", settingTypeName) )
		{
			this.settingType = settingTypeName;
			// valueType stays null when only the setting type is known.
			this.valueType = null;
		}
		
		public SettingTypeException(string settingTypeName, string valueTypeName) 
			: base( String.Format("Invalid value type ({0}) for setting type ({1} exception", valueTypeName, settingTypeName) )
		{
			this.settingType = settingTypeName;
			// Both names are kept separately from the message, so handlers need not parse the
			// message text.
			this.valueType = valueTypeName;
		}
	}

	public class	IncorrectArrayLengthException : SettingBaseException
	{
		public IncorrectArrayLengthException() : base( "Incorrect setting array length exception" )
		{
		}
	}

	public class	ScannerNotAvailable : SettingBaseException
	{
		public ScannerNotAvailable() : base( "Scanner not available - use Scanner Wizard" )
		{
		}
	}
}
