/*
 * Identifies a module by key and name and ties it to an application key; absent keys stay null.
 */
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class ModuleDetails
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("appkey")]
        public string AppKey { get; set; }
    }
}
