using Newtonsoft.Json;

namespace BridaNia.Communication.Identity.DTOs
{
    /// <summary>One entry of server.api/v1/environment/handshake-properties; the JSON "id" is Name.</summary>
    public class HandshakeProperty
    {
        [JsonProperty("id")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
