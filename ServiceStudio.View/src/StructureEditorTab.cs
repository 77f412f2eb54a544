namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the tabs available in the Structure Editor view.
    /// </summary>
    public enum StructureEditorTab
    {
        /// <summary>
        /// Attributes is the only tab.
        /// </summary>
        Attributes
    }
}
