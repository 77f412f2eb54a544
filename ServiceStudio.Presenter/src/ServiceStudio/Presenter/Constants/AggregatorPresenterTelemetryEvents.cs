namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the telemetry events the module tab sends.
    /// </summary>
    public static class AggregatorPresenterTelemetryEvents
    {
        // chosen: the tree holds no value for this
        public const string UnsupportedMFLoadModuleEvent = "UnsupportedMFLoadModuleEvent";
    }
}
