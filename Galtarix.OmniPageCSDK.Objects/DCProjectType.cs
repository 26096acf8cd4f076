namespace Galtarix.OmniPageCSDK.Objects
{
    /// <summary>
    /// The project type passed to DCProject.EvalDCMatchInfo as an int.
    /// </summary>
    public enum DCProjectType
    {
        /// <summary>A page may belong to no class: a prediction under the threshold is rejected to the alien class.</summary>
        DCPT_OPEN = 0,
        /// <summary>Every page belongs to a class: the prediction is kept whatever its confidence.</summary>
        DCPT_CLOSED = 1
    }
}
