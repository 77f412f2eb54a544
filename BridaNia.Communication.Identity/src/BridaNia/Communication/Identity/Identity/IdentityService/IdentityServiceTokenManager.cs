/*
 * Obtains, renews and caches OpenID identity tokens for a login, on top of the TokenManager base
 * and the TokenRepository cache. FinalyzeAuthorization exchanges an authorization code for tokens.
 * Authenticate returns a cached token or renews it with its refresh token, under a static lock.
 * GetTokenForDebuggingSession trades a cached server-call token for a debugging token from the
 * server. Each path calls a client, checks the HTTP status, builds an IdentityToken, reads the
 * username from the ID token and caches the result. Failures surface as IdentityServiceException
 * with an OperationFailType, and several of them first strip the tokens from the login info.
 */
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Identity.IdentityService.Responses;
using BridaNia.Communication.Identity.Identity.ServerIdentity;
using BridaNia.Communication.Identity.RESTUtils;
using BridaNia.RuntimeCommon;

namespace BridaNia.Communication.Identity.Identity.IdentityService {

    public abstract class IdentityServiceTokenManager : TokenManager {

        /// <summary>
        /// Static, so one subscription hears every instance. It is raised after Authenticate stores
        /// a renewed token on the login info and after DeleteLoginInfoTokens runs. The auth-code
        /// and debugging paths never raise it.
        /// </summary>
        public static event EventHandler LoginInfoChanged;

        /// <summary>
        /// Replaceable static sink for progress messages; the default discards them.
        /// </summary>
        public static Action<string> LogOperation = _ => { };

        /// <summary>
        /// These are created at construction even when a subclass overrides the virtual properties
        /// below. Every call reads those properties, not the fields.
        /// </summary>
        private readonly IIdentityServiceClient _identityServiceClientInstance = IdentityServiceClient.Instance;
        private readonly IIdentityServiceConfigurationManager _configurationManager = new IdentityServiceConfigurationManager();

        /// <summary>
        /// Static, so Authenticate calls on all token managers run their cache check and renewal
        /// one at a time. The debugging path does not take this lock.
        /// </summary>
        private static readonly Object tokenRenewalLockObject = new Object();

        protected IdentityServiceTokenManager() { }

        /// <summary>
        /// The scopes an authorization request asks for: the OpenID defaults plus the server-call scopes.
        /// </summary>
        protected string[] AuthorizationScopes => MergeScopes(IdentityScopes.DefaultScopes, ServerCallScopes);

        /// <summary>
        /// Every request goes through these virtual properties, so a subclass can substitute the
        /// client or the configuration source.
        /// </summary>
        protected virtual IIdentityServiceClient IdentityServiceClientInstance => _identityServiceClientInstance;
        protected virtual IIdentityServiceConfigurationManager ConfigurationManager => _configurationManager;

        /// <summary>
        /// Public entry for the authorization-code flow. The result is cached in TokenRepository
        /// but is not assigned to loginInfo.Token, and no event is raised.
        /// </summary>
        public IdentityToken FinalyzeAuthorization(Login.ILoginInfoBase loginInfo, IdentityServiceConfiguration identityServiceConfig, AuthorizationRequestInfo authRequestInfo) {

            return ExchangeAuthCodeForTokens(loginInfo, identityServiceConfig, authRequestInfo);
        }

