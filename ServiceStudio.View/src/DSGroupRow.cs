namespace ServiceStudio.View
{
    /// <summary>
    /// A group of data set preview rows, with the values it is grouped by.
    /// </summary>
    public struct DSGroupRow
    {
        public string key { get; set; }
        public string[] groupData { get; set; }
        public DSRow[] rows { get; set; }
        public bool hasMoreRowsThanPreview { get; set; }
    }
}
