namespace ServiceStudio.View
{
    /// <summary>
    /// A flow as the flow view draws it.
    /// </summary>
    public struct Flow
    {
        public FlowKind kind { get; set; }
        public bool isGridVisible { get; set; }
        public bool nodeSuggestionsEnabled { get; set; }
        public bool useRichTextEditor { get; set; }
        public bool displayAttributeTypes { get; set; }
        public bool hideAttributes { get; set; }
        public FlowNode[] nodes { get; set; }
        public FlowLink[] links { get; set; }
    }
}
