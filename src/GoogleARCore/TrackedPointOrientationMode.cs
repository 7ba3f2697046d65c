namespace GoogleARCore
{
    /// <summary>
    /// Orientation mode of a tracked point.
    /// </summary>
    public enum TrackedPointOrientationMode
    {
        /// <summary>
        /// The numbers match ApiTrackedPointOrientationMode member for member.
        /// </summary>
        Identity = 0,
        SurfaceNormal = 1,
    }
}
