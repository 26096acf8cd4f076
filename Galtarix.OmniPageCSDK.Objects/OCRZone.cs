/*
 * Gives access to a zone produced by recognition: its geometry, attributes, bar types, text, table
 * cells and form recognition state, plus renaming and an update. Each member forwards one call to
 * the owning Page's OCR-prefixed methods, passing this wrapper. Unlike UserZone, it offers no
 * delete, attribute setter or bar-type setter, and it keeps no state beyond the inherited page
 * reference.
 */
using System.Collections.Generic;
using System.Security;

using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// A zone that recognition made on a Page. Each member hands the call on to the page.
	/// </summary>
	public class OCRZone : Zone
	{
		[SecuritySafeCritical]
		internal OCRZone( Page page )
			: base( page )
		{
		}

		[SecuritySafeCritical]
		public ZONE GetZoneInfo( IMAGEINDEX imageindex )
		{
			// The zone goes last in this call and the other geometry, attribute, name and update
			// calls; the table and zone-data calls below pass it first.
			return page.GetOCRZoneInfo( imageindex, this );
		}

		[SecuritySafeCritical]
		public RECT[] GetZoneLayout( IMAGEINDEX imageindex )
		{
			return page.GetOCRZoneLayout( imageindex, this );
		}

		[SecuritySafeCritical]
		public POINT[] GetZoneNodeArray( IMAGEINDEX imageindex )
		{
			return page.GetOCRZoneNodeArray( imageindex, this );
		}

		[SecuritySafeCritical]
		public string GetZoneAttribute( string key )
		{
			return page.GetOCRZoneAttribute( key, this );
		}

		[SecuritySafeCritical]
		public Dictionary<string, string> GetZoneAttributes()
		{
			return page.GetOCRZoneAttributes( this );
		}

		[SecuritySafeCritical]
		public BAR_ENA[] GetZoneBarTypes( out bool barbinary, out bool zonelevel )
		{
			// Both flags are set by the same page call that returns the array.
			return page.GetOCRZoneBarTypes( this, out barbinary, out zonelevel );
		}

		public string Name
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetOCRZoneName( this );
			}
			[SecuritySafeCritical]
			set
			{
				page.SetOCRZoneName( value, this );
			}
		}

		public string FormFieldName
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetOCRZoneFormFieldName( this );
			}
			[SecuritySafeCritical]
			set
			{
				page.SetOCRZoneFormFieldName( value, this );
			}
		}

		/// <summary>
		/// Unlike the user zone edits, this raises no event.
		/// </summary>
		[SecuritySafeCritical]
		public void Update( IMAGEINDEX imageindex, ZONE zoneinfo )
		{
			page.UpdateOCRZone( imageindex, zoneinfo, this );
		}

		public int TableCellCount
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetOCRTableCellCount( this );
			}
		}

		[SecuritySafeCritical]
		public void GetTableDimensions( out int rows, out int columns )
		{
			page.GetOCRTableDimensions( this, out rows, out columns );
		}

		[SecuritySafeCritical]
		public string GetTableCellText( int cell )
		{
			// The cell index is forwarded unchecked.
			return page.GetOCRTableCellText( this, cell );
		}

		[SecuritySafeCritical]
		public void GetTableCellName( int cell, out string name )
		{
			page.GetOCRTableCellName( this, cell, out name );
		}

		[SecuritySafeCritical]
		public void SetTableCellName( int cell, string name )
		{
			page.SetOCRTableCellName( this, cell, name );
		}

		[SecuritySafeCritical]
		public CELL_INFO[] GetTableCells( IMAGEINDEX imageindex )
		{
			return page.GetOCRTableCells( this, imageindex );
		}

		public string Text
		{
			[SecuritySafeCritical]
			get
			{
				// Fetched from the page on every read; nothing is stored in the wrapper.
				return page.GetOCRZoneText( this );
			}
		}

		[SecuritySafeCritical]
		public ZONEDATA GetZoneData( IMAGEINDEX imageindex )
		{
			// The zone comes before imageindex here, the reverse of GetZoneInfo.
			return page.GetOCRZoneData( this, imageindex );
		}

		public FTE_ZONE_STATE FTEState
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetOCRZoneFTEState( this );
			}
		}

		[SecuritySafeCritical]
		public FORMRECOGNITIONSTATE GetFormRecognitionState( out int nummodchar, out string datarulename )
		{
			// Each overload maps directly onto a page overload with the same outputs; the shorter
			// ones add no defaults in the wrapper.
			return page.GetOCRZoneFormRecognitionState( this, out nummodchar, out datarulename );
		}

		[SecuritySafeCritical]
		public FORMRECOGNITIONSTATE GetFormRecognitionState( out int nummodchar )
		{
			return page.GetOCRZoneFormRecognitionState( this, out nummodchar );
		}

		[SecuritySafeCritical]
		public FORMRECOGNITIONSTATE GetFormRecognitionState()
		{
			return page.GetOCRZoneFormRecognitionState( this );
		}
	}
}
