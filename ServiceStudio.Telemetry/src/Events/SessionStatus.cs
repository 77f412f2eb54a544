namespace ServiceStudio.Telemetry.Events {
    /// <summary>
    /// The state of a TelemetrySessionState event, sent by name.
    /// </summary>
    public enum SessionStatus {
        Start,
        Stop
    }
}