        /// <summary>
        /// Returns the cached token when its ID token is still valid. Otherwise it renews, starting
        /// from the cached token if one matches requestedScopes, or from the login info's own Token
        /// if none does. A renewed token is stored on the login info and LoginInfoChanged fires.
        /// requestedScopes only chooses the cache entry and is not passed to the renewal request.
        /// </summary>
        protected override IdentityToken Authenticate(Login.ILoginInfoBase loginInfo, string[] requestedScopes, List<string>? extraLogs = null) {

            DebugExtensions.MustBeSet(loginInfo, "loginInfo");

            LogOperation($"Fetching identity service tokens for '{loginInfo?.HostInfo?.HostName}'. Requested scopes: {string.Join(", ", requestedScopes)}");

            // This check runs before the try, so its exception reaches the caller unwrapped and no
            // tokens are cleared. A null loginInfo also ends up here.
            if (loginInfo is not Login.LoginInfoWithTokens loginInfoWithTokens) {
                throw new IdentityServiceException(OperationFailType.InvalidLoginInfoType, "Login info and identity service token provider are incompatible");
            }

            try {
                lock (tokenRenewalLockObject) {
                    // Only the ID token's expiry decides reuse here, unlike the debugging path,
                    // which tests HasExpired.
                    if (TokenRepository.TryGetCachedIdentityToken(loginInfo, requestedScopes, out var cachedToken, out var _, false)) {

                        LogOperation($"Fetching a new ID Token.{Environment.NewLine}Cache stats:");

                        //If the ID Token has expired, renew it using the available Refresh Token
                        if (cachedToken.HasIdTokenExpired()) {

                            LogOperation($"Existing tokens are no longer valid. ID Token expiration: {cachedToken.IdTokenExpirationTime}");

                            cachedToken = RenewIdentityToken(loginInfoWithTokens, cachedToken);

                        } else { //If the ID Token is still valid, use it

                            LogOperation($"ID Token still valid. Using cached token.");

                            return cachedToken;
                        }
                    } else { //There is no cached token for this user, try to get one

                        LogOperation($"No valid cached token. Proceeding to renew.");
                        // With no cache hit, the login info's stored token supplies the refresh
                        // token and service configuration. If that token is null,
                        // IsValidIdentityToken rejects it, so the tokens are cleared and
                        // RenewAccessTokenPreValidationFailed is thrown.
                        cachedToken = RenewIdentityToken(loginInfoWithTokens, loginInfoWithTokens.Token);
                    }

                    // The token is stored before the event so that handlers see it.
                    loginInfoWithTokens.Token = cachedToken;
                    LoginInfoChanged?.Invoke(this, EventArgs.Empty);

                    LogOperation($"Finished fetching identity service tokens for '{loginInfo?.HostInfo?.HostName}'. Requested scopes: {string.Join(", ", requestedScopes)}");

                    return cachedToken;
                }
            } catch (Exception e) when (e is not IdentityServiceException) {

                // IdentityServiceExceptions from renewal pass through unchanged, and each of those
                // has already cleared the tokens. Anything else, such as a network error or an
                // unexpected status, clears them here and is wrapped as FailedToRenewAccessToken.
                DeleteLoginInfoTokens(loginInfoWithTokens);
                throw new IdentityServiceException(OperationFailType.FailedToRenewAccessToken, e);
            }
        }

        /// <summary>
        /// Tries the configured claims in order and returns the first non-null value. For example,
        /// with claims [a, b], where a is absent and b is present, b's value is returned. An empty
        /// claim list gives null. Any exception, including one from a null claim list or from
        /// TokenUtils, clears the login info's tokens and becomes FailedToParseTokenPayload.
        /// </summary>
        private string? ExtractUsernameFromJwtTokenPayload(Login.LoginInfoWithTokens loginInfo, string? idToken, string[] configuredUsernameClaims) {
            try {
                foreach (var claim in configuredUsernameClaims) {
                    var foundUsername = TokenUtils.ExtractValueFromJwtTokenPayload(idToken, claim);
                    if (foundUsername != null) {
                        return foundUsername;
                    }
                }
            } catch (Exception e) {

                DeleteLoginInfoTokens(loginInfo);
                throw new IdentityServiceException(OperationFailType.FailedToParseTokenPayload, e);
            }

            return null;
        }

