namespace ServiceStudio.View
{
    /// <summary>
    /// Represents a Service Advertised Events' status
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Unknown is the default, first member.
        /// </summary>
        Unknown,
        InDevelopment,
        EarlyAccess,
        Preview,
        Stable,
        Removed
    }
}
