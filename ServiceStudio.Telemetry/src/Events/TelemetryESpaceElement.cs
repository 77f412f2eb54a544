/*
 * Pairs an element name with a count; the merge event lists these under "elementsKind".
 */
using Newtonsoft.Json;

namespace ServiceStudio.Telemetry.Events {
    public class TelemetryESpaceElement {
        [JsonProperty("element")]
        public string Element;
        [JsonProperty("count")]
        public int Count;
    }
}
