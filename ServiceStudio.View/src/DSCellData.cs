namespace ServiceStudio.View
{
    /// <summary>
    /// A cell of a data set preview row.
    /// </summary>
    public struct DSCellData
    {
        public string value { get; set; }
        public bool isCellModified { get; set; }
        public bool hasError { get; set; }
        public string errorTooltip { get; set; }

        public DSCellData(string value)
        {
            this.value = value;
            isCellModified = false;
            hasError = false;
            errorTooltip = null;
        }
    }
}
