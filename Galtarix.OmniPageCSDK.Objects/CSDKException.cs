using System;
using System.Security;

using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// An error reported by the engine. RECERR holds the engine's code.
	/// </summary>
	public class CSDKException : Exception
	{
		private readonly RECERR recerr;

		[SecuritySafeCritical]
		internal CSDKException( RECERR err )
			: base( string.Format( "Engine error: {0}", err ) )
		{
			recerr = err;
		}

		public RECERR RECERR
		{
			[SecuritySafeCritical]
			get
			{
				return recerr;
			}
		}

		/// <summary>
		/// Records err in Engine.RECERR and tells whether the call succeeded. As in the engine's
		/// codes, an error has the severity bit set (a negative value); zero is success and a
		/// positive code is a warning, such as RecWordNotFound, which counts as success. An error
		/// throws a CSDKException when throwexception is true, and otherwise gives false.
		/// </summary>
		[SecuritySafeCritical]
		public static bool Check( RECERR err, bool throwexception = true )
		{
			Engine.RECERR = err;
			if( err >= 0 )
			{
				return true;
			}
			if( throwexception )
			{
				throw new CSDKException( err );
			}
			return false;
		}
	}
}
