/*
 * Deserialization target for a JSON reply whose access_token field Json.NET requires to be
 * present.
 */
using Newtonsoft.Json;

namespace ServiceStudio.Plugin.REST.UI
{
    internal class AuthServerResponse
    {
        [JsonProperty("access_token", Required = Required.Always)]
        public string access_token { get; set; }
    }
}
