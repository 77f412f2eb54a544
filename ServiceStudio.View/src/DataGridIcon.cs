namespace ServiceStudio.View
{
    /// <summary>
    /// An icon shown in a data grid cell, with its tooltip and telemetry.
    /// </summary>
    public struct DataGridIcon
    {
        public string id { get; set; }
        public string source { get; set; }
        public string tooltip { get; set; }
        public bool showOnHover { get; set; }
        public bool supportsHighContrast { get; set; }
        public DataGridTelemetry telemetry { get; set; }
    }
}
