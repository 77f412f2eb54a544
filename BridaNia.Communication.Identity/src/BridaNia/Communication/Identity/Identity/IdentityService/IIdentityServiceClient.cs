using System.Threading.Tasks;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Identity.IdentityService.Responses;

namespace BridaNia.Communication.Identity.Identity.IdentityService {

	/// <summary>
	/// Each token, user-info and key request has a synchronous form and a Task-returning form, and
	/// the two should stay in step.
	/// </summary>
	public interface IIdentityServiceClient {

		/// <summary>
		/// Sends an asynchronous request to the Identity Service to get access tokens using an Authorization Code
		/// </summary>
		/// <param name="identityServiceConfig"> OpenId Connect server configuration of the Identity Service </param>
		/// <param name="clientId"> Client identifier registered in the Identity Service</param>
		/// <param name="authCode"> Authorization Code obtained using the Authorization Server </param>
		/// <param name="redirect_uri"> Redirect URI registered in the Identity Service along with the client
		/// that is given in the authorization request</param>
		/// <param name="code_verifier">code_verifier used in the PKCE authorization</param>
		/// <returns></returns>
		public Task<TokensRenewalResponse> RequestAccessTokenUsingAuthorizationCodeAsync(
			OpenIdConfiguration identityServiceConfig, string clientId, string authCode,
			string redirect_uri, string code_verifier);


		public TokensRenewalResponse RequestAccessTokenUsingAuthorizationCode(OpenIdConfiguration
			identityServiceConfig, string clientId, string authCode, string redirect_uri, string code_verifier);
		/// <summary>
		/// Sends an asynchronous request to the Identity Service to renew an access token using a Refresh Token
		/// </summary>
		/// <param name="identityServiceConfig"> OpenId Connect server configuration of the Identity Service </param>
		/// <param name="clientId"> Client identifier registered in the Identity Service </param>
		/// <param name="refreshToken"> Refresh Token </param>
		/// <returns></returns>
		public Task<TokensRenewalResponse?> RenewAccessTokenAsync(OpenIdConfiguration identityServiceConfig,
			string clientId, string refreshToken);

		public TokensRenewalResponse RenewAccessToken(OpenIdConfiguration identityServiceConfig,
			string clientId, string refreshToken);

		public UserInfoResponse RequestUserInfo(OpenIdConfiguration
			identityServiceConfig, string accessToken);
		public Task<UserInfoResponse> RequestUserInfoAsync(
			OpenIdConfiguration identityServiceConfig, string accessToken);

		public PublicKeysResponse GetPublicKeys(OpenIdConfiguration identityServiceConfig);
		public Task<PublicKeysResponse> GetPublicKeysAsync(OpenIdConfiguration identityServiceConfig);

	}
}
