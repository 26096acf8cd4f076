using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.Objects;

namespace Galtarix.OmniPageCSDK.Tests
{
	/// <summary>
	/// What the test classes draw and read back: pages and image files of drawings and text.
	/// </summary>
	static class TestImages
	{
		public static RECT Rect( int l, int t, int r, int b )
		{
			return new RECT { left = l, top = t, right = r, bottom = b };
		}

		/// <summary>
		/// A new temporary file name ending in suffix.
		/// </summary>
		public static string Temp( string suffix )
		{
			return Path.Combine( Path.GetTempPath(), "kapitest" + Guid.NewGuid().ToString( "N" ) + suffix );
		}

		/// <summary>
		/// A page of what draw paints on a white width x height image (as PNG: the engine takes it for 300 dpi).
		/// </summary>
		public static Page Drawn( Action<Graphics> draw, int width = 600, int height = 400 )
		{
			using( Bitmap bitmap = new Bitmap( width, height, PixelFormat.Format24bppRgb ) )
			using( MemoryStream png = new MemoryStream() )
			{
				using( Graphics g = Graphics.FromImage( bitmap ) )
				{
					g.Clear( Color.White );
					draw( g );
				}
				bitmap.Save( png, ImageFormat.Png );
				return new Page( png.ToArray(), new COMPRESSED_IMG_INFO { format = IMF_FORMAT.FF_PNG } );
			}
		}

		/// <summary>
		/// The lines in black DejaVu Sans of size pixels, one every step pixels down from (x, y).
		/// </summary>
		public static void Lines( Graphics g, string[] lines, float size, float x, float y, float step )
		{
			using( Font font = new Font( "DejaVu Sans", size, GraphicsUnit.Pixel ) )
			{
				for( int i = 0; i < lines.Length; i++ )
				{
					g.DrawString( lines[i], font, Brushes.Black, x, y + step * i );
				}
			}
		}

		/// <summary>
		/// Draws the lines of text in black DejaVu Sans on white into a PNG file of 300 dpi, 640 pixels
		/// wide and 60 a line (a new temporary one when file is null), and returns its path.
		/// </summary>
		public static string DrawText( string text, string file = null )
		{
			file = file ?? Temp( ".png" );
			string[] lines = text.TrimEnd( '\n' ).Split( '\n' );
			using( Bitmap bitmap = new Bitmap( 640, 40 + 60 * lines.Length, PixelFormat.Format24bppRgb ) )
			{
				bitmap.SetResolution( 300, 300 );
				using( Graphics graphics = Graphics.FromImage( bitmap ) )
				{
					graphics.Clear( Color.White );
					Lines( graphics, lines, 36, 20, 20, 60 );
				}
				bitmap.Save( file, ImageFormat.Png );
			}
			return file;
		}

		/// <summary>
		/// The widths of the pages of a TIFF file.
		/// </summary>
		public static int[] TiffWidths( string name )
		{
			using( ImageFile file = new ImageFile( name, FILEOPENMODE.IMGF_READ, IMF_FORMAT.FF_TIF ) )
			{
				return Enumerable.Range( 0, file.PageCount ).Select( i => { file.GetPageInfo( i, out IMG_INFO info, out IMF_FORMAT format ); return info.Size.cx; } ).ToArray();
			}
		}
	}

	/// <summary>
	/// A test class with a new temporary folder of its own, deleted with all it holds after each test.
	/// </summary>
	public abstract class TempFolder : IDisposable
	{
		protected readonly string folder = Path.Combine( Path.GetTempPath(), "kapitest" + Guid.NewGuid().ToString( "N" ) );

		protected TempFolder()
		{
			Directory.CreateDirectory( folder );
		}

		public void Dispose()
		{
			Directory.Delete( folder, true );
		}
	}
}
