/*
 * Checks settings collections against the engine: a restart with a version check, collections from
 * Settings.Base keeping their own values, copies and defaults, the settings tree built from
 * SettingNode objects, and settings files saved and loaded both on disk and through an IOStreamCB
 * that keeps them in memory. It also checks per-collection handprint, thumbnail and training file
 * values, and the errors for unknown names. The class joins the xUnit "Engine" collection, so its
 * tests run one at a time with the other classes of that collection and share one engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using Galtarix.OmniPageCSDK.Objects;
using Xunit;

namespace Galtarix.OmniPageCSDK.Tests
{
	/// <summary>
	/// Engine start, settings collections, the settings tree, settings files and their errors.
	/// </summary>
	[Collection( "Engine" )]
	public class SettingsTests
	{
		[Fact]
		public void EngineRestartsAndReportsItsVersion()
		{
			Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecQuit() );
			// Quit then init restarts the shared engine; any non-negative init result counts as
			// success, so results above zero pass too.
			Assert.True( RecAPI.kRecInit( "Galtarix", "Tests" ) >= 0 );
			Assert.Equal( RecAPI.RECAPI_VERSION, Settings.Version );
			using( Settings settings = new Settings( Settings.Base ) )
			{
				settings.TimeOut = 1234;
				Assert.Equal( 1234u, settings.TimeOut );
			}
		}

		[Fact]
		public void CollectionsKeepTheirOwnValuesAndCopies()
		{
			Settings first = new Settings( Settings.Base );
			// 3000000000 is above int.MaxValue (2147483647) but fits the uint TimeOut, so the
			// round trip shows the value is not cut to a signed int.
			first.TimeOut = 3000000000;
			first.MORFax = true;
			// Create gives a copy holding first's values, while a collection new from
			// Settings.Base starts at the defaults 0 and false.
			using( Settings copy = first.Create() )
			using( Settings other = new Settings( Settings.Base ) )
			{
				Assert.Equal( 3000000000u, copy.TimeOut );
				Assert.True( copy.MORFax );
				Assert.Equal( 0u, other.TimeOut );
				Assert.False( other.MORFax );
				// Changing the copy by name leaves first at 3000000000, so the copy has storage of
				// its own.
				copy.SetInteger( "Kernel.TimeOut", 5 );
				Assert.Equal( 3000000000u, first.TimeOut );
				Assert.Equal( 5, copy.GetInteger( "Kernel.TimeOut" ) );
			}
			// After Dispose the wrapper reports Valid false and its properties throw
			// ObjectDisposedException.
			first.Dispose();
			Assert.False( first.Valid );
			Assert.Throws<ObjectDisposedException>( () => first.TimeOut );

			SettingCollection a = new SettingCollection();
			SettingCollection b = new SettingCollection();
			a["Kernel.TimeOut"].IntValue = 77;
			Assert.Equal( 77, a["Kernel.TimeOut"].IntValue );
			Assert.Equal( 0, b["Kernel.TimeOut"].IntValue );
		}

		[Fact]
		public void DefaultsStayWhileValuesChange()
		{
			using( Settings settings = new Settings( Settings.Base ) )
			{
				settings.TimeOut = 42;
				// Settings.Default still gives the default 0 after this collection's TimeOut
				// became 42.
				Assert.Equal( 0, (int)Settings.Default["Kernel.TimeOut"] );
				Assert.Equal( 42, (int)settings["Kernel.TimeOut"] );

				SettingCollection collection = new SettingCollection();
				SettingNode node = collection["Kernel.TimeOut"];
				node.IntValue = 9;
				// A node moved off its default reports IsDefault false while DefaultIntValue stays
				// 0; SetToDefault brings back both value and flag.
				Assert.False( node.IsDefault );
				Assert.Equal( 0, node.DefaultIntValue );
				node.SetToDefault( false );
				Assert.True( node.IsDefault );
				Assert.Equal( 0, node.IntValue );
			}
		}

		[Fact]
		public void TreeIsBrowsedCreatedClonedAndDeleted()
		{
			SettingCollection collection = new SettingCollection();
			Assert.Contains( "Kernel.TimeOut", collection["Kernel"].Cast<SettingNode>().Select( n => n.Name ) );

			// A dotted name on the collection makes a new branch; the child made on it gets the
			// parent's name as prefix and, from its value 5, the integer type.
			SettingNode parent = new SettingNode( collection, "Tests.Tree", STSFLAGS.STSF_USER2, 0 );
			SettingNode child = new SettingNode( parent, "Count", STSFLAGS.STSF_USER1 | STSFLAGS.STSF_USER2, 5 );
			Assert.Equal( "Tests.Tree.Count", child.Name );
			Assert.Equal( STSTYPES.STSTYPES_INT, child.Type );
			Assert.Equal( STSFLAGS.STSF_USER1 | STSFLAGS.STSF_USER2, child.Flags );
			Assert.Equal( new[] { "Tests.Tree.Count" }, parent.Cast<SettingNode>().Select( n => n.Name ) );

			// Clone makes a sibling named "Copy" under the same parent, copying the value 5 and
			// keeping the source node as CloneOrigin.
			child.Clone( "Copy" );
			SettingNode clone = parent["Copy"];
			Assert.Equal( "Tests.Tree.Count", clone.CloneOrigin.Name );
			Assert.Equal( 5, clone.IntValue );

			child.Delete( false );
			Assert.Equal( new[] { "Tests.Tree.Copy" }, parent.Cast<SettingNode>().Select( n => n.Name ) );
			// Deleting "Tests" with true removes the whole branch, so looking up "Tests.Tree"
			// afterwards fails with SE_NOT_FOUND.
			collection["Tests"].Delete( true );
			CSDKException error = Assert.Throws<CSDKException>( () => collection["Tests.Tree"] );
			Assert.Equal( RECERR.SE_NOT_FOUND, error.RECERR );
		}

		[Fact]
		public void SavedSettingsLoadIntoAnotherCollection()
		{
			string file = Path.GetTempFileName();
			try
			{
				using( Settings saved = new Settings( Settings.Base ) )
				using( Settings loaded = new Settings( Settings.Base ) )
				{
					saved.TimeOut = 2500;
					saved.SetString( "Global.UILanguage", "DEU" );
					saved.Save( file );
					loaded.Load( file );
					Assert.Equal( 2500u, loaded.TimeOut );
					Assert.Equal( "DEU", loaded.GetString( "Global.UILanguage" ) );
				}
				// A value that is not a number makes Load throw SettingException, and TimeOut
				// keeps its default 0.
				File.WriteAllText( file, "Kernel.TimeOut = not a number\n" );
				using( Settings settings = new Settings( Settings.Base ) )
				{
					SettingException error = Assert.Throws<SettingException>( () => settings.Load( file ) );
					Assert.Equal( 0u, settings.TimeOut );
				}
			}
			finally
			{
				File.Delete( file );
			}
		}

		/// <summary>
		/// Serves the names holding "host-" from memory; the open mode has the engine file flags
		/// (1: create, 2: write).
		/// </summary>
		class HostFiles : IOStreamCB
		{
			/// <summary>
			/// Contents by name; only Rcommit_stream_fCallBack writes here, so bytes written to an
			/// open stream stay out until committed.
			/// </summary>
			public Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
			Dictionary<IntPtr, (string name, MemoryStream data)> open = new Dictionary<IntPtr, (string, MemoryStream)>();
			/// <summary>
			/// Handles count up from 1, so IntPtr.Zero stays free to signal a failed open.
			/// </summary>
			int next = 1;
			public override bool Ris_stream_fCallBack( string name ) { return name.Contains( "host-" ); }
			public override int Raccess_stream_fCallBack( string name, int mode ) { return files.ContainsKey( name ) ? 0 : -1; }
			public override IntPtr ROpenStreamCallBack( string name, int mode )
			{
				if( ( mode & 1 ) == 0 && !files.ContainsKey( name ) )
				{
					return IntPtr.Zero;
				}
				open[(IntPtr)next] = ( name, new MemoryStream() );
				// Without the create bit the stored bytes are copied in; with it the stream starts
				// empty whatever is stored. Position 0 makes reads start at the first byte.
				open[(IntPtr)next].data.Write( ( mode & 1 ) == 0 ? files[name] : new byte[0], 0, ( mode & 1 ) == 0 ? files[name].Length : 0 );
				open[(IntPtr)next].data.Position = 0;
				return (IntPtr)next++;
			}
			public override int Rread_stream_fCallBack( IntPtr stream, IntPtr buffer, int count )
			{
				byte[] b = new byte[count];
				int n = open[stream].data.Read( b, 0, count );
				Marshal.Copy( b, 0, buffer, n );
				return n;
			}
			public override int Rwrite_stream_fCallBack( IntPtr stream, IntPtr buffer, int count )
			{
				byte[] b = new byte[count];
				Marshal.Copy( buffer, b, 0, count );
				open[stream].data.Write( b, 0, count );
				return count;
			}
			/// <summary>
			/// The engine's origin number is cast to SeekOrigin, so 0, 1 and 2 mean begin, current
			/// and end.
			/// </summary>
			public override long Rseek_stream_fCallBack( IntPtr stream, long offset, int origin ) { return open[stream].data.Seek( offset, (SeekOrigin)origin ); }
			public override int Rtrim_stream_fCallBack( IntPtr stream )
			{
				open[stream].data.SetLength( open[stream].data.Position );
				return 0;
			}
			public override int Rcommit_stream_fCallBack( IntPtr stream )
			{
				files[open[stream].name] = open[stream].data.ToArray();
				return 0;
			}
			/// <summary>
			/// Closing does not commit; an unknown handle gives -1.
			/// </summary>
			public override int RCloseStreamCallBack( IntPtr stream ) { return open.Remove( stream ) ? 0 : -1; }
		}

		[Fact]
		public void HostStreamHandlersServeTheNamesTheyClaim()
		{
			HostFiles host = new HostFiles();
			// The path holds "host-", so while the handler is set the saves go to memory and no
			// file appears on disk.
			string file = Path.Combine( Path.GetTempPath(), "host-" + Guid.NewGuid().ToString( "N" ) + ".ini" );
			RecAPI.kRecSetIOStreamHandler( host );
			try
			{
				using( Settings saved = new Settings( Settings.Base ) )
				using( Settings loaded = new Settings( Settings.Base ) )
				{
					saved.TimeOut = 2500;
					saved.Save( file );
					saved.TimeOut = 7;
					saved.Save( file, "Kernel.TimeOut", false, true );
					Assert.Contains( "Kernel.TimeOut = 7", Encoding.UTF8.GetString( host.files[file] ) );
					Assert.False( File.Exists( file ) );
					loaded.Load( file );
					Assert.Equal( 7u, loaded.TimeOut );
					// The ".none" name still holds "host-" but was never committed, so the open
					// fails and Load throws with RECERR_FileNotFound.
					SettingException error = Assert.Throws<SettingException>( () => loaded.Load( file + ".none" ) );
					Assert.Equal( RECERR.RECERR_FileNotFound, error.rc );
				}
			}
			finally
			{
				RecAPI.kRecSetIOStreamHandler( null );
			}
			// With the handler removed the same name goes to disk, and host.files keeps only the
			// one entry from above.
			using( Settings settings = new Settings( Settings.Base ) )
			{
				settings.Save( file );
			}
			Assert.True( File.Exists( file ) );
			Assert.Single( host.files );
			File.Delete( file );
		}

		[Fact]
		public void HandprintBoxesThumbnailsAndTrainingFileAreTheCollectionsOwn()
		{
			using( Settings settings = new Settings( Settings.Base ) )
			using( Settings other = new Settings( Settings.Base ) )
			{
				// The box numbers read back as height 40, width 30 and space 5, and the flag as
				// HNRSpaceInclusion; the other collection keeps a box height of 0.
				Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecSetHnrParams( settings.SID, new HNR_BOXDATA( 40, 30, 5 ), true ) );
				HNR_BOXDATA box = settings.HNRBoxData;
				Assert.Equal( ( 40, 30, 5, true ), ( box.box_height, box.box_width, box.box_space, settings.HNRSpaceInclusion ) );
				Assert.Equal( 0, other.HNRBoxData.box_height );

				IMG_INFO format = new IMG_INFO();
				format.BitsPerPixel = 8;
				format.Size.cx = 50;
				format.Size.cy = 20;
				settings.ThumbnailImageInfo = format;
				settings.ThumbnailColor = 0x123456;
				IMG_INFO thumbnail;
				uint color;
				Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetThumbnailImgInfo( settings.SID, out thumbnail, out color ) );
				// An 8-bit line of 50 pixels is 50 bytes; the engine reports 52 bytes per line,
				// the next multiple of four.
				Assert.Equal( ( 50, 20, (ushort)8, 52u, 0x123456u ), ( thumbnail.Size.cx, thumbnail.Size.cy, thumbnail.BitsPerPixel, thumbnail.BytesPerLine, color ) );

				string name;
				settings.TrainingFileName = "hand.trn";
				Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetTrainingFileName( settings.SID, out name ) );
				Assert.Equal( "hand.trn", name );
				// A name of REC_MAX_PATH characters is set, but reading it back fails with
				// SE_BUFFER_TOO_SMALL.
				settings.TrainingFileName = new string( 'a', RecAPI.REC_MAX_PATH );
				Assert.Equal( RECERR.SE_BUFFER_TOO_SMALL, RecAPI.kRecGetTrainingFileName( settings.SID, out name ) );
				Assert.Equal( RECERR.RECERR_InvalidSID, RecAPI.kRecSetHnrParams( -1, box, false ) );
			}
		}

		[Fact]
		public void UnknownNamesAndDisposedCollectionsGiveTheirErrors()
		{
			using( Settings settings = new Settings( Settings.Base ) )
			{
				// An unknown name throws NoSettingException through Settings, but CSDKException
				// with SE_NOT_FOUND through the SettingCollection indexer.
				Assert.Throws<NoSettingException>( () => settings.GetInteger( "Kernel.NoSuchSetting" ) );
			}
			CSDKException error = Assert.Throws<CSDKException>( () => new SettingCollection()["Kernel.NoSuchSetting"] );
			Assert.Equal( RECERR.SE_NOT_FOUND, error.RECERR );
		}
	}
}
