using System;
using System.Diagnostics;
using Newtonsoft.Json;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Identity.RESTUtils;
using BridaNia.RuntimeCommon;

namespace BridaNia.Communication.RESTServices.PWA
{
    using IHttpClient = BridaNia.Communication.Identity.Identity.IHttpClient;

    /// <summary>
    /// API client for the progressive-web-app flag of applications and modules, in the style of the
    /// database client: one authenticated request per call, a non-success status throws.
    /// </summary>
    public class PWAAPIRESTClient : IPWAAPI
    {
        // chosen: the tree holds no value for this (the form of the sibling ".../services/database" and
        // ".../services/feature" paths)
        private const string PublicRestAPIPath = "/api/servicestudio/services/pwa";

        private readonly TimeSpan _timeout;
        private readonly IHttpClient _httpClient;
        private static readonly TraceSource _communicationTraceSource = new TraceSource("BridaNia.Communication");

        public PWAAPIRESTClient(TimeSpan requestTimeout, IHttpClient httpClient)
        {
            _timeout = requestTimeout;
            _httpClient = httpClient;
        }

        /// <summary>
        /// Whether the running module is published as a progressive web app.
        /// </summary>
        public bool GetIsPWAInRuntime(ILoginInfoBase loginInfo, string moduleName)
        {
            return GetFlag(loginInfo, "modules/" + moduleName + "/pwa");
        }

        public bool GetIsPWAByApplicationKey(ILoginInfoBase loginInfo, string applicationKey)
        {
            return GetFlag(loginInfo, "apps/" + applicationKey + "/pwa");
        }

        public bool SetIsPWAByApplicationKey(ILoginInfoBase loginInfo, string applicationKey, bool value)
        {
            string url = Utils.BuildUrl(Uri.UriSchemeHttps, loginInfo.HostInfo.HostName, PublicRestAPIPath, "apps/" + applicationKey + "/pwa");
            _communicationTraceSource.TraceEvent(TraceEventType.Start, 0, $"SetIsPWAByApplicationKey {applicationKey}={value}");
            var response = _httpClient.Patch(new AuthenticatedHttpRequestParameters(url, loginInfo, requestBody: new PWAInfo { IsPWA = value }, timeout: _timeout)).Sync();
            _communicationTraceSource.TraceEvent(TraceEventType.Stop, 0, $"SetIsPWAByApplicationKey. StatusCode: {response.StatusCode}");
            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            throw Utils.GetResponseException(response);
        }

        private bool GetFlag(ILoginInfoBase loginInfo, string resource)
        {
            string url = Utils.BuildUrl(Uri.UriSchemeHttps, loginInfo.HostInfo.HostName, PublicRestAPIPath, resource);
            var response = _httpClient.Get(new AuthenticatedHttpRequestParameters(url, loginInfo, timeout: _timeout)).Sync();
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<PWAInfo>(response.Content.ReadAsStringSync())?.IsPWA ?? false;
            }
            throw Utils.GetResponseException(response);
        }

        /// <summary>The JSON body of the PWA flag.</summary>
        public class PWAInfo
        {
            [JsonProperty("isPWA")]
            public bool IsPWA { get; set; }
        }
    }
}
