/*
 * Maps a JSON object's canBeUsed field to a single boolean flag.
 */
using Newtonsoft.Json;
using BridaNia.Communication.RESTServices.DTO;

namespace BridaNia.Communication.RESTServices.DTO
{
    internal class EnvironmentInfo_CanBeUsed {
        [JsonProperty("canBeUsed")]
        public bool CanBeUsed { get; set; }
    }
}
