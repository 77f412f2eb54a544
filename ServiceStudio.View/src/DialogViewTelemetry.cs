namespace ServiceStudio.View
{
    /// <summary>
    /// The telemetry area and label of a dialog action.
    /// </summary>
    public struct DialogViewTelemetry
    {
        public string area { get; set; }
        public string label { get; set; }
    }
}
