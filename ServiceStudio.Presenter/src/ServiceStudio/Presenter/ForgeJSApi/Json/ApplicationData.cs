/*
 * Json.NET model of an application as exchanged with the Forge pages: key, API hash, download URL,
 * version, dependencies, public elements per module, module details and project version id. The
 * constructor gives every field a non-null default and sets Version to -1. Properties missing from
 * the JSON therefore keep those defaults after Parse. ForgeJSApiLegacy.GetDependencyStatus parses
 * page JSON with Parse and passes the result to the package orchestrator.
 */
using BridaNia.ObjectKeys;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class ApplicationData
    {
        private string _apiHash;
        private string _appKey;
        private string _downloadURL;
        private decimal _version;
        private List<Dependency> _dependencies;
        private List<Module> _publicElementsByModule;
        private List<ModuleDetails> _modules;
        private string _projectVersionId;

        public ApplicationData()
        {
            APIHash = string.Empty;
            AppKey = string.Empty;
            DownloadURL = string.Empty;
            // Stays -1 when the JSON has no version property.
            Version = -1;
            Dependencies = new List<Dependency>();
            PublicElementsByModule = new List<Module>();
            Modules = new List<ModuleDetails>();
            ProjectVersionId = string.Empty;
        }

        [JsonProperty("apihash")]
        public string APIHash
        {
            get { return _apiHash; }
            set { _apiHash = value; }
        }

        [JsonProperty("appkey")]
        public string AppKey
        {
            get { return _appKey; }
            set { _appKey = value; }
        }

        [JsonProperty("downloadurl")]
        public string DownloadURL
        {
            get { return _downloadURL; }
            set { _downloadURL = value; }
        }

        [JsonIgnore]
        public ObjectKey AppKeyObject => ObjectKey.Parse(AppKey);

        [JsonProperty("version")]
        public decimal Version
        {
            get { return _version; }
            set { _version = value; }
        }

        [JsonProperty("dependencies")]
        public List<Dependency> Dependencies
        {
            get { return _dependencies; }
            set { _dependencies = value; }
        }

        [JsonProperty("publicelementsByModule")]
        public List<Module> PublicElementsByModule
        {
            get { return _publicElementsByModule; }
            set { _publicElementsByModule = value; }
        }

        [JsonProperty("modules")]
        public List<ModuleDetails> Modules
        {
            get { return _modules; }
            set { _modules = value; }
        }

        [JsonProperty("projectversionid")]
        public string ProjectVersionId
        {
            get { return _projectVersionId; }
            set { _projectVersionId = value; }
        }

        public static ApplicationData Parse(string json)
        {
            // The JSON text null yields a null result, and malformed JSON throws a Json.NET
            // exception instead of returning null.
            return JsonConvert.DeserializeObject<ApplicationData>(json);
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Two instances are equal when APIHash and AppKey match, even if version, URL or
        /// dependencies differ. A null or non-ApplicationData argument gives false.
        /// </summary>
        public override bool Equals(object otherObj)
        {
            var other = otherObj as ApplicationData;
            return other != null && other.APIHash == APIHash && other.AppKey == AppKey;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

    }

}
