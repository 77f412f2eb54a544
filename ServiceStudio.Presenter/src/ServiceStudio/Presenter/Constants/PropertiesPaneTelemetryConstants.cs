namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Telemetry names of the properties pane.
    /// </summary>
    public static class PropertiesPaneTelemetryConstants
    {
        // chosen: the tree holds no value for this
        public const string dateTimePropertyClickedSuffix = "dateTimePropertyClickedSuffix";
        public const string dateTimePropertyClickedSurfixCode = "dateTimePropertyClickedSurfixCode";
    }
}
