/*
 * Defines the icon shape sent to the view (source, option strings, overlay, generation value and
 * high-contrast support) and an interactive item with an id, icon, enabled flag, tooltip and
 * legacy telemetry info.
 */
namespace ServiceStudio.View
{
    public struct ViewIcon
    {
        public string iconGeneration { get; set; }
        public string[] options { get; set; }
        public string overlay { get; set; }
        public string source { get; set; }
        public bool supportsHighContrast { get; set; }
    }
    
    public struct ViewInteractionItem
    {
        public double id { get; set; }
        public ViewIcon icon { get; set; }
        public bool isEnabled { get; set; }
        public TelemetryInfoLegacy telemetryInfo { get; set; }
        public string tooltip { get; set; }
    }
}
