/*
 * Draws two synthetic forms and zones each one with a text anchor on its title plus named input
 * zones tied to that anchor, then turns the zoned page into a form template. Tests save the
 * template to a file and to bytes, apply it to a shifted page and to the wrong form, and adapt it
 * after a zone is deleted. They also find the right template in a library file that lists template
 * files. Temporary template and library files are deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using Galtarix.OmniPageCSDK.Objects;
using Xunit;
using static Galtarix.OmniPageCSDK.Tests.TestImages;

namespace Galtarix.OmniPageCSDK.Tests
{
	/// <summary>
	/// Form templates: taken from a page, saved and loaded, applied to a shifted page, found in a library.
	/// </summary>
	[Collection( "Engine" )]
	public class FormTemplateTests
	{
		const IMAGEINDEX Cur = IMAGEINDEX.II_CURRENT;

		/// <summary>
		/// A 600 x 400 form moved by (dx, dy): an invoice (a title and three labelled boxes) or an
		/// order form (a title on the right and a ruled table).
		/// </summary>
		static Page Form( bool order, int dx, int dy )
		{
			using( Font title = new Font( "DejaVu Sans", 28, FontStyle.Bold, GraphicsUnit.Pixel ) )
			using( Font label = new Font( "DejaVu Sans", 14, GraphicsUnit.Pixel ) )
			using( Pen pen = new Pen( Color.Black, 2 ) )
			{
				// The translation moves every stroke by (dx, dy), so a shifted form keeps its
				// shape and only its position changes.
				return Drawn( g =>
				{
					g.TranslateTransform( dx, dy );
					if( order )
					{
						g.DrawString( "ORDER FORM", title, Brushes.Black, 330, 20 );
						// Seven horizontal rules, 40 pixels apart from y 100 to 340, and four
						// vertical ones make the table.
						for( int y = 100; y <= 340; y += 40 ) g.DrawLine( pen, 30, y, 570, y );
						foreach( int x in new[] { 30, 120, 450, 570 } ) g.DrawLine( pen, x, 100, x, 340 );
						g.DrawString( "Qty      Item                                          Price", label, Brushes.Black, 40, 112 );
					}
					else
					{
						g.DrawString( "INVOICE", title, Brushes.Black, 30, 20 );
						string[] labels = { "Name", "Date", "Amount" };
						for( int i = 0; i < 3; ++i )
						{
							g.DrawString( labels[i], label, Brushes.Black, 30, 92 + 60 * i );
							// Math.Min caps i at 1, so Name gets a 440-wide box and Date and
							// Amount 240-wide ones, all starting at x 120 with tops at y 80, 140
							// and 200.
							g.DrawRectangle( pen, 120, 80 + 60 * i, 440 - 200 * Math.Min( i, 1 ), 40 );
						}
					}
				} );
			}
		}

		/// <summary>
		/// The form's zones: an anchor on its title and named input zones placed by it.
		/// </summary>
		static void Zone( Page page, bool order )
		{
			// The anchor is inserted before the input zones, and ApplyFormTemplate later gives the
			// zones back in that same order.
			AnchorZone anchor = page.UserZones.InsertAnchorZone( ANCHORCONTENT.ANCHORCONTENT_TEXT, ANCHORTYPE.ANCHOR_SIMPLEOBJECTS, -1 );
			anchor.Update( Cur, order ? Rect( 325, 15, 580, 60 ) : Rect( 25, 15, 200, 60 ) );
			anchor.Text = order ? "ORDER FORM" : "INVOICE";
			// The invoice's name and date zones sit 5 pixels inside its first two boxes. The order
			// form gets one items zone over the table body.
			foreach( var (name, rect) in order ? new[] { ( "items", Rect( 35, 145, 565, 335 ) ) }
				: new[] { ( "name", Rect( 125, 85, 555, 115 ) ), ( "date", Rect( 125, 145, 355, 175 ) ) } )
			{
				InputZone zone = page.UserZones.InsertInputZone( Cur, new ZONE { rectBBox = rect }, -1 );
				zone.Name = name;
				// REF_ANCHOR_1 ties each zone to the one anchor, which lets the zones follow a
				// moved title.
				zone.SetZoneRefAnchors( REF_ANCHOR_MODE.REF_ANCHOR_1, new UserZone[] { anchor } );
			}
			page.FormTemplateName = order ? "order" : "invoice";
		}

		[Fact]
		public void TemplateTakenFromAZonedPageIsSavedAndLoadedFromAFileAndFromBytes()
		{
			string file = Temp( ".ftp" );
			try
			{
				using( Page page = Form( false, 0, 0 ) )
				{
					Zone( page, false );
					page.CreateFormTemplate();
					// The name is taken when CreateFormTemplate runs, so this rename does not
					// reach the template, which still loads as invoice.
					page.FormTemplateName = "renamed later";
					// the template outlives the page cache closing the page into its page file
					List<Page> others = Enumerable.Range( 0, 8 ).Select( i => Form( true, 0, 0 ) ).ToList();
					others.ForEach( o => Assert.Null( o.FormTemplateName ) );
					others.ForEach( o => o.Dispose() );
					// The eight extra pages push the zoned page out of the open handles, so the
					// saves below run on a page whose hpage is zero.
					Assert.Equal( IntPtr.Zero, page.hpage );
					page.SaveFormTemplate( file );
					// Without a path SaveFormTemplate returns the template as bytes. Loaded from a
					// file, GetInfo gives that file's path and index 0.
					byte[] bytes = page.SaveFormTemplate();
					using( FormTemplatePage fromfile = new FormTemplatePage( file ) )
					using( FormTemplatePage frombytes = new FormTemplatePage( bytes ) )
					{
						string name, path;
						int index;
						fromfile.GetInfo( out name, out path, out index );
						Assert.Equal( ( "invoice", file, 0 ), ( name, path, index ) );
						frombytes.GetInfo( out name, out path, out index );
						Assert.Equal( ( "invoice", true ), ( name, path.StartsWith( "*file" ) ) );
					}
				}
			}
			finally
			{
				File.Delete( file );
			}
		}

		[Fact]
		public void AppliedTemplateLandsItsZonesWhereItsAnchorIsFoundAndChecksThePage()
		{
			using( Page invoice = Form( false, 0, 0 ) )
			using( Page shifted = Form( false, 9, 6 ) )
			using( Page order = Form( true, 0, 0 ) )
			{
				Zone( invoice, false );
				invoice.SetTemplateAttribute( "kind", "bill" );
				invoice.CreateFormTemplate();
				invoice.CheckFormTemplate();
				using( FormTemplatePage template = new FormTemplatePage( invoice.SaveFormTemplate() ) )
				{
					// On the form drawn 9 right and 6 down, the anchor and both input zones come
					// back in insertion order, each moved by that offset: date 125, 145, 355, 175
					// becomes 134, 151, 364, 181.
					shifted.ApplyFormTemplate( template );
					UserZone[] zones = shifted.UserZones.ToArray();
					Assert.Equal( new[] { null, "name", "date" }, zones.Select( z => z.Name ) );
					Assert.IsType<AnchorZone>( zones[0] );
					RECT date = zones[2].GetZoneInfo( Cur ).rectBBox;
					Assert.Equal( new[] { 134, 151, 364, 181 }, new[] { date.left, date.top, date.right, date.bottom } );
					// The page also takes the template's name and the attribute set on the source
					// page.
					Assert.Equal( ( "invoice", "bill" ), ( shifted.FormTemplateName, shifted.GetTemplateAttributes()["kind"] ) );
					shifted.CheckFormTemplate();

					// a zone deleted by hand leaves the template adapted from the page, the others move back
					zones[2].Delete();
					// AdaptFormTemplate rewrites the template from the edited shifted page.
					// Applied to invoice, it replaces that page's three zones with two, and name's
					// left edge is back at 125.
					shifted.AdaptFormTemplate( template, invoice );
					invoice.ApplyFormTemplate( template );
					Assert.Equal( ( 2, 125 ), ( invoice.UserZones.Count, invoice.UserZones.Last().GetZoneInfo( Cur ).rectBBox.left ) );

					// the order form does not fit the invoice; its zones still come, unmoved
					order.ApplyFormTemplate( template );
					Assert.Equal( 125, order.UserZones.Last().GetZoneInfo( Cur ).rectBBox.left );
					// Applying the template to the wrong form raises no error; only
					// CheckFormTemplate reports RECERR_FormTemplateMismatch.
					Assert.Equal( RECERR.RECERR_FormTemplateMismatch, Assert.Throws<CSDKException>( () => order.CheckFormTemplate() ).RECERR );
				}
			}
		}

		[Fact]
		public void TheTemplateOfTheFormIsFoundFirstInALibrary()
		{
			string a = Temp( "a.ftp" ), b = Temp( "b.ftp" ), list = Temp( ".lib" );
			try
			{
				foreach( bool order in new[] { false, true } )
				{
					using( Page page = Form( order, 0, 0 ) )
					{
						Zone( page, order );
						page.CreateFormTemplate();
						page.SaveFormTemplate( order ? b : a );
					}
				}
				// The library names template files relative to its own folder. The comment line
				// and the blank line are not entries, leaving a at index 0 and b at index 1.
				File.WriteAllLines( list, new[] { "# the two forms", Path.GetFileName( a ), "", Path.GetFileName( b ) } );
				using( FormTemplateLibrary library = new FormTemplateLibrary( list ) )
				using( Page page = Form( true, 7, -5 ) )
				using( Page blank = Form( true, 600, 0 ) )
				{
					FormTemplateCollection collection;
					int confidence, matching;
					// Besides the best match, FindFormTemplate hands out a collection that must be
					// disposed, the best confidence and the number of matching templates.
					MatchingFormTemplate best = page.FindFormTemplate( library, out collection, out confidence, out matching );
					using( collection )
					{
						string name, path;
						int index, pages;
						Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetMatchingInfo( best.formtemplatematchingid, out name, out path, out index, out pages ) );
						Assert.Equal( ( "order", list, 1, 1, 1 ), ( name, path, index, pages, matching ) );
						// the info lists every template, best first: confidence, id, name
						string[] lines = collection.FindInfo.Split( '\n' );
						// The second line's id is cut off, so only its confidence and name are
						// compared; the best template's confidence must be the greater.
						Assert.Equal( new[] { confidence.ToString() + " 1 order", "0 invoice" }, new[] { lines[0], lines[1].Substring( lines[1].IndexOf( ' ' ) + 1 ) } );
						Assert.True( confidence > int.Parse( lines[1].Split( ' ' )[0] ), collection.FindInfo );
						Assert.Same( best, collection.MatchingTemplateIDs.Single() );

						page.ApplyFormTemplate( best );
						// Drawn at (7, -5), the page moves the items zone's left edge from 35 to
						// 42.
						Assert.Equal( 42, page.UserZones.Last().GetZoneInfo( Cur ).rectBBox.left );
					}
					// a page of no form matches nothing, and no error is raised
					Assert.Null( blank.FindFormTemplate( library, out collection, out confidence, out matching ) );
					collection.Dispose();
					Assert.Equal( 0, matching );
				}
			}
			finally
			{
				foreach( string f in new[] { a, b, list } ) File.Delete( f );
			}
		}

		[Fact]
		public void MissingTemplatesAndPagesWithoutATemplateAreRefused()
		{
			string missing = Temp( ".ftp" ), list = Temp( ".lib" );
			// The library lists a single template file that is never written.
			File.WriteAllText( list, missing );
			try
			{
				using( Page page = Form( false, 0, 0 ) )
				{
					Zone( page, false );
					Assert.Equal( RECERR.RECERR_FileNotFound, Assert.Throws<CSDKException>( () => new FormTemplatePage( missing ) ).RECERR );
					Assert.Equal( RECERR.RECERR_FileNotFound, Assert.Throws<CSDKException>( () => page.ApplyFormTemplate( missing ) ).RECERR );
					Assert.Equal( RECERR.RECERR_FileNotFound, Assert.Throws<CSDKException>( () => new FormTemplateLibrary( list ) ).RECERR );
					// The failed loads and the failed apply leave the three zones Zone made.
					Assert.Equal( 3, page.UserZones.Count );
					// The page has zones, but CreateFormTemplate was never called, so saving and
					// checking are refused as invalid arguments and no file is written.
					Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => page.SaveFormTemplate( missing ) ).RECERR );
					Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => page.CheckFormTemplate() ).RECERR );
					// Three arbitrary bytes are not a template: loading them fails with
					// RECERR_FileIOError.
					Assert.Equal( RECERR.RECERR_FileIOError, Assert.Throws<CSDKException>( () => new FormTemplatePage( new byte[] { 1, 2, 3 } ) ).RECERR );
					Assert.False( File.Exists( missing ) );
				}
			}
			finally
			{
				File.Delete( list );
			}
		}
	}
}
