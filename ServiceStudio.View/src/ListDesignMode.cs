namespace ServiceStudio.View
{
    /// <summary>
    /// Defines design options that can be applied to the a list of items.
    /// </summary>
    public enum ListDesignMode
    {
        /// <summary>
        ///  Indicates that the item will be rendered with default design.
        /// </summary>
        Default,

        /// <summary>
        /// Indicates that the item will be rendered without padding and without background color.
        /// </summary>
        Transparent,
        // chosen: the tree holds no value for this
        List,
        ReadOnly
    }
}
