/*
 * Requests OAuth tokens from a host's token endpoint using the resource owner password, client
 * credentials or refresh token grant. Each public async method builds its grant's form fields and
 * passes them to RequestAccessToken, which posts them and returns three things: the raw response,
 * the parsed token body on success, and the response text. The synchronous wrappers block on the
 * async methods. The password and refresh wrappers catch certificate trust failures and repeat the
 * request once with certificate validation turned off.
 */
using Newtonsoft.Json;
using BridaNia.Communication.Identity.RESTUtils;
using BridaNia.Communication.Rest;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Authentication;
using System.Threading.Tasks;

namespace BridaNia.Communication.RESTServices
{
        public static class OAuthClient
        {
            const string SERVER_IDENTITY_CLIENT_ID = "server.identity";

            public static async Task<(HttpResponseMessage, OAuthResponses.TokenEndpoint, string)> RequestAccessTokenUsingResourceOwnerFlow(string clientId, string username, string password, string scopes, string hostname, bool ignoreCertificateValidation = false)
            {
                return await RequestAccessToken(new Dictionary<string, string>
                {
                    [OAuthConstants.Parameters.GRANT_TYPE] = OAuthConstants.GrantTypes.PASSWORD,
                    [OAuthConstants.Parameters.CLIENT_ID] = clientId,
                    [OAuthConstants.Parameters.SCOPE] = scopes,
                    [OAuthConstants.Parameters.USERNAME] = username,
                    [OAuthConstants.Parameters.PASSWORD] = password
                }, hostname, ignoreCertificateValidation);
            }

            /// <summary>
            /// Blocks until the token call completes. On a certificate error it makes one more
            /// attempt with validation ignored; any other HttpRequestException is rethrown.
            /// </summary>
            public static (HttpResponseMessage, OAuthResponses.TokenEndpoint, string) SynchronousRequestAccessTokenUsingResourceOwnerFlow(string clientId, string username, string password, string scopes, string hostname)
            {
                try
                {
                    // Task.Run keeps the blocking wait off any captured synchronization context.
                    // GetAwaiter().GetResult() rethrows the original exception rather than an
                    // AggregateException, which is what lets the catch below see
                    // HttpRequestException.
                    return Task.Run(async () => await RequestAccessTokenUsingResourceOwnerFlow(clientId, username, password, scopes, hostname)).GetAwaiter().GetResult();
                }
                catch (HttpRequestException ex)
                {
                    // A failed certificate validation can surface as an AuthenticationException
                    // wrapped in the HttpRequestException.
                    if (ex.InnerException is AuthenticationException)
                    {
                        return Task.Run(async () => await RequestAccessTokenUsingResourceOwnerFlow(clientId, username, password, scopes, hostname, true)).GetAwaiter().GetResult();
                    }

                    // A failure wrapped as a WebException with TrustFailure status gets the same
                    // single retry.
                    var webException = ex.InnerException as System.Net.WebException;
                    if (webException != null && webException.Status == System.Net.WebExceptionStatus.TrustFailure)
                    {
                        return Task.Run(async () => await RequestAccessTokenUsingResourceOwnerFlow(clientId, username, password, scopes, hostname, true)).GetAwaiter().GetResult();
                    }

                    // Anything that is not one of the two certificate cases, such as a refused
                    // connection, keeps its original stack trace.
                    throw;
                }
            }

            /// <summary>
            /// Always validates the server certificate, and sends the client secret in the form
            /// body.
            /// </summary>
            public static async Task<(HttpResponseMessage, OAuthResponses.TokenEndpoint, string)> RequestAccessTokenUsingClientCredentials(string clientId, string clientSecret, string scopes, string hostname)
            {
                return await RequestAccessToken(new Dictionary<string, string>
                {
                    [OAuthConstants.Parameters.GRANT_TYPE] = OAuthConstants.GrantTypes.CLIENT_CREDENTIALS,
                    [OAuthConstants.Parameters.SCOPE] = scopes,
                    [OAuthConstants.Parameters.CLIENT_ID] = clientId,
                    [OAuthConstants.Parameters.CLIENT_SECRET] = clientSecret
                }, hostname, false);
            }

