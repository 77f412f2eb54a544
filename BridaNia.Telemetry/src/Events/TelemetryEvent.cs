/*
 * Base for event payloads: each subclass fixes its EventType, stored as a string for the message
 * envelope to read, and neither tag is written into the payload JSON.
 */
using Newtonsoft.Json;

namespace BridaNia.Telemetry.Events
{
    public abstract class TelemetryEvent
    {
        [JsonIgnore]
        internal string EvtType;

        [JsonIgnore]
        public string RelatedEventType = "";

        protected TelemetryEvent(EventType type)
        {
            EvtType = type.ToString();
        }

        protected TelemetryEvent(EventType type, EventType relatedEventType) : this(type)
        {
            RelatedEventType = relatedEventType.ToString();
        }
    }
}
