namespace ServiceStudio.Telemetry.Events {
    /// <summary>
    /// The kind of a TelemetrySystemEvent, sent by name.
    /// </summary>
    public enum SystemEventType {
        Generic,
        PluginEvent,
        Create,
        Change,
        Delete,
        Open,
        Select,
        Refresh,
        Debugger,
        Search
    }
}
