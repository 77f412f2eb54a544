namespace ServiceStudio.View
{
    /// <summary>
    /// Represents a One-Publish image state.
    /// </summary>
    public enum OneCPState
    {
        /// <summary>
        /// Image to guide the user to publish the One-Click App
        /// </summary>
        Publish,

        /// <summary>
        /// Image indicating the One-Click App is publishing
        /// </summary>
        Publishing,

        /// <summary>
        /// Image indicating the One-Click App is already published and then the user should be able to open it on his account 
        /// </summary>
        OpenInBrowser,

        /// <summary>
        /// Image indicationg that an unexpected error occured while publishing the One-Click Apps
        /// </summary>
        Error,
        // chosen: the tree holds no value for this
        Cancel,
        Idle,
        Running,
        WarningError
    }
}
