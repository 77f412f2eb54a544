using Newtonsoft.Json;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Identity.RESTUtils;
using BridaNia.RuntimeCommon;
using System;
using System.Net.Http;
using BridaNia.Communication.Identity.Identity;

namespace BridaNia.Communication.RESTServices.Activation
{
    using IHttpClient = BridaNia.Communication.Identity.Identity.IHttpClient;

    /// <summary>
    /// Base client for licensing feature checks; the concrete client only forwards its constructor.
    /// </summary>
    public class AbstractActivationAPIRestClient : IActivationAPI
    {
        private static readonly string PublicRestAPIPartialPath = "/api/servicestudio/services/feature";
        private static readonly string LicensingInfoPath = "/licensingInfo";
        private TimeSpan _timeout;
        private readonly IHttpClient _httpClient;

        public AbstractActivationAPIRestClient(TimeSpan timeout, IHttpClient httpClient)
        {
            _timeout = timeout;
            _httpClient = httpClient;
        }

        /// <summary>
        /// Creates a URL with the provided information.
        /// </summary>
        /// <param name="loginInfo">Login information.</param>
        /// <param name="useUntrustedCertificate">If true, the URL uses HTTP instead of HTTPS.</param>
        /// <param name="path">Resource path.</param>
        /// <param name="optional">Optional query parameters.</param>
        /// <returns>Returns the request URL.</returns>
        private string CreateURL(ILoginInfoBase loginInfo, bool useUntrustedCertificate, string path, params string[] optional)
        {
            return Utils.BuildUrl(
                useUntrustedCertificate ? Uri.UriSchemeHttp : Uri.UriSchemeHttps,
                loginInfo.HostInfo.HostName,
                PublicRestAPIPartialPath,
                path,
                optional);
        }

        /// <summary>
        /// This method checks if a feature is enabled (depends of license manage feature).
        /// </summary>
        /// <param name="featureId">Id of the feature to check.</param>
        /// <param name="useUntrustedCertificate">If true, the request uses HTTP instead of HTTPS.</param>
        public bool CanFeatureBeUsed(ILoginInfoBase loginInfo, bool useUntrustedCertificate, string featureId)
        {
            HttpResponseMessage response = _httpClient
                .Get(new AuthenticatedHttpRequestParameters(
                    CreateURL(loginInfo, useUntrustedCertificate, LicensingInfoPath + "/" + featureId), loginInfo, timeout: this._timeout, acceptRedirects: false))
                .Sync();

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringSync();
                // A null or empty body deserializes to null and the next line throws.
                var modeInfos = JsonConvert.DeserializeObject<FeatureInfo>(responseBody, new NestedJsonPathConverter());
                return modeInfos.IsEnabled;
            }

            throw ExceptionUtils.GetResponseExceptionWithErrorDetails(response);
        }

    }

    public class ActivationAPIRestClient : AbstractActivationAPIRestClient
    {
        public ActivationAPIRestClient(TimeSpan timeout, IHttpClient httpClient) : base(timeout, httpClient) { }
    }
}
