namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the telemetry labels and areas of the editors.
    /// </summary>
    public static class TelemetryNames
    {
        // chosen: the tree holds no value for this
        public const string DataGridLabel = "DataGridLabel";
        public const string EditorWindow = "EditorWindow";
        public const string Inputs = "Inputs";
        public const string Output = "Output";
        public const string SQLTab = "SQLTab";
    }
}
