namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Areas that data grids report in their DataGridTelemetry.
    /// </summary>
    public static class TelemetryArea
    {
        // chosen: the tree holds no value for this
        public const string Debugger = "Debugger";
    }

    /// <summary>
    /// Names under which editors report their pending state (DiagnosticsInfo.Name).
    /// </summary>
    public static class TelemetryViewId
    {
        // chosen: the tree holds no value for this
        public const string ExpressionEditorView = "ExpressionEditorView";
    }

    /// <summary>
    /// Names of statistics events (SSTelemetry.Statistics.Generic).
    /// </summary>
    public static class TelemetryCategory
    {
        // chosen: the tree holds no value for this
        public const string Grids = "Grids";
    }

    /// <summary>
    /// Names of statistics events about the module tree.
    /// </summary>
    public static class TelemetryActions
    {
        // chosen: the tree holds no value for this
        public const string ESpacesRefresh = "ESpacesRefresh";
    }
}
