/*
 * Talks to an OpenID identity service over HTTP: it trades an authorization code with a PKCE code
 * verifier, or a refresh token, for tokens at the token endpoint; it fetches user info with a
 * bearer access token; and it downloads the public JSON web key set. Each operation has an async
 * method and a blocking twin that runs the async one through Task.Run and waits for it. Every
 * request creates and disposes its own HttpClient, always reads the body as text, and deserializes
 * it only on a success status. The returned wrapper keeps the raw response and body text, so
 * failures can still be inspected.
 */
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Communication.RESTServices.Identity.IdentityService.Responses;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService
{
    public class IdentityServiceClient : IIdentityServiceClient
    {
        /// <summary>
        /// A single shared instance; the private constructor stops other code from creating more.
        /// The class has no instance fields, so all callers share no per-call state through it.
        /// </summary>
        private static readonly IIdentityServiceClient _instance = new IdentityServiceClient();

        public static IIdentityServiceClient Instance => _instance;

        private IdentityServiceClient() { }
        
        public async Task<TokensRenewalResponse> RequestAccessTokenUsingAuthorizationCodeAsync(OpenIdConfiguration identityServiceConfig, string clientId, string authCode, string redirect_uri, string code_verifier)
        {
            // Form fields for the authorization_code grant. By OAuth rules, redirect_uri has to
            // match the one used when the code was issued, and code_verifier has to match the
            // challenge sent then.
            var parameters = new Dictionary<string, string>
            {
                {"grant_type", "authorization_code"},
                {"client_id", clientId},
                {"code", authCode},
                {"redirect_uri", redirect_uri},
                {"code_verifier", code_verifier }
            };

            return await RequestTokensWithParametersAsync(identityServiceConfig, parameters);
        }

        public TokensRenewalResponse RequestAccessTokenUsingAuthorizationCode(OpenIdConfiguration identityServiceConfig, string clientId, string authCode, string redirect_uri, string code_verifier)
        {
            // Task.Run lets the async method's continuations run on the thread pool instead of the
            // caller's synchronization context, so blocking here does not wait on a context this
            // thread holds. GetAwaiter().GetResult() rethrows the original exception instead of
            // wrapping it in an AggregateException.
            return Task.Run(() => RequestAccessTokenUsingAuthorizationCodeAsync(identityServiceConfig, clientId, authCode, redirect_uri, code_verifier)).GetAwaiter().GetResult();
        }

        public async Task<TokensRenewalResponse> RenewAccessTokenAsync(OpenIdConfiguration identityServiceConfig, string clientId, string refreshToken)
        {
            // The refresh grant sends only client_id and the refresh token.
            var parameters = new Dictionary<string, string>
            {
                {"grant_type", "refresh_token"},
                {"client_id", clientId},
                {"refresh_token", refreshToken}
            };

            return await RequestTokensWithParametersAsync(identityServiceConfig, parameters);
        }

        public TokensRenewalResponse RenewAccessToken(OpenIdConfiguration identityServiceConfig, string clientId, string refreshToken)
        {
            return Task.Run(() => RenewAccessTokenAsync(identityServiceConfig, clientId, refreshToken)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Shared by both token grants: qs is form-url-encoded into the POST body sent to
        /// ds.TokenEndpoint. Network and JSON errors propagate to the caller; an HTTP error status
        /// does not throw but yields null tokens.
        /// </summary>
        private static async Task<TokensRenewalResponse> RequestTokensWithParametersAsync(OpenIdConfiguration ds, Dictionary<string, string> qs)
        {
            TokensRenewalResponse abstractResponse = null;
            using (HttpClient streamReader = new HttpClient())
            {
                using (FormUrlEncodedContent content = new FormUrlEncodedContent(qs))
                {
                    HttpResponseMessage response = await streamReader.PostAsync(ds.TokenEndpoint, content);

                    // The body is read before the status check so that error text from the server
                    // reaches the caller.
                    var responseContent = await response.Content.ReadAsStringAsync();

                    OpenIdTokens tokens = null;

                    if (response.IsSuccessStatusCode)
                    {
                        tokens = Newtonsoft.Json.JsonConvert.DeserializeObject<OpenIdTokens>(responseContent);
                    }

                    abstractResponse = new TokensRenewalResponse(response, tokens, responseContent);
                }
            }
            return abstractResponse as TokensRenewalResponse;
        }

        public UserInfoResponse RequestUserInfo(OpenIdConfiguration identityServiceConfig, string accessToken)
        {
            return Task.Run(() => RequestUserInfoAsync(identityServiceConfig, accessToken)).GetAwaiter().GetResult();
        }

        public async Task<UserInfoResponse> RequestUserInfoAsync(OpenIdConfiguration identityServiceConfig, string accessToken)
        {
            UserInfoResponse abstractResponse = null;

            using (HttpClient streamReader = new HttpClient())
            {
                // The bearer header is set on this request's own client, so it goes with this
                // request only.
                streamReader.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                HttpResponseMessage response = await streamReader.GetAsync(identityServiceConfig.UserInfoEndpoint);
                var responseContent = await response.Content.ReadAsStringAsync();

                OpenIdUserInfo userInfo = null;
                if (response.IsSuccessStatusCode)
                {
                    userInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<OpenIdUserInfo>(responseContent);
                }
                abstractResponse = new UserInfoResponse(response, userInfo, responseContent);
            }

            return abstractResponse as UserInfoResponse;
        }

        public PublicKeysResponse GetPublicKeys(OpenIdConfiguration identityServiceConfig)
        {
            return Task.Run(() => GetPublicKeysAsync(identityServiceConfig)).GetAwaiter().GetResult();
        }

        public async Task<PublicKeysResponse> GetPublicKeysAsync(OpenIdConfiguration identityServiceConfig)
        {
            PublicKeysResponse abstractResponse = null;

            using (HttpClient streamReader = new HttpClient())
            {
                HttpResponseMessage response = await streamReader.GetAsync(identityServiceConfig.PublicKeysSetUri);
                var responseContent = await response.Content.ReadAsStringAsync();

                // Starting from an empty array means a failed request yields zero keys rather than
                // null.
                var jsonWebKeys = Array.Empty<JsonWebKey>();
                if (response.IsSuccessStatusCode)
                {
                    // The key set's Keys array is parsed into JsonWebKey objects from
                    // Microsoft.IdentityModel.Tokens, which token validation can consume.
                    jsonWebKeys = Newtonsoft.Json.JsonConvert.DeserializeObject<OpenIdPublicKeys>(responseContent).Keys;
                }
                abstractResponse = new PublicKeysResponse(response, jsonWebKeys, responseContent);
            }

            return abstractResponse as PublicKeysResponse;
        }
    }
}
