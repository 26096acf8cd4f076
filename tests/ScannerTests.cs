/*
 * Tests a scanner whose pages come from a multi-page TIFF named by the KERNELAPI_SCANNER_SOURCE
 * environment variable. NameSource writes such a file and sets the variable, so each test calls it
 * before listing, selecting or scanning, and pages come from whichever file was named last.
 * Settings built from Settings.Base select the scanner and set its parameters. Page and
 * kRecScanPages then take pages from the source in order until none are left. The variable and
 * Settings.Base are process-wide, which is why the class runs in the Engine collection and
 * Settings.Base is reset in a finally block.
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
	/// The stand-in scanner: its list and selection, its parameters and their capabilities, scanning.
	/// </summary>
	[Collection( "Engine" )]
	public class ScannerTests
	{
		const string Name = "Stand-in scanner";
		const string SourceVariable = "KERNELAPI_SCANNER_SOURCE";

		/// <summary>
		/// Names as the scanner's source a new multi-page gray TIFF of 100 dpi, one page per width,
		/// 50 pixels high, black on its left half.
		/// </summary>
		static void NameSource( params int[] widths )
		{
			MemoryStream s = new MemoryStream();
			BinaryWriter w = new BinaryWriter( s );
			// The first int is the little-endian TIFF header. next remembers where the 4-byte
			// offset of the first image directory belongs; it is written as 0 and patched once
			// that directory's position is known.
			w.Write( 0x002A4949 );
			long next = s.Position;
			w.Write( 0 );
			foreach( int width in widths )
			{
				// Pixels come first, one byte each. Columns below width / 2 are black (0) and the
				// rest white (255), so a width of 100 gives 50 black and 50 white columns over 50
				// rows.
				int pixels = (int)s.Position;
				for( int i = 0; i < width * 50; i++ )
				{
					w.Write( (byte)( i % width < width / 2 ? 0 : 255 ) );
				}
				// The resolution is stored as the rational 100/1 just before the directory, and
				// both resolution tags point at it.
				int res = (int)s.Position;
				w.Write( 100 );
				w.Write( 1 );
				int ifd = (int)s.Position;
				// The pending link (the header's offset, or the previous directory's next-offset)
				// is patched to point here, chaining the pages in the order given.
				s.Position = next;
				w.Write( ifd );
				s.Position = ifd;
				(short tag, short type, int value)[] tags = { ( 256, 4, width ), ( 257, 4, 50 ), ( 258, 3, 8 ), ( 259, 3, 1 ), ( 262, 3, 1 ),
					( 273, 4, pixels ), ( 277, 3, 1 ), ( 278, 4, 50 ), ( 279, 4, width * 50 ), ( 282, 5, res ), ( 283, 5, res ), ( 296, 3, 2 ) };
				// Each entry is a tag, a type, a count of 1 and a 4-byte value: width, 50 rows, 8
				// bits, no compression, zero as black, the pixel offset, one sample, 50 rows per
				// strip, the byte count, both resolutions, and inch as the unit.
				w.Write( (short)tags.Length );
				foreach( var t in tags )
				{
					w.Write( t.tag );
					w.Write( t.type );
					w.Write( 1 );
					// A type 3 value fills the first two bytes of the 4-byte field, so it is
					// written as an int with a zero upper half, which puts the short first in
					// little-endian order.
					w.Write( t.type == 3 ? (int)(ushort)t.value : t.value );
				}
				// The last directory's next-offset stays 0, which ends the chain.
				next = s.Position;
				w.Write( 0 );
			}
			string file = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString( "N" ) + ".tif" );
			File.WriteAllBytes( file, s.ToArray() );
			// The variable is process-wide, so later calls read pages from this file until another
			// NameSource replaces it.
			Environment.SetEnvironmentVariable( SourceVariable, file );
		}

		class Pages : ONETOUCH_CB
		{
			public List<int> done = new List<int>();
			/// <summary>
			/// Records every page index reported, and continues only while the result is OK.
			/// </summary>
			public override bool OneTouchCallBack( int page, RECERR rc, IntPtr context )
			{
				done.Add( page );
				return rc == RECERR.RECERR_OK;
			}
		}

		[Fact]
		public void ListsSelectsAndKeepsResolutionAndPaperSource()
		{
			NameSource( 100 );
			// With a source named, the scanner list holds just this scanner. A new Settings lists
			// the same scanners but starts with none selected.
			Assert.Equal( new[] { Name }, Settings.AllScanners );
			using( Settings settings = new Settings( Settings.Base ) )
			{
				Assert.Equal( Settings.AllScanners, settings.Scanners );
				Assert.Null( settings.ScannerSelected );
				settings.ScannerSelected = Name;
				Assert.Equal( Name, settings.ScannerSelected );
				// The capabilities are bit flags: 200 dpi is among the resolutions, and both
				// flatbed and feeder are offered as paper sources.
				Assert.True( settings.ScannerResolutionCapability.HasFlag( RSDRS.RSDRS_200 ) );
				settings.ScannerResolution = 200;
				Assert.Equal( 200u, settings.ScannerResolution );
				Assert.Equal( RSDPS.RSDPS_FLATBED | RSDPS.RSDPS_ADF, settings.ScannerPaperSourceCapability );
				settings.ScannerPaperSource = RSDPS.RSDPS_ADF;
				Assert.Equal( RSDPS.RSDPS_ADF, settings.ScannerPaperSource );
			}
			// The wizard calls succeed for this scanner's name and report RCSCANNER_NOTAVAILABLE
			// for any other.
			Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecScannerWizard( "Tests" ) );
			Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecScannerWizardByName( Name, "Tests", true ) );
			Assert.Equal( RECERR.RCSCANNER_NOTAVAILABLE, RecAPI.kRecScannerWizardByName( "Other scanner", "Tests", false ) );
			Scanner scanner = new Scanner( Name );
			Assert.False( scanner.Selected );
			scanner.Selected = true;
			Assert.True( scanner.Selected );
		}

		[Fact]
		public void ValuesAreCheckedAgainstTheCapabilities()
		{
			NameSource( 100 );
			using( Settings settings = new Settings( Settings.Base ) )
			{
				// Reading a scan parameter before a scanner is selected throws with
				// RCSCANNER_NOTAVAILABLE, and selecting an unlisted name throws
				// ScannerNotAvailable.
				Assert.Equal( RECERR.RCSCANNER_NOTAVAILABLE, Assert.Throws<SettingException>( () => settings.ScannerResolution ).rc );
				Assert.Throws<ScannerNotAvailable>( () => settings.ScannerSelected = "Another scanner" );
				settings.ScannerSelected = Name;
				// Resolution 250 is refused, and the value stays at 300.
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<SettingException>( () => settings.ScannerResolution = 250 ).rc );
				Assert.Equal( 300u, settings.ScannerResolution );

				// duplex needs the feeder, and leaving the feeder goes back to simplex
				Assert.Equal( RSDDX.RSDDX_SIMPLEX, settings.ScannerDuplexCapability );
				Assert.Throws<SettingException>( () => settings.ScannerDuplex = RSDDX.RSDDX_DUPLEX );
				settings.ScannerPaperSource = RSDPS.RSDPS_ADF;
				settings.ScannerDuplex = RSDDX.RSDDX_DUPLEX;
				settings.ScannerPaperSource = RSDPS.RSDPS_FLATBED;
				Assert.Equal( RSDDX.RSDDX_SIMPLEX, settings.ScannerDuplex );

				// legal paper fits the feeder but not the flatbed; A4 lies only upright
				Assert.True( settings.ScannerIsPaperSizeSupported( RSDPP.RSDPP_LEGAL, true, RSDPS.RSDPS_ADF ) );
				Assert.False( settings.ScannerIsPaperSizeSupported( RSDPP.RSDPP_LEGAL, true, RSDPS.RSDPS_FLATBED ) );
				// Supported sizes come as two parallel arrays, paired here with Zip. For the
				// flatbed, A4 is listed upright only and legal is missing, so choosing the
				// standard legal size throws.
				RecAPI.kRecGetScannerSizesSupported( settings.SID, out RSDPP[] papers, out RSDPO[] orientations, RSDPS.RSDPS_FLATBED );
				Assert.Contains( ( RSDPP.RSDPP_A4, RSDPO.RSDPO_PORTRAIT ), papers.Zip( orientations, ( p, o ) => ( p, o ) ) );
				Assert.DoesNotContain( ( RSDPP.RSDPP_A4, RSDPO.RSDPO_LANDSCAPE ), papers.Zip( orientations, ( p, o ) => ( p, o ) ) );
				Assert.DoesNotContain( RSDPP.RSDPP_LEGAL, papers );
				Assert.Throws<SettingException>( () => settings.ScannerPaperSize = settings.ScannerStandardPaperSize( RSDPP.RSDPP_LEGAL ) );

				// Brightness has a 0 to 255 value and a percentage view: 255 reads as 100 percent,
				// 101 percent is refused, and the default value 128 reads as 50 percent.
				Assert.Equal( 50u, settings.ScannerBrightnessPercentage );
				settings.ScannerBrightnessValue = 255;
				Assert.Equal( 100u, settings.ScannerBrightnessPercentage );
				Assert.Throws<SettingException>( () => settings.ScannerBrightnessPercentage = 101 );
				settings.ScannerSetToDefault();
				Assert.Equal( 128u, settings.ScannerBrightnessValue );
			}
		}

		[Fact]
		public void ScansPagesIntoPages()
		{
			NameSource( 100, 150 );
			Scanner scanner = new Scanner( Name );
			using( Page first = new Page( scanner ) )
			using( Page second = new Page( scanner ) )
			{
				// the defaults: 300 dpi, black and white
				IMG_INFO info = first[IMAGEINDEX.II_CURRENT].Info;
				// At 300 dpi each 100 dpi source pixel becomes three, so the 100 by 50 page gives
				// 300 by 150 and the 150-wide page gives 450.
				Assert.Equal( new[] { 300, 150, 300, 1 }, new[] { info.Size.cx, info.Size.cy, info.DPI.cx, info.BitsPerPixel } );
				Assert.Equal( 450, second[IMAGEINDEX.II_CURRENT].Info.Size.cx );
			}
			// Both source pages are used up, so a third Page fails with RCSCANNER_NOTREADY.
			Assert.Equal( RECERR.RCSCANNER_NOTREADY, Assert.Throws<CSDKException>( () => new Page( scanner ) ).RECERR );

			// a scanner's new collection starts with the base collection's scan parameters
			NameSource( 100 );
			// At 200 dpi and gray, the 100-pixel page becomes 200 pixels wide at 8 bits per pixel.
			Settings.Base.ScannerSelected = Name;
			Settings.Base.ScannerResolution = 200;
			Settings.Base.ScannerBitsPerSample = RSDII.RSDII_GRAY;
			try
			{
				using( Page page = new Page( new Scanner( Name ) ) )
				{
					IMG_INFO info = page[IMAGEINDEX.II_CURRENT].Info;
					Assert.Equal( new[] { 200, 200, 8 }, new[] { info.Size.cx, info.DPI.cx, info.BitsPerPixel } );
				}
			}
			finally
			{
				Settings.Base.ScannerSetToDefault();
			}
		}

		[Fact]
		public void ScansPagesToAFile()
		{
			NameSource( 100, 150, 200 );
			string output = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString( "N" ) + ".tif" );
			using( Settings settings = new Settings( Settings.Base ) )
			{
				settings.ScannerSelected = Name;
				settings.ScannerResolution = 200;
				settings.ScannerBitsPerSample = RSDII.RSDII_GRAY;

				// the flatbed takes one page, the feeder the rest, each at the scanner's resolution
				Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecScanPages( settings.SID, output, IMF_FORMAT.FF_TIF, null ) );
				Assert.Equal( new[] { 200 }, TiffWidths( output ) );
				using( Bitmap scanned = new Bitmap( output ) )
				{
					Assert.True( scanned.GetPixel( 10, 10 ).GetBrightness() < 0.1 );
					Assert.True( scanned.GetPixel( 190, 10 ).GetBrightness() > 0.9 );
				}
				settings.ScannerPaperSource = RSDPS.RSDPS_ADF;
				Assert.Equal( RSDAS.RSDAS_LOADED, settings.ScannerADF );
				Pages pages = new Pages();
				// The callback sees indexes 0 and 1 for the pages 150 and 200 pixels wide, which
				// come out 300 and 400 wide; the file is rewritten and holds only these two.
				Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecScanPages( settings.SID, output, IMF_FORMAT.FF_TIF_LZW, pages ) );
				Assert.Equal( new[] { 0, 1 }, pages.done );
				Assert.Equal( new[] { 300, 400 }, TiffWidths( output ) );

				// the feeder is empty now
				Assert.Equal( RSDAS.RSDAS_EMPTY, settings.ScannerADF );
				Assert.False( settings.ScannerIsReady );
				Assert.Equal( RECERR.RCSCANNER_NOTREADY, RecAPI.kRecScanPages( settings.SID, output, IMF_FORMAT.FF_TIF, null ) );

				// scans take the scanner's own values, set from the collection's when asked
				NameSource( 100, 100 );
				// ScannerSetBySettings copies the collection's 200 dpi into the scanner, and the
				// 100 dpi set afterwards does not reach it. The failed PNG scan still leaves a
				// page in the file, and its width of 200 shows it was scanned at 200 dpi.
				settings.ScannerParamSource = false;
				settings.ScannerSetBySettings();
				settings.ScannerResolution = 100;
				// a PNG file holds one page
				Assert.Equal( RECERR.RECERR_InvalidArgument, RecAPI.kRecScanPages( settings.SID, output, IMF_FORMAT.FF_PNG, null ) );
				using( Bitmap scanned = new Bitmap( output ) )
				{
					Assert.Equal( 200, scanned.Width );
				}
			}
			File.Delete( output );
		}

		[Fact]
		public void NoSourceMeansNoScanner()
		{
			// Clearing the variable removes the source, so the scanner cannot be reached.
			Environment.SetEnvironmentVariable( SourceVariable, null );
			using( Settings settings = new Settings( Settings.Base ) )
			{
				// Selecting the name throws ScannerNotAvailable, yet the name stays selected. The
				// interface is not ready, and both scanning and building a Page report
				// RCSCANNER_NOTAVAILABLE.
				Assert.Throws<ScannerNotAvailable>( () => settings.ScannerSelected = Name );
				Assert.Equal( Name, settings.ScannerSelected );
				Assert.False( settings.ScannerIsInterfaceReady );
				Assert.Equal( RECERR.RCSCANNER_NOTAVAILABLE, RecAPI.kRecScanPages( settings.SID, Path.Combine( Path.GetTempPath(), "none.tif" ), IMF_FORMAT.FF_TIF, null ) );
			}
			Assert.Equal( RECERR.RCSCANNER_NOTAVAILABLE, Assert.Throws<CSDKException>( () => new Page( new Scanner( Name ) ) ).RECERR );
		}
	}
}
