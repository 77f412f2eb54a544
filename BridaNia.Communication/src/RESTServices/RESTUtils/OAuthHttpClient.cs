/*
 * Sends authenticated HTTP requests, attaching a bearer token to each one. One shared instance
 * exists per client id. It is created lazily through the static properties, and each instance owns
 * a token manager built from that id plus a fixed string of extra scopes. Every verb method goes
 * through BuildAndSendRequest, which creates a fresh HttpClient for the call and disposes it
 * afterwards. SendHttpRequest builds the body, fetches a token for the login and extra scopes, and
 * sends under a timeout joined with the caller's cancellation token. A cancellation the caller
 * asked for yields a null response instead of an exception.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.OAuth;
using BridaNia.Communication.Rest.Exceptions;
using Newtonsoft.Json;
using System.Text;
using BridaNia.Communication.Identity.RESTUtils;

namespace BridaNia.Communication.RESTServices.RESTUtils
{
    /// <summary>
    /// Handles the communication with bridania app via OAuth protocol
    /// </summary>
    public class OAuthHttpClient : IHttpClient, IDisposable
    {
        /// <summary>
        /// Keyed by client id. Once an entry is stored, GetOrAdd makes every later read of a static
        /// property return that same instance, so its token manager is shared by all callers of
        /// that property.
        /// </summary>
        private static ConcurrentDictionary<string, OAuthHttpClient> ClientInstances = new ConcurrentDictionary<string, OAuthHttpClient>();

        private static readonly TraceSource TS = new TraceSource("BridaNia.RESTServices.RESTUtils.OAuthHttpClient");
        
        private Token _token;
        
        /// <summary>
        /// The user token used to sign the requests
        /// </summary>
        public Token Token
        {
            get { return _token; }

            private set { _token = value; }
        }
        private readonly string _clientId;
        public string ClientId { get { return _clientId; } }
        private readonly string _extraScopes;
        public string ExtraScopes { get { return _extraScopes; } }

        private readonly OAuthTokenManager _tokenManager;
        public OAuthTokenManager TokenManager { get { return _tokenManager; } }

        /// <summary>
        /// Private, so instances come only from the static properties below; extraScopes defaults
        /// to empty for a client that needs none.
        /// </summary>
        private OAuthHttpClient(string clientId, string extraScopes = "")
        {
            _clientId = clientId;
            _extraScopes = extraScopes;
            _tokenManager = new OAuthTokenManager(clientId);
        }

        public static OAuthHttpClient ForConfigurationTool => ClientInstances.GetOrAdd("Platform.ConfigurationTool", x => new OAuthHttpClient(x));
        /// <summary>
        /// Each extra-scopes string starts with a space and may list several space-separated
        /// scopes; it is passed unchanged to the token manager on every request.
        /// </summary>
        public static OAuthHttpClient ForServiceStudio => ClientInstances.GetOrAdd("Platform.ServiceStudio", x => new OAuthHttpClient(x, " Platform.ItemsManagement"));
        public static OAuthHttpClient ForServiceCenter => ClientInstances.GetOrAdd("Platform.ServiceCenter", x => new OAuthHttpClient(x, " Platform.AdministratorAccess"));
        public static OAuthHttpClient ForServiceCenterSA => ClientInstances.GetOrAdd("Platform.ServiceCenterSA", x => new OAuthHttpClient(x, " Platform.AdministratorAccess Platform.PlatformAdministratorAccess openid offline_access"));

        /// <summary>
        /// Requests a Get to the platform
        /// </summary>
        /// <param name="requestParameters">The request parameters including the URL and LoginInfo</param>
        /// <returns>The reply</returns>
        public async Task<HttpResponseMessage> Get(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await BuildAndSendRequest(HttpMethod.Get.Method, requestParameters);
        }

        /// <summary>
        /// Requests a Post to the platform
        /// </summary>
        /// <param name="requestParameters">The request parameters including the URL and LoginInfo</param>
        /// <returns>The reply</returns>
        public async Task<HttpResponseMessage> Post(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await BuildAndSendRequest(HttpMethod.Post.Method, requestParameters);
        }

        /// <summary>
        /// Requests a Patch to the platform
        /// </summary>
        /// <param name="requestParameters">The request parameters including the URL and LoginInfo</param>
        /// <returns>The reply</returns>
        public async Task<HttpResponseMessage> Patch(AuthenticatedHttpRequestParameters requestParameters)
        {
            // PATCH is passed as a literal method name, which new HttpMethod accepts like any
            // other.
            return await BuildAndSendRequest("PATCH", requestParameters);
        }

        /// <summary>
        /// Requests a Put to the platform
        /// </summary>
        /// <param name="requestParameters">The request parameters including the URL and LoginInfo</param>
        /// <returns>The reply</returns>
        public async Task<HttpResponseMessage> Put(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await BuildAndSendRequest(HttpMethod.Put.Method, requestParameters);
        }

        /// <summary>
        /// Requests a Delete to the platform
        /// </summary>
        /// <param name="requestParameters">The request parameters including the URL and LoginInfo</param>
        /// <returns>The reply</returns>
        public async Task<HttpResponseMessage> Delete(AuthenticatedHttpRequestParameters requestParameters)
        {
            return await BuildAndSendRequest(HttpMethod.Delete.Method, requestParameters);
        }

        /// <summary>
        /// Sets the token header on each request
        /// </summary>
        /// <param name="method">The HTTP method</param>
        /// <param name="requestParameters">Request's URL and LoginInfo</param>
        async Task<HttpResponseMessage> BuildAndSendRequest(string method, AuthenticatedHttpRequestParameters requestParameters)
        {
            HttpClient httpClient = null; 

            try
            {
                // A new client is made per request, honouring the caller's choice to skip
                // certificate validation.
                httpClient = Utils.GetHttpClient(requestParameters.IgnoreCertificateValidation);

                return await SendHttpRequest(method, requestParameters, httpClient);
            }
            finally
            {
                // The null check covers GetHttpClient throwing before the variable was assigned.
                if (httpClient != null)
                {
                    httpClient.Dispose();
                }
            }
        }

        async Task<HttpResponseMessage> SendHttpRequest(string method, AuthenticatedHttpRequestParameters requestParameters, HttpClient httpClient)
        {
            HttpResponseMessage result = null;

            // An already-cancelled request returns null before any token is fetched or request
            // built, so callers must handle a null response.
            if (requestParameters.CancellationToken.IsCancellationRequested)
            {
                return result;
            }

            // The request's Timeout wins when set; otherwise the client's own Timeout is used. For
            // example, with no request Timeout and a client Timeout of 30 seconds, the send is
            // cancelled after 30 seconds.
            var timeoutCs = new CancellationTokenSource(requestParameters.Timeout ?? httpClient.Timeout);
            var linkedCs = timeoutCs;
            // A linked source is created only when the caller supplied a real token; with the
            // default token, the timeout source alone governs the send.
            if (requestParameters.CancellationToken != default(CancellationToken))
            {
                linkedCs = CancellationTokenSource.CreateLinkedTokenSource(timeoutCs.Token, requestParameters.CancellationToken);
            }

            var httpRequest = new HttpRequestMessage(new HttpMethod(method), requestParameters.Uri);
            if (requestParameters.RequestBody != null)
            {
                // A byte array is sent raw as an octet stream, with JSON requested back. Any other
                // body object is serialized to UTF-8 JSON, with null-valued properties left out.
                var content = (requestParameters.RequestBody as byte[]);
                if (content != null)
                {
                    var ms = new System.IO.MemoryStream(content);
                    httpRequest.Content = new StreamContent(ms);
                    httpRequest.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
                    httpRequest.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                } 
                else 
                {
                    httpRequest.Content = new StringContent(
                        JsonConvert.SerializeObject(requestParameters.RequestBody, new JsonSerializerSettings{
                            NullValueHandling = NullValueHandling.Ignore
                        }),                    
                        Encoding.UTF8,
                        "application/json"
                    );
                }
            }
            // The token is fetched for this login on every send, after the body is built. Its raw
            // value goes into the Authorization header behind the Bearer prefix.
            var tokenForServerAPI = TokenManager.GetTokenForServerAPI(requestParameters.LoginInfo, this.ExtraScopes);
            httpRequest.Headers.Add("Authorization", "Bearer " + tokenForServerAPI.TokenInfo.Token);

            try
            {
                TS.TraceEvent(TraceEventType.Verbose, 0, "Sending request {0} {1}", httpRequest.Method, httpRequest.RequestUri);

                // See https://docs.microsoft.com/en-us/aspnet/web-api/overview/advanced/calling-a-web-api-from-a-net-client
                result = await httpClient.SendAsync(httpRequest, linkedCs.Token);
                // The response body is read as a string for verbose tracing before the response is
                // returned to the caller.
                if (result.Content != null)
                {
                    TS.TraceEvent(TraceEventType.Verbose, 0, await result.Content.ReadAsStringAsync());
                }
                TS.TraceEvent(TraceEventType.Verbose, 0, "Got response {0}", result);

            }
            catch (Exception ex)
            {
                // Only a cancellation while the caller's own token is cancelled becomes a null
                // result. A timeout cancellation, or any other failure, is rethrown unchanged.
                if (ex.ContainsExceptionOfType<OperationCanceledException>())
                {
                    if (requestParameters.CancellationToken.IsCancellationRequested)
                    {
                        return null;
                    }
                }

                throw;
            }

            return result;
        }

        public void Dispose()
        {
            // Only the token manager is disposed. The instance stays in the static dictionary, so
            // the matching static property still hands out this same object afterwards.
            TokenManager.Dispose();
        }
    }
}
