/*
 * Echo command carrying one string as "content"; NodeAPI.Echo returns its reply unparsed.
 */
using Newtonsoft.Json;

namespace ServiceStudio.NodeServices.Messages {
    internal class EchoMessage : BrokerMessage
    {
        override public string Command => "echo";

        [JsonProperty(PropertyName = "content")]
        public string Content { get; set; }
    }
}
