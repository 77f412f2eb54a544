namespace ServiceStudio.View
{
    /// <summary>
    /// A property of an entity as the entity editor shows it.
    /// </summary>
    public struct ViewSimpleProperty
    {
        public string id { get; set; }
        public string displayName { get; set; }
        public string value { get; set; }
        public string tooltip { get; set; }
        public EntityPropertyType type { get; set; }
        public bool readOnly { get; set; }
    }
}
