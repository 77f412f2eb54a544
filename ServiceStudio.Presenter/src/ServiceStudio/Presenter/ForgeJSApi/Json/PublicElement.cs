/*
 * Identifies one public element by key together with its compatibility signature hash; both start
 * as empty strings, so missing JSON keys leave no nulls.
 */
using Newtonsoft.Json;

namespace ServiceStudio.Presenter.ForgeJSApi.Json
{
    public class PublicElement
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("compatibilitysignaturehash")]
        public string CompatibilitySignatureHash { get; set; }

        public PublicElement()
        {
            Key = string.Empty;
            CompatibilitySignatureHash = string.Empty;
        }
    }
}
