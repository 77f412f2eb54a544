/*
 * Describes one application to synchronize: a sync id, application key, activation code, current
 * and new base versions, and a content hash. Parse and ToJSon map it to and from JSON.
 */
using Newtonsoft.Json;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class SyncAppData
    {
        [JsonProperty("synchronizeid")]
        public int SynchronizeId { get; set; }

        [JsonProperty("applicationkey")]
        public string ApplicationKey { get; set; }

        /// <summary>
        /// Parsed again on every read and left out of the JSON; it relies on ApplicationKey holding
        /// a form that ObjectKey.Parse accepts.
        /// </summary>
        [JsonIgnore]
        public ObjectKey AppKeyObject => ObjectKey.Parse(ApplicationKey);

        [JsonProperty("activationcode")]
        public string ActivationCode { get; set; }

        [JsonProperty("newforgebaseversion")]
        public decimal NewForgeBaseVersion { get; set; }

        [JsonProperty("currentforgebaseversion")]
        public decimal CurrentForgeBaseVersion { get; set; }

        [JsonProperty("contenthash")]
        public string ContentHash { get; set; }

        /// <summary>
        /// Missing keys leave -1 in the id and both versions and empty strings elsewhere.
        /// </summary>
        public SyncAppData()
        {
            SynchronizeId = -1;
            ApplicationKey = string.Empty;
            ActivationCode = string.Empty;
            NewForgeBaseVersion = -1;
            CurrentForgeBaseVersion = -1;
            ContentHash = string.Empty;
        }

        public static SyncAppData Parse(string json) => JsonConvert.DeserializeObject<SyncAppData>(json);

        public string ToJSon() => JsonConvert.SerializeObject(this);
    }
}
