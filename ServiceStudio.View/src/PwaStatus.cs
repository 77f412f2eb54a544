namespace ServiceStudio.View
{
    /// <summary>
    /// Represents a PWA status.
    /// </summary>
    public enum PwaStatus
    {
        /// <summary>
        /// Loading status
        /// </summary>
        Loading,

        /// <summary>
        /// Loaded status
        /// </summary>
        Loaded,

        /// <summary>
        /// Error status
        /// </summary>
        Error,
        // chosen: the tree holds no value for this
        Checking,
        CouldNotStorePwa,
        StoredPwaCorrectly
    }
}
