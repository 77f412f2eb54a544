/*
 * Records one application's synchronization outcome: sync id, application key, a report enum
 * written by its member name, and detail text.
 */
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class SyncAppResult
    {
        [JsonProperty("synchronizeid")]
        public int SynchronizeId { get; set; }

        [JsonProperty("applicationkey")]
        public string ApplicationKey { get; set; }

        [JsonProperty("report")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ServiceStudio.Presenter.ForgeJSApi.Enum.eSyncReport Report { get; set; }

        [JsonProperty("details")]
        public string Details { get; set; }

        /// <summary>
        /// Without JSON input it reads id -1, an empty key, report NA and empty details.
        /// </summary>
        public SyncAppResult()
        {
            SynchronizeId = -1;
            ApplicationKey = string.Empty;
            Report = Enum.eSyncReport.NA;
            Details = string.Empty;
        }
    }
}
