/*
 * Pairs an ApplicationData value with the modules whose public elements it consumes, bound to the
 * applicationdata and consumedpublicelements keys; the list starts empty and the data starts null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class Dependency
    {
        [JsonProperty("applicationdata")]
        public ApplicationData ApplicationData { get; set; }


        [JsonProperty("consumedpublicelements")]
        public List<Module> ConsumedPublicElements { get; set; }

        public Dependency()
        {
            this.ApplicationData = null;
            ConsumedPublicElements = new List<Module>();
        }
    }
}
