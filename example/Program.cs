using System;
using System.Text;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using Galtarix.OmniPageCSDK.Objects;

namespace Galtarix.OmniPageCSDK.Example
{
	/// <summary>
	/// Starts the engine, prints its version, loads the image file named on the command line (if
	/// any) into a Page, prints its size and resolution, locates its zones, prints its text, and
	/// stops the engine again.
	/// </summary>
	public static class Program
	{
		public static int Main( string[] args )
		{
			RECERR rc = RecAPI.kRecInit( "Galtarix", "Example" );
			if( rc < 0 )
			{
				Console.Error.WriteLine( "The engine did not start: " + rc );
				return 1;
			}
			try
			{
				Console.WriteLine( "Engine version: " + Settings.Version );
				if( args.Length > 0 )
				{
					using( Page page = new Page( args[0], 0 ) )
					{
						IMG_INFO info = page[IMAGEINDEX.II_CURRENT].Info;
						Console.WriteLine( "Image: {0} x {1} pixels, {2} x {3} dpi, {4} bits per pixel", info.Size.cx, info.Size.cy, info.DPI.cx, info.DPI.cy, info.BitsPerPixel );
						PrintText( page );
					}
				}
				return 0;
			}
			catch( CSDKException error )
			{
				Console.Error.WriteLine( "The page could not be read: " + error.RECERR );
				return 1;
			}
			finally
			{
				RecAPI.kRecQuit();
			}
		}

		/// <summary>
		/// Locates the zones of the page, recognises it and prints its text, a line per text line.
		/// </summary>
		static void PrintText( Page page )
		{
			page.LocateZones();
			page.Recognize();
			StringBuilder text = new StringBuilder();
			foreach( LETTER letter in page[IMAGEINDEX.II_CURRENT].GetLetters() )
			{
				text.Append( letter.code );
				if( ( letter.info & LETTERINFO.R_ENDOFLINE ) != 0 )
				{
					text.Append( '\n' );
				}
			}
			Console.Write( text );
		}
	}
}
