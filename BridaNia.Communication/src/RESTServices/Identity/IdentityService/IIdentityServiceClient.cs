/*
 * Client contract for an OpenID identity service, where each call takes the OpenIdConfiguration of
 * the target service. Each operation comes in a blocking form and a Task-returning form:
 * exchanging an authorization code for tokens, renewing tokens with a refresh token, fetching user
 * info with an access token, and fetching public keys.
 */
using BridaNia.Communication.RESTServices.Identity.IdentityService.Responses;
using BridaNia.Communication.RESTServices.DTO;
using System.Threading.Tasks;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService {
	public interface IIdentityServiceClient {
		/// <summary>
		/// Under OAuth 2.0 with PKCE, redirect_uri and code_verifier must match the authorization
		/// request that produced authCode, or the exchange is rejected.
		/// </summary>
		public Task<TokensRenewalResponse> RequestAccessTokenUsingAuthorizationCodeAsync(OpenIdConfiguration identityServiceConfig, string clientId, string authCode, string redirect_uri, string code_verifier);

		public TokensRenewalResponse RequestAccessTokenUsingAuthorizationCode(OpenIdConfiguration identityServiceConfig, string clientId, string authCode, string redirect_uri, string code_verifier);

		public Task<TokensRenewalResponse> RenewAccessTokenAsync(OpenIdConfiguration identityServiceConfig, string clientId, string refreshToken);

		public TokensRenewalResponse RenewAccessToken(OpenIdConfiguration identityServiceConfig, string clientId, string refreshToken);

		public UserInfoResponse RequestUserInfo(OpenIdConfiguration identityServiceConfig, string accessToken);

		public Task<UserInfoResponse> RequestUserInfoAsync(OpenIdConfiguration identityServiceConfig, string accessToken);

		public PublicKeysResponse GetPublicKeys(OpenIdConfiguration identityServiceConfig);

		public Task<PublicKeysResponse> GetPublicKeysAsync(OpenIdConfiguration identityServiceConfig);
	}
}
