namespace GoogleARCore
{
    /// <summary>
    /// A rational number stored in camera metadata.
    /// </summary>
    public struct CameraMetadataRational
    {
        /// <summary>
        /// The value is Numerator over Denominator; for example, 1 and 2 mean 0.5.
        /// </summary>
        public int Numerator;
        public int Denominator;
    }
}
