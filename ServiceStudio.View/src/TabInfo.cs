namespace ServiceStudio.View
{
    /// <summary>
    /// A tab of the language editor and the frame that shows its input.
    /// </summary>
    public struct TabInfo
    {
        public string id { get; set; }
        public string title { get; set; }
        public string frameName { get; set; }
    }
}
