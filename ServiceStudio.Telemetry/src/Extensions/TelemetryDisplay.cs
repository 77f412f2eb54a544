/*
 * A display extension, not an event, describing up to three screen resolutions, the scale, color
 * depth, DPI, theme and screen count. Its type is fixed to Display.
 */
using BridaNia.Telemetry;
using BridaNia.Telemetry.Extensions;
using System;
using BridaNia.Telemetry.Events;
using BridaNia.RuntimeCommon;
using Newtonsoft.Json;

namespace ServiceStudio.Telemetry.Extensions {
    public class TelemetryDisplay : Extension {
        [JsonProperty("ver")]    // Bump this version when a breaking change is applied to extension
        private const string Version = "0.2";

        [JsonProperty("primaryScrResolution")]
        public string PrimaryScreenResolution;
        [JsonProperty("secondScrResolution")]
        public string SecondScreenResolution;
        [JsonProperty("thirdScrResolution")]
        public string ThirdScreenResolution;
        [JsonProperty("resScale")]
        public string ResolutionScale;
        [JsonProperty("colorDepth")]
        public string ColorDepth;
        /// <summary>
        /// Every value here, including DPI and the screen count, is a string, so numbers are sent
        /// as whatever text is stored.
        /// </summary>
        [JsonProperty("dpix")]
        public string DPIX;
        [JsonProperty("dpiy")]
        public string DPIY;
        [JsonProperty("theme")]
        public string Theme;
        [JsonProperty("screensNo")]
        public string NumberOfScreens;

        public TelemetryDisplay() : base(ExtensionType.Display) { }
    }
}
