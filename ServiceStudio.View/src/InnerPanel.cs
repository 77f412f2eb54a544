namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the inner panels of the properties panel.
    /// </summary>
    public enum InnerPanel
    {
        /// <summary>
        /// Selects which inner panel of the properties panel is active.
        /// </summary>
        Properties,
        Companion
    }
}
