/*
 * Carries the environment description exchanged as JSON: host name, several info strings, OS and
 * database stacks, activation code, mode, and the supported capabilities both as plain ids and as
 * full ConnectedServerCapability entries. Parse builds an instance from a JSON string and ToJSon
 * writes one back under the same keys, so the two round-trip.
 */
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    /// <summary>
    /// providesenvironmentinfo JSON contract
    /// </summary>
    public class EnvironmentInfo
    {
        [JsonProperty("hostname")]
        public string Hostname { get; set; }

        [JsonProperty("ss_info")]
        public string SS_Info { get; set; }

        [JsonProperty("open_module_js_api")]
        public string OpenModuleJsAPI { get; set; }

        [JsonProperty("server_info")]
        public string Server_Info { get; set; }

        [JsonProperty("luv_info")]
        public string LUV_Info { get; set; }

        [JsonProperty("osstack")]
        public string OSStack { get; set; }

        [JsonProperty("dbstack")]
        public string DBStack { get; set; }

        [JsonProperty("activationcode")]
        public string ActivationCode { get; set; }

        [JsonProperty("environmentmode")]
        public string EnvironmentMode { get; set; }

        /// <summary>
        /// Sits beside SupportedCapabilitiesFullInfo, and nothing in this class keeps the two
        /// arrays in step.
        /// </summary>
        [JsonProperty("supported_capabilities")]
        public string[] SupportedCapabilities { get; set; }
        
        [JsonProperty("supported_capabilities_full_info")]
        public ConnectedServerCapability[] SupportedCapabilitiesFullInfo { get; set; }

        /// <summary>
        /// Any key the JSON leaves out keeps these values, empty strings and zero-length arrays
        /// rather than nulls, but an explicit JSON null still overrides them.
        /// </summary>
        public EnvironmentInfo()
        {
            Hostname = string.Empty;
            SS_Info = string.Empty;
            OpenModuleJsAPI = string.Empty;
            Server_Info = string.Empty;
            LUV_Info = string.Empty;
            OSStack = string.Empty;
            DBStack = string.Empty;
            ActivationCode = string.Empty;
            EnvironmentMode = string.Empty;
            SupportedCapabilities = new string[0];
            SupportedCapabilitiesFullInfo = new ConnectedServerCapability[0];
        }

        public static EnvironmentInfo Parse(string json)
        {
            return JsonConvert.DeserializeObject<EnvironmentInfo>(json);
        }

        public string ToJSon() => JsonConvert.SerializeObject(this);
    }
}
