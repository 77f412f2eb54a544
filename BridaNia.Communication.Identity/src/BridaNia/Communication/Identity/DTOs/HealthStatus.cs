using Newtonsoft.Json;

namespace BridaNia.Communication.Identity.DTOs
{
    /// <summary>The reply of server.api/v1/health; the JSON "status" is Value.</summary>
    public class HealthStatus
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("status")]
        public string Value { get; set; }
    }
}
