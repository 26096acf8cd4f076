/*
 * Starts Example.exe under mono in the test assembly's folder with the given arguments, reads all
 * of its standard output and fails unless the exit code is 0. The facts check the version line
 * with no argument, the size line for a generated TIFF and the recognised text of a drawn page,
 * and each deletes the image it made.
 */
using System;
using System.Diagnostics;
using System.IO;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using Galtarix.OmniPageCSDK.Objects;
using Xunit;

namespace Galtarix.OmniPageCSDK.Tests
{
	/// <summary>
	/// Runs the example program in its own process, as the README says.
	/// </summary>
	[Collection( "Engine" )]
	public class ExampleTests
	{
		static string RunExample( params string[] args )
		{
			string folder = Path.GetDirectoryName( typeof( ExampleTests ).Assembly.Location );
			ProcessStartInfo start = new ProcessStartInfo( "mono", "Example.exe " + string.Join( " ", args ) );
			start.WorkingDirectory = folder;
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			using( Process process = Process.Start( start ) )
			{
				// The output is read to the end before WaitForExit, so a full pipe cannot stall
				// the child process.
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				Assert.Equal( 0, process.ExitCode );
				return output;
			}
		}

		[Fact]
		public void ExamplePrintsTheEngineVersion()
		{
			Assert.Contains( "Engine version: " + RecAPI.RECAPI_VERSION, RunExample() );
		}

		[Fact]
		public void ExamplePrintsTheSizeAndResolutionOfTheImageNamed()
		{
			// The name is unique, and the file sits in the system temp folder because this class
			// has no TempFolder.
			string name = Path.Combine( Path.GetTempPath(), "example" + Guid.NewGuid().ToString( "N" ) + ".tif" );
			using( Page page = new Page( 64, 48, 200, 100, 8 ) )
			{
				page[IMAGEINDEX.II_CURRENT].Save( name, IMF_FORMAT.FF_TIF, false, false );
			}
			try
			{
				Assert.Contains( "Image: 64 x 48 pixels, 200 x 100 dpi, 8 bits per pixel", RunExample( name ) );
			}
			finally
			{
				File.Delete( name );
			}
		}

		[Fact]
		public void ExamplePrintsTheTextOfAnImage()
		{
			string file = TestImages.DrawText( RecognitionTests.Text );
			Assert.EndsWith( "\n" + RecognitionTests.Text, RunExample( file ) );
			File.Delete( file );
		}
	}
}
