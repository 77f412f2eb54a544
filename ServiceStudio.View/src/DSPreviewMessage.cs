namespace ServiceStudio.View
{
    /// <summary>
    /// A message shown over the data set preview.
    /// </summary>
    public struct DSPreviewMessage
    {
        public string message { get; set; }
        public string detail { get; set; }
        public DSPreviewMessageType type { get; set; }
        public IconPlaceholder[] iconPlaceholder { get; set; }
    }
}
