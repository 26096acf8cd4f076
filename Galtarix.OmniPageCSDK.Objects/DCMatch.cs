namespace Galtarix.OmniPageCSDK.Objects
{
    /// <summary>
    /// Represents a 2-tuple of matched class and associated confidence of that match.
    /// </summary>
    public class DCMatch
    {
        /// <summary>
        /// Gets the matched class.
        /// </summary>
        public DCClass Class { get; internal set; }
        /// <summary>
        /// Gets the confidence of match. Values are in range of <c>[0..2000000]</c>.
        /// </summary>
        /// <remarks>
        /// Note that the confidence value has no meaning per se, only when it's compared with the next one after it.
        /// </remarks>
        public uint Confidence { get; internal set; }
        /// <summary>
        /// Class and Confidence have internal setters, so outside code gets their values only
        /// through instances filled in by this library.
        /// </summary>
        public DCMatch() { }
    }
}
