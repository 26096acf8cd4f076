/*
 * Tests Page and its Image views on small drawn bitmaps whose pixels are known, reading results
 * back through GetArea pixel by pixel. Pages are made from bitmaps, files, ImageFile objects, byte
 * arrays, line arrays and blank sizes. They are then rotated, cropped, converted, deskewed,
 * despeckled, dilated, eroded, split as book pages and written to single-page and multipage files,
 * and checked again after reading back. Each page keeps a page file in the temp folder, and only a
 * limited number keep an open handle. Tests check that disposing removes the page file and that
 * more pages than that still read their own images.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.Objects;
using Xunit;
using static Galtarix.OmniPageCSDK.Tests.TestImages;
using Image = Galtarix.OmniPageCSDK.Objects.Image;

namespace Galtarix.OmniPageCSDK.Tests
{
	/// <summary>
	/// Pages and their images: loading, pixels, saving, processing and image files.
	/// </summary>
	[Collection( "Engine" )]
	public class ImageTests
	{
		/// <summary>
		/// ARGB integers, the same form Px returns, so pixels compare as plain numbers.
		/// </summary>
		static readonly int Black = Color.Black.ToArgb(), White = Color.White.ToArgb();
		const IMAGEINDEX Cur = IMAGEINDEX.II_CURRENT;

		/// <summary>
		/// A page of a 24-bit drawing at 150 dpi; the default one is 40 x 30, white, with a black box
		/// at (5, 4)-(15, 12) and a red square at (30, 20)-(34, 24).
		/// </summary>
		static Page Load( int width = 40, int height = 30, Action<Graphics> draw = null )
		{
			Bitmap bitmap = new Bitmap( width, height, PixelFormat.Format24bppRgb );
			using( Graphics g = Graphics.FromImage( bitmap ) )
			{
				g.Clear( Color.White );
				( draw ?? ( d => { d.FillRectangle( Brushes.Black, 5, 4, 10, 8 ); d.FillRectangle( Brushes.Red, 30, 20, 4, 4 ); } ) )( g );
			}
			// The declared 150 dpi and 24 bits let AssertDrawing check the metadata as well as the
			// pixels.
			return new Page( bitmap, new IMG_INFO { Size = new SIZE { cx = width, cy = height }, DPI = new SIZE { cx = 150, cy = 150 }, BitsPerPixel = 24 } );
		}

		/// <summary>
		/// Lines of text at the x positions given, turned clockwise by angle degrees.
		/// </summary>
		static Action<Graphics> Text( float angle, params int[] columns )
		{
			return g =>
			{
				// The rotation turns the whole drawing about the bitmap's top-left corner, so the
				// 13 lines of each column, at y 30 to 246 in steps of 18, come out at that angle.
				g.RotateTransform( angle );
				using( Font font = new Font( "DejaVu Sans", 11, FontStyle.Bold, GraphicsUnit.Pixel ) )
				{
					foreach( int x in columns )
					{
						for( int y = 30; y < 250; y += 18 )
						{
							g.DrawString( "Pack my box with five dozen jugs", font, Brushes.Black, x, y );
						}
					}
				}
			};
		}

		static Bitmap Whole( Page page, IMAGEINDEX index = Cur )
		{
			IMG_INFO info;
			return page[index].GetArea( out info );
		}

		static int Px( Page page, int x, int y, IMAGEINDEX index = Cur )
		{
			// Each call reads the whole image into a new bitmap, so several pixel checks mean
			// several reads, each seeing the latest changes.
			using( Bitmap bitmap = Whole( page, index ) )
			{
				return bitmap.GetPixel( x, y ).ToArgb();
			}
		}

		static int[] Info( Page page )
		{
			IMG_INFO i = page[Cur].Info;
			return new[] { i.Size.cx, i.Size.cy, i.DPI.cx, i.DPI.cy, i.BitsPerPixel };
		}

		static int BlackCount( Page page )
		{
			using( Bitmap b = Whole( page, IMAGEINDEX.II_BW ) )
			{
				// A pixel counts as black when its red component is 0.
				return Enumerable.Range( 0, b.Width * b.Height ).Count( i => b.GetPixel( i % b.Width, i / b.Width ).R == 0 );
			}
		}

		static void AssertDrawing( Page page )
		{
			Assert.Equal( new[] { 40, 30, 150, 150, 24 }, Info( page ) );
			Assert.Equal( new[] { Black, Color.Red.ToArgb(), White }, new[] { Px( page, 6, 5 ), Px( page, 31, 21 ), Px( page, 20, 20 ) } );
		}

		[Fact]
		public void PagesLoadInEveryFormAndDisposeTheirPageFiles()
		{
			// System.Drawing writes no resolution into its files, so the file is the engine's.
			string png = Temp( ".png" );
			Page frombitmap = Load();
			frombitmap[Cur].Save( png, IMF_FORMAT.FF_PNG, false, false );
			try
			{
				using( ImageFile file = new ImageFile( png, FILEOPENMODE.IMGF_READ, IMF_FORMAT.FF_PNG ) )
				{
					// Five pages of the same drawing: the bitmap, the PNG by path, the PNG as a
					// data stream, an open ImageFile and the file's bytes; the loop adds a copy of
					// the first.
					Page[] pages = { frombitmap, new Page( png, 0 ), new Page( png, 0, null, true ), new Page( file, 0 ),
						new Page( File.ReadAllBytes( png ), new COMPRESSED_IMG_INFO { format = IMF_FORMAT.FF_PNG } ) };
					// a data-stream page keeps its stream in its page file until it is freed
					pages[2].DecompressDataStream();
					pages[2].FreeDataStream();
					// Freeing the stream a second time is refused with RECERR_IP217.
					Assert.Equal( RECERR.RECERR_IP217, Assert.Throws<CSDKException>( () => pages[2].FreeDataStream() ).RECERR );
					foreach( Page page in pages.Append( new Page( pages[0] ) ) )
					{
						AssertDrawing( page );
						string pagefile = page.tempFileName;
						// Dispose is called twice so that a repeated call is shown to be harmless;
						// the page file must be gone afterwards.
						page.Dispose();
						page.Dispose();
						Assert.False( File.Exists( pagefile ) );
					}
				}
				// 8-bit grey lines padded to 4 bytes; 1-bit lines (1 = black); a blank page.
				using( Page grey = new Page( new byte[] { 0, 128, 255, 0, 64, 32, 16, 0 }, new IMG_INFO { Size = new SIZE { cx = 3, cy = 2 }, DPI = new SIZE { cx = 72, cy = 72 }, BitsPerPixel = 8 } ) )
				using( Page lines = new Page( new IMG_INFO { Size = new SIZE { cx = 8, cy = 2 }, DPI = new SIZE { cx = 72, cy = 72 }, BitsPerPixel = 1, BytesPerLine = 1 }, 0, new[] { new byte[] { 0x81 }, new byte[] { 0x18 } } ) )
				using( Page blank = new Page( 20, 10, 300, 300, 1 ) )
				{
					Assert.Equal( Color.FromArgb( 16, 16, 16 ).ToArgb(), Px( grey, 2, 1 ) );
					Assert.Equal( new[] { Black, White, Black }, new[] { Px( lines, 0, 0 ), Px( lines, 1, 0 ), Px( lines, 3, 1 ) } );
					Assert.True( blank.IsBlank );
					Assert.Equal( new[] { 20, 10, 300, 300, 1 }, Info( blank ) );
				}
			}
			finally
			{
				File.Delete( png );
			}
		}

		[Fact]
		public void LoadingMistakesThrowAndLeaveNoPageFile()
		{
			// Page files have random 8.3 names in the temp folder, which other programs share.
			string[] before = Directory.GetFiles( Path.GetTempPath() );
			Assert.Equal( RECERR.RECERR_FileNotFound, Assert.Throws<CSDKException>( () => new Page( Temp( ".png" ), 0 ) ).RECERR );
			IMG_INFO bw = new IMG_INFO { Size = new SIZE { cx = 8, cy = 3 }, BitsPerPixel = 1, BytesPerLine = 1 };
			// One line of bytes for a three-line image is refused with RECERR_InvalidArgument.
			Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => new Page( bw, 0, new[] { new byte[] { 1 } } ) ).RECERR );
			// Only files that are new since the start and named like page files count, so other
			// programs' files are left out.
			Assert.DoesNotContain( Directory.GetFiles( Path.GetTempPath() ).Except( before ), f => Regex.IsMatch( Path.GetFileName( f ), @"^[a-z0-9]{8}\.[a-z0-9]{3}$" ) );
		}

		[Fact]
		public void PixelsPaletteAndFlagsReadAndWriteThroughImages()
		{
			using( Page page = Load() )
			{
				int changes = 0;
				// The counter runs over all the edits below and is checked once at the end.
				page.ImageChanged += () => changes++;
				Image current = page[Cur];
				IMG_INFO info;
				// The 12 x 10 area from (4, 3) is halved to 6 x 5, so area pixel (1, 1) falls in
				// the black box and (0, 0) on white.
				using( Bitmap area = current.GetArea( Rect( 4, 3, 16, 13 ), new SIZE { cx = 6, cy = 5 }, out info ) )
				{
					Assert.Equal( new[] { 6, 5, Black, White }, new[] { area.Width, area.Height, area.GetPixel( 1, 1 ).ToArgb(), area.GetPixel( 0, 0 ).ToArgb() } );
				}
				// Lines bottom up and red first, as asked: the Bitmap shows them so.
				using( Bitmap ex = current.GetAreaEx( IMG_STRETCHMODE.STRETCH_DELETE, IMG_LINEORDER.BOTTOM_UP, IMG_RGBORDER.COLOR_RGB, true, IMG_PADDING.PAD_DWORDBOUNDARY, out info ) )
				{
					// The red pixel (31, 21) is read at row 29 - 21 = 8 and, with red and blue
					// swapped, shows as blue.
					Assert.Equal( Color.Blue.ToArgb(), ex.GetPixel( 31, 29 - 21 ).ToArgb() );
				}
				// A quarter turn to the right takes (x, y) to (29 - y, x), unflipped and in its colours.
				Bitmap turned;
				current.RotateArea( IMG_ROTATE.ROT_RIGHT, out info, out turned );
				// Red at (31, 21) lands at (29 - 21, 31) = (8, 31), and box pixel (6, 5) at (24,
				// 6) in the 30 x 40 result.
				Assert.Equal( new[] { 30, 40, Color.Red.ToArgb(), Black }, new[] { turned.Width, turned.Height, turned.GetPixel( 8, 31 ).ToArgb(), turned.GetPixel( 24, 6 ).ToArgb() } );
				// A rotation the engine refuses throws its error.
				Assert.Throws<CSDKException>( () => current.RotateArea( Rect( 50, 40, 60, 50 ), IMG_ROTATE.ROT_RIGHT, out _, out byte[] _ ) );
				Assert.Throws<CSDKException>( () => current.RotateArea( (IMG_ROTATE)77, out _, out byte[] _ ) );
				Assert.Equal( 1, page[IMAGEINDEX.II_BW].Info.BitsPerPixel );
				Assert.False( page[IMAGEINDEX.II_BW].IsPalette );

				// The flag is cleared first, so the check after PutImageArea shows that the writes
				// set it.
				page[IMG_FLAGS.IF_MODIFIED] = false;
				IMG_INFO dot = new IMG_INFO { Size = new SIZE { cx = 1, cy = 1 }, BitsPerPixel = 24, BytesPerLine = 4 };
				// Bytes 255, 0, 0 read back as blue, so pixel bytes are blue, green, red.
				// Stretched to 3 x 2, the green dot at (20, 12) covers (22, 13) but not (23, 13).
				page.PutImageArea( dot, new byte[] { 255, 0, 0, 0 }, 20, 10 );
				page.PutImageArea( dot, new byte[] { 0, 255, 0, 0 }, 20, 12, new SIZE { cx = 3, cy = 2 } );
				Assert.True( page[IMG_FLAGS.IF_MODIFIED] );
				Assert.Equal( new[] { Color.Blue.ToArgb(), White, Color.Lime.ToArgb(), White }, new[] { Px( page, 20, 10 ), Px( page, 21, 10 ), Px( page, 22, 13 ), Px( page, 23, 13 ) } );

				IntPtr bits;
				current.LockBitmap( true, out info, out bits );
				// Row 2 starts at BytesPerLine * 2 and pixel 2 sits 3 * 2 bytes into it. Byte 1 is
				// green, and zeroing it turns white to magenta.
				System.Runtime.InteropServices.Marshal.WriteByte( bits, (int)info.BytesPerLine * 2 + 3 * 2 + 1, 0 );
				current.UnlockBitmap();
				Assert.Equal( Color.Magenta.ToArgb(), Px( page, 2, 2 ) );

				// Only the resolution changes; size and bit depth stay as they were.
				page.SetResolution( new SIZE { cx = 200, cy = 100 } );
				Assert.Equal( new[] { 40, 30, 200, 100, 24 }, Info( page ) );
				Assert.Equal( 3, changes );
			}

			using( Page grey = new Page( 4, 4, 72, 72, 8 ) )
			{
				Assert.False( grey[Cur].IsPalette );
				// 256 RGB triples: entries 0 to 254 are grey steps and entry 255 is 0, 0, 255. The
				// blank page's pixels use index 255, which is why (3, 3) reads blue.
				byte[] palette = Enumerable.Range( 0, 768 ).Select( i => (byte)( i < 765 ? i / 3 : i == 767 ? 255 : 0 ) ).ToArray();
				grey.SetPalette( palette );
				Assert.True( grey[Cur].IsPalette );
				Assert.Equal( palette, grey[Cur].Palette );
				Assert.Equal( Color.Blue.ToArgb(), Px( grey, 3, 3 ) );
				// The harmless mistake: a palette shorter than 768 bytes is refused and changes nothing.
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => grey.SetPalette( new byte[10] ) ).RECERR );
				Assert.Equal( palette, grey[Cur].Palette );
			}
		}

		[Fact]
		public void ProcessingChangesThePageAsTheInputSays()
		{
			int slope;
			IMG_ROTATE rotate;
			using( Page text = Load( 500, 300, Text( 3, 40 ) ) )
			{
				text.DetectSkew( out slope, out rotate );
				Assert.InRange( slope, 40, 65 );
				text.Deskew( slope );
				// Skew is measured again after Deskew to see that the slope it found was taken
				// out.
				text.DetectSkew( out slope, out rotate );
				Assert.InRange( slope, -8, 8 );
				Assert.False( text.IsBlank );
			}

			using( Page page = Load() )
			{
				// After a right turn, point (6, 5) of the original maps to (24, 6) of the 30 x 40
				// image, and the box pixel is found there.
				page.Rotate( IMG_ROTATE.ROT_RIGHT );
				POINT[] corner = { new POINT { x = 6, y = 5 } };
				page[IMAGEINDEX.II_ORIGINAL].TransformCoordinates( Cur, corner );
				Assert.Equal( new[] { 24, 6, 30, 40, Black }, new[] { corner[0].x, corner[0].y, Info( page )[0], Info( page )[1], Px( page, 24, 6 ) } );
				page.Rotate( IMG_ROTATE.ROT_LEFT );
				page.InvertImageArea( Rect( 0, 0, 10, 10 ) );
				// The content is the inverted (0, 0)-(10, 10) and the box up to (15, 12); the red square
				// falls on the white side of the automatic threshold. 2 pixel margins.
				page.AutoCrop( 2, 2, 0 );
				// The content starts at the image corner, so the crop stays at (0, 0) and adds its
				// margins right and below: 15 + 2 by 12 + 2 gives 17 x 14. Pixel (6, 5) lies in
				// the inverted part of the box and is white, while (1, 1) is black.
				Assert.Equal( new[] { 17, 14, White, Black }, new[] { Info( page )[0], Info( page )[1], Px( page, 6, 5 ), Px( page, 1, 1 ) } );
				using( Page bw = page.ConvertToBW( IMG_CONVERSION.CNV_AUTO, 0, 0, IMG_RESENH.RE_NO ) )
				using( Page small = page[Cur].Transform( new SIZE { cx = 13, cy = 14 }, 8 ) )
				using( Page palette = page[Cur].TransformPalette() )
				{
					Assert.Equal( new[] { 1, 24 }, new[] { Info( bw )[4], Info( page )[4] } );
					// Scaled 17 to 13 across, its resolution scales with it.
					Assert.Equal( new[] { 13, 14, 115, 150, 8 }, Info( small ) );
					Assert.True( palette[Cur].IsPalette );
					// The converted page shares the source page's Settings object.
					Assert.Same( page.Settings, bw.Settings );
				}
			}

			// Copies between two pages both ways at once all finish.
			Page one = Load( 600, 400 ), two = Load( 600, 400 );
			// Two tasks copy and merge between the same two pages 200 times each at once, and the
			// 60-second limit turns a deadlock into a failed assertion.
			Assert.True( Task.WaitAll( new[] { Task.Run( () => { for( int i = 0; i < 200; i++ ) one.CopyTo( two ); } ),
				Task.Run( () => { for( int i = 0; i < 200; i++ ) two.MergeTo( one, 0 ); } ) }, 60000 ) );
			one.Dispose();
			two.Dispose();

			// A dot goes with despeckling; a 10 x 10 box grows and shrinks by a pixel each side, then moves.
			using( Page bw = new Page( 40, 30, 150, 150, 1 ) )
			{
				bw.Fill( Rect( 10, 10, 20, 20 ), 0, 0 );
				bw.Fill( Rect( 30, 5, 31, 6 ), 0, 0 );
				bw.Despeckle();
				// 10 x 10 = 100 black pixels remain once the single dot is gone. Square dilation
				// makes 12 x 12 = 144, and horizontal erosion trims that to 10 x 12 = 120.
				Assert.Equal( 100, BlackCount( bw ) );
				bw.Dilate( ERO_DIL_TYPE.ED_SQUARE );
				Assert.Equal( 144, BlackCount( bw ) );
				bw.Erode( ERO_DIL_TYPE.ED_HORZ );
				Assert.Equal( 120, BlackCount( bw ) );
				// The matrix shifts by (5, 3). After the erosion the box covers x 10 to 19 and y 9
				// to 20, so its top-left pixel moves to (15, 12), and (10, 9) is white.
				bw.TransformByMatrix( new double[] { 1, 0, 5, 0, 1, 3, 0, 0 } );
				Assert.Equal( new[] { Black, White }, new[] { Px( bw, 15, 12 ), Px( bw, 10, 9 ) } );
			}

			using( Page book = Load( 600, 300, Text( 0, 10, 320 ) ) )
			{
				// Text columns start at x 10 and 320 on a 600-wide page, and the left part of the
				// cut must end in the gap between them.
				CUT_INFO cut = book.DetectBook();
				Assert.InRange( cut.rectLeft.right, 240, 320 );
				Page left, right;
				book.CreateBookPages( out left, out right, cut );
				// The two halves together are as wide as the book page.
				Assert.Equal( 600, Info( left )[0] + Info( right )[0] );
				left.Dispose();
				right.Dispose();
			}
		}

		[Fact]
		public void PageImagesSaveToFilesAndImageFiles()
		{
			string tif = Temp( ".tif" ), png = Temp( ".png" ), g4 = Temp( ".tif" );
			try
			{
				using( Page page = Load() )
				{
					Image image = page[Cur];
					image.Save( tif, IMF_FORMAT.FF_TIF, false, false );
					// With true the save appends, so the file ends up with four pages: the plain
					// save, this LZW page, the page added through the ImageFile and the 7-wide
					// area, read as 40, 40, 40, 7.
					image.Save( tif, IMF_FORMAT.FF_TIF_LZW, true, false );
					image.SaveArea( png, Rect( 5, 4, 15, 12 ), IMF_FORMAT.FF_PNG, false );
					Assert.False( image.MatchFileFormat( IMF_FORMAT.FF_TIF_G4 ) );
					// A 24-bit image cannot be written as G4 as it is; with the last argument true
					// the save succeeds, and the file reads back at 1 bit per pixel.
					Assert.Equal( RECERR.RECERR_UnsupportedBitsPerPixel, Assert.Throws<CSDKException>( () => image.Save( g4, IMF_FORMAT.FF_TIF_G4, false, false ) ).RECERR );
					image.Save( g4, IMF_FORMAT.FF_TIF_G4, false, true );
					using( ImageFile file = new ImageFile( tif, FILEOPENMODE.IMGF_RDWR, IMF_FORMAT.FF_TIF ) )
					{
						image.Save( file, IMF_FORMAT.FF_TIF, true, false );
						image.SaveArea( file, Rect( 0, 0, 7, 9 ), IMF_FORMAT.FF_TIF, true );
					}
				}
				Assert.Equal( new[] { 40, 40, 40, 7 }, TiffWidths( tif ) );
				// Page 1 is the LZW copy, which must read back with the original pixels and 150
				// dpi.
				using( Page saved = new Page( tif, 1 ) )
				using( Page area = new Page( png, 0 ) )
				using( Page bw = new Page( g4, 0 ) )
				{
					AssertDrawing( saved );
					Assert.Equal( new[] { 10, 8, 150, 150, 24 }, Info( area ) );
					Assert.Equal( Black, Px( area, 0, 0 ) );
					Assert.Equal( 1, Info( bw )[4] );
				}
			}
			finally
			{
				File.Delete( tif );
				File.Delete( png );
				File.Delete( g4 );
			}
		}

		[Fact]
		public void MultipageImageFilesKeepTheirPageEdits()
		{
			string name = Temp( ".tif" ), other = Temp( ".tif" );
			Page[] pages = { new Page( 10, 5, 100, 100, 1 ), new Page( 20, 5, 100, 100, 8 ), new Page( 30, 5, 100, 100, 24 ) };
			try
			{
				using( ImageFile file = new ImageFile( name, FILEOPENMODE.IMGF_REWRITE, IMF_FORMAT.FF_TIF ) )
				using( ImageFile copy = new ImageFile( other, FILEOPENMODE.IMGF_REWRITE, IMF_FORMAT.FF_TIF ) )
				{
					for( int i = 0; i < 3; i++ )
					{
						// Inserting each page at 0 in reverse gives file the widths 10, 20, 30,
						// the same order copy gets by appending its LZW pages.
						file.InsertImage( pages[2 - i][Cur], 0, IMF_FORMAT.FF_TIF );
						copy.InsertImage( pages[i][Cur], i, IMF_FORMAT.FF_TIF_LZW );
					}
					IMG_INFO info;
					IMF_FORMAT format;
					copy.GetPageInfo( 2, out info, out format );
					Assert.Equal( new[] { 3, 30, 24 }, new[] { file.PageCount, info.Size.cx, info.BitsPerPixel } );
					Assert.Equal( IMF_FORMAT.FF_TIF_LZW, format );
					// The harmless mistake: a page index past the end.
					Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => file.GetPageInfo( 3, out info, out format ) ).RECERR );
				}
				Assert.Equal( new[] { 10, 20, 30 }, TiffWidths( name ) );
				using( ImageFile file = new ImageFile( name, FILEOPENMODE.IMGF_RDWR, IMF_FORMAT.FF_TIF ) )
				using( ImageFile copy = new ImageFile( other, FILEOPENMODE.IMGF_READ, IMF_FORMAT.FF_TIF ) )
				{
					// In widths, 10, 20, 30 loses page 0 and gains copy's page 0 (10) at index 2.
					// Page 0 is then replaced by copy's page 2 (30) and page 1 by the 10-wide
					// page, giving 30, 10, 10 as read after Pack.
					file.DeletePage( 0 );
					file.CopyPage( 2, copy, 0 );
					file.ReplacePage( 0, copy, 2 );
					file.ReplaceImage( pages[0][Cur], 1, IMF_FORMAT.FF_TIF );
					using( Page second = new Page( copy, 1 ) )
					{
						Assert.Equal( new[] { 20, 2 }, new[] { Info( second )[0], copy.PageIndex } );
					}
					// each page read keeps the compression it has in the file
					copy.GetPageInfo( 0, out IMG_INFO info, out IMF_FORMAT format );
					Assert.Equal( IMF_FORMAT.FF_TIF_LZW, format );
					// A TIFF has no PDF restrictions: all permissions are reported and
					// Engine.RECERR holds RecRestrictionsNotSetErr.
					Assert.Equal( PDF_RESTRICTIONS.PDF_PERMISSIONS_ALLOWED_ALL, copy.GetPDFRestrictions( 0 ) );
					Assert.Equal( RECERR.RecRestrictionsNotSetErr, Engine.RECERR );
				}
				ImageFile.Pack( name );
				Assert.Equal( new[] { 30, 10, 10 }, TiffWidths( name ) );
				Assert.True( ImageFile.IsMultipageFormat( IMF_FORMAT.FF_TIF_G4 ) );
				Assert.False( ImageFile.IsMultipageFormat( IMF_FORMAT.FF_PNG ) );
				var extensions = DCProject.GetSupportedExtension();
				// The extensions must be distinct and already in ordinal order.
				Assert.Equal( extensions.Distinct().OrderBy( e => e, StringComparer.Ordinal ), extensions );
				Assert.Contains( "tiff", extensions );
			}
			finally
			{
				File.Delete( name );
				File.Delete( other );
				Array.ForEach( pages, p => p.Dispose() );
			}
		}

		[Fact]
		public void MorePagesThanTheCacheKeepsEachAnswerWithItsOwnImage()
		{
			// Each page has its own width, 11 to 22, and horizontal dpi, 101 to 112, so a mixed-up
			// image shows in the info check.
			Page[] pages = Enumerable.Range( 1, 12 ).Select( i => new Page( 10 + i, 5, 100 + i, 100, 8 ) ).ToArray();
			for( int round = 0; round < 2; round++ )
			{
				for( int i = 0; i < pages.Length; i++ )
				{
					// Round 0 blackens pixel 0 and round 1 pixels 0 and 1, so at the end pixel 1
					// is black and pixel 2 white only if each page kept both of its own edits.
					pages[i].Fill( Rect( 0, 0, 1 + round, 1 ), 0, 0 );
					Assert.Equal( new[] { 11 + i, 101 + i }, new[] { Info( pages[i] )[0], Info( pages[i] )[2] } );
				}
			}
			// At most eight pages still hold an open handle, yet each page reads back its own
			// pixels below.
			Assert.True( pages.Count( p => p.hpage != IntPtr.Zero ) <= 8 );
			foreach( Page page in pages )
			{
				Assert.Equal( new[] { Black, White }, new[] { Px( page, 1, 0 ), Px( page, 2, 0 ) } );
				page.Dispose();
			}
		}
	}
}
