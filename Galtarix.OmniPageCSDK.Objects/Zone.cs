using System.ComponentModel;
using System.Diagnostics;
using System.Security;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// A zone of a Page. A wrapper holds only its page: its index is its position in the page's
	/// zone list, looked up on each call, so it follows the engine's zone order. A wrapper that a
	/// rebuild of the list dropped gives int.MinValue to the engine.
	/// </summary>
	public abstract class Zone
	{
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal Page page;

		[SecuritySafeCritical]
		internal Zone( Page page )
		{
			this.page = page;
		}
	}
}
