namespace Galtarix.OmniPageCSDK.Objects
{
    /// <summary>
    /// The weight of a DCClassNGram, kept as the int the engine's n-gram list holds.
    /// </summary>
    public enum DCNGramWeight
    {
        /// <summary>An n-gram found in a page adds 10 to its class's confidence.</summary>
        DCNGW_LOW = 1,
        /// <summary>Adds 20.</summary>
        DCNGW_MEDIUM = 2,
        /// <summary>Adds 30.</summary>
        DCNGW_HIGH = 3
    }
}
