namespace ServiceStudio.View
{
    /// <summary>
    /// A version that the text merge editor can show.
    /// </summary>
    public struct VisualizationMode
    {
        public MergeVersion id { get; set; }
        public string label { get; set; }
        public string labelExtraInfo { get; set; }
        public bool isReadOnly { get; set; }
        public VersionInfo leftVersionInfo { get; set; }
        public VersionInfo rightVersionInfo { get; set; }
    }
}
