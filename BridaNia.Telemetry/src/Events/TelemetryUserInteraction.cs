/*
 * Events of kind UserInteraction, written by Json.NET under the keys shown; every field except the
 * interaction kind is free text set by the caller.
 */
using Newtonsoft.Json;

namespace BridaNia.Telemetry.Events
{
    public enum InteractionType
    {
        LeftClick,
        RightClick,
        DoubleClick,
        KeyPress,
        TextInput,
        Scroll,
        Drag,
    }

    /// <summary>
    /// One click, key press, scroll or drag in the user interface.
    /// </summary>
    public class TelemetryUserInteraction : TelemetryEvent
    {
        [JsonProperty("ver")] private const string Version = "0.1";

        /// <summary>
        /// StringEnumConverter writes the member name, e.g. DoubleClick as "DoubleClick" rather
        /// than 2, so renaming an InteractionType member changes what is sent while reordering
        /// members does not.
        /// </summary>
        [JsonProperty("type"), JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public InteractionType Type;

        [JsonProperty("window")]
        public string Window;

        [JsonProperty("interfaceArea")]
        public string InterfaceArea;

        [JsonProperty("targetType")]
        public string TargetType;

        [JsonProperty("targetLabel")]
        public string TargetLabel;

        [JsonProperty("context")]
        public string Context;

        [JsonProperty("relatedEvent")]
        public string RelatedEvent;

        [JsonProperty("plugin")]
        public string Plugin;

        public TelemetryUserInteraction() : base(EventType.UserInteraction)
        {}
    }
}
