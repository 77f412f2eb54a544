namespace ServiceStudio.View
{
    /// <summary>
    /// A row of a data grid, with its child rows.
    /// </summary>
    public struct DataGridViewRow
    {
        public string key { get; set; }
        public bool isExpanded { get; set; }
        public bool isMarkedAsHidden { get; set; }
        public bool isSummary { get; set; }
        public DataGridViewCell[] values { get; set; }
        public DataGridViewRow[] children { get; set; }
    }
}
