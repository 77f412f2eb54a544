using Newtonsoft.Json;

namespace BridaNia.Telemetry.Events
{
    /// <summary>
    /// Feedback written by a user; files sent with it are linked to its event id.
    /// </summary>
    public class TelemetryUserFeedback : TelemetryEvent
    {
        [JsonProperty("ver")] private const string Version = "0.1";

        [JsonProperty("email")]
        public string Email;

        [JsonProperty("username")]
        public string Username;

        [JsonProperty("msg")]
        public string Message;

        [JsonProperty("type")]
        public string Type;

        [JsonProperty("csatScore")]
        public string CSATScore;

        [JsonProperty("csatEvent")]
        public string CSATEvent;

        [JsonProperty("csatSource")]
        public string CSATSource;

        public TelemetryUserFeedback() : base(EventType.UserFeedback)
        {}
    }
}
