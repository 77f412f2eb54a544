/*
 * Carries one action's formats, HTTP method and parameters for the import telemetry event. The
 * JsonProperty attributes fix the serialized names, so renaming a property keeps its key. The
 * setters are internal so ImportSwaggerResultEvent can fill the object with an initializer.
 */
using Newtonsoft.Json;

namespace ServiceStudio.Plugin.REST.Telemetry
{
    internal class MethodInformation
    {
        [JsonProperty("MethodKey")]
        public string MethodKey { get; internal set; }

        [JsonProperty("RequestFormat")]
        public string RequestFormat { get; internal set; }

        [JsonProperty("ResponseFormat")]
        public string ResponseFormat { get; internal set; }

        [JsonProperty("HttpMethod")]
        public string HttpMethod { get; internal set; }

        [JsonProperty("Inputs")]
        public System.Collections.Generic.List<ParameterInformation> Inputs { get; internal set; }

        [JsonProperty("Outputs")]
        public System.Collections.Generic.List<ParameterInformation> Outputs { get; internal set; }
    }
}
