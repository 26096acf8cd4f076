using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Security;

using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// The user zones of a Page, in the engine's zone order. The page raises the events after
	/// an edit, once its lock is released.
	/// </summary>
	public class UserZones : IEnumerable<UserZone>
	{
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal Page page;

		[SecuritySafeCritical]
		internal UserZones( Page page )
		{
			this.page = page;
		}

		public event Action<UserZone> ZoneChanged;
		public event Action<UserZone> ZoneAdded;
		public event Action<UserZone> ZoneDeleted;

		/// <summary>
		/// Raised after the user zones were rebuilt; listeners must drop every wrapper they hold.
		/// </summary>
		public event Action AllZonesInvalid;

		[SecuritySafeCritical]
		internal void FireZoneChanged( UserZone zone )
		{
			if( ZoneChanged != null )
			{
				ZoneChanged( zone );
			}
		}

		[SecuritySafeCritical]
		internal void FireZoneAdded( UserZone zone )
		{
			if( ZoneAdded != null )
			{
				ZoneAdded( zone );
			}
		}

		[SecuritySafeCritical]
		internal void FireZoneDeleted( UserZone zone )
		{
			if( ZoneDeleted != null )
			{
				ZoneDeleted( zone );
			}
		}

		[SecuritySafeCritical]
		internal void FireAllZonesInvalid()
		{
			if( AllZonesInvalid != null )
			{
				AllZonesInvalid();
			}
		}

		public int Count
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetUserZoneCount();
			}
		}

		[SecuritySafeCritical]
		public UserZone[] GetZonesByName( string name )
		{
			return page.GetUserZonesByName( name );
		}

		/// <summary>
		/// The page's drop-out colour zone, or null when it has none.
		/// </summary>
		public UserZone DropOutColorZone
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetDropOutColorZone();
			}
		}

		/// <summary>
		/// Inserts a zone at index; an index below 0 or past the end appends. The
		/// InsertDropOutColorZone and InsertAnchorZone methods below place their zones the same way.
		/// </summary>
		[SecuritySafeCritical]
		public InputZone InsertInputZone( IMAGEINDEX imageindex, ZONE zone, int index )
		{
			return page.InsertInputZone( imageindex, zone, index );
		}

		[SecuritySafeCritical]
		public InputZone InsertDropOutColorZone( IMAGEINDEX imageindex, RECT rect, int index )
		{
			return page.InsertDropOutColorZone( imageindex, rect, index );
		}

		[SecuritySafeCritical]
		public AnchorZone InsertAnchorZone( ANCHORCONTENT content, ANCHORTYPE type, int index )
		{
			return page.InsertAnchorZone( content, type, index );
		}

		[SecuritySafeCritical]
		public void DeleteAll()
		{
			page.DeleteAllUserZones();
		}

		/// <summary>
		/// Iterates a copy of the page's list, so a rebuild during the loop does not disturb it.
		/// </summary>
		[SecuritySafeCritical]
		public IEnumerator<UserZone> GetEnumerator()
		{
			return page.GetUserZones().GetEnumerator();
		}

		[SecuritySafeCritical]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
