using System.Security;

using Galtarix.OmniPageCSDK.CAPI;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// A settings collection of the engine: the root node, whose settingID is passed as the sid of
	/// the calls made with these settings.
	/// </summary>
	public class SettingCollection : SettingNode
	{
		/// <summary>
		/// Creates a new collection holding a copy of the engine's base collection (sid 0).
		/// </summary>
		[SecuritySafeCritical]
		public SettingCollection()
		{
			settingID = RecAPI.kRecCreateSettingsCollection( 0 );
		}
	}
}
