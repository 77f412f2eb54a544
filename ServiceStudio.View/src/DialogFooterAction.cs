/*
 * Plain value type with no logic describing one dialog footer button; a default instance has
 * isEnabled false, so builders must set it explicitly to get true.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// A button of a dialog footer.
    /// </summary>
    public struct DialogFooterAction
    {
        public string id { get; set; }
        public string label { get; set; }
        public string tooltip { get; set; }
        public DialogFooterActionType actionType { get; set; }
        public DialogFooterActionAlignment alignment { get; set; }
        public bool isEnabled { get; set; }
        public DialogViewTelemetry telemetryData { get; set; }
    }
}
