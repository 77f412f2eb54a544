/*
 * Reports the dependency status of one application: a status value, a detail text, and three lists
 * of application keys split into incompatible system apps, incompatible apps and compatible apps.
 * Parse and ToJSon convert it to and from JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class StatusResult
    {
        [JsonProperty("appkey")]
        public string AppKey { get; set; }

        /// <summary>
        /// The converter writes the enum as its member name, so NA travels as "NA" rather than as a
        /// number.
        /// </summary>
        [JsonProperty("dependencystatus")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Enum.eDependencyStatus DependencyStatus { get; set; }

        [JsonProperty("detail")]
        public string Detail { get; set; }

        [JsonProperty("systemappsincompatible")]
        public List<string> SystemAppsIncompatible { get; set; }

        [JsonProperty("appsincompatible")]
        public List<string> AppsIncompatible { get; set; }

        [JsonProperty("appscompatible")]
        public List<string> AppsCompatible { get; set; }

        /// <summary>
        /// NA, an empty detail and empty lists remain for any key the JSON leaves out.
        /// </summary>
        public StatusResult()
        {
            AppKey = string.Empty;
            DependencyStatus = Enum.eDependencyStatus.NA;
            Detail = string.Empty;
            SystemAppsIncompatible = new List<string>();
            AppsCompatible = new List<string>();
            AppsIncompatible = new List<string>();
        }

        public static StatusResult Parse(string json) => JsonConvert.DeserializeObject<StatusResult>(json);

        public string ToJSon() => JsonConvert.SerializeObject(this);
    }
}
