namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Expand and collapse support for tree-like editors.
    /// </summary>
    public interface IEditorWithExpand
    {
        /// <summary>
        /// Returns if the element supports Expand All and Collapse All
        /// </summary>
        /// <returns><c>true</c> if the presenter should support this option, i.e. return <see cref="CanExpandAll"/> value when asked for the element status</returns>
        bool AllowsExpandAndCollapse();

        /// <summary>
        /// Determines if the element can currently expand all elements
        /// </summary>
        bool CanExpandAll { get; }

        /// <summary>
        /// Determines if the element can currently collapse all elements
        /// </summary>
        bool CanCollapseAll { get; }

        /// <summary>
        /// Shortcut operation, collapses all elements if possible
        /// </summary>
        void CollapseAll();

        /// <summary>
        /// Shortcut operation, expand all elements if possible
        /// </summary>
        void ExpandAll();
    }
}
