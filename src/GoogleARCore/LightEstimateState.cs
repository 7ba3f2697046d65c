namespace GoogleARCore
{
    /// <summary>
    /// Whether a light estimate holds valid data.
    /// </summary>
    public enum LightEstimateState
    {
        /// <summary>
        /// The numbers match ApiLightEstimateState member for member.
        /// </summary>
        NotValid = 0,
        Valid = 1,
    }
}
