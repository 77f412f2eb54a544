namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Telemetry names of the shortcut dispatcher.
    /// </summary>
    public static class OSSTelemetryConstants
    {
        // chosen: the tree holds no value for this
        public static class ParameterNames
        {
            public const string Shortcut = "Shortcut";
            public const string ShortcutCommandCountParameter = "ShortcutCommandCountParameter";
        }
        public static class StatisticsEvents
        {
            public const string MultipleCommandsRequestedForShortcut = "MultipleCommandsRequestedForShortcut";
        }
    }
}