        /// <summary>
        /// Redeems the code in authRequestInfo, passing its redirect URL and the second item of its
        /// CodeChallenge pair. A successful response becomes a cached IdentityToken tied to
        /// identityServiceConfig; every failure surfaces as IdentityServiceException.
        /// </summary>
        private IdentityToken ExchangeAuthCodeForTokens(Login.ILoginInfoBase loginInfo, IdentityServiceConfiguration identityServiceConfig, AuthorizationRequestInfo authRequestInfo) {

            //Get an ID token from the identity service with the new identity code and associate it with a platform session
            LogOperation($"Finalizing authorization code request for '{loginInfo?.HostInfo?.HostName}'");

            if (loginInfo is not Login.LoginInfoWithTokens loginInfoWithTokens) {
                throw new IdentityServiceException(OperationFailType.InvalidLoginInfoType, "Login info and identity service token manager types are incompatible");
            }

            IdentityToken? token = null;

            try {

                var renewTokensResponse = IdentityServiceClientInstance.RequestAccessTokenUsingAuthorizationCode(
                    identityServiceConfig.OpenIdConfig,
                    identityServiceConfig.ClientId,
                    authRequestInfo.Code,
                    authRequestInfo.RedirectUrl,
                    authRequestInfo.CodeChallenge.Item2);

                // The raw body is added to the log only for unsuccessful responses.
                var responseString = renewTokensResponse.HttpMessage.IsSuccessStatusCode ? "" : $"{Environment.NewLine}Response:{Environment.NewLine}{renewTokensResponse.RawResponse}{Environment.NewLine}";
                LogOperation($"Access token fetch result: {renewTokensResponse.HttpMessage.StatusCode}{responseString}");

                if (renewTokensResponse.HttpMessage.IsSuccessStatusCode) {

                    // A missing Scope is filled with AuthorizationScopes, so the token is built
                    // with the scopes that were requested.
                    if (renewTokensResponse.Tokens.Scope == null) {
                        LogOperation("Authentication scopes not present in the response");
                        LogOperation("Manually filling the 'Scope' property from the authentication request.");
                        renewTokensResponse.Tokens.Scope = AuthorizationScopes;
                    }

                    token = new IdentityToken(
                        renewTokensResponse.Tokens,
                        identityServiceConfig,
                        30);

                    // The username is written to loginInfo before the scope check, so it stays
                    // changed even if that check throws.
                    ExtractUserNameFromIdToken(loginInfoWithTokens, token.TokenInfo.IdToken, identityServiceConfig.UsernameClaims);

                    // Every ServerCallScopes entry must appear in the token, and extra scopes are
                    // allowed. For example, required {s1} passes against granted {s0, s1} but
                    // throws against {s0}.
                    if (!ServerCallScopes.All(scope => token.TokenInfo.Scopes.Contains(scope))) {
                        LogOperation($"OpenID response doesn't have the required scopes.{Environment.NewLine}Available scopes: {string.Join(", ", token.TokenInfo.Scopes)}{Environment.NewLine}Required scopes: {string.Join(", ", ServerCallScopes)}");
                        throw new IdentityServiceException(OperationFailType.RequiredAuthorizationScopesNotAvailable, "OpenID response doesn't have the required scopes.");
                    }

                    // Caching happens only after every check has passed, so a rejected response
                    // leaves no cache entry.
                    TokenRepository.Cache(loginInfo, token, false);

                    LogOperation($"Finalized authorization code request for '{loginInfo?.HostInfo?.HostName}'");
                } else {
                    // A 400 becomes a BadRequestException carrying request details, and any other
                    // status becomes a plain Exception. The catch below wraps both as
                    // FailedToFetchServerIdentityTokens.
                    if (renewTokensResponse.HttpMessage.StatusCode == System.Net.HttpStatusCode.BadRequest) {
                        throw CreateBadRequestException(renewTokensResponse.HttpMessage, renewTokensResponse.RawResponse);
                    } else {
                        throw new Exception(Utils.GetExceptionMessage(renewTokensResponse.HttpMessage.StatusCode));
                    }
                }

            } catch (IdentityServiceException) {
                // Exceptions that are already typed, such as the scope failure above, keep their
                // OperationFailType instead of being wrapped again.
                throw;
            } catch (Exception e) {
                throw new IdentityServiceException(OperationFailType.FailedToFetchServerIdentityTokens, e);
            }

            // token is null only on paths that throw, so the null-forgiving operator holds here.
            return token!;
        }

        /// <summary>
        /// Public entry for a debugging token. extraScopes selects or requests the token, and
        /// strictScopeMatch governs both the cache lookup and the cache write.
        /// </summary>
        public override IdentityToken GetTokenForDebuggingSession(Login.ILoginInfoBase loginInfo, string[] extraScopes, List<string> extraLogs, bool strictScopeMatch = false) {

            return GetTokenForDebuggingSessionHandler(loginInfo, extraScopes, extraLogs, strictScopeMatch);
        }

