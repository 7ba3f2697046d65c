namespace GoogleARCore
{
    /// <summary>
    /// Tracking state of a trackable or of the session.
    /// </summary>
    public enum TrackingState
    {
        /// <summary>
        /// The numbers match ApiTrackingState, and reordering either one breaks the pairing.
        /// </summary>
        Tracking = 0,
        Paused = 1,
        Stopped = 2,
    }
}
