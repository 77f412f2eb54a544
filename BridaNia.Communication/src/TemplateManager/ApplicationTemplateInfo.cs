/*
 * JSON-mapped description of an application template, with each property bound by name through
 * Newtonsoft attributes. Every value except DefaultThemeIsMobile is a string, so Key, Icon and
 * ApplicationKind arrive as text.
 */
using Newtonsoft.Json;

namespace BridaNia.Communication.TemplateManager
{
    public class ApplicationTemplateInfo
    {

        private string theKey;
        [JsonProperty("Key")]
        public string Key
        {
            get { return this.theKey; }
            set { this.theKey = value; }
        }

        private string theLabel;
        [JsonProperty("Label")]
        public string Label
        {
            get { return this.theLabel; }
            set { this.theLabel = value; }
        }

        private string theIcon;
        [JsonProperty("Icon")]
        public string Icon
        {
            get { return this.theIcon; }
            set { this.theIcon = value; }
        }

        private bool theDefaultThemeIsMobile;
        [JsonProperty("DefaultThemeIsMobile")]
        public bool DefaultThemeIsMobile
        {
            get { return this.theDefaultThemeIsMobile; }
            set { this.theDefaultThemeIsMobile = value; }
        }

        private string theDescription;
        [JsonProperty("Description")]
        public string Description
        {
            get { return this.theDescription; }
            set { this.theDescription = value; }
        }

        /// <summary>
        /// ApplicationKind stays as text here, whereas the ServiceCenter class named
        /// ApplicationTemplateInfo holds a SegmentationKind enum and a byte-array icon instead.
        /// </summary>
        private string _applicationKind;
        [JsonProperty("ApplicationKind")]
        public string ApplicationKind
        {
            get { return this._applicationKind; }
            set { this._applicationKind = value; }
        }
    }
}
