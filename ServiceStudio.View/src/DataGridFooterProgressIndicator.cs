namespace ServiceStudio.View
{
    /// <summary>
    /// The progress shown in a data grid footer.
    /// </summary>
    public struct DataGridFooterProgressIndicator
    {
        public bool isVisible { get; set; }
        public bool isCompleted { get; set; }
        public double percentage { get; set; }
    }
}
