/*
 * Holds one server capability entry bound to the JSON keys id, status, enabled and
 * predatesContinuousDelivery; with no constructor, absent keys leave both strings null and both
 * flags false.
 */
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class ConnectedServerCapability
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        
        [JsonProperty("status")]
        public string Status { get; set; }
        
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
        
        [JsonProperty("predatesContinuousDelivery")]
        public bool PredatesContinuousDelivery { get; set; }
    }
}
