namespace ServiceStudio.View
{
    /// <summary>
    /// A link shown in a data grid cell.
    /// </summary>
    public struct DataGridViewCellLink
    {
        public string url { get; set; }
        public string text { get; set; }
        public DataGridViewCellLinkPosition position { get; set; }
    }
}
