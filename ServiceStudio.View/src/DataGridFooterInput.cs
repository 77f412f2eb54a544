namespace ServiceStudio.View
{
    /// <summary>
    /// An input in a data grid footer.
    /// </summary>
    public struct DataGridFooterInput
    {
        public string label { get; set; }
        public DataGridFooterInputType type { get; set; }
        public string value { get; set; }
        public DataGridFooterNumberInputOptions numberInputOptions { get; set; }
    }
}
