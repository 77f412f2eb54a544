/*
 * JSON request and response bodies for the debugger REST calls, with wire names fixed by
 * JsonProperty. DebugSessionInfo carries the session fields shared by the calls, and the two
 * request subclasses inherit them. A request therefore serializes its own fields plus every
 * inherited one. Responses wrap a single result, as either a string or a bool.
 */
using Newtonsoft.Json;

namespace BridaNia.DebuggerClient
{
    public class DebuggerApiPayload
    {
        public class DebugSessionInfo
        {
            [JsonProperty("sessionToken")]
            public string SessionToken { get; set; }

            [JsonProperty("threadId")]
            public string ThreadId { get; set; }

            [JsonProperty("breakpointId")]
            public string BreakpointId { get; set; }

            [JsonProperty("willReconnect")]
            public bool WillReconnect { get; set; }

            [JsonProperty("breakOnAllErrors")]
            public bool BreakOnAllErrors { get; set; }
        }

        /// <summary>
        /// Adds EspaceUid, Username and Password to the inherited session fields, so the
        /// credentials travel in the request body rather than in a header.
        /// </summary>
        public class StartDebugSessionRequest : DebugSessionInfo
        {
            [JsonProperty("espaceUid")]
            public string EspaceUid { get; set; }

            [JsonProperty("username")]
            public string Username { get; set; }

            [JsonProperty("password")]
            public string Password { get; set; }
        }

        public class EvaluateRequest : DebugSessionInfo
        {
            [JsonProperty("vars")]
            public string Variables { get; set; }
        }

        public class DebuggerApiStringResponse
        {
            [JsonProperty("result")]
            public string Result { get; set; }
        }

        public class DebuggerApiBooleanResponse
        {
            [JsonProperty("result")]
            public bool Result { get; set; }
        }
    }
}
