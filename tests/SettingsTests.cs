using System;
using System.IO;
using System.Linq;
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
			first.TimeOut = 3000000000;
			first.MORFax = true;
			using( Settings copy = first.Create() )
			using( Settings other = new Settings( Settings.Base ) )
			{
				Assert.Equal( 3000000000u, copy.TimeOut );
				Assert.True( copy.MORFax );
				Assert.Equal( 0u, other.TimeOut );
				Assert.False( other.MORFax );
				copy.SetInteger( "Kernel.TimeOut", 5 );
				Assert.Equal( 3000000000u, first.TimeOut );
				Assert.Equal( 5, copy.GetInteger( "Kernel.TimeOut" ) );
			}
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
				Assert.Equal( 0, (int)Settings.Default["Kernel.TimeOut"] );
				Assert.Equal( 42, (int)settings["Kernel.TimeOut"] );

				SettingCollection collection = new SettingCollection();
				SettingNode node = collection["Kernel.TimeOut"];
				node.IntValue = 9;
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

			SettingNode parent = new SettingNode( collection, "Tests.Tree", STSFLAGS.STSF_USER2, 0 );
			SettingNode child = new SettingNode( parent, "Count", STSFLAGS.STSF_USER1 | STSFLAGS.STSF_USER2, 5 );
			Assert.Equal( "Tests.Tree.Count", child.Name );
			Assert.Equal( STSTYPES.STSTYPES_INT, child.Type );
			Assert.Equal( STSFLAGS.STSF_USER1 | STSFLAGS.STSF_USER2, child.Flags );
			Assert.Equal( new[] { "Tests.Tree.Count" }, parent.Cast<SettingNode>().Select( n => n.Name ) );

			child.Clone( "Copy" );
			SettingNode clone = parent["Copy"];
			Assert.Equal( "Tests.Tree.Count", clone.CloneOrigin.Name );
			Assert.Equal( 5, clone.IntValue );

			child.Delete( false );
			Assert.Equal( new[] { "Tests.Tree.Copy" }, parent.Cast<SettingNode>().Select( n => n.Name ) );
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

		[Fact]
		public void UnknownNamesAndDisposedCollectionsGiveTheirErrors()
		{
			using( Settings settings = new Settings( Settings.Base ) )
			{
				Assert.Throws<NoSettingException>( () => settings.GetInteger( "Kernel.NoSuchSetting" ) );
			}
			CSDKException error = Assert.Throws<CSDKException>( () => new SettingCollection()["Kernel.NoSuchSetting"] );
			Assert.Equal( RECERR.SE_NOT_FOUND, error.RECERR );
		}
	}
}