        /// <summary>
        /// Unlike Authenticate, this path takes no lock, never clears the login info's tokens and
        /// never changes loginInfo. Each message also goes to extraLogs when it is non-null.
        /// </summary>
        private IdentityToken GetTokenForDebuggingSessionHandler(Login.ILoginInfoBase loginInfo, string[] extraScopes, List<string> extraLogs, bool strictScopeMatch) {
            var logs = extraLogs;
            LogExtraLogs(logs, $"Will initiate server-side login for the Debugger for '{loginInfo?.HostInfo?.HostName}', with the username '{string.Join(", ", extraScopes)}'");

            IdentityToken? requestedToken = null;
            try {

                // A cached token is used only if HasExpired is false, a different test from the
                // ID-token expiry that Authenticate uses.
                if (TokenRepository.TryGetCachedIdentityToken(loginInfo, extraScopes, out var cachedToken, out var _, strictScopeMatch) && !cachedToken.HasExpired()) {

                    LogExtraLogs(logs, "Loaded an existing access token from the local cache.");
                    requestedToken = cachedToken;
                } else {

                    LogExtraLogs(logs, "No valid existing or cached token found to enter debug mode.");
                    // The server-call token is found by ServerCallScopes without strict matching,
                    // and its expiry is not checked here. Its ID token is sent with the request.
                    if (!TokenRepository.TryGetCachedIdentityToken(loginInfo, ServerCallScopes, out var serverCallCachedToken, out var _, false)) {
                        throw new IdentityServiceException(OperationFailType.MissingAccessToken, "Cannot proceed to debug mode without a server call access token");
                    }

                    // The scopes are sent space-separated, so [a, b] becomes "a b".
                    var (response, serverCallTokenInfo, responseString) = ServerIdentityClient.SynchronousRequestDebuggingAccessToken(
                        "0",
                        serverCallCachedToken!.TokenInfo.IdToken,
                        string.Join(" ", extraScopes),
                        loginInfo!.HostInfo.HostName);

                    var responseHead = response.IsSuccessStatusCode ? "" : $"{Environment.NewLine}Response:{Environment.NewLine}{responseString}{Environment.NewLine}";
                    LogExtraLogs(logs, $"Debug token fetch result: {response.StatusCode}{responseHead}");

                    if (response.IsSuccessStatusCode) {
                        // This token is built without a service configuration, unlike the tokens
                        // obtained from the identity service.
                        requestedToken = new IdentityToken(serverCallTokenInfo!, null, 30);
                        TokenRepository.Cache(loginInfo, requestedToken, strictScopeMatch);
                    } else {
                        if (response.StatusCode == System.Net.HttpStatusCode.BadRequest) {
                            throw CreateBadRequestException(response, responseString);
                        } else {
                            throw new Exception(Utils.GetExceptionMessage(response.StatusCode));
                        }
                    }
                }
            } catch (Exception e) {
                // Every failure, including the MissingAccessToken exception thrown above, is
                // wrapped as FailedToFetchServerIdentityTokensForDebug. Callers therefore find the
                // specific cause in InnerException.
                throw new IdentityServiceException(OperationFailType.FailedToFetchServerIdentityTokensForDebug, e);
            }

            LogExtraLogs(logs, $"Will initiate server-side login for the Debugger for '{loginInfo?.HostInfo?.HostName}', with the username '{string.Join(", ", extraScopes)}'");

            return requestedToken;
        }

