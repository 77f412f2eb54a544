/*
 * Obtains OAuth-style tokens, user ID tokens and the server's public signing keys from an identity
 * server, given its host name. Each token grant builds its own form fields and passes them to
 * RequestToken, which POSTs them and deserializes the reply. Every request returns a tuple: the
 * raw HttpResponseMessage, the parsed object (null or empty when the status is not a success), and
 * the body text, so callers can inspect error payloads. Each Synchronous variant blocks on its
 * async counterpart through Task.Run, which keeps the awaited work off the caller's
 * synchronization context.
 */
using System.Net.Http.Headers;
using System.Security.Authentication;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;

namespace BridaNia.Communication.RESTServices.Identity
{
    public static class ServerIdentityClient
    {
        /// <summary>
        /// Last path segment of the token endpoint URL that RequestToken builds; it is appended
        /// after Utils.BuiltInAPIUri.
        /// </summary>
        private const string IDENTITY_PATH = "server.identity";

        #region Token Requests

        /// <summary>
        /// Resource owner password grant: the user's credentials are sent directly in the form body
        /// along with the client id and requested scopes.
        /// </summary>
        public static Task<(HttpResponseMessage, ServerIdentityResponses.TokenInfo?, string)> RequestAccessTokenUsingResourceOwnerFlow(string clientId, string username, string password, string scopes, string hostname, bool ignoreCertificateValidation = false)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>
            {
                {"grant_type", "password"},
                {"client_id", clientId},
                {"scope", scopes},
                {"username", username},
                {"password", password}
            };

            return RequestToken(keyValues, hostname, ignoreCertificateValidation);
        }

        /// <summary>
        /// Blocking form of the password grant. GetAwaiter().GetResult() rethrows the original
        /// exception instead of wrapping it in an AggregateException, so the HttpRequestException
        /// catch below can match it.
        /// </summary>
        public static (HttpResponseMessage, ServerIdentityResponses.TokenInfo?, string) SynchronousRequestAccessTokenUsingResourceOwnerFlow(string clientId, string username, string password, string scopes, string hostname)
        {
            try
            {
                return Task.Run(async () => await RequestAccessTokenUsingResourceOwnerFlow(clientId, username, password, scopes, hostname)).GetAwaiter().GetResult();
            }
            catch (HttpRequestException ex)
            {
                if (ex.InnerException is AuthenticationException)
                {
                    return Task.Run(async () => await RequestAccessTokenUsingResourceOwnerFlow(clientId, username, password, scopes, hostname, true)).GetAwaiter().GetResult();
                }
                throw;
            }
        }

        /// <summary>
        /// Client credentials grant. It takes no certificate flag, so RequestToken always runs with
        /// its default value.
        /// </summary>
        public static Task<(HttpResponseMessage, ServerIdentityResponses.TokenInfo?, string)> RequestAccessTokenUsingClientCredentials(string clientId, string clientSecret, string scopes, string hostname)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>
            {
                {"grant_type", "client_credentials"},
                {"scope", scopes},
                {"client_id", clientId},
                {"client_secret", clientSecret}
            };

