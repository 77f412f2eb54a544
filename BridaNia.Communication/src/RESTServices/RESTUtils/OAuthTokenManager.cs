using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.OAuth;
using BridaNia.Communication.RESTServices.Databases;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Http;

namespace BridaNia.Communication.RESTServices.RESTUtils
{

    /// <summary>
    /// Keeps one token cache per instance, so tokens are shared only between calls made through the
    /// same manager; disposing the manager disposes that cache.
    /// </summary>
    public sealed class OAuthTokenManager : IDisposable
	{
		private readonly TokenCache m_Cache;

		public string ClientId { get; }

		public OAuthTokenManager(String clientId)
		{
			ClientId = clientId;
			m_Cache = new TokenCache();
		}

		/// <summary>
		/// Each read of this property builds a new manager with an empty cache, so callers must
		/// keep the instance to benefit from caching.
		/// </summary>
		public static OAuthTokenManager ForServiceStudio =>
			new OAuthTokenManager(ProviderAPIConstants.OAuthServiceStudioClientId);

		public Token GetTokenForServerAPI(ILoginInfoBase loginInfo, string extraScopes)
		{
			// The extra scopes are appended with no separator, so the caller must supply any
			// leading delimiter; the combined string is also the cache lookup scope.
			return GetTokenWithCache(loginInfo, ProviderAPIConstants.OAuthServerScope + extraScopes);
		}

		public Token GetTokenForDebuggingSession(ILoginInfoBase loginInfo, System.Collections.Generic.IEnumerable<string> customScopes = null)
		{
			// Custom scopes are comma-joined straight after the base scope with no separator
			// between them; a null or empty list adds nothing.
			return GetTokenWithCache(loginInfo, ProviderAPIConstants.OAuthDebuggingSessionScope +
															  string.Join(",",
														  customScopes ?? new System.Collections.Generic.List<string>()));
		}

		private static readonly TraceSource TraceSource = new TraceSource(nameof(OAuthTokenManager));
		private const string OfflineAccessTokenRequest = "offline_access";
		/// <summary>
		/// Passed to every Token built here, so all tokens from this manager share the same expiry
		/// setting.
		/// </summary>
		private const int TokenExpirationInSecs = 30;
		/// <summary>
		/// Only this many leading characters of a token are ever logged, keeping the full value out
		/// of traces; shorter tokens make the logging throw.
		/// </summary>
		private const int TokenLengthWithoutSignature = 40;
		/// <summary>
		///     Creates an access token and and access refresh token for a host, using the OAuth resource owner password grant flow.
		///     If an token is cached for this host, and it is not expired yes, the cached token is returned.
		///     If the token has expired, it will try to refresh it. If that fails as well, it will retry fetching an access token.
		/// </summary>
		/// <param name="loginInfo">Login information of the OAuth token to request</param>
		/// <param name="scopes">Scopes of the Oauth token to request, followed by "offline_access" scope to retrieve a refresh token</param>
		/// <returns>Access token</returns>
		private Token GetTokenWithCache(ILoginInfoBase loginInfo, string scopes)
		{
			// A cache hit that has not expired is returned with no network call.
			if (m_Cache.TryGetTokenFromCache(loginInfo, scopes, out var token))
			{
				if (token.HasExpired())
				{
					try
					{
						// The refreshed token replaces the cached one, so the next call finds the
						// new token.
						token = GenerateNewTokenFromRefresh(loginInfo, token);
					}
					catch (BadRequestException)
					{
						// Only a 400 from the refresh falls back to a full sign-in with
						// credentials; any other failure propagates to the caller.
						token = GenerateAccessTokenRequestingCredentials(loginInfo, scopes);
					}
				}

				return token;
			}

			// On a cache miss the call always goes to the server with the user's credentials.
			return GenerateAccessTokenRequestingCredentials(loginInfo, scopes);
		}

