namespace ServiceStudio.View
{
    /// <summary>
    /// An attribute listed inside an entity node of an entity diagram.
    /// </summary>
    public struct EntityNodeAttribute
    {
        public string key { get; set; }
        public string displayName { get; set; }
        public string iconPath { get; set; }
        public string type { get; set; }
    }
}
