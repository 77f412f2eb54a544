namespace ServiceStudio.View
{
    /// <summary>
    /// A link of a flow as the flow view draws it.
    /// </summary>
    public struct FlowLink
    {
        public string key { get; set; }
        public string displayName { get; set; }
        public string nameForEditing { get; set; }
        public string sourceKey { get; set; }
        public string targetKey { get; set; }
        public int attributePositionIndex { get; set; }
        public ViewDecoration[] decorations { get; set; }
        public FlowLinkType objectType { get; set; }
        public BeaconType beaconType { get; set; }
        public bool forceBeaconVisibility { get; set; }
    }
}
