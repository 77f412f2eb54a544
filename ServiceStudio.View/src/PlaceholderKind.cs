namespace ServiceStudio.View
{
    /// <summary>
    /// Represents a placeholder kinds
    /// </summary>
    public enum PlaceholderKind
    {
        /// <summary>
        /// BlockSampleContent is a separate member from Block.
        /// </summary>
        Widget,
        WidgetIterator,
        Block,
        BlockSampleContent,
        // chosen: the tree holds no value for this
        ArgumentContents,
        Contents,
        IteratorContents,
        NamedContents,
        Regular,
        WebBlock,
        WebBlockArgument
    }
}
