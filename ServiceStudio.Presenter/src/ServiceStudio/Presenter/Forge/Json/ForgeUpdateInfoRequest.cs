/*
 * Json.NET data object carrying a set of app keys, a platform server version, and supported
 * capabilities, both as plain names and as full ConnectedServerCapability entries. The
 * JsonProperty attributes fix the camel-case names that are written and read. All four values are
 * null until set.
 */
using ServiceStudio.Presenter.ForgeJSApi.Json;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ServiceStudio.Presenter.Forge.Json
{

    public class ForgeUpdateInfoRequest
    {
        private IEnumerable<string> _appKeys;
        private string _platformServerVersion;
        private IEnumerable<string> _supportedCapabilities;
        private IEnumerable<ConnectedServerCapability> _supportedCapabilitiesFullInfo;

        [JsonProperty("appKeys")]
        public IEnumerable<string> AppKeys
        {
            get => _appKeys;
            set => _appKeys = value;
        }

        [JsonProperty("platformServerVersion")]
        public string PlatformServerVersion
        {
            get => _platformServerVersion;
            set => _platformServerVersion = value;
        }

        [JsonProperty("supportedCapabilities")]
        public IEnumerable<string> SupportedCapabilities
        {
            get => _supportedCapabilities;
            set => _supportedCapabilities = value;
        }

        /// <summary>
        /// The C# property is named SupportedCapabilitiesInfo but serializes as
        /// supportedCapabilitiesFullInfo, so renaming the property leaves the JSON unchanged.
        /// </summary>
        [JsonProperty("supportedCapabilitiesFullInfo")]
        public IEnumerable<ConnectedServerCapability> SupportedCapabilitiesInfo
        {
            get => _supportedCapabilitiesFullInfo;
            set => _supportedCapabilitiesFullInfo = value;
        }
    }
}
