namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// The weight of a DCClassNGram, kept as the int the engine's n-gram list holds.
	/// </summary>
	public enum DCNGramWeight
	{
	}
}
