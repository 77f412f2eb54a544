/*
 * Wraps a batch of SyncAppData entries under the syncappdata key, and Parse and ToJson convert the
 * whole batch to and from JSON; the list starts empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class Synchronization
    {
        public Synchronization()
        {
            SyncAppData = new List<SyncAppData>();
        }

        [JsonProperty("syncappdata")]
        public List<SyncAppData> SyncAppData { get; set; }

        public static Synchronization Parse(string json) => JsonConvert.DeserializeObject<Synchronization>(json);

        public string ToJson() => JsonConvert.SerializeObject(this);
    }
}
