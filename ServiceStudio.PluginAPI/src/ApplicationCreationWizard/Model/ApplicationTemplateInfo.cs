using Newtonsoft.Json;

namespace ServiceStudio.PluginAPI.ApplicationCreationWizard.Model {
    /// <summary>
    /// Object containing data that define an application template
    /// </summary>
    public class ApplicationTemplateInfo {
        /// <summary>
        /// Template Key
        /// </summary>
        [JsonProperty("Key")]
        public string Key { get; set; }

        /// <summary>
        /// Template Label
        /// </summary>
        [JsonProperty("Label")]
        public string Label { get; set; }

        /// <summary>
        /// Template Icon
        /// </summary>
        [JsonProperty("Icon")]
        public string Icon { get; set; }

        /// <summary>
        /// Template Default Theme is Mobile or Not
        /// </summary>
        [JsonProperty("DefaultThemeIsMobile")]
        public bool DefaultThemeIsMobile { get; set; }

        /// <summary>
        /// Template Description
        /// </summary>
        [JsonProperty("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Template Kind
        /// </summary>
        [JsonProperty("ApplicationKind")]
        public string ApplicationKind { get; set; }
    }
}
