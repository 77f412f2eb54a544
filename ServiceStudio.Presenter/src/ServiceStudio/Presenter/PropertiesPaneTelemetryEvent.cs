namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the properties pane's system telemetry events (sent by name through
    /// SSTelemetry.SystemEvent.Generic).
    /// </summary>
    public enum PropertiesPaneTelemetryEvent
    {
        // chosen: the tree holds no value for this
        MultipleObjectsDoubleClickProperty,
    }
}
