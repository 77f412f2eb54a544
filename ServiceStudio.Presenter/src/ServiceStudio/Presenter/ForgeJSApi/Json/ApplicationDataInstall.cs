/*
 * Json.NET model of one package to install and, recursively, its dependencies, each another
 * ApplicationDataInstall. Parse turns JSON sent by the Forge page
 * (ForgeJSApiLegacy.InstallApplication) or fetched by ForgeSampleAppsProvider into this tree.
 * InstallApplication hands the tree to the package orchestrator's queue. Constructor defaults
 * remain for any property the JSON omits.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ServiceStudio.Presenter.ForgeJSApi.Enum;
using Newtonsoft.Json.Converters;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    /// <summary>
    /// Defines packages to be installed by the packges orchestrator.
    /// </summary>
    public class ApplicationDataInstall
    {
        private string _appKey;
        private string _icon;
        private string _name;
        private string _downloadURL;
        private eOperation _operation;
        private List<ApplicationDataInstall> _dependencies;
        private string _projectVersionId;

        public ApplicationDataInstall()
        {
            AppKey = string.Empty;
            Icon = string.Empty;
            Name = string.Empty;
            DownloadURL = string.Empty;            
            // Install is the operation taken when the JSON has no operation property.
            Operation = eOperation.Install;
            Dependencies = new List<ApplicationDataInstall>();
            ProjectVersionId = string.Empty;
        }

        [JsonProperty("appkey")]
        public string AppKey
        {
            get { return _appKey; }
            set { _appKey = value; }
        }

        [JsonProperty("icon")]
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        [JsonProperty("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [JsonProperty("downloadurl")]
        public string DownloadURL
        {
            get { return _downloadURL; }
            set { _downloadURL = value; }
        }

        /// <summary>
        /// The enum is written as its member name, for example "Install", instead of its numeric
        /// value.
        /// </summary>
        [JsonProperty("operation")]
        [JsonConverter(typeof(StringEnumConverter))]
        public eOperation Operation
        {
            get { return _operation; }
            set { _operation = value; }
        }

        /// <summary>
        /// Each entry is a full ApplicationDataInstall, so dependencies can carry their own
        /// dependencies; each nested one starts from the same constructor defaults.
        /// </summary>
        [JsonProperty("dependencies")]
        public List<ApplicationDataInstall> Dependencies
        {
            get { return _dependencies; }
            set { _dependencies = value; }
        }

        [JsonProperty("projectversionid")]
        public string ProjectVersionId
        {
            get { return _projectVersionId; }
            set { _projectVersionId = value; }
        }

        [JsonIgnore]
        public byte[] IconBytes => Convert.FromBase64String(Icon);

        public static ApplicationDataInstall Parse(string json)
        {
            // Returns null for the JSON text null, which InstallApplication checks for before it
            // queues anything.
            return JsonConvert.DeserializeObject<ApplicationDataInstall>(json);
        }

        public string ToJSon()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
