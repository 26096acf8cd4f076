/*
 * Exposes input-zone operations (data rule id, zone rectangles, reference anchors, comb structure
 * and table structure) as members that each forward one call to the owning Page, passing this
 * wrapper so the page can identify the zone. The wrapper keeps no state beyond the page reference
 * inherited from Zone, so every read and every edit goes to the page and nothing is cached here.
 * The comb and table getters report what the page holds after the latest create, set, locate,
 * split, merge or border move.
 */
using System.Security;

using Galtarix.OmniPageCSDK.ArgTypes;

namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// A user zone whose anchor content is ANCHORCONTENT_INT64: a zone to be read, which may be a
	/// comb or a table.
	/// </summary>
	public class InputZone : UserZone
	{
		/// <summary>
		/// Internal, so only the library creates wrappers; the page given here is the one every
		/// member below forwards to.
		/// </summary>
		[SecuritySafeCritical]
		internal InputZone( Page page )
			: base( page )
		{
		}

		/// <summary>
		/// The data rule id: the chk_sect field of the zone info for the black-and-white image.
		/// </summary>
		public string DataRuleId
		{
			[SecuritySafeCritical]
			get
			{
				// Not cached: each read asks the page again.
				return page.GetDataRuleId( this );
			}
			[SecuritySafeCritical]
			set
			{
				// The value comes first and the zone last, as in the rect and anchor calls below,
				// whereas the comb and table calls pass the zone first; keep this order when
				// editing either side.
				page.SetDataRuleId( value, this );
			}
		}

		[SecuritySafeCritical]
		public void AddZoneRect( IMAGEINDEX imageindex, RECT rect )
		{
			page.AddUserZoneRect( imageindex, rect, this );
		}

		[SecuritySafeCritical]
		public void SubZoneRect( IMAGEINDEX imageindex, RECT rect )
		{
			page.SubUserZoneRect( imageindex, rect, this );
		}

		[SecuritySafeCritical]
		public void SetZoneLayout( IMAGEINDEX imageindex, RECT[] rects )
		{
			// No null or length check is made here; the array goes straight to the page.
			page.SetUserZoneLayout( imageindex, rects, this );
		}

		[SecuritySafeCritical]
		public UserZone[] GetZoneRefAnchors()
		{
			// Returns whatever array the page call yields; this wrapper neither copies nor filters
			// it.
			return page.GetUserZoneRefAnchors( this );
		}

		[SecuritySafeCritical]
		public void SetZoneRefAnchors( REF_ANCHOR_MODE mode, UserZone[] anchors )
		{
			page.SetUserZoneRefAnchors( mode, anchors, this );
		}

		[SecuritySafeCritical]
		public void LocateComb()
		{
			page.LocateComb( this );
		}

		[SecuritySafeCritical]
		public void CreateCombInfo( bool hastopborder, COMB_SPLITTER_HEIGHT splitterHeight )
		{
			// Zone first here and in every comb and table call that follows.
			page.CreateCombInfo( this, hastopborder, splitterHeight );
		}

		[SecuritySafeCritical]
		public void DeleteCombInfo()
		{
			page.DeleteCombInfo( this );
		}

		public bool IsComb
		{
			[SecuritySafeCritical]
			get
			{
				// Asked of the page on every read, so it follows any later CreateCombInfo or
				// DeleteCombInfo without refresh.
				return page.IsComb( this );
			}
		}

		public int CombCellCount
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetCombCellCount( this );
			}
		}

		[SecuritySafeCritical]
		public void SetCombInfo( bool hastopborder, COMB_SPLITTER_HEIGHT splitterHeight )
		{
			page.SetCombInfo( this, hastopborder, splitterHeight );
		}

		[SecuritySafeCritical]
		public void GetCombInfo( out bool hastopborder, out COMB_SPLITTER_HEIGHT splitterHeight )
		{
			// Both outputs are filled by the page in the single forwarded call.
			page.GetCombInfo( this, out hastopborder, out splitterHeight );
		}

		[SecuritySafeCritical]
		public void SetCombCells( IMAGEINDEX imageindex, COMB_CELL_INFO[] cells )
		{
			page.SetCombCells( this, imageindex, cells );
		}

		[SecuritySafeCritical]
		public COMB_CELL_INFO[] GetCombCells( IMAGEINDEX imageindex )
		{
			return page.GetCombCells( this, imageindex );
		}

		[SecuritySafeCritical]
		public void LocateTable( bool force )
		{
			page.LocateTable( this, force );
		}

		[SecuritySafeCritical]
		public void LocateTableColumns()
		{
			page.LocateTableColumns( this );
		}

		[SecuritySafeCritical]
		public void CreateTableInfo()
		{
			page.CreateTableInfo( this );
		}

		public int TableCellCount
		{
			[SecuritySafeCritical]
			get
			{
				return page.GetTableCellCount( this );
			}
		}

		[SecuritySafeCritical]
		public void GetTableDimensions( out int rows, out int columns )
		{
			// Rows and columns come from one page call, so they describe the same table state.
			page.GetTableDimensions( this, out rows, out columns );
		}

		[SecuritySafeCritical]
		public void GetTableCellName( int cell, out string name )
		{
			// The cell index is forwarded unchecked.
			page.GetTableCellName( this, cell, out name );
		}

		[SecuritySafeCritical]
		public void SetTableCellName( int cell, string name )
		{
			page.SetTableCellName( this, cell, name );
		}

		[SecuritySafeCritical]
		public void SetTableCells( IMAGEINDEX imageindex, CELL_INFO[] cells )
		{
			page.SetTableCells( this, imageindex, cells );
		}

		[SecuritySafeCritical]
		public CELL_INFO[] GetTableCells( IMAGEINDEX imageindex )
		{
			return page.GetTableCells( this, imageindex );
		}

		[SecuritySafeCritical]
		public void SplitTableCells( IMAGEINDEX imageindex, bool vertical, RECT rect, POINT position, int linewidth, RLSTYLE linestyle, int linecolor )
		{
			// The seven arguments after the zone keep the order they arrive in; keep this list
			// aligned with the page method's parameters when changing either.
			page.SplitTableCells( this, imageindex, vertical, rect, position, linewidth, linestyle, linecolor );
		}

		[SecuritySafeCritical]
		public void MergeTableCells( IMAGEINDEX imageindex, RECT rect )
		{
			page.MergeTableCells( this, imageindex, rect );
		}

		[SecuritySafeCritical]
		public void GetPointInfoFromTable( IMAGEINDEX imageindex, POINT point, int xdist, int ydist, out int cellindex, out BORDERINDEX borderindex )
		{
			// xdist and ydist are forwarded as given, and the page fills both outputs.
			page.GetPointInfoFromTable( this, imageindex, point, xdist, ydist, out cellindex, out borderindex );
		}

		[SecuritySafeCritical]
		public POINT GetTabPositionInTable( IMAGEINDEX imageindex, POINT point )
		{
			return page.GetTabPositionInTable( this, imageindex, point );
		}

		[SecuritySafeCritical]
		public void SetTableCellColor( int cellindex, uint color )
		{
			page.SetTableCellColor( this, cellindex, color );
		}

		[SecuritySafeCritical]
		public uint GetTableCellColor( int cellindex )
		{
			return page.GetTableCellColor( this, cellindex );
		}

		[SecuritySafeCritical]
		public int[] GetTableHSplitters( IMAGEINDEX imageindex )
		{
			return page.GetTableHSplitters( this, imageindex );
		}

		[SecuritySafeCritical]
		public int[] GetTableVSplitters( IMAGEINDEX imageindex )
		{
			return page.GetTableVSplitters( this, imageindex );
		}

		[SecuritySafeCritical]
		public void MoveTableCellBorder( IMAGEINDEX imageindex, int cellindex, BORDERINDEX borderindex, POINT newposition )
		{
			page.MoveTableCellBorder( this, imageindex, cellindex, borderindex, newposition );
		}

		[SecuritySafeCritical]
		public void DragTableCellBorder( IMAGEINDEX imageindex, int cellindex, BORDERINDEX borderindex, out POINT xy, out POINT from, out POINT to, out POINT mmin, out POINT mmax )
		{
			// All five outputs are POINT, so swapping two of them would still compile; their order
			// must match the page method's signature exactly.
			page.DragTableCellBorder( this, imageindex, cellindex, borderindex, out xy, out from, out to, out mmin, out mmax );
		}
	}
}
