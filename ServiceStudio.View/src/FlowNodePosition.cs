namespace ServiceStudio.View
{
    /// <summary>
    /// A flow node that the user moved and where it now stands.
    /// </summary>
    public struct FlowNodePosition
    {
        public string nodeKey { get; set; }
        public Coordinates newCoordinates { get; set; }
    }
}
