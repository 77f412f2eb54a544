/*
 * Carries legacy telemetry tags as four strings: area, label, type and ignore.
 */
namespace ServiceStudio.View
{
    public struct TelemetryInfoLegacy
    {
        public string area { get; set; }
        public string label { get; set; }
        public string type { get; set; }
        public string ignore { get; set; }
    }
}
