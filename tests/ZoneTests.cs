/*
 * Checks the zones of pages drawn in memory. Located zones must cover the text blocks and follow
 * deskewing. User zones are inserted, reshaped, reordered and deleted with their events. Anchor
 * zones keep their settings and place input zones, and tables and combs are found from ruled lines
 * and then have cells split and merged. Zones are saved and loaded as files and bytes, and OCR
 * zones from recognition carry the text and letter ranges of the user zones. The helpers insert
 * bare input zones by bounding box on the current image and test whether one rectangle covers
 * another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.Objects;
using Xunit;
using static Galtarix.OmniPageCSDK.Tests.TestImages;

namespace Galtarix.OmniPageCSDK.Tests
{
	/// <summary>
	/// Zones of a page: located, edited, anchors, tables and combs, zone files.
	/// </summary>
	[Collection( "Engine" )]
	public class ZoneTests
	{
		const IMAGEINDEX Cur = IMAGEINDEX.II_CURRENT;

		/// <summary>
		/// Three lines of text from (x, y), about 190 x 50 pixels.
		/// </summary>
		static void Text( Graphics g, float x, float y )
		{
			string line = "The quick brown fox jumps";
			Lines( g, new[] { line, line, line }, 14, x, y, 18 );
		}

		static InputZone Insert( Page page, RECT rect, int index = -1 )
		{
			// Only the bounding box is given. Index -1 and any index past the end both append: in
			// the events test, a at -1, b at 0 and c at 7 end up b, a, c.
			return page.UserZones.InsertInputZone( Cur, new ZONE { rectBBox = rect }, index );
		}

		static bool Covers( RECT r, int l, int t, int rr, int b )
		{
			// True when r contains the rectangle from (l, t) to (rr, b), borders included.
			return r.left <= l && r.top <= t && r.right >= rr && r.bottom >= b;
		}

		[Fact]
		public void LocatedZonesCoverTheTextBlocksAndPreprocessingReplacesTheirWrappers()
		{
			using( Page page = Drawn( g => { g.RotateTransform( 4 ); Text( g, 20, 20 ); Text( g, 350, 270 ); } ) )
			{
				int invalid = 0;
				// Each LocateZones or Preprocess raises AllZonesInvalid once, which is how the
				// count reaches 1 and later 3.
				page.UserZones.AllZonesInvalid += () => invalid++;
				page.LocateZones();
				UserZone[] zones = page.UserZones.ToArray();
				RECT a = zones[0].GetZoneInfo( Cur ).rectBBox, b = zones[1].GetZoneInfo( Cur ).rectBBox;
				Assert.Equal( ( 1, 2 ), ( invalid, zones.Length ) );
				// The two blocks come back as separate zones, the first wholly left of and above
				// the second.
				Assert.True( Covers( a, 25, 35, 180, 65 ) && Covers( b, 345, 305, 490, 340 ) && a.right < b.left && a.bottom < b.top );
				Assert.All( zones, z => Assert.IsType<InputZone>( z ) );

				// a slope setting of 0 deskews nothing; the skew (4 degrees, 70/1000) is straightened within 100
				page.Settings["Kernel.Img.Deskew.Slope"].IntValue = 0;
				page.Preprocess();
				Assert.Equal( 0, page.PreprocessInfo.slope );
				Assert.True( Covers( page.UserZones.First().GetZoneInfo( Cur ).rectBBox, a.left, a.top, a.right, a.bottom ) );

				// the page is straightened, the zones follow it and get new wrappers
				page.Settings["Kernel.Img.Deskew.Slope"].IntValue = 100;
				page.Preprocess();
				Assert.Equal( 3, invalid );
				// Wrappers taken before the last Preprocess are stale, and their calls fail with
				// RECERR_InvalidArgument.
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => zones[0].Name ).RECERR );
				page.LocateZones();
				RECT c = page.UserZones.First().GetZoneInfo( Cur ).rectBBox;
				// The straightened block is more than 8 pixels lower than the skewed one, since a
				// tilted line spans extra height.
				Assert.True( c.bottom - c.top < a.bottom - a.top - 8, $"{c.bottom - c.top} against {a.bottom - a.top}" );
			}

			// a letter page of text at 300 dpi is one block (of over 2^31 / 900 pixels)
			string prose = "Pack my box with five dozen liquor jugs, then the quick brown fox jumps over the lazy dog";
			using( Page page = Drawn( g => Lines( g, Enumerable.Repeat( prose, 40 ).ToArray(), 40, 100, 100, 50 ), 2550, 3300 ) )
			{
				page.LocateZones();
				// The last of 40 lines starts at 100 + 39 * 50 = 2050, and 40-pixel glyphs reach
				// to about 2090.
				Assert.True( Covers( page.UserZones.Single().GetZoneInfo( Cur ).rectBBox, 100, 100, 1900, 2090 ) );
			}
		}

		[Fact]
		public void UserZonesAreInsertedEditedOrderedAndDeletedWithTheirEvents()
		{
			using( Page page = Drawn( g => { } ) )
			{
				List<string> events = new List<string>();
				page.UserZones.ZoneAdded += z => events.Add( "added" );
				page.UserZones.ZoneChanged += z => events.Add( "changed" );
				page.UserZones.ZoneDeleted += z => events.Add( "deleted" );
				page.UserZones.AllZonesInvalid += () => events.Add( "all" );
				InputZone a = Insert( page, Rect( 10, 10, 100, 50 ) );
				Insert( page, Rect( 10, 60, 100, 100 ), 0 ).Name = "b";
				Insert( page, Rect( 200, 10, 300, 50 ), 7 ).Name = "c";
				a.Name = "a";
				Assert.Equal( new[] { "b", "a", "c" }, page.UserZones.Select( z => z.Name ) );

				// Adding a rectangle makes a layout of two rectangles and widens the box to 150.
				a.AddZoneRect( Cur, Rect( 100, 10, 150, 30 ) );
				Assert.Equal( ( 2, 150 ), ( a.GetZoneLayout( Cur ).Length, a.GetZoneInfo( Cur ).rectBBox.right ) );
				a.SubZoneRect( Cur, Rect( 50, 0, 200, 20 ) );
				// Cutting y below 20 from x 50 onwards leaves the outline (10,10) (50,10) (50,20)
				// (150,20) (150,30) (100,30) (100,50) (10,50).
				Assert.Equal( new[] { 10, 10, 50, 10, 50, 20, 150, 20, 150, 30, 100, 30, 100, 50, 10, 50 }, a.GetZoneNodeArray( Cur ).SelectMany( p => new[] { p.x, p.y } ) );
				a.SetZoneAttribute( "k2", "v2" );
				a.SetZoneAttribute( "k1", "v1" );
				// Attributes list in the order they were first set.
				Assert.Equal( new[] { "k2", "k1" }, a.GetZoneAttributes().Keys );
				a.DataRuleId = "digits";
				Assert.Equal( "digits", a.DataRuleId );

				// Entry i gives the old index of the zone to place at i: from b, a, c, the array
				// {1, 0, 2} yields a, b, c.
				page.SetZoneOrder( new[] { 1, 0, 2 } );
				UserZone first = page.UserZones.First();
				Assert.Equal( new[] { "a", "b", "c" }, page.UserZones.Select( z => z.Name ) );
				first.Delete();
				Assert.Equal( new[] { "b", "c" }, page.UserZones.Select( z => z.Name ) );
				Assert.Equal( new[] { 3, 1, 1 }, new[] { "added", "deleted", "all" }.Select( e => events.Count( x => x == e ) ) );
				// Eight changes, as many as the three names, two rectangle edits, two attributes
				// and the data rule set above.
				Assert.Equal( 8, events.Count( x => x == "changed" ) );

				// a deleted wrapper goes to the engine as int.MinValue, which it refuses
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => first.Name = "x" ).RECERR );
				page.UserZones.DeleteAll();
				Assert.Empty( page.UserZones );
			}
		}

		[Fact]
		public void AnchorZonesKeepTheirSettingsAndPlaceInputZones()
		{
			using( Page page = Drawn( g => { } ) )
			{
				AnchorZone anchor = page.UserZones.InsertAnchorZone( ANCHORCONTENT.ANCHORCONTENT_TEXT, ANCHORTYPE.ANCHOR_SIMPLEOBJECTS, -1 );
				anchor.Update( Cur, Rect( 20, 20, 120, 40 ) );
				anchor.Text = "Invoice";
				anchor.RegExp = "^Inv";
				anchor[ANCHORFLAG.ANCHORFLAG_REQUIRED] = true;
				anchor.SetDrift( Cur, new SIZE { cx = 5, cy = 7 } );
				anchor.RefPoint = ANCHOR_REF_POINT.ANCHOR_REF_CENTER;
				ANCHORCONTENT content = 0;
				ANCHORTYPE type = 0;
				// GetAnchorInfo returns the content given at insertion.
				Assert.Equal( ANCHORCONTENT.ANCHORCONTENT_TEXT, anchor.GetAnchorInfo( ref content, ref type ) );
				Assert.Equal( ( "Invoice", "^Inv", true, 7, ANCHOR_REF_POINT.ANCHOR_REF_CENTER, 120 ), ( anchor.Text, anchor.RegExp,
					anchor[ANCHORFLAG.ANCHORFLAG_REQUIRED], anchor.GetDrift( Cur ).cy, anchor.RefPoint, anchor.GetZoneInfo( Cur ).rectBBox.right ) );

				InputZone input = Insert( page, Rect( 20, 60, 200, 90 ), 0 );
				input.SetZoneRefAnchors( REF_ANCHOR_MODE.REF_ANCHOR_1, new UserZone[] { anchor } );
				// The same wrapper comes back, not a new one for the same zone.
				Assert.Same( anchor, input.GetZoneRefAnchors().Single() );
				// three anchors have no mode; an input zone is no anchor
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => input.SetZoneRefAnchors( REF_ANCHOR_MODE.REF_ANCHOR_2, new UserZone[] { anchor, anchor, anchor } ) ).RECERR );
				Assert.Throws<CSDKException>( () => input.SetZoneRefAnchors( REF_ANCHOR_MODE.REF_ANCHOR_1, new UserZone[] { input } ) );

				// the wrapper type follows the content at the next recount
				page.UserZones.InsertAnchorZone( ANCHORCONTENT.ANCHORCONTENT_INT64, ANCHORTYPE.ANCHOR_SIMPLEOBJECTS, -1 );
				page.SetZoneOrder( new[] { 1, 0, 2 } );
				Assert.Equal( new[] { typeof( AnchorZone ), typeof( InputZone ), typeof( InputZone ) }, page.UserZones.Select( z => z.GetType() ) );
				// After reordering, the reference still resolves to the anchor, now first, as the
				// same wrapper.
				Assert.Same( page.UserZones.First(), ( (InputZone)page.UserZones.ElementAt( 1 ) ).GetZoneRefAnchors().Single() );
			}
		}

		static void Line( Graphics g, int x0, int y0, int x1, int y1 )
		{
			// A 3-pixel-wide black bar from (x0, y0) to (x1, y1) inclusive; only horizontal or
			// vertical lines come out right.
			g.FillRectangle( Brushes.Black, x0 - 1, y0 - 1, x1 - x0 + 3, y1 - y0 + 3 );
		}

		[Fact]
		public void TablesAndCombsAreFoundFromTheirLinesAndCellsSplitAndMerge()
		{
			using( Page page = Drawn( g =>
			{
				// Three rules and four posts make a grid of 2 rows by 3 columns.
				foreach( int y in new[] { 50, 90, 130 } ) Line( g, 50, y, 350, y );
				foreach( int x in new[] { 50, 150, 250, 350 } ) Line( g, x, 50, x, 130 );
				Line( g, 50, 300, 250, 300 );
				// A base rule with six ticks 40 apart, from 50 to 250, makes a comb of five cells.
				for( int x = 50; x <= 250; x += 40 ) Line( g, x, 280, x, 300 );
			} ) )
			{
				InputZone table = Insert( page, Rect( 40, 40, 360, 140 ) );
				table.LocateTable( false );
				int rows, columns;
				table.GetTableDimensions( out rows, out columns );
				Assert.Equal( ( 6, 2, 3 ), ( table.TableCellCount, rows, columns ) );
				// Cells are numbered row by row, so cell 4 is the middle of the second row,
				// 150..250 by 90..130.
				RECT cell = table.GetTableCells( Cur )[4].rect;
				Assert.Equal( new[] { 150, 90, 250, 130 }, new[] { cell.left, cell.top, cell.right, cell.bottom } );
				Assert.Equal( new[] { 90 }, table.GetTableHSplitters( Cur ) );

				// The point is an offset from the rectangle's left, so 50 splits the first cell at
				// x 100 and the count goes from 6 to 7.
				table.SplitTableCells( Cur, true, Rect( 50, 50, 150, 90 ), new POINT { x = 50 }, 1, 0, 0 );
				Assert.Equal( new[] { 7, 100, 150, 250 }, table.GetTableVSplitters( Cur ).Prepend( table.TableCellCount ) );
				// The rectangle crosses all four first-row cells, so they merge into one: 7 - 4 +
				// 1 = 4, and cell 0 spans 50 to 350.
				table.MergeTableCells( Cur, Rect( 60, 60, 340, 80 ) );
				Assert.Equal( 4, table.TableCellCount );
				table.SetTableCellName( 0, "head" );
				table.SetTableCellColor( 0, 0xFF0000 );
				string name;
				table.GetTableCellName( 0, out name );
				Assert.Equal( ( "head", 0xFF0000u, 300 ), ( name, table.GetTableCellColor( 0 ), table.GetTableCells( Cur )[0].rect.right - 50 ) );
				int at;
				BORDERINDEX border;
				table.GetPointInfoFromTable( Cur, new POINT { x = 151, y = 100 }, 3, 3, out at, out border );
				// After the merge the second row holds cells 1, 2 and 3; x 151 lies within 3
				// pixels of 150, the left border of cell 2.
				Assert.Equal( ( 2, BORDERINDEX.BORDER_LEFT ), ( at, border ) );

				InputZone comb = Insert( page, Rect( 40, 270, 260, 310 ) );
				comb.LocateComb();

				// the zones outlive the page cache closing the page into its page file
				List<Page> others = Enumerable.Range( 0, 8 ).Select( i => Drawn( g => { } ) ).ToList();
				others.ForEach( o => Assert.Null( o.FormTemplateName ) );
				others.ForEach( o => o.Dispose() );
				// After the eight other pages are made and disposed, the first page has no handle,
				// yet its zones are still read below.
				Assert.Equal( IntPtr.Zero, page.hpage );
				table.GetTableCellName( 0, out name );
				Assert.Equal( ( 4, "head", true ), ( table.TableCellCount, name, comb.IsComb ) );
				// The comb cells start every 40 pixels at the tick positions.
				Assert.Equal( new[] { 50, 90, 130, 170, 210 }, comb.GetCombCells( Cur ).Select( c => c.rect.left ) );
				// one horizontal line is no table
				Assert.Equal( RECERR.RECERR_IP217, Assert.Throws<CSDKException>( () => comb.LocateTable( false ) ).RECERR );
			}
		}

		[Fact]
		public void ZonesSavedToFilesAndBytesLoadIntoAnotherPage()
		{
			string file = Path.Combine( Path.GetTempPath(), "zones" + Guid.NewGuid().ToString( "N" ) + ".zon" );
			using( Page page = Drawn( g => { } ) )
			using( Page other = Drawn( g => { } ) )
			{
				Insert( page, Rect( 10, 10, 100, 50 ) ).Name = "first";
				Insert( page, Rect( 200, 10, 300, 50 ) ).SetZoneAttribute( "field", "total" );
				page.FormTemplateName = "form A";
				page.SaveZones( file );
				byte[] bytes = page.SaveZones();
				other.FormTemplateName = "other";
				try
				{
					foreach( Action load in new Action[] { () => other.LoadZones( file ), () => other.LoadZones( bytes ) } )
					{
						// Clearing before each load keeps the zones of the file pass from adding
						// to those of the byte pass.
						other.UserZones.DeleteAll();
						load();
						Assert.Equal( new[] { "first", null }, other.UserZones.Select( z => z.Name ) );
						Assert.Equal( 300, other.UserZones.Last().GetZoneInfo( Cur ).rectBBox.right );
						Assert.Equal( "total", other.UserZones.Last().GetZoneAttribute( "field" ) );
						// Loading zones leaves the target's own template name "other" in place,
						// not the saved "form A".
						Assert.Equal( "other", other.FormTemplateName );
					}
					Assert.Equal( RECERR.RECERR_FileIOError, Assert.Throws<CSDKException>( () => other.LoadZones( new byte[] { 1, 2, 3 } ) ).RECERR );
					// The failed load of three bytes leaves the two zones already loaded.
					Assert.Equal( 2, other.UserZones.Count );
				}
				finally
				{
					File.Delete( file );
				}
			}
		}

		[Fact]
		public void OCRZonesOfTheUserZonesGiveTheTextOfTheirLetters()
		{
			using( Page page = Drawn( g =>
			{
				using( Font font = new Font( "DejaVu Sans", 36, GraphicsUnit.Pixel ) )
				{
					g.DrawString( "Hello World\nQuick fox", font, Brushes.Black, 20, 20 );
					g.DrawString( "Left", font, Brushes.Black, 60, 280 );
					g.DrawString( "Right", font, Brushes.Black, 170, 280 );
				}
			} ) )
			{
				page.LocateZones();
				page.UserZones.First().Name = "top";
				InputZone table = (InputZone)page.UserZones.Last();
				table.CreateTableInfo();
				RECT area = table.GetZoneInfo( Cur ).rectBBox;
				// The offset 150 - area.left puts the split at x 150, between "Left", drawn from x
				// 60, and "Right", drawn from x 170.
				table.SplitTableCells( Cur, true, area, new POINT { x = 150 - area.left }, 1, 0, 0 );
				int invalid = 0, changed = 0;
				page.OCRZones.AllZonesInvalid += () => invalid++;
				page.OCRZones.ZoneChanged += z => changed++;
				page.Recognize();
				OCRZone[] zones = page.OCRZones.ToArray();
				Assert.Equal( ( 1, 2 ), ( invalid, zones.Length ) );
				Assert.Equal( new[] { "Hello World\nQuick fox", "Left Right" }, zones.Select( z => z.Text ) );
				// The first OCR zone keeps the bounding box of its user zone.
				Assert.Equal( page.UserZones.First().GetZoneInfo( Cur ).rectBBox, zones[0].GetZoneInfo( Cur ).rectBBox );
				// The letters of the second zone start at 20, right after the 20 letters of the
				// first.
				Assert.Equal( new[] { 0, 20, 20, 10 }, new[] { zones[0].GetZoneData( Cur ), zones[1].GetZoneData( Cur ) }.SelectMany( d => new[] { d.firstLetter, d.letterCount } ) );
				Assert.Equal( new[] { "Left", "Right" }, new[] { 0, 1 }.Select( c => zones[1].GetTableCellText( c ) ) );
				Assert.Equal( FORMRECOGNITIONSTATE.FORMRECOGNITIONSTATE_RECOGNIZED, zones[0].GetFormRecognitionState() );
				zones[1].Name = "bottom";
				// The OCR zone reads the name "top" given to its user zone, and renaming the
				// second raises ZoneChanged once.
				Assert.Equal( ( "top", "bottom", 1 ), ( zones[0].Name, zones[1].Name, changed ) );
			}
		}
	}
}
