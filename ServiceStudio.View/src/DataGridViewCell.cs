/*
 * Plain value type with no logic that carries one data grid cell's text and its optional extras;
 * since it is a struct, each assignment or pass makes a copy.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// A cell of a data grid row.
    /// </summary>
    public struct DataGridViewCell
    {
        public string columnKey { get; set; }
        public string value { get; set; }
        public string tooltip { get; set; }
        public DataGridCellExtraInfo extraInfo { get; set; }
        public ViewIcon icon { get; set; }
        public bool isIconDisabled { get; set; }
        public CellDecoration decoration { get; set; }
        public DataGridCellEditionInfo editionInfo { get; set; }
        public DataGridViewCellLink link { get; set; }
    }
}
