using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// A form template matched to a page. It does not own its handle: the handle belongs to the
	/// FormTemplateCollection it was taken from.
	/// </summary>
	public class MatchingFormTemplate
	{
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal IntPtr formtemplatematchingid = IntPtr.Zero;

		/// <summary>
		/// The number the engine reported with the match: FindFormTemplate passes its confidence,
		/// FormTemplateCollection the template id.
		/// </summary>
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal int value;

		[SecuritySafeCritical]
		internal MatchingFormTemplate( IntPtr handle, int value )
		{
			formtemplatematchingid = handle;
			this.value = value;
		}
	}
}
