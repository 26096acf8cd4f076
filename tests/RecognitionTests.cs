/*
 * Recognizes images that TestImages.DrawText renders from a string, and checks the results against
 * that string. Each Page is built from an image file and a SettingCollection, and the collection's
 * settingID is what the statistics, the progress callback and one-touch processing are tied to.
 * Recognize fills the letters, zones and choices that the later calls read, and
 * FreeRecognitionData drops them. Classes derived from PROGMON_CB and ONETOUCH_CB steer the engine
 * through the values they return.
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
	/// Recognition of a page, its letters and statistics, direct text export and one-touch processing.
	/// </summary>
	[Collection( "Engine" )]
	public class RecognitionTests
	{
		internal const string Text = "Hello World\nQuick brown fox 42\n";

		static string Spell( LETTER[] letters )
		{
			// A newline follows each letter flagged R_ENDOFLINE, so the line breaks of Text,
			// including the last one, come from flags and not from letters.
			return string.Concat( letters.Select( l => l.code + ( ( l.info & LETTERINFO.R_ENDOFLINE ) != 0 ? "\n" : "" ) ) );
		}

		[Fact]
		public void RecognizedLettersSpellTheTextAndStatisticsCountThem()
		{
			string file = DrawText( Text );
			SettingCollection settings = new SettingCollection();
			using( Page page = new Page( file, 0, settings ) )
			{
				page.Recognize();
				LETTER[] letters = page[IMAGEINDEX.II_CURRENT].GetLetters();
				Assert.Equal( Text, Spell( letters ) );
				Assert.Equal( 1, page.OCRZones.Count );
				Assert.All( letters, l => Assert.True( 0 <= l.rect.left && l.rect.left <= l.rect.right && l.rect.right <= 640
					&& 0 <= l.rect.top && l.rect.top < l.rect.bottom && l.rect.bottom <= 160 && l.zone == 0 ) );
				LETTER[] glyphs = letters.Where( l => l.code != ' ' ).ToArray();
				// Each glyph's err has no bits outside the error-level mask and stays under the
				// suspect threshold, which agrees with the zero suspect count below; spaces are
				// left out of this check.
				Assert.All( glyphs, l => Assert.True( ( l.err & ~RecAPI.RE_ERROR_LEVEL_MASK ) == 0 && l.err < RecAPI.RE_SUSPECT_THR ) );
				Assert.Equal( LETTERINFO.R_ENDOFWORD | LETTERINFO.R_ENDOFLINE | LETTERINFO.R_ENDOFZONE, letters.Last().info );
				char[] choices = page.Choice;
				// A letter's alternatives are cntChoice entries of the page's Choice array
				// starting at ndxChoice, and the recognized code must be among them.
				Assert.All( glyphs, l => Assert.Contains( l.code.ToString(), RecAPI.GETALLALTERNATIVES( choices, l.ndxChoice, l.cntChoice ) ) );

				STATISTIC st;
				Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetStatistics( settings.settingID, out st ) );
				// Only non-space letters are counted. The six words are Hello, World, Quick,
				// brown, fox and 42.
				Assert.Equal( glyphs.Length, st.nChars );
				Assert.Equal( 0, st.nSuspectChars );
				Assert.Equal( 0, st.nRejectedChars );
				Assert.Equal( 6, st.nWords );

				// After FreeRecognitionData the letters and zones are empty and Choice is null.
				page.FreeRecognitionData();
				Assert.Empty( page[IMAGEINDEX.II_CURRENT].GetLetters() );
				Assert.Equal( 0, page.OCRZones.Count );
				Assert.Null( page.Choice );
			}
			File.Delete( file );
		}

		class Stop : PROGMON_CB
		{
			public override bool ProgressMonitorCallBack( int percent, IntPtr context ) { return false; }
		}

		[Fact]
		public void ProgressMonitorStopsRecognition()
		{
			string file = DrawText( "Stop" );
			SettingCollection settings = new SettingCollection();
			using( Page page = new Page( file, 0, settings ) )
			{
				// The callback is registered on the collection's settingID, so it governs
				// Recognize on the page built with that collection. Because it returns false, the
				// run ends as Canceled and leaves no letters.
				RecAPI.kRecSetCBProgMon( settings.settingID, new Stop() );
				CSDKException error = Assert.Throws<CSDKException>( () => page.Recognize() );
				Assert.Equal( RECERR.RECERR_Canceled, error.RECERR );
				Assert.Empty( page[IMAGEINDEX.II_CURRENT].GetLetters() );
			}
			File.Delete( file );
		}

		[Fact]
		public void RecognizedPageIsExportedAsPlainTextAndSearchablePdf()
		{
			string file = DrawText( Text ), output = Path.GetTempFileName();
			SettingCollection settings = new SettingCollection();
			using( Page page = new Page( file, 0, settings ) )
			{
				page.Recognize();
				// Both exports write to the same path and replace the file each time: first plain
				// text equal to Text, then a PDF. The same PDF call with a last argument of 1
				// throws.
				page.Convert2DTXT( output );
				Assert.Equal( Text, File.ReadAllText( output ) );

				page.MakeSearchable( output, IMAGEINDEX.II_CURRENT, 0 );
				Assert.StartsWith( "%PDF", File.ReadAllText( output ) );
				Assert.Throws<CSDKException>( () => page.MakeSearchable( output, IMAGEINDEX.II_CURRENT, 1 ) );

				// DirectTxtFormat is read when Convert2DTXT runs, so setting it to 1 makes the
				// same call fail with InvalidArgument.
				settings["Kernel.DTXT.DirectTxtFormat"].IntValue = 1;
				CSDKException error = Assert.Throws<CSDKException>( () => page.Convert2DTXT( output ) );
				Assert.Equal( RECERR.RECERR_InvalidArgument, error.RECERR );
			}
			File.Delete( file );
			File.Delete( output );
		}

		class Count : ONETOUCH_CB
		{
			public int Pages;
			/// <summary>
			/// Returns true only while results arrive OK and in page order from 0, counting them in
			/// Pages; after the two-page run Pages is 2.
			/// </summary>
			public override bool OneTouchCallBack( int page, RECERR rc, IntPtr context ) { return rc == RECERR.RECERR_OK && page == Pages++; }
		}

		[Fact]
		public void ProcessPagesRecognizesEveryImageIntoOneFile()
		{
			string first = DrawText( "First page" ), second = DrawText( "Second page" ), output = Path.GetTempFileName();
			SettingCollection settings = new SettingCollection();
			Count count = new Count();
			Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecProcessPages( settings.settingID, output, new[] { first, second }, count, null ) );
			Assert.Equal( 2, count.Pages );
			// Pages are written in order and separated by a form feed.
			Assert.Equal( "First page\n\fSecond page\n", File.ReadAllText( output ) );
			RPPERROR[] errors;
			Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetRPPErrorList( out errors ) );
			Assert.Empty( errors );
			// A missing file in the middle fails the run with FileNotFound and leaves the earlier
			// output untouched. The error list records that code at page index 1.
			Assert.Equal( RECERR.RECERR_FileNotFound, RecAPI.kRecProcessPages( settings.settingID, output, new[] { first, first + ".none", second }, null, null ) );
			Assert.Equal( "First page\n\fSecond page\n", File.ReadAllText( output ) );
			RecAPI.kRecGetRPPErrorList( out errors );
			Assert.Equal( new[] { ( RECERR.RECERR_FileNotFound, 1 ) }, errors.Select( e => ( e.rc, e.page ) ) );
			// An empty file list returns RECERR_IP217 and leaves the error list empty, so each run
			// starts a fresh list.
			Assert.Equal( RECERR.RECERR_IP217, RecAPI.kRecProcessPages( settings.settingID, output, new string[0], null, null ) );
			RecAPI.kRecGetRPPErrorList( out errors );
			Assert.Empty( errors );
			File.Delete( first );
			File.Delete( second );
			File.Delete( output );
		}
	}
}
