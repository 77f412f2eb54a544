/*
 * Talks to an OpenID identity service over HTTP: it exchanges an authorization code and its PKCE
 * verifier for tokens, renews tokens with a refresh token, fetches user info with a bearer token,
 * and downloads the public key set. Each operation has an async form that does the work and a
 * blocking form that runs it on the thread pool. Both token requests share one form-encoded POST
 * helper. Each result carries the raw HTTP response, the body text and the parsed payload.
 * Endpoints come from the configuration passed into each call, so the client itself holds no
 * per-service state.
 */
#pragma warning disable format

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Identity.IdentityService.Responses;
using Newtonsoft.Json;
using Microsoft.IdentityModel.Tokens;

namespace BridaNia.Communication.Identity.Identity.IdentityService {
    public class IdentityServiceClient : IIdentityServiceClient {
        /// <summary>
        /// Single shared instance; the private constructor means callers can only reach the client
        /// through this property.
        /// </summary>
        private static readonly IIdentityServiceClient instance = new IdentityServiceClient();
        public static IIdentityServiceClient Instance => instance;

        private IdentityServiceClient() {
        }

        public async Task<TokensRenewalResponse> RequestAccessTokenUsingAuthorizationCodeAsync(OpenIdConfiguration identityServiceConfig, string clientId, string authCode, string redirect_uri, string code_verifier) {
            // Standard OAuth 2.0 token-endpoint fields for the authorization-code grant;
            // code_verifier must match the challenge sent when the code was requested.
            var tokenRequestFields = new Dictionary<string, string> {
                { "grant_type", "authorization_code" },
                { "client_id", clientId },
                { "code", authCode },
                { "redirect_uri", redirect_uri },
                { "code_verifier", code_verifier }
            };

            return await PostOpenIdCommunicationAsync(identityServiceConfig, tokenRequestFields);
        }

        public TokensRenewalResponse RequestAccessTokenUsingAuthorizationCode(OpenIdConfiguration identityServiceConfig, string clientId, string authCode, string redirect_uri, string code_verifier) {
            // Running the async method through Task.Run before blocking keeps its continuations
            // off the caller's synchronization context, so waiting here cannot deadlock on a
            // context that needs this thread.
            return Task.Run(async () => await RequestAccessTokenUsingAuthorizationCodeAsync(identityServiceConfig, clientId, authCode, redirect_uri, code_verifier)).GetAwaiter().GetResult();
        }

        public async Task<TokensRenewalResponse> RenewAccessTokenAsync(OpenIdConfiguration identityServiceConfig, string clientId, string refreshToken) {
            // The refresh grant sends only the client id and refresh token; no redirect URI or
            // verifier is needed.
            var tokenRequestFields = new Dictionary<string, string> {
                { "grant_type", "refresh_token"},
                { "client_id", clientId},
                { "refresh_token", refreshToken}
            };

            return await PostOpenIdCommunicationAsync(identityServiceConfig, tokenRequestFields);
        }

        public TokensRenewalResponse RenewAccessToken(OpenIdConfiguration identityServiceConfig, string clientId, string refreshToken) {
            return Task.Run(async () => await RenewAccessTokenAsync(identityServiceConfig, clientId, refreshToken)).GetAwaiter().GetResult();
        }

        private static async Task<TokensRenewalResponse> PostOpenIdCommunicationAsync(OpenIdConfiguration identityServiceConfig, Dictionary<string, string> tokenRequestFields) {
            // A fresh client is created for each request and disposed when the method returns.
            using var httpClient = new HttpClient();
            var request = new FormUrlEncodedContent(tokenRequestFields!);
            var response = await httpClient.PostAsync(identityServiceConfig.TokenEndpoint, request);
            // The body is read whatever the status, so error text from the service is kept for the
            // caller.
            var responseString = await response.Content.ReadAsStringAsync();
            OpenIdTokens? openIdTokens = null;
            // A non-success status throws nothing; the tokens stay null and the caller must check
            // the response.
            if (response.IsSuccessStatusCode) {
                openIdTokens = JsonConvert.DeserializeObject<OpenIdTokens>(responseString);
            }
            return new TokensRenewalResponse(response, openIdTokens, responseString);
        }

        public UserInfoResponse RequestUserInfo(OpenIdConfiguration identityServiceConfig, string accessToken) {
            return Task.Run(async () => await RequestUserInfoAsync(identityServiceConfig, accessToken)).GetAwaiter().GetResult();
        }

        public async Task<UserInfoResponse> RequestUserInfoAsync(OpenIdConfiguration identityServiceConfig, string accessToken) {
            using var httpClient = new HttpClient();
            // The access token goes in an Authorization header of the form "Bearer <token>".
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);

            var response = await httpClient.GetAsync(identityServiceConfig.UserInfoEndpoint);
            var responseString = await response.Content.ReadAsStringAsync();
            OpenIdUserInfo? openIdUserInfo = null;
            if (response.IsSuccessStatusCode) {
                openIdUserInfo = JsonConvert.DeserializeObject<OpenIdUserInfo>(responseString);
            }
            return new UserInfoResponse(response, openIdUserInfo, responseString);
        }

        public PublicKeysResponse GetPublicKeys(OpenIdConfiguration identityServiceConfig) {
            return Task.Run(async () => await GetPublicKeysAsync(identityServiceConfig)).GetAwaiter().GetResult();
        }

        public async Task<PublicKeysResponse> GetPublicKeysAsync(OpenIdConfiguration identityServiceConfig) {
            using var httpClient = new HttpClient();
            var response = await httpClient.GetAsync(identityServiceConfig.PublicKeysSetUri);
            var responseString = await response.Content.ReadAsStringAsync();
            // Starts as an empty array, so a failed request still returns a non-null key list.
            var keys = Array.Empty<JsonWebKey>();
            if (response.IsSuccessStatusCode) {
                var openIdPublicKeys = JsonConvert.DeserializeObject<OpenIdPublicKeys>(responseString);
                keys = openIdPublicKeys.Keys;
            }
            return new PublicKeysResponse(response, keys!, responseString);
        }
    }
}
