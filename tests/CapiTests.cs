/*
 * Unit tests for settings invalidation and the LETTERINFO field helpers; both run without starting
 * the engine.
 */
using System;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using Xunit;

namespace Galtarix.OmniPageCSDK.Tests
{
	/// <summary>
	/// CAPI code that runs without the engine.
	/// </summary>
	public class CapiTests
	{
		[Fact]
		public void InvalidatedSettingsRefuseTheirSessionId()
		{
			Settings settings = Settings.Assign( 7 );
			Assert.True( settings.Valid );
			settings.Invalidate();
			Assert.False( settings.Valid );
			// After Invalidate, reading SID must throw ObjectDisposedException instead of
			// returning 7.
			Assert.Throws<ObjectDisposedException>( () => settings.SID );
		}

		[Fact]
		public void LetterInfoFieldsPackAndUnpack()
		{
			// All three fields are combined with OR first, so each getter passes only if its bits
			// survive alongside the other two.
			LETTERINFO info = RecAPI.RH_OCRENGINE_SET( (RECOGNITIONMODULE)3 ) | RecAPI.RH_OCRTYPE_SET( (FILLINGMETHOD)17 ) | RecAPI.RH_BARTYPE_SET( (BAR_TYPE)40 );
			Assert.Equal( (RECOGNITIONMODULE)3, RecAPI.RH_OCRENGINE( info ) );
			Assert.Equal( (FILLINGMETHOD)17, RecAPI.RH_OCRTYPE( info ) );
			Assert.Equal( (BAR_TYPE)40, RecAPI.RH_BARTYPE( info ) );
			Assert.Equal( (MODULEID)0xC4, RecAPI.ERR_GET_MODULEID( RECERR.RECERR_UnsupportedBitsPerPixel ) );
		}
	}
}
