/*
 * Holds one HTTP request's target, optional body, headers, optional timeout and two error-handling
 * flags, each set once in the constructor through get-only properties. Both flags default to true
 * when omitted.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.ServerCommunications.API
{
    public class HttpRequestParameters
    {
        public Uri Uri { get; }
        public object? RequestBody { get; }
        public Dictionary<string, string> RequestHeaders { get; }
        public TimeSpan? Timeout { get; }
        public bool RetryOnCommunicationError { get; }
        public bool HandleCommunicationError { get; }
        
        public HttpRequestParameters(
            Uri uri, 
            object? requestBody = null, 
            Dictionary<string, string>? requestHeaders = null, 
            TimeSpan? timeout = null,
            bool retryOnCommunicationError = true,
            bool handleCommunicationError = true)
        {
            Uri = uri;
            RequestBody = requestBody;
            // A null headers argument becomes a new empty dictionary, so RequestHeaders is never
            // null; a supplied dictionary is stored by reference, so the caller's later changes
            // still show through.
            RequestHeaders = requestHeaders ?? new Dictionary<string, string>();
            Timeout = timeout;
            RetryOnCommunicationError = retryOnCommunicationError;
            HandleCommunicationError = handleCommunicationError;
        }
    }
}
