/*
 * Sends authenticated HTTP requests for Service Studio by wrapping an IRestService and adding a
 * bearer ID token taken from a ServiceCenterIdentityTokenManager. Each verb method passes its HTTP
 * method to MakeRequest. MakeRequest checks for cancellation, builds fresh request parameters with
 * the Authorization header, and calls the rest service. An UnauthorizedException makes it reset
 * the login's secret and try once more. A shared instance built from the Service Studio token
 * manager and RestServiceProvider.Instance is exposed through ForServiceStudio.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.RuntimeCommon;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService
{
    public class IdentityServiceHttpClient : IHttpClient, IDisposable
    {
        const int EXTERNAL_SERVICE_ERROR = 1;
        static readonly TraceSource ts = new("BridaNia.Communication.RESTServices.Identity.IdentityService.IdentityServiceHttpClient");
        /// <summary>
        /// Created once when the type is initialized, so every caller of ForServiceStudio shares
        /// this instance and its token manager.
        /// </summary>
        static readonly IdentityServiceHttpClient identityServiceHttpClient = new(ServiceCenterIdentityTokenManager.ForServiceStudio, RestServiceProvider.Instance);

        readonly IRestService restService;
        readonly ServiceCenterIdentityTokenManager tokenManager;

        public ServiceCenterIdentityTokenManager TokenManager => this.tokenManager;

        public IdentityServiceHttpClient(ServiceCenterIdentityTokenManager tokenManager, IRestService restService) {
            this.restService = restService;
            this.tokenManager = tokenManager;
        }

        public static IdentityServiceHttpClient ForServiceStudio => identityServiceHttpClient;

        public Task<HttpResponseMessage> Get(AuthenticatedHttpRequestParameters requestParameters) {
            return MakeRequest(HttpMethod.Get, requestParameters);
        }

        public Task<HttpResponseMessage> Post(AuthenticatedHttpRequestParameters requestParameters) {
            return MakeRequest(HttpMethod.Post, requestParameters);
        }

        public Task<HttpResponseMessage> Patch(AuthenticatedHttpRequestParameters requestParameters) {
            // Built from the verb name rather than taken from a static HttpMethod property.
            return MakeRequest(new HttpMethod("PATCH"), requestParameters);
        }

        public Task<HttpResponseMessage> Put(AuthenticatedHttpRequestParameters requestParameters) {
            return MakeRequest(HttpMethod.Put, requestParameters);
        }
        
        public Task<HttpResponseMessage> Delete(AuthenticatedHttpRequestParameters requestParameters) {
            return MakeRequest(HttpMethod.Delete, requestParameters);
        }
        
        /// <summary>
        /// Returns null when cancellation is requested before an attempt, or when the call is still
        /// unauthorized after the retry. Exceptions that contain no UnauthorizedException reach the
        /// caller.
        /// </summary>
        async Task<HttpResponseMessage> MakeRequest(HttpMethod httpMethod, AuthenticatedHttpRequestParameters requestParameters) {
            HttpResponseMessage response = null;
            var cancellationToken = requestParameters.CancellationToken;
            // A MAX_RETRIES of 1 allows at most two attempts, with attempts at 0 and then 1.
            const int MAX_RETRIES = 1;
            for (var attempts = 0;; attempts++) {
                if (cancellationToken.IsCancellationRequested) {
                    ts.TraceEvent(TraceEventType.Verbose, 0, "AbortState received, aborting execution");
                    return null;
                }
                
                // The header is rebuilt on every attempt, so the retry asks the token manager for
                // a token again after ResetSecret.
                var securityPropertiesJson = new System.Collections.Generic.Dictionary<string, string> {
                    // tokenManager is used because ServiceStudio Identity Service is not the same as one of a generated Identity Provider. 
                    { "Authorization", $"Bearer {TokenManager.GetTokenForServerCall(requestParameters.LoginInfo).TokenInfo.IdToken}" }
                };

                var oldRequestParameters = new HttpRequestParameters(
                    requestParameters.Uri,
                    requestParameters.RequestBody,
                    securityPropertiesJson,
                    requestParameters.Timeout,
                    true,
                    true,
                    requestParameters.IgnoreCertificateValidation,
                    requestParameters.CancellationToken
                );
                
                ts.TraceEvent(TraceEventType.Verbose, 0, "AbortState not received, making service call with HttpRequestParameters {0}", oldRequestParameters);
                try {
                    // Only a call that returns without throwing assigns response, and it then
                    // leaves the loop.
                    response = this.restService.MakeRequest(oldRequestParameters, httpMethod);
                    
                    break;
                } catch (Exception e) when (e.ContainsExceptionOfType<UnauthorizedException>(out _)) {
                    // On the second unauthorized failure, response has never been assigned, so
                    // this returns null.
                    if (attempts == MAX_RETRIES) {
                        return response;
                    }
                    
                    //if the service account is inconsistent, reset it and retry with the new secret
                    requestParameters.LoginInfo.ResetSecret();                    
                }
            }

            string responseContent = null;
            // The body is read only so it can be traced, and a null response or body skips this
            // step.
            if (response?.Content != null) {
                responseContent = await response.Content.ReadAsStringAsync();
                ts.TraceEvent(TraceEventType.Verbose, 0, responseContent);
            }

            ts.TraceEvent(TraceEventType.Verbose, 0, "Service call returned {0}", response);
            return response;
        }
        
        public void Dispose() {
            // This disposes this instance's own token manager.
            this.tokenManager?.Dispose();
        }
    }
}