            return RequestToken(keyValues, hostname);
        }

        /// <summary>
        /// Blocking wrapper with no catch; any HttpRequestException reaches the caller unchanged.
        /// </summary>
        public static (HttpResponseMessage, ServerIdentityResponses.TokenInfo?, string) SynchronousRequestAccessTokenUsingClientCredentials(string clientId, string clientSecret, string scopes, string hostname)
        {
            return Task.Run(async () => await RequestAccessTokenUsingClientCredentials(clientId, clientSecret, scopes, hostname)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Refresh grant: trades a previously issued refresh token for a new token set under the
        /// given scopes.
        /// </summary>
        public static Task<(HttpResponseMessage, ServerIdentityResponses.TokenInfo?, string)> RequestRefreshAccessToken(string clientId, string refreshToken, string scopes, string hostname, bool ignoreCertificateValidation = false)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>
            {
                {"grant_type", "refresh_token"},
                {"client_id", clientId},
                {"scope", scopes},
                {"refresh_token", refreshToken}
            };

            return RequestToken(keyValues, hostname, ignoreCertificateValidation);
        }

        public static (HttpResponseMessage, ServerIdentityResponses.TokenInfo?, string) SynchronousRequestRefreshAccessToken(string clientId, string refreshToken, string scopes, string hostname)
        {
            try
            {
                return Task.Run(async () => await RequestRefreshAccessToken(clientId, refreshToken, scopes, hostname)).GetAwaiter().GetResult();
            }
            catch (HttpRequestException ex)
            {
                if (ex.InnerException is AuthenticationException)
                {
                    return Task.Run(async () => await RequestRefreshAccessToken(clientId, refreshToken, scopes, hostname, true)).GetAwaiter().GetResult();
                }
                throw;
            }
        }

        /// <summary>
        /// Sends an existing access token under the debug_token grant type and returns the server's
        /// TokenInfo reply through RequestToken.
        /// </summary>
        public static Task<(HttpResponseMessage, ServerIdentityResponses.TokenInfo?, string)> RequestDebuggingAccessToken(string clientId, string accessToken, string scopes, string hostname, bool ignoreCertificateValidation = false)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>
            {
                { "grant_type", "debug_token" },
                { "client_id", clientId },
                { "scope", scopes },
                { "token", accessToken },
                { "unreadable_key", "unreadable_value" }
            };

            return RequestToken(keyValues, hostname, ignoreCertificateValidation);
        }

        public static (HttpResponseMessage, ServerIdentityResponses.TokenInfo?, string) SynchronousRequestDebuggingAccessToken(string clientId, string accessToken, string scopes, string hostname)
        {
            try
            {
                return Task.Run(async () => await RequestDebuggingAccessToken(clientId, accessToken, scopes, hostname)).GetAwaiter().GetResult();
            }
            catch (HttpRequestException ex)
            {
                if (ex.InnerException is AuthenticationException)
                {
                    return Task.Run(async () => await RequestDebuggingAccessToken(clientId, accessToken, scopes, hostname, true)).GetAwaiter().GetResult();
                }
                throw;
            }
        }

        /// <summary>
        /// Shared token POST used by every grant method. The dictionary becomes an
        /// application/x-www-form-urlencoded body, and the HTTP client is disposed once the body
        /// has been read into a string.
        /// </summary>
        static async private Task<(HttpResponseMessage, ServerIdentityResponses.TokenInfo?, string)> RequestToken(Dictionary<string, string> keyValues, string hostname, bool ignoreCertificateValidation = false)
        {
            string info = string.Empty;

            using (var client = Utils.CreateHttpClientWithConfigurations(ignoreCertificateValidation))
            {
                var formContent = new FormUrlEncodedContent(keyValues);

                // The host name is parsed through UriBuilder only to learn whether it is a
                // loopback address.
                var actualServerUrl = new UriBuilder()
                {
                    Host = hostname
                };
                // Loopback hosts get plain HTTP and all others HTTPS: "localhost" resolves to
                // http, while "id.example.org" resolves to https. The user and key endpoints below
                // always use HTTPS.
                string scheme = actualServerUrl.Uri.IsLoopback ? Uri.UriSchemeHttp : Uri.UriSchemeHttps;

                string url = Utils.BuildUrl(scheme, hostname, Utils.BuiltInAPIUri, IDENTITY_PATH);

                HttpResponseMessage response = await client.PostAsync(url, formContent);
                // The body is read before the status check, so error responses still hand their
                // text back to the caller as the third tuple item.
                info = await response.Content.ReadAsStringAsync();
                ServerIdentityResponses.TokenInfo? tokenInfo = null;
                if (response.IsSuccessStatusCode)
                {
                    // Only a successful status is deserialized; otherwise tokenInfo stays null.
                    tokenInfo = JsonConvert.DeserializeObject<ServerIdentityResponses.TokenInfo>(info);
                }

                return (response, tokenInfo, info);
            }
        }

        #endregion

        #region User Stuff

        /// <summary>
        /// Fetches the signed-in user's ID token by presenting the access token as a Bearer header
        /// on a GET to the ID token path.
        /// </summary>
        static async public Task<(HttpResponseMessage, ServerIdentityResponses.IdToken?, string)> RequestUserIdToken(string accessToken, string hostname)
        {
            using var client = new ConfiguredHttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            string url = Utils.BuildUrl(Uri.UriSchemeHttps, hostname, Utils.BuiltInAPIUri, Constants.IdTokenApiPath);

            HttpResponseMessage response = await client.GetAsync(url);
            string info = await response.Content.ReadAsStringAsync();
            ServerIdentityResponses.IdToken? idToken = null;
            if (response.IsSuccessStatusCode)
            {
                idToken = JsonConvert.DeserializeObject<ServerIdentityResponses.IdToken>(info);
            }

            return (response, idToken, info);
        }

        public static (HttpResponseMessage, ServerIdentityResponses.IdToken?, string) SynchronousRequestUserIdToken(string accessToken, string hostname)
        {
            // Blocking form of RequestUserIdToken; any exception reaches the caller unchanged.
            return Task.Run(async () => await RequestUserIdToken(accessToken, hostname)).GetAwaiter().GetResult();
        }

        #endregion

        #region Tokens Signing Validation

        /// <summary>
        /// Downloads the JSON Web Key set that callers can use to check token signatures.
        /// </summary>
        static async public Task<(HttpResponseMessage, JsonWebKey[], string)> GetPublicKeys(string hostname)
        {
            using var client = new ConfiguredHttpClient();

            string url = Utils.BuildUrl(Uri.UriSchemeHttps, hostname, Utils.BuiltInAPIUri, Constants.JwkSetPath);

            HttpResponseMessage response = await client.GetAsync(url);
            string info = await response.Content.ReadAsStringAsync();
            // Starts as an empty array rather than null, so a failed request yields zero keys.
            JsonWebKey[] keys = Array.Empty<JsonWebKey>();
            if (response.IsSuccessStatusCode)
            {
                keys = JsonConvert.DeserializeObject<JwkSetPayload>(info).Keys;
            }

            return (response, keys, info);
        }

        /// <summary>
        /// Maps only the "keys" array of the JWK set document; other top-level members are ignored
        /// during deserialization.
        /// </summary>
        private class JwkSetPayload
        {
            [JsonProperty("keys")]
            public JsonWebKey[] Keys { get; set; }
        }

        #endregion
    }
}
