namespace ServiceStudio.View
{
    /// <summary>
    /// The bounds of a number input in a data grid footer.
    /// </summary>
    public struct DataGridFooterNumberInputOptions
    {
        public double minValue { get; set; }
        public double maxValue { get; set; }
    }
}
