namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the actions that a link can trigger.
    /// </summary>
    public enum LinkActionOption
    {
        /// <summary>
        /// Only one action exists, so every link resolves to the theme editor.
        /// </summary>
        OpenThemeEditor
    }
}
