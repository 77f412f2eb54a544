namespace ServiceStudio.View
{
    /// <summary>
    /// Defines which styles will be applied to a list control
    /// </summary>
    public enum ListMode
    {
        /// <summary>
        /// Default applies no special style and Focus applies the focus style.
        /// </summary>
        Default,

        /// <summary>
        /// Indicates that the list will be rendered with focus style.
        /// </summary>
        Focus,
        // chosen: the tree holds no value for this
        SingleSelect
    }

    /// <summary>
    /// Defines which styles will be applied to a list control item
    /// </summary>
    public enum ListItemSize
    {
        /// <summary>
        /// Normal is the default item size and Large the larger one.
        /// </summary>
        Normal,

        /// <summary>
        /// Indicates that the list item will have the larger size.
        /// </summary>
        Large
    }

    /// <summary>
    /// Defines which styles will be applied to a list control item icon
    /// </summary>
    public enum ListItemIconSize
    {
        /// <summary>
        /// Indicates that the list item icon will be rendered with default size
        /// </summary>
        Default,

        /// <summary>
        /// Indicates that the list item icon will be rendered with large size
        /// </summary>
        Large
    }
}
