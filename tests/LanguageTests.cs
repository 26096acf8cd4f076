/*
 * Exercises language, code page, bar code and dictionary handling against the running engine, both
 * through the Settings, CodePages and BarTypes objects and through the RecAPI calls beneath them.
 * Tests that change settings work on a Settings built from Settings.Base and disposed at the end,
 * or on a new SettingCollection. The one test that writes the base bar types restores them in a
 * finally block. The Engine collection makes xUnit run these tests one at a time with the other
 * engine test classes, because they all share one engine.
 */
using System;
using System.IO;
using System.Text;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using Galtarix.OmniPageCSDK.Objects;
using Xunit;

namespace Galtarix.OmniPageCSDK.Tests
{
	/// <summary>
	/// Languages, code pages, barcode types and dictionaries.
	/// </summary>
	[Collection( "Engine" )]
	public class LanguageTests
	{
		[Fact]
		public void LanguagesSetReadBackAndDescribe()
		{
			using( Settings settings = new Settings( Settings.Base ) )
			{
				// Enabling English and German must show in the engine's own table: a three-slot
				// array reads back the first three entries, here two enabled slots followed by a
				// disabled one.
				settings.SetLanguages( LANGUAGES.ENG, LANGUAGES.DEU );
				LANG_ENA[] table = new LANG_ENA[3];
				Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetLanguages( settings.SID, table ) );
				Assert.Equal( new[] { LANG_ENA.LANG_ENABLED, LANG_ENA.LANG_ENABLED, LANG_ENA.LANG_DIS }, table );
				Assert.True( settings.Languages[(int)LANGUAGES.DEU] );
				Assert.Equal( "German", Settings.LanguageInfo( LANGUAGES.DEU ).EnglishName );
				// GetUILanguage maps a code such as ENG to its English name, and hands back a name
				// it does not know unchanged, as the next line shows.
				Assert.Equal( "English", DCProject.GetUILanguage( "ENG" ) );
				Assert.Equal( "Klingon", DCProject.GetUILanguage( "Klingon" ) );
				// LanguageInfo is expected to refuse the value 126 by throwing a SettingException.
				Assert.Throws<SettingException>( () => Settings.LanguageInfo( (LANGUAGES)126 ) );
			}
		}

