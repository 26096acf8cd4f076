using System;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;

namespace Galtarix.OmniPageCSDK.Example
{
	/// <summary>
	/// Starts the engine, prints its version and stops it again.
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
				return 0;
			}
			finally
			{
				RecAPI.kRecQuit();
			}
		}
	}
}
