/*
 * One line range of a text conflict, from StartLine to EndLine, with flags for its edited,
 * checked, imported and resolved states, written under short keys.
 */
using Newtonsoft.Json;

namespace ServiceStudio.Telemetry.Events {
    public class TelemetryMergeText {
        [JsonProperty("startLine")]
        public int StartLine;
        [JsonProperty("endLine")]
        public int EndLine;
        [JsonProperty("isEdited")]
        public bool IsEdited;
        [JsonProperty("isChecked")]
        public bool IsChecked;
        [JsonProperty("isImported")]
        public bool IsImported;
        [JsonProperty("isResolved")]
        public bool IsResolved;
    };
}
