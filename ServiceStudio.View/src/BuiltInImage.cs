namespace ServiceStudio.View
{
    /// <summary>
    /// A built-in image of the guided tours and the path it is loaded from.
    /// </summary>
    public struct BuiltInImage
    {
        public GuidedTourBuiltInImages image { get; set; }
        public string path { get; set; }
    }
}
