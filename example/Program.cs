using System;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using Galtarix.OmniPageCSDK.Objects;

namespace Galtarix.OmniPageCSDK.Example
{
	/// <summary>
	/// Starts the engine, prints its version, loads the image file named on the command line (if
	/// any) into a Page and prints its size and resolution, and stops the engine again.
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
					}
				}
				return 0;
			}
			catch( CSDKException error )
			{
				Console.Error.WriteLine( "The image did not load: " + error.RECERR );
				return 1;
			}
			finally
			{
				RecAPI.kRecQuit();
			}
		}
	}
}
