namespace Galtarix.OmniPageCSDK.Objects
{
	/// <summary>
	/// The project type passed to DCProject.EvalDCMatchInfo as an int.
	/// </summary>
	public enum DCProjectType
	{
	}
}
