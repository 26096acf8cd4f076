/*
 * Tests output documents built from recognised pages. Each page is made by drawing lines of text
 * into a bitmap and calling Recognize, then inserted in order into a new document file in the test
 * folder. The tests move, delete and count pages, save and reopen, convert to text, search and
 * redact through the document's Text object. They also check that indexes out of range and files
 * that are not documents throw CSDKException with the engine error. The Page objects passed in
 * stay usable after insertion, and everything is disposed through using blocks.
 */
using System;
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
	/// Output documents: their pages, file, conversion, and finding and redacting their text.
	/// </summary>
	[Collection( "Engine" )]
	public class DocumentTests : TempFolder
	{
		/// <summary>
		/// Short name for the current image, the only image index this file reads.
		/// </summary>
		const IMAGEINDEX Cur = IMAGEINDEX.II_CURRENT;

		/// <summary>
		/// A page of the lines drawn in large DejaVu Sans, recognised.
		/// </summary>
		static Page Recognised( params string[] lines )
		{
			// Each line takes 70 pixels of height, plus 60 in all, so two lines give a
			// 200-pixel-high image.
			Bitmap bitmap = new Bitmap( 700, 60 + 70 * lines.Length, PixelFormat.Format24bppRgb );
			using( Graphics g = Graphics.FromImage( bitmap ) )
			{
				g.Clear( Color.White );
				Lines( g, lines, 40, 20, 30, 70 );
			}
			// The IMG_INFO repeats the bitmap size and declares 300 dpi and 24 bits per pixel.
			Page page = new Page( bitmap, new IMG_INFO { Size = new SIZE { cx = bitmap.Width, cy = bitmap.Height }, DPI = new SIZE { cx = 300, cy = 300 }, BitsPerPixel = 24 } );
			page.Recognize();
			return page;
		}

		static string Text( Page page )
		{
			// Joins the code of every recognised letter in page order; lines are joined with no
			// separator, as the redaction test shows with the codeis here, unlike the line breaks
			// in Convert output.
			return new string( page[Cur].GetLetters().Select( l => l.code ).ToArray() );
		}

		/// <summary>
		/// A document of a new file holding the pages given, in that order.
		/// </summary>
		Document Build( string name, params Page[] pages )
		{
			// Page i goes in at index i, so the document keeps the order the pages were given in.
			Document doc = new Document( Path.Combine( folder, name ), DOCOPENMODE.DOC_CREATE );
			for( int i = 0; i < pages.Length; i++ )
			{
				doc.InsertPage( pages[i], i );
			}
			return doc;
		}

		[Fact]
		public void DocumentKeepsItsPagesThroughSaveAndOpen()
		{
			string file = Path.Combine( folder, "saved.doc" );
			using( Page a = Recognised( "apple river" ) )
			using( Page b = Recognised( "stone cloud green" ) )
			using( Page c = Recognised( "winter" ) )
			{
				STATISTIC stat;
				using( Document doc = Build( "built.doc", a, b, c ) )
				{
					// The Page keeps its handle and the setting its value.
					Assert.Equal( "apple river", Text( a ).Trim() );
					Assert.True( doc.Settings["APIPlus.FreehPageAfterInsert"].BoolValue );
					// Moving page 2 to the front gives c, a, b, and deleting index 1 leaves c, b.
					// Index 1 is therefore stone cloud green: 15 characters without the spaces, 3
					// words.
					doc.MovePage( 2, 0 );
					doc.DeletePage( 1 );
					Assert.Equal( 2, doc.PageCount );
					stat = doc.GetPageStatistics( 1 );
					Assert.Equal( new[] { 15, 3 }, new[] { stat.nChars, stat.nWords } );
					// The reopened copy must show the same order, the same image height and the
					// same statistics as before saving.
					doc.Save( file );
				}
				using( Document doc = new Document( file ) )
				using( Page first = doc.GetPage( 0 ) )
				using( Page second = doc.GetPage( 1 ) )
				{
					Assert.Equal( 2, doc.PageCount );
					Assert.Equal( new[] { "winter", "stone cloud green" }, new[] { Text( first ).Trim(), Text( second ).Trim() } );
					Assert.Equal( c[Cur].Info.Size.cy, first[Cur].Info.Size.cy );
					STATISTIC again = doc.GetPageStatistics( 1 );
					Assert.Equal( new[] { stat.nChars, stat.nSuspectChars, stat.nRejectedChars, stat.nWords }, new[] { again.nChars, again.nSuspectChars, again.nRejectedChars, again.nWords } );
					// Inserted straight through the CAPI with the setting on, the page is the document's.
					IntPtr hpage;
					Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecCreateImg( 0, 8, 8, 72, 72, 1, out hpage ) );
					// RecInsertPage takes the document's setting id and its raw hdoc; index 2
					// appends after the two pages.
					Assert.Equal( RECERR.RECERR_OK, RecAPIPlus.RecInsertPage( doc.Settings.settingID, doc.hdoc, hpage, 2 ) );
					Assert.Equal( RECERR.RECERR_InvalidHandle, RecAPI.kRecFreeImg( hpage ) );
					Assert.Equal( 3, doc.PageCount );
				}
			}
			// Document.Delete runs after the using blocks have disposed the document and removes
			// the saved file.
			Document.Delete( file );
			Assert.False( File.Exists( file ) );
		}

		[Fact]
		public void ConvertWritesTheTextOfThePagesInOrder()
		{
			string txt = Path.Combine( folder, "out.txt" ), set = Path.Combine( folder, "set.txt" );
			using( Page a = Recognised( "apple river", "stone" ) )
			using( Page b = Recognised( "winter cloud" ) )
			using( Document doc = Build( "convert.doc", a, b ) )
			{
				// TEXT is the only output format, so Convert writes plain text with a form feed
				// between pages, and the split relies on that.
				Assert.Equal( new[] { "TEXT" }, Settings.AllOutputFormats );
				doc.Convert( txt );
				Assert.Equal( new[] { "apple river\nstone", "winter cloud" }, File.ReadAllText( txt ).Split( '\f' ).Select( p => p.Trim() ) );
				// The stand-in's export template names the output file; the pages go in the order given.
				string template;
				// Page order 1, 0 and the output path go in and a template comes out; ExecuteSET
				// with only page 1 then writes just winter cloud.
				doc.SETDialog( IntPtr.Zero, new[] { 1, 0 }, set, out template );
				doc.ExecuteSET( new[] { 1 }, template );
				Assert.Equal( "winter cloud", File.ReadAllText( set ).Trim() );
				// RTF is not among the output formats, so the next Convert fails with
				// RECERR_InvalidArgument.
				doc.Settings["APIPlus.Output.TextFormat"].StringValue = "RTF";
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => doc.Convert( txt ) ).RECERR );
			}
		}

		[Fact]
		public void FindOneAndFindAllGiveTheMatches()
		{
			// Search terms are passed as an array of strings ending in null, as in every search
			// here.
			string[] red = { "red", null };
			using( Page a = Recognised( "the red fox", "red wine" ) )
			using( Page b = Recognised( "bored cat", "Red sky" ) )
			using( Document doc = Build( "find.doc", a, b ) )
			using( Text text = doc.Text )
			{
				// Positions count characters with the page's lines joined without a separator. In
				// bored cat followed by Red sky, Red starts at 9. The whole-word flag skips the
				// red inside bored, and 4 gives the surrounding text cat Red sky.
				FoundText ft = text.FindOne( 1, 0, red, FindTextFlags.FTF_WHOLEWORD, 4 );
				Assert.Equal( new object[] { 1, 9, 3, "Red", "cat Red sky" }, new object[] { ft.pageIndex, ft.position, ft.length, ft.text, ft.environment } );
				Assert.True( ft.rect.right - ft.rect.left > 40 && ft.rect.bottom - ft.rect.top > 20 );
				Assert.Equal( 11, text.FindOne( 0, 5, red, 0, 0 ).position );
				// Page -1 searches every page. The flags narrow the four hits step by step: whole
				// word drops 1:2 inside bored, and match case then drops Red at 1:9.
				Func<FindTextFlags, string> all = flags => string.Join( " ", text.FindAll( -1, 0, red, flags, 0 ).Select( f => f.pageIndex + ":" + f.position ) );
				Assert.Equal( "0:4 0:11 1:2 1:9", all( 0 ) );
				Assert.Equal( "0:4 0:11 1:9", all( FindTextFlags.FTF_WHOLEWORD ) );
				Assert.Equal( "0:4 0:11", all( FindTextFlags.FTF_WHOLEWORD | FindTextFlags.FTF_MATCHCASE ) );
				// Hits come back in page and text order, not in the order of the search terms.
				Assert.Equal( new[] { "fox", "sky" }, text.FindAll( -1, 0, new[] { "sky", "fox", null }, 0, 0 ).Select( f => f.text ) );
				// A term with no hit gives null from FindOne and an empty list from FindAll, with
				// no exception.
				Assert.Null( text.FindOne( -1, 0, new[] { "blue", null }, 0, 0 ) );
				Assert.Empty( text.FindAll( -1, 0, new[] { "blue", null }, 0, 0 ) );
			}
		}

		[Fact]
		public void RedactedWordIsGoneAndBlack()
		{
			string txt = Path.Combine( folder, "redacted.txt" );
			using( Page a = Recognised( "the secret code", "is here" ) )
			using( Document doc = Build( "redact.doc", a ) )
			using( Text text = doc.Text )
			{
				FoundText secret = text.FindOne( -1, 0, new[] { "secret", null }, FindTextFlags.FTF_WHOLEWORD, 0 );
				// Redact with an argument handles that one hit; Process with FTA_REDACT only marks
				// a hit, and the argument-less Redact applies whatever is still marked.
				text.Redact( secret );
				// A mark set and cleared again redacts nothing.
				FoundText here = text.FindOne( -1, 0, new[] { "here", null }, 0, 0 );
				text.Process( here, FindTextAction.FTA_REDACT, true );
				text.Process( here, FindTextAction.FTA_REDACT, false );
				text.Redact();
				doc.Convert( txt );
				// The word goes together with one of its spaces, leaving the code.
				Assert.Equal( "the code\nis here", File.ReadAllText( txt ).Trim() );
				using( Page page = doc.GetPage( 0 ) )
				{
					Assert.Equal( "the codeis here", Text( page ).Trim() );
					IMG_INFO info;
					// Every pixel of the rectangle found before redaction must be black; index i
					// is walked as x = left + i % width and y = top + i / width, and the size
					// check first makes sure the area is real.
					using( Bitmap bitmap = page[Cur].GetArea( out info ) )
					{
						RECT r = secret.rect;
						Assert.True( r.right - r.left > 40 && r.bottom - r.top > 20 );
						Assert.All( Enumerable.Range( 0, ( r.right - r.left ) * ( r.bottom - r.top ) ), i => Assert.Equal( Color.Black.ToArgb(), bitmap.GetPixel( r.left + i % ( r.right - r.left ), r.top + i / ( r.right - r.left ) ).ToArgb() ) );
					}
				}
				// The redacted word can no longer be found in the document's text.
				Assert.Null( text.FindOne( -1, 0, new[] { "secret", null }, 0, 0 ) );
			}
		}

		[Fact]
		public void MistakesAreRefused()
		{
			string file = Path.Combine( folder, "mistakes.doc" );
			using( Page a = Recognised( "apple" ) )
			using( Document doc = Build( "mistakes.doc", a ) )
			using( Text text = doc.Text )
			{
				// Page indexes out of range change nothing.
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => doc.GetPage( 1 ) ).RECERR );
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => doc.MovePage( 0, 1 ) ).RECERR );
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => doc.InsertPage( a, 2 ) ).RECERR );
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => text.FindOne( 1, 0, new[] { "apple", null }, 0, 0 ) ).RECERR );
				Assert.Equal( 1, doc.PageCount );
				// Build already created mistakes.doc, so DOC_CREATE_NEW on the same path fails
				// with RECERR_FileIOError.
				Assert.Equal( RECERR.RECERR_FileIOError, Assert.Throws<CSDKException>( () => new Document( file, DOCOPENMODE.DOC_CREATE_NEW ) ).RECERR );
			}
			string other = Path.Combine( folder, "other.txt" );
			File.WriteAllText( other, "not a document" );
			// A text file is not a document: opening it gives RECERR_FileIOError and Delete
			// refuses it with RECERR_InvalidArgument, leaving the file in place.
			Assert.Equal( RECERR.RECERR_FileIOError, Assert.Throws<CSDKException>( () => new Document( other ) ).RECERR );
			Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => Document.Delete( other ) ).RECERR );
			Assert.True( File.Exists( other ) );
		}
	}
}
