/*
 * Checks CSDKException.Check without the engine: OK and a warning code return true. An error
 * returns false when the second argument is false, and throws a CSDKException holding the code
 * when it is true.
 */
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.Objects;
using Xunit;

namespace Galtarix.OmniPageCSDK.Tests
{
	/// <summary>
	/// Objects code that runs without the engine.
	/// </summary>
	public class ObjectsTests
	{
		[Fact]
		public void CheckPassesSuccessAndWarningsAndThrowsOnErrors()
		{
			Assert.True( CSDKException.Check( RECERR.RECERR_OK, true ) );
			Assert.True( CSDKException.Check( RECERR.RecWordNotFound, true ) );
			Assert.False( CSDKException.Check( RECERR.RECERR_InvalidArgument, false ) );
			CSDKException error = Assert.Throws<CSDKException>( () => CSDKException.Check( RECERR.RECERR_OutOfMemoryError, true ) );
			Assert.Equal( RECERR.RECERR_OutOfMemoryError, error.RECERR );
		}
	}
}
