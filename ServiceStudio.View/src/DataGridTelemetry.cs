namespace ServiceStudio.View
{
    /// <summary>
    /// The telemetry area, label and type of a data grid.
    /// </summary>
    public struct DataGridTelemetry
    {
        public string area { get; set; }
        public string label { get; set; }
        public string type { get; set; }
        public bool useCellValueAsLabel { get; set; }
    }
}
