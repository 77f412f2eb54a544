using Newtonsoft.Json;

namespace ServiceStudio.ServerCommunications.API
{
    /// <summary>
    /// This class represents a failed rest call exception message sent by the server
    /// </summary>
    public class ExceptionMessage
    {
        /// <summary>
        /// Only the "title" field of the server's error body is read; any other fields are ignored
        /// when deserializing.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
