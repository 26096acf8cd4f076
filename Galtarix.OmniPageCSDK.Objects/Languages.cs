using System.Collections.Generic;
using System.Security;

using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// Converts the engine's language enable tables.
	/// </summary>
	internal static class Languages
	{
		/// <summary>
		/// Lists the languages whose entry in langena is not LANG_DIS; position c stands for
		/// (LANGUAGES)c, so the result is in ascending language order.
		/// </summary>
		[SecuritySafeCritical]
		internal static LANGUAGES[] Convert( LANG_ENA[] langena )
		{
			List<LANGUAGES> list = new List<LANGUAGES>();
			for( int c = 0; c < langena.Length; ++c )
			{
				if( langena[c] != LANG_ENA.LANG_DIS )
				{
					list.Add( ( LANGUAGES )c );
				}
			}
			return list.ToArray();
		}
	}
}
