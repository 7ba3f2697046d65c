namespace GoogleARCore
{
    using System;

    /// <summary>
    /// Kinds of trackables a raycast may hit.
    /// </summary>
    [Flags]
    public enum TrackableHitFlags
    {
        /// <summary>
        /// Each member is its own bit and they combine with |. For example, PlaneWithinPolygon |
        /// FeaturePoint is 9.
        /// </summary>
        None = 0,
        PlaneWithinPolygon = 1,
        PlaneWithinBounds = 2,
        PlaneWithinInfinity = 4,
        FeaturePoint = 8,
        FeaturePointWithSurfaceNormal = 16,
    }
}
