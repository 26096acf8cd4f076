namespace Galtarix.OmniPageCSDK.Objects
{
    /// <summary>
    /// A plain record holding a single stop word, with no checks on it.
    /// </summary>
    public class DCStopWord
    {
        /// <summary>
        /// Gets or sets stop word.
        /// </summary>
        public string Word { get; set; }
    }
}