		private Token GenerateAccessTokenRequestingCredentials(ILoginInfoBase loginInfo, string scopes)
		{
			string logMessage = "";
			Token token = null;

			try
			{
				TraceSource.TraceEvent(TraceEventType.Start);

				var (response, tokenResult, _) = OAuthClient.SynchronousRequestAccessTokenUsingResourceOwnerFlow(
													 ClientId, loginInfo.UserName, loginInfo.Secret, scopes,
													 loginInfo.HostInfo.HostName);

				// log always the status code, without any request info since it may contain passwords
				logMessage = $"HTTP Status code: {response.StatusCode}";

				if (response.IsSuccessStatusCode)
				{
					// The token is cached only after a successful status, so failed sign-ins leave
					// the cache unchanged.
					token = new Token(tokenResult, TokenExpirationInSecs);

					m_Cache.AddTokenInCache(loginInfo, token);

					return token;
				}

				if (response.StatusCode == HttpStatusCode.BadRequest)
				{
					// A 400 is raised as BadRequestException, carrying request metadata but never
					// the body, because the body holds the password.
					throw new BadRequestException(
						Identity.RESTUtils.Utils.GetExceptionMessage(response.StatusCode))
					{
						Data =
						{
							{ "requestUri", response.RequestMessage?.RequestUri },
							{ "requestMethod", response.RequestMessage?.Method?.Method },
							{ "requestContentType", response.RequestMessage?.Content?.Headers?.ContentType?.MediaType },
							{ "requestContentLength", response.RequestMessage?.Content?.Headers?.ContentLength }
						}
					};
				}

				throw new Exception(Identity.RESTUtils.Utils.GetExceptionMessage(response.StatusCode));
			}
			catch (Exception e)
			{
				TraceSource.TraceData(TraceEventType.Error, 0, e);
				throw;
			}
			finally
			{
				// The finally block runs after a return, so a successful sign-in still logs the
				// token prefix; on failure the token is null and only the status is logged.
				string tokenInfo = token != null ? $" OAuth token expires at {GetEndCharacters(token)}" : "";

				TraceSource.TraceEvent(TraceEventType.Stop, 0, $"{logMessage} {tokenInfo}");
			}
		}

		/// <summary>
		///     Generates a new OAuth Token from a Refresh Token
		///     The new Token will replace the Token that existed for the host on that token manager's cache.
		/// </summary>
		/// <param name="loginInfo">Login information of the OAuth token to request</param>
		/// <param name="oldToken">Old token used to authenticate the request</param>
		/// <returns>New access token or exception</returns>
		private Token GenerateNewTokenFromRefresh(ILoginInfoBase loginInfo, Token oldToken)
		{
			string logMessage = "";
			try
			{
				// A failure here, such as a token shorter than the logged prefix, is caught below,
				// traced and rethrown, and it is not a BadRequestException, so no new sign-in
				// follows.
				var OldTokenEndTokenChars = GetEndCharacters(oldToken); // Log the old token for correlation purposes
				TraceSource.TraceEvent(TraceEventType.Start, 0, $"Getting New token using refresh token that lasts with token ending with:{OldTokenEndTokenChars}  {OldTokenEndTokenChars}");

				// The refresh keeps the scope recorded on the old token rather than the scope the
				// caller asked for.
				var (response, tokenResult, _) = OAuthClient.SynchronousRequestRefreshAccessToken(
												   ClientId, oldToken.TokenInfo.RefreshToken,
												   oldToken.TokenInfo.Scope,
												   loginInfo.HostInfo.HostName);

				// log always the status code, without any request info since it may contain passwords
				logMessage = $"HTTP Status code: {response.StatusCode}";

				if (response.IsSuccessStatusCode)
				{
					var newToken = new Token(tokenResult, TokenExpirationInSecs);
					m_Cache.AddTokenInCache(loginInfo, newToken);
					return newToken;
				}

				if (response.StatusCode == HttpStatusCode.BadRequest)
				{
					// Throwing BadRequestException makes GetTokenWithCache retry with credentials,
					// so other status codes must not use this type.
					throw new BadRequestException(Identity.RESTUtils.Utils.GetExceptionMessage(response.StatusCode));
				}

				throw new Exception(Identity.RESTUtils.Utils.GetExceptionMessage(response.StatusCode));
			}
			catch (Exception e)
			{
				TraceSource.TraceData(TraceEventType.Error, 0, e);
				throw;
			}
			finally
			{
				TraceSource.TraceEvent(TraceEventType.Stop, 0, logMessage);
			}
		}


		private string GetEndCharacters(Token token)
		{
			// Takes the first characters, not the last, despite the method name.
			return token.TokenInfo.Token.Substring(0, TokenLengthWithoutSignature);
		}

#region IDisposable

		public void Dispose()
		{
			m_Cache.Dispose();
		}

#endregion
	}
}
