namespace Galtarix.OmniPageCSDK.CAPI
{
    /// <summary>
    ///   The weights of the red, green and blue RGBComponents when converting into binary or grayscale.
    /// </summary>
    /// 
    /// <remarks>
    ///   Used with the OCR.DropoutColorWeights Setting property to specify the red, 
    ///   green and blue components when converting from color into another mode.
    /// </remarks>
    public struct RGBWeights
    {
        /// <summary>
        ///   Weight of red component.
        /// </summary>
        public int red;
        /// <summary>
        ///   Weight of green component.
        /// </summary>
        public int green;
        /// <summary>
        ///   Weight of blue component.
        /// </summary>
        public int blue;

        /// <summary>
        ///   Creates a struct with a specified red, green and blue weight.
        /// </summary>
        /// <param name="r">Weight of red component.</param>
        /// <param name="g">Weight of green component.</param>
        /// <param name="b">Weight of blue component.</param>
        public RGBWeights(int r, int g, int b)
        {
            // All three fields are assigned as given. There is no range check and no
            // normalization, so the weights need not sum to any fixed total.
            red = r;
            green = g;
            blue = b;
        }
    }
}
