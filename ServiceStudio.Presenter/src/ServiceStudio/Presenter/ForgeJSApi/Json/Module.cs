/*
 * Groups one module's key and espacetype with its public elements; absent keys stay null,
 * including the PublicElements list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class Module
    {
        [JsonProperty("publicelements")]
        public List<PublicElement> PublicElements { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("espacetype")]
        public string ESpaceType { get; set; }
    }
}
