namespace Galtarix.OmniPageCSDK.Objects
{
    /// <summary>
    /// The decision DCProject.EvalDCMatchInfo reports, converted from the engine's int.
    /// </summary>
    public enum DCMatchDecision
    {
        /// <summary>No decision: no target class was given.</summary>
        DCMD_UNDEFINED = 0,
        /// <summary>The selected class is the target class (the alien class for a page of no class).</summary>
        DCMD_CORRECT = 1,
        /// <summary>Another class than the target class was selected.</summary>
        DCMD_MISCLASSIFIED = 2,
        /// <summary>The prediction was rejected though the page belongs to the target class.</summary>
        DCMD_FALSE_NEGATIVE = 3,
        /// <summary>A class was selected for a page of the alien class.</summary>
        DCMD_FALSE_POSITIVE = 4
    }
}
