/*
 * Extends ApplicationData with video and documentation links for a sample application, and
 * ParseSampleApplicationData reads one from a JSON string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class SampleApplicationData : ApplicationData
    {
        [JsonProperty("videoUrl")]
        public string VideoURL { get; set; }

        [JsonProperty("documentationUrl")]
        public string DocumentationURL { get; set; }

        /// <summary>
        /// Also sets the inherited members, so any key the JSON omits keeps these values: empty
        /// strings, empty lists and a Version of -1.
        /// </summary>
        public SampleApplicationData()
        {
            APIHash = string.Empty;
            AppKey = string.Empty;
            DownloadURL = string.Empty;
            VideoURL = string.Empty;
            DocumentationURL = string.Empty;

            Version = -1;
            Dependencies = new List<Dependency>();
            PublicElementsByModule = new List<Module>();
            Modules = new List<ModuleDetails>();
            ProjectVersionId = string.Empty;
        }

        public static SampleApplicationData ParseSampleApplicationData(string json)
        {
            return JsonConvert.DeserializeObject<SampleApplicationData>(json);
        }
    }
}
