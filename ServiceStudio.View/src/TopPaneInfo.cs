/*
 * Holds top pane state: whether the mini hub shows. For oneCP it holds the tooltip, disabled flag,
 * state, telemetry label and two extra-action flags.
 */
namespace ServiceStudio.View
{
    public struct TopPaneInfo 
    {
        public bool showMiniHub { get; set; }
        public string oneCPTooltip { get; set; } 
        public bool oneCPIsDisabled { get; set; }
        public OneCPState oneCPState { get; set; }
        public string oneCPTelemetryLabel { get; set; } 
        public bool oneCPHasExtraAction { get; set; }
        public bool oneCPExtraActionActive { get; set; }
    }
}
