/*
 * HttpRequestMessage that carries a per-request AllowUntrustedCertificate flag, which stays false
 * unless the constructor argument or the setter changes it.
 */
using System;
using System.Net.Http;

namespace ServiceStudio.ServerCommunications.API.REST.HttpClientInvoker
{
    public class CustomHttpRequestMessage : HttpRequestMessage
    {
        public CustomHttpRequestMessage(HttpMethod method, Uri requestUri, bool allowUntrustedCertificate = false) : base(method, requestUri) { 
            this.AllowUntrustedCertificate = allowUntrustedCertificate;
        }
        public bool AllowUntrustedCertificate { get; set; }        
    }
}
