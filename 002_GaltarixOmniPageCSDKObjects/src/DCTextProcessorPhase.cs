namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// The text processor phase passed to DCProject.ProcessedText as an int.
	/// </summary>
	public enum DCTextProcessorPhase
	{
	}
}
