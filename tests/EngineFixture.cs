using System;
using Galtarix.OmniPageCSDK.ArgTypes;
using Galtarix.OmniPageCSDK.CAPI;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Galtarix.OmniPageCSDK.Tests
{
	/// <summary>
	/// Starts the engine once for every test class of the "Engine" collection and stops it at the end.
	/// </summary>
	public sealed class EngineFixture : IDisposable
	{
		public EngineFixture()
		{
			Assert.True( RecAPI.kRecInit( "Galtarix", "Tests" ) >= 0 );
		}

		public void Dispose()
		{
			RecAPI.kRecQuit();
		}
	}

	[CollectionDefinition( "Engine" )]
	public class EngineCollection : ICollectionFixture<EngineFixture>
	{
	}
}
