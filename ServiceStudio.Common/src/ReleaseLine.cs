/*
 * Exposes the stable release line name as a read-only static string.
 */
using Newtonsoft.Json;

namespace ServiceStudio.Common
{
    public static class ReleaseLine
    {
        [JsonProperty("stable")]
        public static readonly string Stable = "stable";
    }
}
