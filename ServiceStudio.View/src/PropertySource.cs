namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the possible source of a property
    /// </summary>
    public enum PropertySource
    {
        /// <summary>
        /// Where a property value comes from; Hidden means it is not shown.
        /// </summary>
        Inline,
        Inherited,
        Class,
        Hidden,
        // chosen: the tree holds no value for this
        Global,
        Override,
        Style,
        Widget
    }
}