        /// <summary>
        /// Sends cachedToken's refresh token to the service configuration's token endpoint, caches
        /// the result and returns it. Only Authenticate calls it, inside tokenRenewalLockObject,
        /// and Authenticate assigns the result to loginInfo.
        /// </summary>
        private IdentityToken RenewIdentityToken(Login.LoginInfoWithTokens loginInfo, IdentityToken cachedToken) {
            LogOperation($"Renewing token for '{loginInfo?.HostInfo?.HostName}'");

            IdentityToken? newToken = null;

            // Validation may also fill in a missing service configuration on cachedToken, which
            // the request below dereferences.
            if (!IsValidIdentityToken(loginInfo, cachedToken)) {

                DeleteLoginInfoTokens(loginInfo);
                throw new IdentityServiceException(OperationFailType.RenewAccessTokenPreValidationFailed, "Login info is missing information for token renewal");
            }

            try {

                var renewTokensResponse = IdentityServiceClientInstance.RenewAccessToken(
                    cachedToken.ServiceConfiguration!.OpenIdConfig,
                    cachedToken.ServiceConfiguration.ClientId,
                    cachedToken.TokenInfo.RefreshToken!);

                var responseString = renewTokensResponse.HttpMessage.IsSuccessStatusCode ? "" : $"{Environment.NewLine}Response:{Environment.NewLine}{renewTokensResponse.RawResponse}{Environment.NewLine}";
                LogOperation($"Access token renewal result: {renewTokensResponse.HttpMessage.StatusCode}{responseString}");

                if (renewTokensResponse.HttpMessage.IsSuccessStatusCode) {

                    // As in the auth-code exchange, a missing Scope falls back to
                    // AuthorizationScopes, not to cachedToken's scopes.
                    if (renewTokensResponse.Tokens.Scope == null) {
                        LogOperation("Token renewal response doesn't contain the Scope property");
                        LogOperation("The Scope property will be assigned based on the previously available tokens.");
                        renewTokensResponse.Tokens.Scope = AuthorizationScopes;
                    }

                    newToken = new IdentityToken(renewTokensResponse.Tokens, cachedToken.ServiceConfiguration, 30);

                    //Tokens are only sent again as part of the refresh token renewal if this option is enabled
                    //Setting to same value in case the option is disabled
                    if (newToken.TokenInfo.RefreshToken.IsNullOrEmpty()) {
                        newToken.TokenInfo.RefreshToken = cachedToken.TokenInfo.RefreshToken;
                    }

                    // If no username is found in the new ID token, loginInfo.UserName becomes
                    // null, and IsValidIdentityToken then fails on the next renewal.
                    ExtractUserNameFromIdToken(loginInfo, newToken.TokenInfo.IdToken, cachedToken.ServiceConfiguration.UsernameClaims);

                    TokenRepository.Cache(loginInfo, newToken, false);
                } else {
                    // Only 400 responses are inspected, by a case-insensitive search of the raw
                    // body. "invalid_grant" is tested first, so a body containing both markers
                    // reports RefreshTokenExpired. Both cases clear the tokens before throwing.
                    if (renewTokensResponse.HttpMessage.StatusCode == System.Net.HttpStatusCode.BadRequest && renewTokensResponse.RawResponse.ContainsIgnoreCase("invalid_grant")) {
                        DeleteLoginInfoTokens(loginInfo);
                        throw new IdentityServiceException(OperationFailType.RefreshTokenExpired, "Failed to refresh access token, refresh token has expired");
                    }
                    if (renewTokensResponse.HttpMessage.StatusCode == System.Net.HttpStatusCode.BadRequest && renewTokensResponse.RawResponse.ContainsIgnoreCase("private_key_jwt")) {
                        DeleteLoginInfoTokens(loginInfo);
                        throw new IdentityServiceException(OperationFailType.InvalidIdentityServiceConfiguration, "Failed to refresh access token, invalid identity service configuration - The client is not authorized to request an access token using this method");
                    }
                    // Any other failure, including a 400 without either marker, becomes a plain
                    // Exception, which Authenticate turns into FailedToRenewAccessToken after
                    // clearing the tokens.
                    throw new Exception(Utils.GetExceptionMessage(renewTokensResponse.HttpMessage.StatusCode));
                }
            } catch (Exception) {
                throw;  //The caller should handle this
            }

            LogOperation($"Finished renewing token for '{loginInfo?.HostInfo?.HostName}'");

            return newToken;
        }

