using System.Security;

using Galtarix.OmniPageCSDK.CAPI;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// A scanner known to the engine by name. A Page built from it loads the image from the
	/// selected scanner with the scanner's settings.
	/// </summary>
	public class Scanner
	{
		internal string name;
		internal SettingCollection settings;

		/// <summary>
		/// Initializes a new instance of the Scanner class.
		/// </summary>
		/// <param name="name">The scanner's name, as the engine lists it.</param>
		/// <param name="settings">The SettingCollection that selects the scanner and is shared with the pages scanned. If set as a null, the set of settings will be initialized with default values.</param>
		[SecuritySafeCritical]
		public Scanner( string name, SettingCollection settings = null )
		{
			this.name = name;
			this.settings = settings == null ? new SettingCollection() : settings;
		}

		public SettingCollection Settings
		{
			[SecuritySafeCritical]
			get
			{
				return settings;
			}
		}

		/// <summary>
		/// True when this scanner is the one selected in its settings. Setting true selects it;
		/// setting false changes nothing.
		/// </summary>
		public bool Selected
		{
			[SecuritySafeCritical]
			get
			{
				string selected = null;
				CSDKException.Check( RecAPI.kRecGetScannerSelected( settings.settingID, out selected ), true );
				return selected == name;
			}
			[SecuritySafeCritical]
			set
			{
				if( value )
				{
					CSDKException.Check( RecAPI.kRecSetScannerSelected( settings.settingID, name ), true );
				}
			}
		}
	}
}
