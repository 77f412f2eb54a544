namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Types of the older telemetry events.
    /// </summary>
    public static class OldTelemetryEventConstants
    {
        // chosen: the tree holds no value for this
        public const string SYSTEM_TELEMETRY_EVENT_TYPE = "SYSTEM_TELEMETRY_EVENT_TYPE";
    }
}
