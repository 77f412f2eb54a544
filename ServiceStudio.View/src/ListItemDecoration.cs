namespace ServiceStudio.View
{
    /// <summary>
    /// Defines decoration options that can be applied to the whole item of a list.
    /// </summary>
    public enum ListItemDecoration
    {
        /// <summary>
        /// Indicates that no decoration will be applied to the item.
        /// </summary>
        None,

        /// <summary>
        /// Indicates that the item will be rendered as modified.
        /// </summary>
        Modified,

        /// <summary>
        /// Indicates that the item will be rendered as warning
        /// </summary>
        Warning,

        /// <summary>
        /// Indicates that the item will be rendered as error
        /// </summary>
        Error,

        /// <summary>
        /// Indicates that the item will be rendered as a link
        /// </summary>
        Link,
        // chosen: the tree holds no value for this
        Faded,
        Information
    }
}
