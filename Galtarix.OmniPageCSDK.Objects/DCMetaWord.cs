namespace Galtarix.OmniPageCSDK.Objects
{
    /// <summary>
    /// A plain record holding a pattern string and its value string, with no checks on either.
    /// </summary>
    public class DCMetaWord
    {
        /// <summary>
        /// Gets or sets pattern value.
        /// </summary>
        public string Pattern { get; set; }
        /// <summary>
        /// Gets or sets value value.
        /// </summary>
        public string Value { get; set; }
    }
}
