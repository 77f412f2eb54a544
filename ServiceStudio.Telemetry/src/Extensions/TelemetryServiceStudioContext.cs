using Newtonsoft.Json;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Extensions;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Telemetry.Extensions {
    /// <summary>
    /// Service Studio context attached to events; each field's JSON name is the key consumers read,
    /// so rename fields freely but not the keys.
    /// </summary>
    public class TelemetryServiceStudioContext : Extension {

        /// <summary>
        /// JsonProperty makes the private constant serialize as "ver" on every payload.
        /// </summary>
        [JsonProperty("ver")]   // Bump this version when a breaking change is applied to extension
        private const string Version = "0.2";

        /// <summary>
        /// The full version of the service studio
        /// </summary>
        [JsonProperty("ssVer")]
        public string ServiceStudioVersion;

        /// <summary>
        /// An unique Id that identifies the installer version
        /// </summary>
        [JsonProperty("installerId")]
        public string InstallerId;

        /// <summary>
        /// An unique Id that identifies the Service Studio installation
        /// </summary>
        [JsonProperty("ssId")]
        public string ServiceStudioId;

        /// <summary>
        /// The current selected revision in the Current Application.
        /// </summary>
        [JsonProperty("revision")]
        public string Revision;

        /// <summary>
        /// The current opened eSpace name as in "Filename.oap"
        /// </summary>
        [JsonProperty("appName")]
        public string ApplicationName;

        /// <summary>
        /// The current opened module in Service Studio
        /// </summary>
        [JsonProperty("moduleName")]
        public string ModuleName;
        
        /// <summary>
        /// The Username of the current User.
        /// </summary>
        [JsonProperty("username")]
        public string Username;

        /// <summary>
        /// The feature toggles that were enabled when logged in. 
        /// </summary>
        [JsonProperty("featureToggles")]
        public IDictionary<string, string> FeatureToggles;

        public TelemetryServiceStudioContext() : base(ExtensionType.ServiceStudioContext) { }
    }
}
