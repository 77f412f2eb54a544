namespace ServiceStudio.View
{
    /// <summary>
    /// Represents a platform type.
    /// </summary>
    public enum Platform
    {
        /// <summary>
        /// Android platform.
        /// </summary>
        Android,

        /// <summary>
        /// iOS platform.
        /// </summary>
        IOS,

        /// <summary>
        /// Indicates none.
        /// </summary>
        None
    }
}
