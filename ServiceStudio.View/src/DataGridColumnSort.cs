namespace ServiceStudio.View
{
    /// <summary>
    /// The column a data grid is sorted by, and the direction.
    /// </summary>
    public struct DataGridColumnSort
    {
        public string columnKey { get; set; }
        public DataGridColumnSortDirection direction { get; set; }
    }
}
