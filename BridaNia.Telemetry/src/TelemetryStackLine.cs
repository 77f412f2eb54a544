/*
 * One stack frame for Json.NET, under the keys shown; the line and column are plain ints, so an
 * unset position is written as 0.
 */
using Newtonsoft.Json;

namespace BridaNia.Telemetry
{
    /// <summary>
    /// One frame of a reported stack.
    /// </summary>
    public class TelemetryStackLine
    {
        [JsonProperty("class")]
        public string Class;

        [JsonProperty("method")]
        public string Method;

        [JsonProperty("file")]
        public string Filename;

        [JsonProperty("line")]
        public int LineNumber;

        [JsonProperty("col")]
        public int ColumnNumber;
    }
}
