using Newtonsoft.Json;

namespace BridaNia.Communication.RESTServices.Activation
{
    /// <summary>
    /// The licensing-info reply for one feature: whether the licence lets it be used.
    /// </summary>
    public class FeatureInfo
    {
        [JsonProperty("isEnabled")]
        public bool IsEnabled { get; set; }
    }
}
