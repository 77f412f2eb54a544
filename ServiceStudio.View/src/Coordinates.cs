namespace ServiceStudio.View
{
    /// <summary>
    /// A point of a flow, in the flow's own units.
    /// </summary>
    public struct Coordinates
    {
        public double x { get; set; }
        public double y { get; set; }
    }
}
