namespace ServiceStudio.View
{
    /// <summary>
    /// An icon that a preview message shows in place of a placeholder id.
    /// </summary>
    public struct IconPlaceholder
    {
        public string id { get; set; }
        public string url { get; set; }
    }
}
