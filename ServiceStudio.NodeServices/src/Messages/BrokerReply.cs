/*
 * Envelope of a reply line; Reply is deserialized into whatever type the caller requests.
 */
using Newtonsoft.Json;

namespace ServiceStudio.NodeServices.Messages {
    internal class BrokerReply<T>
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "reply")]
        public T Reply { get; set; }
    }
}
