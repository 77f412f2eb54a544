namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// The place from where the Forge is opened
    /// </summary>
    public enum OpenForgeSource
    {
        /// <summary>
        /// Where the Forge was opened from, passed to OpenForgeCategoryResults.
        /// </summary>
        ScreenTemplates,
        SampleApps,
        ExistingAppsDevPortal,
        ServiceStudio
    }
}
