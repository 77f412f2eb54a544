using Newtonsoft.Json;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.Requests
{
    /// <summary>
    /// One debuggable page of the list that a browser or the iOS proxy serves at "/json".
    /// IsFocused is not part of the reply: the client marks the first listed session as focused.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    class RemoteSessionsResponse
    {
        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("webSocketDebuggerUrl")]
        public string WebSocketDebuggerUrl { get; set; }

        [JsonProperty("devtoolsFrontendUrl")]
        public string DevtoolsFrontendUrl { get; set; }

        public bool IsFocused { get; set; }
    }
}
