namespace GoogleARCore
{
    /// <summary>
    /// Filter applied when querying trackables.
    /// </summary>
    public enum TrackableQueryFilter
    {
        /// <summary>
        /// All is 0, so an unset field of this type means All.
        /// </summary>
        All = 0,
        New = 1,
        Updated = 2,
    }
}
