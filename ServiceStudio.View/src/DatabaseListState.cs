/*
 * Holds the state of a database list: the DatabaseEntry items, which one is selected, legacy
 * telemetry data, and the title, subtitle, message and link texts to display.
 */
namespace ServiceStudio.View
{
    public struct DatabaseListState
    {
        public DatabaseEntry[] databases { get; set; }
        public TelemetryInfoLegacy telemetryData { get; set; }
        public string selectedDatabase { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public string message { get; set; }
        public string linkPlaceholder { get; set; }
        public string link { get; set; }
    }
}
