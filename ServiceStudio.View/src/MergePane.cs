namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the options of the panes of a side by side merge view.
    /// </summary>
    public enum MergePane
    {
        /// <summary>
        /// This represents the local version pane.
        /// </summary>
        Local,

        /// <summary>
        /// This represents the foreign version pane.
        /// </summary>
        Foreign,
        // chosen: the tree holds no value for this
        DoublePaneRemote
    }
}
