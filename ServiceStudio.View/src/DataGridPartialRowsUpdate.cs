namespace ServiceStudio.View
{
    /// <summary>
    /// The rows of a data grid that were added, changed or removed, and the new order.
    /// </summary>
    public struct DataGridPartialRowsUpdate
    {
        public DataGridViewRow[] addedRows { get; set; }
        public DataGridViewRow[] updatedRows { get; set; }
        public string[] removedRowsKeys { get; set; }
        public string[] rowsOrder { get; set; }
    }
}
