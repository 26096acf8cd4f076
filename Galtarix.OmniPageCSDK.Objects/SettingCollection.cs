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
		/// The engine's base collection (sid 0): the settings of the objects given no collection of
		/// their own, which each new collection starts as a copy of.
		/// </summary>
		public static readonly SettingCollection Global = new SettingCollection( 0 );

		/// <summary>
		/// Creates a new collection holding a copy of the engine's base collection (sid 0).
		/// </summary>
		[SecuritySafeCritical]
		public SettingCollection()
		{
			settingID = RecAPI.kRecCreateSettingsCollection( 0 );
		}

		/// <summary>
		/// Stands for the engine's collection sid, creating none.
		/// </summary>
		private SettingCollection( int sid )
		{
			settingID = sid;
		}
	}
}
