/*
 * Collects SyncAppResult entries under the syncappreport key; it only serializes, through ToJSon,
 * and starts with an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class SynchronizationReport
    {
        [JsonProperty("syncappreport")]
        public List<SyncAppResult> SyncAppReport { get; set; }

        public SynchronizationReport()
        {
            SyncAppReport = new List<SyncAppResult>();
        }

        public string ToJSon() => JsonConvert.SerializeObject(this);
    }
}
