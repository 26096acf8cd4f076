namespace Galtarix.OmniPageCSDK.Objects
{
    /// <summary>
    /// A plain record. The bounding coordinates are stored as given, with no check that Left is not
    /// greater than Right or Top not greater than Bottom.
    /// </summary>
    public class DCClassNGram
    {

        /// <summary>
        /// Gets n-gram words separated with a comma character, i.e. "Shipping Address,Shipping Address2".
        /// </summary>
        public string Words { get; set; }
        /// <summary>
        /// Gets n-gram value.
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Gets n-gram weight.
        /// </summary>
        public DCNGramWeight Weight { get; set; }
        /// <summary>
        /// Gets left coordinates of n-gram bounding rectangle.
        /// </summary>
        public long Left { get; set; }
        /// <summary>
        /// Gets top coordinates of n-gram bounding rectangle.
        /// </summary>
        public long Top { get; set; }
        /// <summary>
        /// Gets right coordinates of n-gram bounding rectangle.
        /// </summary>
        public long Right { get; set; }
        /// <summary>
        /// Gets bottom coordinates of n-gram bounding rectangle.
        /// </summary>
        public long Bottom { get; set; }
        /// <summary>
        /// Gets offset X-coordinates of n-gram bounding rectangle center point.
        /// </summary>
        public long DriftCX { get; set; }
        /// <summary>
        /// Gets offset Y-coordinates of n-gram bounding rectangle center point.
        /// </summary>
        public long DriftCY { get; set; }
        /// <summary>
        /// Gets n-gram group id.
        /// </summary>
        public int GroupId { get; set; }
    }
}
