namespace ServiceStudio.View
{
    /// <summary>
    /// Guided assistance results under one label.
    /// </summary>
    public struct LabelledResults
    {
        public string label { get; set; }
        public ResultItem[] results { get; set; }
    }
}
