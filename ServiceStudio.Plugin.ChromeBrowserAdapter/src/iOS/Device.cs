/*
 * JSON shape of one iOS device entry: its id and name, and the url field, which is bound to
 * DeviceUrl.
 */
using Newtonsoft.Json;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.iOS
{
    [JsonObject(MemberSerialization.OptIn)]
    class Device
    {
        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [JsonProperty("deviceName")]
        public string DeviceName { get; set; }
        
        [JsonProperty("url")]
        public string DeviceUrl { get; set; }
    }
}
