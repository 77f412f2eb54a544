namespace ServiceStudio.View
{
    /// <summary>
    /// The name and version of one side of a double view.
    /// </summary>
    public struct PanelInfo
    {
        public string displayName { get; set; }
        public string versionInfo { get; set; }
    }
}
