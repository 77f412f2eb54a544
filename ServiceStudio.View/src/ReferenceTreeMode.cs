namespace ServiceStudio.View
{
    /// <summary>
    /// Reference Tree view modes.
    /// In 'show all' mode, all the modules, folder and resources, going from module's root up to module roots from other solutions, will be shown.
    /// In 'show only used' mode, only the ones that are in use will be shown in the tree.
    /// </summary>
    public enum ReferenceTreeMode
    {
        /// <summary>
        /// ShowOnlyModifiedAndMissing is not covered by the summary above and narrows the tree
        /// beyond used items.
        /// </summary>
        ShowAll,
        ShowOnlyUsed,
        ShowOnlyModifiedAndMissing,
        // chosen: the tree holds no value for this
        ChangesOnly,
        Everything
    }
}
