namespace Galtarix.OmniPageCSDK.Objects
{
    /// <summary>
    /// The text processor phase passed to DCProject.ProcessedText as an int.
    /// </summary>
    public enum DCTextProcessorPhase
    {
        /// <summary>The recognised text.</summary>
        DCTPP_RECOGNIZED = 0,
        /// <summary>The words the classifier counts: lower case, meta words put in, stop words left out.</summary>
        DCTPP_FILTERED = 1
    }
}
