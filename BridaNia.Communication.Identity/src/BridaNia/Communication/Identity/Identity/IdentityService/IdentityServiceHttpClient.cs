/*
 * Sends authenticated HTTP requests through an IRestService and adds a bearer ID token from the
 * token manager to every attempt. Each verb method funnels into MakeRequest. MakeRequest loops: it
 * checks for cancellation, fetches a token and builds the request. On an unauthorized failure it
 * resets the login secret and tries once more. The instance owns its token manager and releases it
 * in Dispose. A static instance shares the Service Studio token manager and the default REST
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;

using static BridaNia.Communication.Identity.Constants.Common;

namespace BridaNia.Communication.Identity.Identity.IdentityService
{
    public class IdentityServiceHttpClient : IHttpClient, IDisposable
    {
        private static readonly TraceSource Log = new TraceSource($"{nameof(IdentityServiceHttpClient)}");

        /// <summary>
        /// Built once per process and shared by every caller of ForServiceStudio, so disposing it
        /// disposes the shared Service Studio token manager.
        /// </summary>
        private static readonly IdentityServiceHttpClient forServiceStudio =
            new IdentityServiceHttpClient(ServiceCenterIdentityTokenManager.ForServiceStudio,
                                          RESTServices.RestServiceProvider.Instance);

        /// <summary>
        /// Retries allowed after the first unauthorized attempt, giving at most two attempts in
        /// total.
        /// </summary>
        private const int DefaultMaxRetries = 1;

        private readonly IRestService restService;
        private readonly ServiceCenterIdentityTokenManager tokenManager;

        public ServiceCenterIdentityTokenManager TokenManager => tokenManager;

        public IdentityServiceHttpClient(ServiceCenterIdentityTokenManager tokenManager, IRestService restService)
        {
            this.restService = restService;
            this.tokenManager = tokenManager;
        }

        public static IdentityServiceHttpClient ForServiceStudio => forServiceStudio;

        /// <summary>
        /// Each verb method only picks the HTTP method and awaits MakeRequest; Patch builds its
        /// method from a string.
        /// </summary>
        public async Task<HttpResponseMessage> Get(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await MakeRequest(HttpMethod.Get, requestParameters);
        }

        public async Task<HttpResponseMessage> Post(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await MakeRequest(HttpMethod.Post, requestParameters);
        }

        public async Task<HttpResponseMessage> Patch(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await MakeRequest(new HttpMethod("PATCH"), requestParameters);
        }

        public async Task<HttpResponseMessage> Put(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await MakeRequest(HttpMethod.Put, requestParameters);
        }

        public async Task<HttpResponseMessage> Delete(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await MakeRequest(HttpMethod.Delete, requestParameters);
        }

        /// <summary>
        /// This is the only class that should be calling directly <see cref="IRestService"/>.
        /// <para/>
        /// It will call the Identity Service Token Manager to get a new and valid token and <see cref="Dispose"/>
        /// should be called to release the TokenManager resources.
        /// </summary>
        private async Task<HttpResponseMessage> MakeRequest(HttpMethod method,
                                                            AuthenticatedHttpRequestParameters requestParameters)
        {
            // Counts unauthorized failures; response stays null until restService returns.
            int retries = 0;
            HttpResponseMessage response = null;

            while (true)
            {
                // Checked before every attempt, including the retry, and reports cancellation by
                // returning null instead of throwing.
                if (requestParameters.CancellationToken.IsCancellationRequested)
                {
                    Log.TraceEvent(TraceEventType.Verbose,
                        0,
                        "Request cancelled, returning null");
                    return null;
                }

                // A token is requested on each pass, so after ResetSecret the retry asks the token
                // manager again rather than reusing the rejected header.
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    {AuthorizationHeader, $"{BearerPrefix}{TokenManager.GetTokenForServerCall(requestParameters.LoginInfo, null, null).TokenInfo.IdToken}"}
                };

                HttpRequestParameters req = new HttpRequestParameters(
                    requestParameters.Uri,
                    requestParameters.RequestBody,
                    headers,
                    requestParameters.Timeout,
                    true,
                    true,
                    requestParameters.IgnoreCertificateValidation,
                    requestParameters.CancellationToken
                );

                Log.TraceEvent(TraceEventType.Verbose, 0, "Request Parameters: {0}", req);

                try
                {
                    // The filter below catches only exceptions carrying an UnauthorizedException;
                    // any other failure propagates to the caller.
                    response = restService.MakeRequest(req, method);
                    break;
                }
                catch (Exception exception) when (exception.ContainsExceptionOfType<UnauthorizedException>(out _))
                {
                    // Post-increment compares the old count. The first unauthorized failure gives
                    // 0 == 1, which is false, so it retries. The second gives 1 == 1 and returns
                    // response, which is still null because MakeRequest threw before assigning it.
                    if (retries++ == DefaultMaxRetries)
                    {
                        return response;
                    }

                    requestParameters.LoginInfo.ResetSecret();
                }
            }

            // The body is read only for tracing; response can be null here if restService returned
            // null.
            if (response?.Content != null)
            {
                var message = await response.Content.ReadAsStringAsync();
                Log.TraceEvent(TraceEventType.Verbose, 0, message);
            }

            Log.TraceEvent(TraceEventType.Verbose, 0, "Response: {0}", response);
            return response;
        }

        /// <summary>
        /// Disposes this instance's own token manager.
        /// </summary>
        public void Dispose()
        {
            // Null-conditional because the constructor stores whatever token manager it receives,
            // including null.
            tokenManager?.Dispose();
        }
    }
}
