namespace ServiceStudio.View
{
    /// <summary>
    /// How a data grid cell is edited.
    /// </summary>
    public struct DataGridCellEditionInfo
    {
        public CellValueType valueType { get; set; }
        public NullableBoolean isSearchable { get; set; }
    }
}
