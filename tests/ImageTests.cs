using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using Galtarix.OmniPageCSDK.Objects;
using Xunit;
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
		/// 40 x 30 pixels at 150 dpi: white, a black box at (5, 4)-(15, 12) and a red square at (30, 20)-(34, 24).
		/// </summary>
		static Bitmap Drawing()
		{
			Bitmap bitmap = new Bitmap( 40, 30, PixelFormat.Format24bppRgb );
			bitmap.SetResolution( 150, 150 );
			using( Graphics g = Graphics.FromImage( bitmap ) )
			{
				g.Clear( Color.White );
				g.FillRectangle( Brushes.Black, 5, 4, 10, 8 );
				g.FillRectangle( Brushes.Red, 30, 20, 4, 4 );
			}
			return bitmap;
		}

		static string Temp( string extension )
		{
			return Path.Combine( Path.GetTempPath(), "imgtest" + Guid.NewGuid().ToString( "N" ) + extension );
		}

		static Bitmap Whole( Page page, IMAGEINDEX index = IMAGEINDEX.II_CURRENT )
		{
			IMG_INFO info;
			return page[index].GetArea( out info );
		}

		static void AssertDrawing( Page page )
		{
			IMG_INFO info = page[IMAGEINDEX.II_CURRENT].Info;
			Assert.Equal( new[] { 40, 30, 150, 150, 24 }, new[] { info.Size.cx, info.Size.cy, info.DPI.cx, info.DPI.cy, info.BitsPerPixel } );
			using( Bitmap bitmap = Whole( page ) )
			{
				Assert.Equal( Color.Black.ToArgb(), bitmap.GetPixel( 6, 5 ).ToArgb() );
				Assert.Equal( Color.Red.ToArgb(), bitmap.GetPixel( 31, 21 ).ToArgb() );
				Assert.Equal( Color.White.ToArgb(), bitmap.GetPixel( 20, 20 ).ToArgb() );
			}
		}

		[Fact]
		public void PagesLoadInEveryFormAndDisposeTheirPageFiles()
		{
			// System.Drawing writes no resolution into PNG files, so the file is the engine's.
			string png = Temp( ".png" );
			Bitmap drawing = Drawing();
			IMG_INFO info = new IMG_INFO { Size = new SIZE { cx = 40, cy = 30 }, DPI = new SIZE { cx = 150, cy = 150 }, BitsPerPixel = 24 };
			Page frombitmap = new Page( drawing, info );
			frombitmap[IMAGEINDEX.II_CURRENT].Save( png, IMF_FORMAT.FF_PNG, false, false );
			try
			{
				using( ImageFile file = new ImageFile( png, FILEOPENMODE.IMGF_READ, IMF_FORMAT.FF_PNG ) )
				{
					Page[] pages =
					{
						frombitmap,
						new Page( png, 0 ),
						new Page( png, 0, null, true ),
						new Page( File.ReadAllBytes( png ), new COMPRESSED_IMG_INFO { format = IMF_FORMAT.FF_PNG } ),
						new Page( file, 0 ),
					};
					pages = pages.Append( new Page( pages[0] ) ).ToArray();
					foreach( Page page in pages )
					{
						AssertDrawing( page );
						string pagefile = page.tempFileName;
						Assert.True( File.Exists( pagefile ) );
						page.Dispose();
						page.Dispose();
						Assert.False( File.Exists( pagefile ) );
					}
				}

				// Raw bytes: 2 lines of 8-bit grey, lines padded to 4 bytes.
				using( Page grey = new Page( new byte[] { 0, 128, 255, 0, 64, 32, 16, 0 }, new IMG_INFO { Size = new SIZE { cx = 3, cy = 2 }, DPI = new SIZE { cx = 72, cy = 72 }, BitsPerPixel = 8 } ) )
				using( Bitmap bitmap = Whole( grey ) )
				{
					Assert.Equal( Color.FromArgb( 128, 128, 128 ).ToArgb(), bitmap.GetPixel( 1, 0 ).ToArgb() );
					Assert.Equal( Color.FromArgb( 16, 16, 16 ).ToArgb(), bitmap.GetPixel( 2, 1 ).ToArgb() );
				}

				// Raw lines of 1 bit, 1 = black, and a blank page.
				IMG_INFO bw = new IMG_INFO { Size = new SIZE { cx = 8, cy = 2 }, DPI = new SIZE { cx = 200, cy = 200 }, BitsPerPixel = 1, BytesPerLine = 1 };
				using( Page lines = new Page( bw, 0, new[] { new byte[] { 0x81 }, new byte[] { 0x18 } } ) )
				using( Page blank = new Page( 20, 10, 300, 300, 1 ) )
				{
					Assert.Equal( 1, lines[IMAGEINDEX.II_BW].Info.BitsPerPixel );
					using( Bitmap bitmap = Whole( lines, IMAGEINDEX.II_BW ) )
					{
						Assert.Equal( Color.Black.ToArgb(), bitmap.GetPixel( 0, 0 ).ToArgb() );
						Assert.Equal( Color.White.ToArgb(), bitmap.GetPixel( 1, 0 ).ToArgb() );
						Assert.Equal( Color.Black.ToArgb(), bitmap.GetPixel( 3, 1 ).ToArgb() );
					}
					Assert.True( blank.IsBlank );
					Assert.Equal( 300, blank[IMAGEINDEX.II_CURRENT].Info.DPI.cx );
				}
			}
			finally
			{
				File.Delete( png );
			}
		}

		static readonly IMG_INFO Info150 = new IMG_INFO { Size = new SIZE { cx = 40, cy = 30 }, DPI = new SIZE { cx = 150, cy = 150 }, BitsPerPixel = 24 };

		static int Argb( Bitmap bitmap, int x, int y )
		{
			return bitmap.GetPixel( x, y ).ToArgb();
		}

		[Fact]
		public void PixelsPaletteAndFlagsReadAndWriteThroughImages()
		{
			using( Page page = new Page( Drawing(), Info150 ) )
			{
				int changes = 0;
				page.ImageChanged += () => changes++;
				Image current = page[IMAGEINDEX.II_CURRENT];
				IMG_INFO info;
				using( Bitmap area = current.GetArea( new RECT { left = 4, top = 3, right = 16, bottom = 13 }, new SIZE { cx = 6, cy = 5 }, out info ) )
				{
					Assert.Equal( new Size( 6, 5 ), area.Size );
					Assert.Equal( Color.Black.ToArgb(), Argb( area, 1, 1 ) );
					Assert.Equal( Color.White.ToArgb(), Argb( area, 0, 0 ) );
				}
				// Lines bottom up and red first, as asked: the Bitmap shows them so.
				using( Bitmap ex = current.GetAreaEx( IMG_STRETCHMODE.STRETCH_DELETE, IMG_LINEORDER.BOTTOM_UP, IMG_RGBORDER.COLOR_RGB, true, IMG_PADDING.PAD_DWORDBOUNDARY, out info ) )
				{
					Assert.Equal( Color.Blue.ToArgb(), Argb( ex, 31, 29 - 21 ) );
				}
				// A quarter turn to the right: (x, y) goes to (29 - y, x), unflipped and in its colours.
				Bitmap turned;
				current.RotateArea( IMG_ROTATE.ROT_RIGHT, out info, out turned );
				Assert.Equal( new Size( 30, 40 ), turned.Size );
				Assert.Equal( Color.Red.ToArgb(), Argb( turned, 29 - 21, 31 ) );
				Assert.Equal( Color.Black.ToArgb(), Argb( turned, 29 - 5, 6 ) );
				Assert.Equal( 150, (int)turned.HorizontalResolution );

				Image bw = page[IMAGEINDEX.II_BW];
				Assert.Equal( 1, bw.Info.BitsPerPixel );
				Assert.False( bw.IsPalette );
				page[IMG_FLAGS.IF_MODIFIED] = false;
				Assert.False( page[IMG_FLAGS.IF_MODIFIED] );

				// Pixels written at (20, 10), the second time scaled from 1 x 1 to 3 x 2.
				IMG_INFO dot = new IMG_INFO { Size = new SIZE { cx = 1, cy = 1 }, BitsPerPixel = 24, BytesPerLine = 4 };
				page.PutImageArea( dot, new byte[] { 255, 0, 0, 0 }, 20, 10 );
				page.PutImageArea( dot, new byte[] { 0, 255, 0, 0 }, 20, 12, new SIZE { cx = 3, cy = 2 } );
				using( Bitmap after = Whole( page ) )
				{
					Assert.Equal( Color.Blue.ToArgb(), Argb( after, 20, 10 ) );
					Assert.Equal( Color.White.ToArgb(), Argb( after, 21, 10 ) );
					Assert.Equal( Color.Lime.ToArgb(), Argb( after, 22, 13 ) );
					Assert.Equal( Color.White.ToArgb(), Argb( after, 23, 13 ) );
				}
				Assert.True( page[IMG_FLAGS.IF_MODIFIED] );

				// Direct access: a byte written while locked for writing stays.
				IntPtr bits;
				current.LockBitmap( true, out info, out bits );
				System.Runtime.InteropServices.Marshal.WriteByte( bits, (int)info.BytesPerLine * 2 + 3 * 2 + 1, 0 );
				current.UnlockBitmap();
				using( Bitmap after = Whole( page ) )
				{
					Assert.Equal( Color.Magenta.ToArgb(), Argb( after, 2, 2 ) );
				}

				page.SetResolution( new SIZE { cx = 200, cy = 100 } );
				Assert.Equal( 200, current.Info.DPI.cx );
				Assert.Equal( 100, current.Info.DPI.cy );
				Assert.Equal( 3, changes );
			}

			using( Page grey = new Page( 4, 4, 72, 72, 8 ) )
			{
				Assert.False( grey[IMAGEINDEX.II_CURRENT].IsPalette );
				byte[] palette = Enumerable.Range( 0, 768 ).Select( i => (byte)( i / 3 ) ).ToArray();
				palette[255 * 3] = 0;
				palette[255 * 3 + 1] = 0;
				grey.SetPalette( palette );
				Assert.True( grey[IMAGEINDEX.II_CURRENT].IsPalette );
				Assert.Equal( palette, grey[IMAGEINDEX.II_CURRENT].Palette );
				using( Bitmap bitmap = Whole( grey ) )
				{
					Assert.Equal( PixelFormat.Format8bppIndexed, bitmap.PixelFormat );
					Assert.Equal( Color.Blue.ToArgb(), Argb( bitmap, 3, 3 ) );
				}
				// The harmless mistake: a palette shorter than 768 bytes is refused and changes nothing.
				CSDKException error = Assert.Throws<CSDKException>( () => grey.SetPalette( new byte[10] ) );
				Assert.Equal( RECERR.RECERR_InvalidArgument, error.RECERR );
				Assert.Equal( palette, grey[IMAGEINDEX.II_CURRENT].Palette );
			}
		}

		static Bitmap Text( int width, int height, float angle, params int[] columns )
		{
			Bitmap bitmap = new Bitmap( width, height, PixelFormat.Format24bppRgb );
			bitmap.SetResolution( 150, 150 );
			using( Graphics g = Graphics.FromImage( bitmap ) )
			using( Font font = new Font( "DejaVu Sans", 11, FontStyle.Bold, GraphicsUnit.Pixel ) )
			{
				g.Clear( Color.White );
				g.RotateTransform( angle );
				foreach( int x in columns )
				{
					for( int y = 30; y < height - 40; y += 18 )
					{
						g.DrawString( "Pack my box with five dozen jugs", font, Brushes.Black, x, y );
					}
				}
			}
			return bitmap;
		}

		static Page Load( Bitmap bitmap )
		{
			return new Page( bitmap, new IMG_INFO { Size = new SIZE { cx = bitmap.Width, cy = bitmap.Height }, DPI = new SIZE { cx = 150, cy = 150 }, BitsPerPixel = 24 } );
		}

		static int Black( Page page )
		{
			using( Bitmap bitmap = Whole( page, IMAGEINDEX.II_BW ) )
			{
				return Enumerable.Range( 0, bitmap.Width * bitmap.Height ).Count( i => bitmap.GetPixel( i % bitmap.Width, i / bitmap.Width ).R == 0 );
			}
		}

		[Fact]
		public void ProcessingChangesThePageAsTheInputSays()
		{
			int slope;
			IMG_ROTATE rotate;
			using( Page text = Load( Text( 500, 400, 3, 40 ) ) )
			{
				text.DetectSkew( out slope, out rotate );
				Assert.InRange( slope, 40, 65 );
				text.Deskew( slope );
				text.DetectSkew( out slope, out rotate );
				Assert.InRange( slope, -8, 8 );
				Assert.False( text.IsBlank );
			}

			using( Page page = Load( Drawing() ) )
			{
				page.Rotate( IMG_ROTATE.ROT_RIGHT );
				POINT[] corner = { new POINT { x = 6, y = 5 } };
				page[IMAGEINDEX.II_ORIGINAL].TransformCoordinates( IMAGEINDEX.II_CURRENT, corner );
				Assert.Equal( new[] { 24, 6 }, new[] { corner[0].x, corner[0].y } );
				using( Bitmap bitmap = Whole( page ) )
				{
					Assert.Equal( new Size( 30, 40 ), bitmap.Size );
					Assert.Equal( Color.Black.ToArgb(), Argb( bitmap, 24, 6 ) );
				}
				page.Rotate( IMG_ROTATE.ROT_LEFT );
				page.InvertImageArea( new RECT { left = 0, top = 0, right = 10, bottom = 10 } );
				page.AutoCrop( 2, 2, 0 );
				using( Bitmap bitmap = Whole( page ) )
				{
					// The content is the inverted (0, 0)-(10, 10) and the box up to (15, 12); the red
					// square falls on the white side of the automatic threshold. 2 pixel margins.
					Assert.Equal( new Size( 17, 14 ), bitmap.Size );
					Assert.Equal( Color.White.ToArgb(), Argb( bitmap, 6, 5 ) );
					Assert.Equal( Color.Black.ToArgb(), Argb( bitmap, 1, 1 ) );
				}
				using( Page bw = page.ConvertToBW( IMG_CONVERSION.CNV_AUTO, 0, 0, IMG_RESENH.RE_NO ) )
				using( Page small = page[IMAGEINDEX.II_CURRENT].Transform( new SIZE { cx = 13, cy = 14 }, 8 ) )
				using( Page palette = page[IMAGEINDEX.II_CURRENT].TransformPalette() )
				{
					Assert.Equal( 1, bw[IMAGEINDEX.II_CURRENT].Info.BitsPerPixel );
					Assert.Equal( 24, page[IMAGEINDEX.II_CURRENT].Info.BitsPerPixel );
					Assert.Equal( new[] { 13, 14, 8 }, new[] { small[IMAGEINDEX.II_CURRENT].Info.Size.cx, small[IMAGEINDEX.II_CURRENT].Info.Size.cy, small[IMAGEINDEX.II_CURRENT].Info.BitsPerPixel } );
					Assert.True( palette[IMAGEINDEX.II_CURRENT].IsPalette );
					Assert.Same( page.Settings, bw.Settings );
				}
			}

			// Black-and-white: a dot goes with despeckling, a 10 x 10 box grows and shrinks by a pixel each side.
			using( Page bw = new Page( 40, 30, 150, 150, 1 ) )
			{
				bw.Fill( new RECT { left = 10, top = 10, right = 20, bottom = 20 }, 0, 0 );
				bw.Fill( new RECT { left = 30, top = 5, right = 31, bottom = 6 }, 0, 0 );
				bw.Despeckle();
				Assert.Equal( 100, Black( bw ) );
				bw.Dilate( ERO_DIL_TYPE.ED_SQUARE );
				Assert.Equal( 144, Black( bw ) );
				bw.Erode( ERO_DIL_TYPE.ED_HORZ );
				Assert.Equal( 120, Black( bw ) );
				bw.TransformByMatrix( new double[] { 1, 0, 5, 0, 1, 3, 0, 0 } );
				Assert.Equal( Color.Black.ToArgb(), Argb( Whole( bw ), 10 + 5, 9 + 3 ) );
				Assert.Equal( Color.White.ToArgb(), Argb( Whole( bw ), 10, 9 ) );
			}

			using( Page book = Load( Text( 600, 300, 0, 10, 320 ) ) )
			{
				CUT_INFO cut = book.DetectBook();
				Assert.InRange( cut.rectLeft.right, 240, 320 );
				Page left, right;
				book.CreateBookPages( out left, out right, cut );
				Assert.Equal( 600, left[IMAGEINDEX.II_CURRENT].Info.Size.cx + right[IMAGEINDEX.II_CURRENT].Info.Size.cx );
				left.Dispose();
				right.Dispose();
			}
		}

		static int[] Widths( string name )
		{
			using( ImageFile file = new ImageFile( name, FILEOPENMODE.IMGF_READ, IMF_FORMAT.FF_TIF ) )
			{
				return Enumerable.Range( 0, file.PageCount ).Select( i => { IMG_INFO info; IMF_FORMAT format; file.GetPageInfo( i, out info, out format ); return info.Size.cx; } ).ToArray();
			}
		}

		[Fact]
		public void PageImagesSaveToFilesAndImageFiles()
		{
			string tif = Temp( ".tif" ), png = Temp( ".png" ), g4 = Temp( ".tif" );
			try
			{
				using( Page page = Load( Drawing() ) )
				{
					Image image = page[IMAGEINDEX.II_CURRENT];
					image.Save( tif, IMF_FORMAT.FF_TIF, false, false );
					image.Save( tif, IMF_FORMAT.FF_TIF_LZW, true, false );
					image.SaveArea( png, new RECT { left = 5, top = 4, right = 15, bottom = 12 }, IMF_FORMAT.FF_PNG, false );
					Assert.False( image.MatchFileFormat( IMF_FORMAT.FF_TIF_G4 ) );
					CSDKException error = Assert.Throws<CSDKException>( () => image.Save( g4, IMF_FORMAT.FF_TIF_G4, false, false ) );
					Assert.Equal( RECERR.RECERR_UnsupportedBitsPerPixel, error.RECERR );
					image.Save( g4, IMF_FORMAT.FF_TIF_G4, false, true );
					using( ImageFile file = new ImageFile( tif, FILEOPENMODE.IMGF_RDWR, IMF_FORMAT.FF_TIF ) )
					{
						image.Save( file, IMF_FORMAT.FF_TIF, true, false );
						image.SaveArea( file, new RECT { left = 0, top = 0, right = 7, bottom = 9 }, IMF_FORMAT.FF_TIF, true );
					}
				}
				Assert.Equal( new[] { 40, 40, 40, 7 }, Widths( tif ) );
				using( Page saved = new Page( tif, 1 ) )
				using( Page area = new Page( png, 0 ) )
				using( Page bw = new Page( g4, 0 ) )
				{
					AssertDrawing( saved );
					Assert.Equal( Color.Black.ToArgb(), Argb( Whole( area ), 0, 0 ) );
					Assert.Equal( new Size( 10, 8 ), Whole( area ).Size );
					Assert.Equal( 1, bw[IMAGEINDEX.II_CURRENT].Info.BitsPerPixel );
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
						file.InsertImage( pages[2 - i][IMAGEINDEX.II_CURRENT], 0, IMF_FORMAT.FF_TIF );
						copy.InsertImage( pages[i][IMAGEINDEX.II_CURRENT], i, IMF_FORMAT.FF_TIF_LZW );
					}
					Assert.Equal( 3, file.PageCount );
					IMG_INFO info;
					IMF_FORMAT format;
					copy.GetPageInfo( 2, out info, out format );
					Assert.Equal( new[] { 30, 24 }, new[] { info.Size.cx, (int)info.BitsPerPixel } );
					Assert.Equal( IMF_FORMAT.FF_TIF_LZW, format );
					// The harmless mistake: a page index past the end.
					Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => file.GetPageInfo( 3, out info, out format ) ).RECERR );
				}
				Assert.Equal( new[] { 10, 20, 30 }, Widths( name ) );
				using( ImageFile file = new ImageFile( name, FILEOPENMODE.IMGF_RDWR, IMF_FORMAT.FF_TIF ) )
				using( ImageFile copy = new ImageFile( other, FILEOPENMODE.IMGF_READ, IMF_FORMAT.FF_TIF ) )
				{
					file.DeletePage( 0 );
					file.CopyPage( 2, copy, 0 );
					file.ReplacePage( 0, copy, 2 );
					file.ReplaceImage( pages[0][IMAGEINDEX.II_CURRENT], 1, IMF_FORMAT.FF_TIF );
					using( Page second = new Page( copy, 1 ) )
					{
						Assert.Equal( 20, second[IMAGEINDEX.II_CURRENT].Info.Size.cx );
						Assert.Equal( 2, copy.PageIndex );
					}
					PDF_RESTRICTIONS restrictions = copy.GetPDFRestrictions( 0 );
					Assert.Equal( PDF_RESTRICTIONS.PDF_PERMISSIONS_ALLOWED_ALL, restrictions );
					Assert.Equal( RECERR.RecRestrictionsNotSetErr, Engine.RECERR );
				}
				ImageFile.Pack( name );
				Assert.Equal( new[] { 30, 10, 10 }, Widths( name ) );
				Assert.True( ImageFile.IsMultipageFormat( IMF_FORMAT.FF_TIF_G4 ) );
				Assert.False( ImageFile.IsMultipageFormat( IMF_FORMAT.FF_PNG ) );
				var extensions = DCProject.GetSupportedExtension();
				Assert.Equal( extensions.Distinct().OrderBy( e => e, StringComparer.Ordinal ), extensions );
				Assert.Contains( "tiff", extensions );
			}
			finally
			{
				File.Delete( name );
				File.Delete( other );
				foreach( Page page in pages )
				{
					page.Dispose();
				}
			}
		}

		[Fact]
		public void LoadingMistakesThrowAndLeaveNoPageFile()
		{
			string png = Temp( ".png" );
			Drawing().Save( png, ImageFormat.Png );
			try
			{
				int before = Directory.GetFiles( Path.GetTempPath() ).Length;
				CSDKException error = Assert.Throws<CSDKException>( () => new Page( png, 1 ) );
				Assert.Equal( RECERR.RECERR_InvalidArgument, error.RECERR );
				error = Assert.Throws<CSDKException>( () => new Page( png + ".missing", 0 ) );
				Assert.Equal( RECERR.RECERR_FileNotFound, error.RECERR );
				IMG_INFO bw = new IMG_INFO { Size = new SIZE { cx = 8, cy = 3 }, BitsPerPixel = 1, BytesPerLine = 1 };
				error = Assert.Throws<CSDKException>( () => new Page( bw, 0, new[] { new byte[] { 1 } } ) );
				Assert.Equal( RECERR.RECERR_InvalidArgument, error.RECERR );
				Assert.Equal( before, Directory.GetFiles( Path.GetTempPath() ).Length );
			}
			finally
			{
				File.Delete( png );
			}
		}

		[Fact]
		public void MorePagesThanTheCacheKeepsEachAnswerWithItsOwnImage()
		{
			Page[] pages = Enumerable.Range( 1, 12 ).Select( i => new Page( 10 + i, 5, 100 + i, 100, 8 ) ).ToArray();
			for( int round = 0; round < 2; round++ )
			{
				for( int i = 0; i < pages.Length; i++ )
				{
					pages[i].Fill( new RECT { left = 0, top = 0, right = 1 + round, bottom = 1 }, 0, 0 );
					IMG_INFO info = pages[i][IMAGEINDEX.II_CURRENT].Info;
					Assert.Equal( 11 + i, info.Size.cx );
					Assert.Equal( 101 + i, info.DPI.cx );
				}
			}
			Assert.True( pages.Count( p => p.hpage != IntPtr.Zero ) <= 8 );
			foreach( Page page in pages )
			{
				using( Bitmap bitmap = Whole( page ) )
				{
					Assert.Equal( Color.Black.ToArgb(), bitmap.GetPixel( 1, 0 ).ToArgb() );
					Assert.Equal( Color.White.ToArgb(), bitmap.GetPixel( 2, 0 ).ToArgb() );
				}
				page.Dispose();
			}
		}
	}
}
