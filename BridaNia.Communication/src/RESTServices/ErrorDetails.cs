using System.Collections.Generic;
using Newtonsoft.Json;

namespace BridaNia.Communication.RESTServices
{
    /// <summary>
    /// The error body of a failed platform REST call: the server's error texts.
    /// </summary>
    public class ErrorDetails
    {
        [JsonProperty("errors")]
        public List<string> Errors { get; set; }
    }
}
