namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// The decision DCProject.EvalDCMatchInfo reports, converted from the engine's int.
	/// </summary>
	public enum DCMatchDecision
	{
		DCMD_UNDEFINED = 0
	}
}
