namespace ServiceStudio.View
{
    /// <summary>
    /// What a data grid cell shows beside its value: icons, a text, and whether its value opens in an external editor.
    /// A null reference means the cell has none.
    /// </summary>
    public class DataGridCellExtraInfo
    {
        public DataGridIcon[] icons { get; set; }
        public string text { get; set; }
        public bool isCentered { get; set; }
        public bool needsExternalEditor { get; set; }
    }
}
