using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Security;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// The OCR zones of a Page, in the engine's zone order. The page raises the events after an
	/// edit, once its lock is released.
	/// </summary>
	public class OCRZones : IEnumerable<OCRZone>
	{
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal Page page;

		[SecuritySafeCritical]
		internal OCRZones( Page page )
		{
			this.page = page;
		}

		public event Action<OCRZone> ZoneChanged;

		/// <summary>
		/// Raised after the OCR zones were rebuilt; listeners must drop every wrapper they hold.
		/// </summary>
		public event Action AllZonesInvalid;

		[SecuritySafeCritical]
		internal void FireZoneChanged( OCRZone zone )
		{
			if( ZoneChanged != null )
			{
				ZoneChanged( zone );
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
				return page.GetOCRZoneCount();
			}
		}

		public OCRZone this[int index]
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetOCRZone( index );
			}
		}

		/// <summary>
		/// Copies the OCR zones to the user zones, which are then announced as all invalid.
		/// </summary>
		[SecuritySafeCritical]
		public void CopyToUserZones()
		{
			page.CopyOCRZones();
		}

		[SecuritySafeCritical]
		public void Save( string filename )
		{
			page.SaveOCRZones( filename );
		}

		/// <summary>
		/// Iterates a copy of the page's list, so a rebuild during the loop does not disturb it.
		/// </summary>
		[SecuritySafeCritical]
		public IEnumerator<OCRZone> GetEnumerator()
		{
			return page.GetOCRZones().GetEnumerator();
		}

		[SecuritySafeCritical]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
