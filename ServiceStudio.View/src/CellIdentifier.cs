namespace ServiceStudio.View
{
    /// <summary>
    /// A data grid cell: the key of its row and the key of its column.
    /// </summary>
    public struct CellIdentifier
    {
        public string rowKey { get; set; }
        public string columnKey { get; set; }
    }
}