		[Fact]
		public void LanguageTablesNamesAndSpellLanguagesFollowTheRules()
		{
			using( Settings settings = new Settings( Settings.Base ) )
			{
				// The table length is checked. A 100-slot table with its last slot enabled is an
				// invalid argument, and 128 all-disabled slots fail with a RECERRV3 parameter code
				// cast into RECERR. A one-slot table is accepted.
				LANG_ENA[] table = new LANG_ENA[100];
				table[99] = LANG_ENA.LANG_ENABLED;
				Assert.Equal( RECERR.RECERR_InvalidArgument, RecAPI.kRecSetLanguages( settings.SID, table ) );
				Assert.Equal( (RECERR)RECERRV3.POCRE_PARAMETER, RecAPI.kRecSetLanguages( settings.SID, new LANG_ENA[128] ) );
				Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecSetLanguages( settings.SID, new[] { LANG_ENA.LANG_ENABLED } ) );
				// LanguagesPlus takes a semicolon-separated list that may mix full names and
				// two-letter codes. Reading it back joins the English names of what is enabled
				// with commas, so "French; ru" next to English gives "English,French,Russian".
				settings.LanguagesPlus = "French; ru";
				StringBuilder names = new StringBuilder( 64 );
				Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetLanguagesPlus( settings.SID, names ) );
				Assert.Equal( "English,French,Russian", names.ToString() );
				// The setter accepts an unknown name; the failure only shows when the list is read
				// back, as InvalidArgument.
				settings.LanguagesPlus = "Elvish";
				Assert.Equal( RECERR.RECERR_InvalidArgument, RecAPI.kRecGetLanguagesPlus( settings.SID, names ) );
			}
			// The ISO 639-1 lookup is given the upper-case code DE. It returns the language and
			// also flags it in the found table, which the next assert filters down to exactly DEU.
			Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecFindLanguageEx( LANGUAGE_CODE.LANGCODE_ISO639_1, "DE", out LANGUAGES lang, out LANG_ENA[] found ) );
			Assert.Equal( LANGUAGES.DEU, lang );
			Assert.Equal( new[] { LANGUAGES.DEU }, Array.FindAll( (LANGUAGES[])Enum.GetValues( typeof( LANGUAGES ) ), l => found[(int)l] != LANG_ENA.LANG_DIS ) );
			// The same two letters looked up as a name rather than as a code find nothing, and the
			// result is a RECERRV4 code cast into RECERR.
			Assert.Equal( (RECERR)RECERRV4.OCRCB_PP_LNG_NOT_FOUND, RecAPI.kRecFindLanguageEx( LANGUAGE_CODE.LANGCODE_NAME, "de", out lang ) );
			// With an empty English name, copying Russian's Kind finds Ukrainian, which shares
			// that kind, and leaves English out.
			Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecFindLanguages( new LANGUAGE_INFO { EnglishName = "", Kind = Settings.LanguageInfo( LANGUAGES.RUS ).Kind }, out found ) );
			Assert.Equal( LANG_ENA.LANG_ENABLED, found[(int)LANGUAGES.UKR] );
			Assert.Equal( LANG_ENA.LANG_DIS, found[(int)LANGUAGES.ENG] );
			Assert.Contains( LANGUAGES.ENG, Settings.AllSpellLanguages );
		}

		[Fact]
		public void CodePagesListChangeAndConvert()
		{
			// CodePages reads and writes its own SettingCollection. The current code page starts
			// as Windows-1252, where é is the single byte 0xE9; once UTF-8 is chosen, é becomes
			// 0xC3 0xA9.
			CodePages codepages = new CodePages( new SettingCollection() );
			Assert.Contains( "UTF-8", CodePages.CodePageNames );
			// Names are matched without regard to case, so lower-case utf-8 is found and reported
			// as a Unicode code page.
			CodePages.GetCodePageInfo( "utf-8", out string description, out OUTCODEPAGETYPE type );
			Assert.Equal( OUTCODEPAGETYPE.CODEPAGE_UNICODE, type );
			Assert.Equal( "Windows-1252", codepages.Current );
			codepages.ConvertUnicodeToCodePage( 'é', out byte[] bytes );
			Assert.Equal( new byte[] { 0xE9 }, bytes );
			codepages.Current = "UTF-8";
			Assert.Equal( "UTF-8", codepages.Current );
			codepages.ConvertUnicodeToCodePage( 'é', out bytes );
			Assert.Equal( new byte[] { 0xC3, 0xA9 }, bytes );
			// length comes back as the number of bytes used for one character: the two UTF-8 bytes
			// of é are read and the trailing 0x41 is left over.
			nuint length = 0;
			codepages.ConvertCodePageToUnicode( new byte[] { 0xC3, 0xA9, 0x41 }, ref length, out char unicode );
			Assert.Equal( 'é', unicode );
			Assert.Equal( (nuint)2, length );
		}

		[Fact]
		public void CodePagesRefuseWhatTheyCannotHoldAndReportMissingLetters()
		{
			// CodePages reads the collection it was given each time it is called. Writing
			// Kernel.Languages into that collection further down therefore changes what
			// CheckCodePage reports without a new CodePages.
			SettingCollection settings = new SettingCollection();
			CodePages codepages = new CodePages( settings );
			// Failures surface as a CSDKException carrying the engine's code. An unknown code page
			// name and a Cyrillic letter that Windows-1252 cannot encode both give
			// InvalidArgument.
			Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => codepages.Current = "EBCDIC" ).RECERR );
			Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => codepages.ConvertUnicodeToCodePage( 'Ж', out byte[] bytes ) ).RECERR );
			nuint length = 0;
			// The byte 0x81 has no character in Windows-1252, so decoding it throws.
			Assert.Throws<CSDKException>( () => codepages.ConvertCodePageToUnicode( new byte[] { 0x81 }, ref length, out char unicode ) );
			// The array is sized by _LAST_LANGUAGES_, so each language enum value indexes its own
			// slot.
			bool[] languages = new bool[RecAPI._LAST_LANGUAGES_];
			languages[(int)LANGUAGES.DEU] = true;
			settings["Kernel.Languages"].BoolArrayValue = languages;
			// CheckCodePage lists the letters of the enabled languages that the current code page
			// cannot hold, and returns an empty string when none are missing. With only German on,
			// Windows-1252 holds all of them, while Windows-1251 lacks the umlauts and ß.
			codepages.CheckCodePage( out string missing );
			Assert.Equal( "", missing );
			codepages.Current = "Windows-1251";
			codepages.CheckCodePage( out missing );
			Assert.Equal( "äöüßÄÖÜ", missing );
			// Adding Russian and switching back to Windows-1252 reverses the report: the German
			// letters fit and the Cyrillic ones are listed instead.
			languages[(int)LANGUAGES.RUS] = true;
			settings["Kernel.Languages"].BoolArrayValue = languages;
			codepages.Current = "Windows-1252";
			codepages.CheckCodePage( out missing );
			Assert.Equal( "абвгдеёжзийклмн", missing );
		}

		[Fact]
		public void BarTypesNamesEnabledTypesAndCompatibility()
		{
			BarTypes bartypes = new BarTypes( new SettingCollection() );
			// Auto is expected to hold only the first two of the three chosen types, while Current
			// keeps all three in the order given.
			bartypes.Current = new[] { BAR_TYPE.BAR_CODE128, BAR_TYPE.BAR_EAN13, BAR_TYPE.BAR_UPCA };
			Assert.Equal( new[] { BAR_TYPE.BAR_CODE128, BAR_TYPE.BAR_EAN13 }, bartypes.Auto );
			Assert.Equal( new[] { BAR_TYPE.BAR_CODE128, BAR_TYPE.BAR_EAN13, BAR_TYPE.BAR_UPCA }, bartypes.Current );
			// Without a collection of their own, bar types are those of the engine's base settings.
			BarTypes global = new BarTypes();
			// The base list is saved first, because any new BarTypes() sees the change; the
			// finally block puts it back so later tests find the base settings as they were.
			BAR_TYPE[] before = global.Current;
			global.Current = new[] { BAR_TYPE.BAR_EAN13 };
			try
			{
				Assert.Equal( new[] { BAR_TYPE.BAR_EAN13 }, new BarTypes().Current );
			}
			finally
			{
				global.Current = before;
			}
			Assert.Equal( "EAN-13", BarTypes.GetName( BAR_TYPE.BAR_EAN13 ) );
			Assert.Equal( "QR Code", BarTypes.GetBarInfo( BAR_TYPE.BAR_QRCODE ).BarName );
			// CheckCompatibility reports whether the types can be enabled together. When they
			// cannot, the overload with an out array names the types it would drop, which is PZN
			// here.
			Assert.True( bartypes.CheckCompatibility( new[] { BAR_TYPE.BAR_CODE39, BAR_TYPE.BAR_QRCODE } ) );
			Assert.False( bartypes.CheckCompatibility( new[] { BAR_TYPE.BAR_CODE39, BAR_TYPE.BAR_PZN }, out BAR_TYPE[] dropped ) );
			Assert.Equal( new[] { BAR_TYPE.BAR_PZN }, dropped );
			// The third array names types to keep, so preferring PZN reverses the choice and Code
			// 39 is dropped instead.
			bartypes.CheckCompatibility( new[] { BAR_TYPE.BAR_CODE39, BAR_TYPE.BAR_PZN }, out dropped, new[] { BAR_TYPE.BAR_PZN } );
			Assert.Equal( new[] { BAR_TYPE.BAR_CODE39 }, dropped );
			// Both values, one of them negative, must be refused with InvalidArgument by both
			// GetName and GetBarInfo.
			foreach( BAR_TYPE outside in new[] { (BAR_TYPE)41, (BAR_TYPE)( -1 ) } )
			{
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => BarTypes.GetName( outside ) ).RECERR );
				Assert.Equal( RECERR.RECERR_InvalidArgument, Assert.Throws<CSDKException>( () => BarTypes.GetBarInfo( outside ) ).RECERR );
			}
		}

		[Fact]
		public void UserDictionaryKeepsSectionsAndItems()
		{
			// GetTempFileName creates both files. The dictionary file is deleted again so the
			// engine starts without one, while the list file is simply overwritten below.
			string file = Path.GetTempFileName(), list = Path.GetTempFileName();
			File.Delete( file );
			try
			{
				using( Settings settings = new Settings( Settings.Base ) )
				{
					Assert.False( settings.UDState );
					// Before a dictionary file is set, UDState is false and adding an item fails
					// with SE_UNINITIALIZED_DATA.
					Assert.Equal( RECERR.SE_UNINITIALIZED_DATA, RecAPI.kRecAddItemUD( settings.SID, "Galtarix", 0 ) );
					Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecSetUserDictionary( settings.SID, file ) );
					Assert.True( settings.UDState );
					foreach( string word in new[] { "Galtarix", "Quorbit", "Zenvyl" } )
						Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecAddItemUD( settings.SID, word, 2 ) );
					// Deleting a word succeeds once; a second delete of the same word is an
					// invalid argument.
					Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecDeleteItemUD( settings.SID, "Quorbit", 2 ) );
					Assert.Equal( RECERR.RECERR_InvalidArgument, RecAPI.kRecDeleteItemUD( settings.SID, "Quorbit", 2 ) );
					// The list holds a line before any section, a [Names] header and a
					// tab-separated item with attribute 5. Loaded with a null section, the loose
					// line goes to Default and the other item to Names. Loaded into Other, both
					// lines go to Other.
					File.WriteAllText( list, "Loose\n[Names]\nAlice\t5\n" );
					Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecAddListUD( settings.SID, list, null, true ) );
					Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecAddListUD( settings.SID, list, "Other", false ) );
				}
				// A second Settings opening the same file sees everything added above, so the
				// items were kept in the file itself.
				using( Settings settings = new Settings( Settings.Base ) )
				{
					Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecSetUserDictionary( settings.SID, file ) );
					Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetAllItemsUD( settings.SID, out string[] items, out uint[] attributes ) );
					// Items come back section by section (Default, Names, Other), with their
					// attributes in the parallel array; a line without a tab carries 0.
					Assert.Equal( new[] { "Galtarix", "Zenvyl", "Loose", "Alice", "Loose", "Alice" }, items );
					Assert.Equal( new uint[] { 2, 2, 0, 5, 0, 5 }, attributes );
					Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetAllSectionsUD( settings.SID, out string[] sections ) );
					Assert.Equal( new[] { "Default", "Names", "Other" }, sections );
					Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetAllItemsUD( settings.SID, "Names", out items, out attributes ) );
					Assert.Equal( new[] { "Alice" }, items );
					// The count spans all sections: 3 in Default, 1 in Names and 2 in Other make
					// 6.
					Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetItemCount( settings.SID, out UIntPtr count ) );
					Assert.Equal( 6u, count.ToUInt32() );
					// A section's content is its items, each followed by a newline, without their
					// attributes.
					Assert.Equal( RECERR.RECERR_OK, RecAPI.kRecGetSectionContent( settings.SID, "Other", out string content, out uint attribute ) );
					Assert.Equal( "Loose\nAlice\n", content );
				}
			}
			finally
			{
				File.Delete( file );
				File.Delete( list );
			}
		}

		[Fact]
		public void VerticalDictionariesAreExistingWordLists()
		{
			string list = Path.GetTempFileName();
			try
			{
				using( Settings settings = new Settings( Settings.Base ) )
				{
					// The same path may be listed twice and reads back unchanged, duplicate
					// included.
					settings.VerticalDictionaries = new[] { list, list };
					Assert.Equal( new[] { list, list }, settings.VerticalDictionaries );
					// Every path must name an existing file; a missing one throws a
					// SettingException carrying FileNotFound.
					Assert.Equal( RECERR.RECERR_FileNotFound, Assert.Throws<SettingException>( () => settings.VerticalDictionaries = new[] { list + ".none" } ).rc );
					// Setting null clears the list, leaving a count of 0.
					settings.VerticalDictionaries = null;
					Assert.Equal( 0, settings.VerticalDictionariesCount );
				}
			}
			finally
			{
				File.Delete( list );
			}
		}
	}
}
