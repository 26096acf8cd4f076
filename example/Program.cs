using System;
using System.Text;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using Galtarix.OmniPageCSDK.Objects;

namespace Galtarix.OmniPageCSDK.Example
{
	/// <summary>
	/// Starts the engine, prints its version, prints the text of the image named on the command
	/// line, if any, and stops the engine again.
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
						PrintText( page );
					}
				}
				return 0;
			}
			finally
			{
				RecAPI.kRecQuit();
			}
		}

		/// <summary>
		/// Recognises the page and prints its text, a line per text line.
		/// </summary>
		static void PrintText( Page page )
		{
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
