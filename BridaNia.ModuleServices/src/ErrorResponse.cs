/*
 * Holds the JSON error body a module returns, which the REST client reads when a request fails.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BridaNia.ModuleServices
{
    /// <summary>
    /// Represents an Error Response.
    /// </summary>
    public class ErrorResponse
    {
        [JsonProperty(PropertyName = "errors")]
        public List<string> Errors { get; set; }

        [JsonProperty(PropertyName = "statusCode")]
        public int StatusCode { get; set; }

        public ErrorResponse() { }

        /// <summary>
        /// Wraps the single error in a one-element list.
        /// </summary>
        public ErrorResponse(string error, int statuscode) : this(new List<string>(1) { error }, statuscode) { }

        public ErrorResponse(List<string> errors, int statuscode)
        {
            this.Errors = errors;
            this.StatusCode = statuscode;
        }
    }
}
