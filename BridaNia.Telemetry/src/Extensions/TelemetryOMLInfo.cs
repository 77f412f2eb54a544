/*
 * Plain data extension keyed "omlinfo", filled by callers through its public fields after
 * construction. The nullable flags let a caller leave a fact unknown: a null bool is dropped by
 * the message's null handling, whereas false is written.
 */
using System;

using Newtonsoft.Json;

namespace BridaNia.Telemetry.Extensions
{
    public class TelemetryOMLInfo : Extension
    {
        [JsonProperty("ver")] private const string Version = "0.1";

        [JsonProperty("lastUpgradeVersion")]
        public string LastUpgradeVersion;

        [JsonProperty("isNewRuntimeESpace")]
        public bool? IsNewRuntimeESpace;

        [JsonProperty("needsRecover")]
        public bool? NeedsRecover;

        [JsonProperty("key")]
        public string Key;

        [JsonProperty("valid")]
        public bool? Valid;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("description")]
        public string Description;

        [JsonProperty("defaultThemeIsMobile")]
        public bool? DefaultThemeIsMobile;

        /// <summary>
        /// DateTime is not nullable, so this is always written, as DateTime.MinValue when never
        /// assigned.
        /// </summary>
        [JsonProperty("lastModifiedUTC")]
        public DateTime LastModifiedUTC;

        [JsonProperty("activationCode")]
        public string ActivationCode;

        [JsonProperty("lastChangedBy")]
        public string LastChangedBy;

        [JsonProperty("productId")]
        public string ProductId;

        [JsonProperty("productName")]
        public string ProductName;

        [JsonProperty("isOpenSourceProduct")]
        public bool? IsOpenSourceProduct;

        [JsonProperty("signature")]
        public string Signature;

        public TelemetryOMLInfo() : base(ExtensionType.OMLInfo)
        {}
    }
}
