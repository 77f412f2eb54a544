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
        public const string EXPRESSION_EDITOR = "ExpressionEditor";
    }

    /// <summary>
    /// Labels of the system events that editors send for clipboard use (SSTelemetry.SystemEvent.Generic).
    /// </summary>
    public static class TelemetryLogger
    {
        // chosen: the tree holds no value for this
        public const string DATA_SET_EDITOR_ELEMENT_COPIED = "DataSetEditorElementCopied";
        public const string SYSTEM_ELEMENT_COPIED = "SystemElementCopied";
        public const string SYSTEM_ELEMENT_PASTED = "SystemElementPasted";
    }

    /// <summary>
    /// Descriptions of commands that the editors run on their own, not on a user's request.
    /// </summary>
    public static class TelemetryInteraction
    {
        // chosen: the tree holds no value for this
        public const string SYSTEM = "System";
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
