namespace ServiceStudio.View
{
    /// <summary>
    /// Whether links can be drawn from a flow node, and the kind and label of the next one.
    /// </summary>
    public struct LinkCreationInfo
    {
        public bool canCreateLink { get; set; }
        public string linkLabel { get; set; }
        public FlowLinkType linkType { get; set; }
    }
}
