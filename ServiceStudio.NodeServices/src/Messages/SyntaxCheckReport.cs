/*
 * Reply shapes for a syntax check: a validity flag plus an optional error with position and
 * message.
 */
using Newtonsoft.Json;

namespace ServiceStudio.NodeServices.Messages {

    internal class SyntaxCheckReport
    {
        [JsonProperty(PropertyName = "isValid")]
        public bool IsValid { get; set; }

        /// <summary>
        /// May be null; NodeAPI reads only IsValid and never this property.
        /// </summary>
        [JsonProperty(PropertyName = "error")]
        public SyntaxError? ErrorDetails { get; set; }
    }

    internal class SyntaxError
    {
        [JsonProperty(PropertyName = "lineNumber")]
        public int LineNumber { get; set; }

        [JsonProperty(PropertyName = "column")]
        public int Column { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string? Message { get; set; }
    }
}
