/*
 * Syntax-check request: Code holds the text, Type is "es" or "json" as NodeAPI sets it, and
 * Version the ECMAScript level.
 */
using Newtonsoft.Json;
using System;

namespace ServiceStudio.NodeServices.Messages {

    internal class SyntaxCheckMessage : BrokerMessage
    {
        override public string Command => "syntax-check";

        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Being an int, it serializes as 0 when not assigned.
        /// </summary>
        [JsonProperty(PropertyName = "version")]
        public int Version { get; set; }
    }
}
