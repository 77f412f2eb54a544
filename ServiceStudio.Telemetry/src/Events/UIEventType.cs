namespace ServiceStudio.Telemetry.Events {
    /// <summary>
    /// The kind of a TelemetryUIEvent, sent by name.
    /// </summary>
    public enum UIEventType {
        ContextMenuOpened,
        WindowOpened,
        WindowClosed,
        Show,
        Hide
    }
}
