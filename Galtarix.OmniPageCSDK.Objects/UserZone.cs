using System.Collections.Generic;
using System.Security;

using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// A user zone of a Page: an InputZone or an AnchorZone. Each member hands the call on to the
	/// page, which raises the page's UserZones events for the edits.
	/// </summary>
	public abstract class UserZone : Zone
	{
		[SecuritySafeCritical]
		internal UserZone( Page page )
			: base( page )
		{
		}

		[SecuritySafeCritical]
		public ZONE GetZoneInfo( IMAGEINDEX imageindex )
		{
			return page.GetUserZoneInfo( imageindex, this );
		}

		[SecuritySafeCritical]
		public RECT[] GetZoneLayout( IMAGEINDEX imageindex )
		{
			return page.GetUserZoneLayout( imageindex, this );
		}

		[SecuritySafeCritical]
		public POINT[] GetZoneNodeArray( IMAGEINDEX imageindex )
		{
			return page.GetUserZoneNodeArray( imageindex, this );
		}

		[SecuritySafeCritical]
		public string GetZoneAttribute( string key )
		{
			return page.GetUserZoneAttribute( key, this );
		}

		[SecuritySafeCritical]
		public Dictionary<string, string> GetZoneAttributes()
		{
			return page.GetUserZoneAttributes( this );
		}

		[SecuritySafeCritical]
		public void SetZoneAttribute( string key, string value )
		{
			page.SetUserZoneAttribute( key, value, this );
		}

		[SecuritySafeCritical]
		public BAR_ENA[] GetZoneBarTypes( out bool barbinary, out bool zonelevel )
		{
			return page.GetUserZoneBarTypes( this, out barbinary, out zonelevel );
		}

		[SecuritySafeCritical]
		public void SetZoneBarTypes( BAR_ENA[] types, bool barbinary )
		{
			page.SetZoneBarTypes( types, this, barbinary );
		}

		public string Name
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetUserZoneName( this );
			}
			[SecuritySafeCritical]
			set
			{
				page.SetUserZoneName( value, this );
			}
		}

		public string FormFieldName
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetUserZoneFormFieldName( this );
			}
			[SecuritySafeCritical]
			set
			{
				page.SetUserZoneFormFieldName( value, this );
			}
		}

		/// <summary>
		/// Deletes this zone from the page; the wrapper is then no longer in the page's list.
		/// </summary>
		[SecuritySafeCritical]
		public void Delete()
		{
			page.DeleteUserZone( this );
		}

		public FTE_ZONE_STATE FTEState
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetUserZoneFTEState( this );
			}
		}

		[SecuritySafeCritical]
		public void ClearFTEState()
		{
			page.ClearUserZoneFTEState( this );
		}
	}
}