        /// <summary>
        /// Replaces the login info's token details with a new IdentityTokenInfo built from the ID
        /// token alone, so the old info object and its refresh token are no longer referenced from
        /// loginInfo.Token. LoginInfoChanged is raised even when there was nothing to replace. The
        /// TokenRepository cache is left untouched.
        /// </summary>
        private void DeleteLoginInfoTokens(Login.LoginInfoWithTokens loginInfo) {

            LogOperation($"Cleaning login info '{loginInfo?.HostInfo?.HostName}'");

            if (loginInfo.Token?.TokenInfo != null) {
                loginInfo.Token!.TokenInfo = new IdentityTokenInfo(
                    loginInfo.Token.TokenInfo.IdToken);
            }

            LoginInfoChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passes when the token has a refresh token, the login has both a host name and a
        /// username, and a token endpoint is known. Each failed check logs its reason and returns
        /// false.
        /// </summary>
        private bool IsValidIdentityToken(Login.ILoginInfoBase loginInfo, IdentityToken cachedToken) {

            LogOperation($"Verifying access token information for '{loginInfo?.HostInfo?.HostName}'");

            var tokenInfo = cachedToken?.TokenInfo;

            if (tokenInfo == null || tokenInfo.RefreshToken.IsNullOrEmpty()) {
                LogOperation("No refresh token");
                return false;
            }

            if ((loginInfo.HostInfo?.HostName).IsNullOrEmpty() || loginInfo.UserName.IsNullOrEmpty()) {
                LogOperation("No identity information: host name or username");
                return false;
            }

            // The ?? true makes any null in the chain count as missing. A missing endpoint
            // triggers a configuration lookup by host, and the result replaces cachedToken's whole
            // ServiceConfiguration.
            if (cachedToken?.ServiceConfiguration?.OpenIdConfig?.TokenEndpoint.IsNullOrEmpty() ?? true) {
                var serviceConfig = ConfigurationManager.TryGetIdentityServiceConfiguration(loginInfo.HostInfo);
                if (serviceConfig == null) {
                    LogOperation("Could not fetch identity service configuration");
                    return false;
                }
                cachedToken!.ServiceConfiguration = serviceConfig;
            }

            return true;
        }

        /// <summary>
        /// The message is the status text, then " | ", then " | Response Body: '&lt;body&gt;'" when
        /// a body is present; with an empty body it ends in " | ". Data records the request URL,
        /// method, content media type and content length, each null when the request or its content
        /// is absent.
        /// </summary>
        private BadRequestException CreateBadRequestException(System.Net.Http.HttpResponseMessage response, string? rawResponse = null) {

            string responseBody = rawResponse.IsNullOrEmpty() ? String.Empty : $" | Response Body: '{rawResponse}'";

            return new BadRequestException(Utils.GetExceptionMessage(response.StatusCode) + " | " + responseBody) {
                Data = {
                     {"Url", response.RequestMessage?.RequestUri },
                     {"Method", response.RequestMessage?.Method?.Method },
                     {"MediaType", response.RequestMessage?.Content?.Headers?.ContentType?.MediaType },
                     {"ContentLength", response.RequestMessage?.Content?.Headers?.ContentLength }
                }
            };
        }

        /// <summary>
        /// The extracted name, null included, is written to loginInfo.UserName; no fallback value
        /// is assigned here.
        /// </summary>
        private void ExtractUserNameFromIdToken(
            Login.LoginInfoWithTokens loginInfo,
            string idToken,
            string[] configuredUsernameClaims) {

            var userName = this.ExtractUsernameFromJwtTokenPayload(loginInfo, idToken, configuredUsernameClaims);
            if (userName == null) {

                LogOperation($"Could not extract the username from the IdToken with the configured claims. Using a generic username.");
            }

            loginInfo.UserName = userName;

            LogOperation($"Extracted username from the IdToken {loginInfo.UserName}");
        }

        /// <summary>
        /// Sends the message to LogOperation and, when extraLogs is non-null, appends it to that
        /// list as well.
        /// </summary>
        private void LogExtraLogs(List<string> extraLogs, string logMessage) {
            Action<string> logOp = LogOperation;

            logOp(logMessage);

            if (extraLogs != null) {
                extraLogs.Add(logMessage);
            }
        }
    }
}