            /// <summary>
            /// Has no certificate retry, so a trust failure reaches the caller as an
            /// HttpRequestException.
            /// </summary>
            public static (HttpResponseMessage, OAuthResponses.TokenEndpoint, string) SynchronousRequestAccessTokenUsingClientCredentials(string clientId, string clientSecret, string scopes, string hostname)
            {
                return Task.Run(async () => await RequestAccessTokenUsingClientCredentials(clientId, clientSecret, scopes, hostname)).GetAwaiter().GetResult();
            }

            public static async Task<(HttpResponseMessage, OAuthResponses.TokenEndpoint, string)> RequestRefreshAccessToken(string clientId, string refreshToken, string scopes, string hostname, bool ignoreCertificateValidation = false)
            {
                return await RequestAccessToken(new Dictionary<string, string>
                {
                    [OAuthConstants.Parameters.GRANT_TYPE] = OAuthConstants.GrantTypes.REFRESH_TOKEN,
                    [OAuthConstants.Parameters.CLIENT_ID] = clientId,
                    [OAuthConstants.Parameters.SCOPE] = scopes,
                    [OAuthConstants.Parameters.REFRESH_TOKEN] = refreshToken,
                }, hostname, ignoreCertificateValidation);
            }

            public static (HttpResponseMessage, OAuthResponses.TokenEndpoint, string) SynchronousRequestRefreshAccessToken(string clientId, string refreshToken, string scopes, string hostname, bool ignoreCertificateValidation = false)
            {
                try
                {
                    return Task.Run(async () => await RequestRefreshAccessToken(clientId, refreshToken, scopes, hostname)).GetAwaiter().GetResult();
                }
                catch (HttpRequestException ex)
                {
                    // Only the TrustFailure shape triggers a retry here. An inner
                    // AuthenticationException is rethrown.
                    var webException = ex.InnerException as System.Net.WebException;
                    if (webException != null && webException.Status == System.Net.WebExceptionStatus.TrustFailure)
                    {
                        return Task.Run(async () => await RequestRefreshAccessToken(clientId, refreshToken, scopes, hostname, true)).GetAwaiter().GetResult();
                    }

                    throw;
                }
            }

            /// <summary>
            /// Posts the form to the token endpoint URL. It returns the body text in every case, so
            /// error payloads stay readable even when no token object is produced.
            /// </summary>
            private static async Task<(HttpResponseMessage, OAuthResponses.TokenEndpoint, string)> RequestAccessToken(Dictionary<string, string> parameters, string hostname, bool ignoreCertificateValidation = false)
            {
                using (var client = Utils.GetHttpClient(ignoreCertificateValidation))
                {
                    var form = new FormUrlEncodedContent(parameters);

                    var uriBuilder = new UriBuilder();
                    uriBuilder.Host = hostname;
                    // A UriBuilder holding only the host makes IsLoopback true for names such as
                    // localhost or 127.0.0.1. Those hosts are called over http, and every other
                    // host over https.
                    var schemeScheme = uriBuilder.Uri.IsLoopback ? Uri.UriSchemeHttp : Uri.UriSchemeHttps;

                    var response = await client.PostAsync(Utils.BuildUrl(schemeScheme, hostname, OAuthConstants.MODULE_NAME, OAuthConstants.ENDPOINT), form);
                    var responseText = await response.Content.ReadAsStringAsync();
                    OAuthResponses.TokenEndpoint responseDeserialized = null;
                    // Only 2xx bodies are deserialized. For any other status the token object
                    // stays null.
                    if (response.IsSuccessStatusCode)
                    {
                         responseDeserialized = JsonConvert.DeserializeObject<OAuthResponses.TokenEndpoint>(responseText);
                    }

                    return (response, responseDeserialized, responseText);
                }
            }
        }
}
