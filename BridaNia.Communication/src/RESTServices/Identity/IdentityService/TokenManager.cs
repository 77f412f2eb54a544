/*
 * Gets OpenID identity tokens for a login, renews them, and keeps the login's cached token up to
 * date. Authenticate returns a cached token while its ID token is valid. Otherwise it renews
 * through the identity service client with the refresh token, stores the result on the login and
 * raises the static LoginInfoChanged event. FinalyzeAuthorization trades an authorization code for
 * the first tokens, and GetTokenForDebuggingSession uses a cached server-call token to ask for a
 * debugging token. Failures surface as IdentityServiceException, often after the cached token is
 * cut back to its ID token.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Collections.Generic;
using BridaNia.Communication.Exceptions;
using BridaNia.Communication.LightWeightClients.LifeCycleService.Responses;
using BridaNia.Communication.RESTServices.DTO.LifeCycleService;
using BridaNia.Communication.RESTServices.Identity.IdentityService.Responses;
using BridaNia.RuntimeCommon;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Communication.RESTServices.Identity.User;
using BridaNia.Communication.LightWeightClients.ServiceStudioIdentityService;
using BridaNia.Communication.RESTServices.Exceptions;
using BridaNia.Communication.Login;
using BridaNia.Communication.Login.IdentityManager;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService
{
    /// <summary>
    /// Holds the token flows; subclasses must supply ServerCallScopes, the scopes every server-call
    /// token has to carry.
    /// </summary>
    public abstract class IdentityServiceTokenManager: TokenManager
    {
        /// <summary>
        /// Static, so every subscriber hears changes from every manager instance; the sender is the
        /// manager that changed the login.
        /// </summary>
        public static event EventHandler LoginInfoChanged;

        /// <summary>
        /// Defaults to a no-op, so nothing is logged until a host assigns a sink; all instances
        /// share it.
        /// </summary>
        public static Action<string> LogOperation = (message) => { };

        /// <summary>
        /// Static lock, so cache lookups and renewals in Authenticate run one at a time across all
        /// instances and subclasses.
        /// </summary>
        private static readonly object tokensAccessLock = new object();

        private readonly IIdentityServiceClient identityServiceClient = IdentityServiceClient.Instance;

        private readonly IIdentityServiceConfigurationManager configurationManager = new IdentityServiceConfigurationManager();

        protected IdentityServiceTokenManager()
        {
        }

        /// <summary>
        /// Virtual so a subclass can supply another client or configuration source instead of the
        /// shared singleton and the default manager.
        /// </summary>
        protected virtual IIdentityServiceClient IdentityServiceClientInstance => identityServiceClient;

        protected virtual IIdentityServiceConfigurationManager ConfigurationManager => configurationManager;

        /// <summary>
        /// Runs the code exchange directly, outside tokensAccessLock, unlike Authenticate.
        /// </summary>
        public IdentityToken FinalyzeAuthorization(ILoginInfoBase loginInfo, IdentityServiceConfiguration identityServiceConfig, AuthorizationRequestInfo authRequestInfo)
        {
            return RequestAccessTokenUsingAuthorizationCode(loginInfo, identityServiceConfig, authRequestInfo);
        }

        /// <summary>
        /// requestedScopes is joined for the log before the try block, so a null array fails here
        /// rather than being wrapped.
        /// </summary>
        protected override IdentityToken Authenticate(ILoginInfoBase loginInfo, string[] requestedScopes, List<string> extraLogs = null)
        {
            DebugExtensions.MustBeSet(loginInfo, nameof(loginInfo));

            LogOperation(
                    $"Getting identity token for environment {loginInfo?.HostInfo?.HostName} and scopes " +
                    $"{string.Join(" ", requestedScopes)}"
            );

            // Only LoginInfoWithTokens can hold a token to renew, so any other login type is
            // rejected before the cache is touched.
            if (!(loginInfo is LoginInfoWithTokens loginInfoWithTokens))
            {
                throw new IdentityServiceException(
                    OperationFailType.InvalidLoginInfoType,
                    $"Unexpected type of {nameof(loginInfo)}"
                );
            }

            try
            {
                // The lookup, renewal and write-back form one step, so two callers cannot renew
                // the same refresh token at the same time.
                lock (tokensAccessLock)
                {
                    IdentityToken identityToken;
                    // Matching is not strict, so a cached token with more scopes than asked for
                    // still counts; the out token is used only when this returns true.
                    if (LoginInfoService.TryGetValidCachedToken(loginInfo, requestedScopes, out identityToken, out _, false))
                    {
                        LogOperation("Identity token found in the cached storage");
                        // A cached token whose ID token has expired is renewed from that cached
                        // token, and its refresh token is used.
                        if (identityToken.HasIdTokenExpired())
                        {
                            LogOperation($"Identity token expiration date is in the past {identityToken.IdTokenExpirationTime}");
                            identityToken = RenewAccessToken(loginInfoWithTokens, identityToken);
                        }
                        else
                        {
                            LogOperation("Using the cached identity token");
                            return identityToken;
                        }
                    }
                    else
                    {
                        LogOperation("Valid identity token was not found in the cached storage");
                        // With no usable cached token, the login's current token supplies the
                        // refresh token; if it has none, pre-validation fails and this throws.
                        identityToken = RenewAccessToken(loginInfoWithTokens, loginInfoWithTokens.Token);
                    }

                    // Only a renewed token reaches this point; the cached-token path returned
                    // early without raising LoginInfoChanged.
                    loginInfoWithTokens.Token = identityToken;

                    LoginInfoChanged?.Invoke(this, EventArgs.Empty);

                    LogOperation(
                        $"Identity token was obtained for environment {loginInfo?.HostInfo?.HostName} and scopes " +
                        $"{string.Join(" ", requestedScopes)}"
                    );

                    return identityToken;
                }
            } catch (Exception e) when (!(e is IdentityServiceException))
            {
                // IdentityServiceException passes through unchanged and keeps its specific fail
                // type; any other failure strips the cached token and is reported as
                // FailedToRenewAccessToken.
                ClearCachedToken(loginInfoWithTokens);
                throw new IdentityServiceException(OperationFailType.FailedToRenewAccessToken, e);
            }
        }
        /// <summary>
        /// Claims are tried in array order and the first non-null value wins; for claims ["a","b"]
        /// and a payload that has only b, b's value is returned.
        /// </summary>
        private string ExtractUserNameFromJwtTokenPayload(LoginInfoWithTokens loginInfo, string jwtTokenPayload, string[] usernameClaims)
        {
            try
            {
                foreach (string usernameClaim in usernameClaims)
                {
                    string username = TokenUtils.ExtractValueFromJwtTokenPayload(jwtTokenPayload, usernameClaim);
                    if (username != null)
                        return username;
                }
            }
            catch(Exception ex)
            {
                // Any parse error, or a null claims array, strips the cached token so the bad
                // token is not reused, then raises FailedToParseTokenPayload.
                ClearCachedToken(loginInfo);
                throw new IdentityServiceException(OperationFailType.FailedToParseTokenPayload, ex);
            }
            return null;
        }

        /// <summary>
        /// Exchanges an authorization code and its code verifier for tokens, checks that the
        /// server-call scopes were granted, and persists the result.
        /// </summary>
        private IdentityToken RequestAccessTokenUsingAuthorizationCode(ILoginInfoBase loginInfo, IdentityServiceConfiguration identityServiceConfig, AuthorizationRequestInfo authRequestInfo)
        {
            LogOperation($"Finalizing authorization in Identity Service for environment {loginInfo?.HostInfo?.HostName}");

            if (!(loginInfo is LoginInfoWithTokens loginInfoWithTokens))
            {
                throw new IdentityServiceException(OperationFailType.InvalidLoginInfoType, "Unexpected type of loginInfo");
            }

            IdentityToken identityToken = null;

            try
            {
                TokensRenewalResponse tokensResponse = this.IdentityServiceClientInstance.RequestAccessTokenUsingAuthorizationCode(
                    identityServiceConfig.OpenIdConfig,
                    identityServiceConfig.ClientId,
                    authRequestInfo.Code,
                    authRequestInfo.RedirectUrl,
                    authRequestInfo.CodeChallenge.codeVerifier);

                // The raw body goes into the log only for failed responses; on success an empty
                // string keeps token content out of it.
                var responseRawResponse = tokensResponse.HttpMessage.IsSuccessStatusCode ? "" : "\nResponse: " + tokensResponse.RawResponse + "\n";
                LogOperation($"Request {nameof(this.IdentityServiceClientInstance.RequestAccessTokenUsingAuthorizationCode)} returned [{tokensResponse.HttpMessage.StatusCode}] {responseRawResponse}");

                if (tokensResponse.HttpMessage.IsSuccessStatusCode)
                {
                    // A response without scope is recorded as just "profile", so the scope check
                    // below passes only if ServerCallScopes is covered by what that yields.
                    if (tokensResponse.Tokens.Scope == null)
                    {
                        LogOperation(
                            "Received tokens do not reflect any authorization scope. As required by specification, this means the authorized scopes " +
                            "are identic to the scopes requested"
                        );
                        LogOperation("Defaulted to minimal default scope 'profile'.");
                        tokensResponse.Tokens.Scope = "profile";
                    }

                    identityToken = new IdentityToken(tokensResponse.Tokens, identityServiceConfig);

                    // The username is updated before the scope check, so the login's UserName
                    // changes even when the check then throws.
                    TryUpdateUserName(loginInfoWithTokens, identityToken.TokenInfo.IdToken, identityServiceConfig.UsernameClaims);

                    // Every scope in ServerCallScopes must be granted; one missing scope rejects
                    // the whole login, and nothing is saved.
                    if (!ServerCallScopes.All(scope => identityToken.TokenInfo.Scopes.Contains(scope)))
                    {
                        LogOperation(
                            "Authorized scopes: " + string.Join(" ", identityToken.TokenInfo.Scopes) +
                            ". Required scopes: " + string.Join(" ", ServerCallScopes)
                        );
                        throw new IdentityServiceException(OperationFailType.RequiredAuthorizationScopesNotAvailable, "The required authorization scopes were not granted.");
                    }

                    // The token is saved through LoginInfoService here; unlike Authenticate, this
                    // path does not assign loginInfoWithTokens.Token itself or raise
                    // LoginInfoChanged.
                    LoginInfoService.SaveLoginInfo(loginInfo, identityToken, false);

                    LogOperation($"Login info was updated for environment {loginInfo?.HostInfo?.HostName}");
                }
                else if (tokensResponse.HttpMessage.StatusCode == HttpStatusCode.BadRequest)
                {
                    // A 400 gets an exception holding the raw body and request details; other
                    // failure statuses fall through to the generic exception below.
                    throw GetBadRequestException(tokensResponse.HttpMessage, tokensResponse.RawResponse);
                }
                else
                {
                    throw new Exception(Utils.GetExceptionMessage(tokensResponse.HttpMessage.StatusCode));
                }
            }
            catch (IdentityServiceException)
            {
                // Keeps the specific fail types thrown above, such as
                // RequiredAuthorizationScopesNotAvailable; anything else becomes
                // FailedToFetchServerIdentityTokens.
                throw;
            }
            catch (Exception e)
            {
                throw new IdentityServiceException(OperationFailType.FailedToFetchServerIdentityTokens, e);
            }

            return identityToken;
        }
        /// <summary>
        /// Logs go to the caller's extraLogs list, not LogOperation; a null list means no trace.
        /// </summary>
        public override IdentityToken GetTokenForDebuggingSession(
            ILoginInfoBase loginInfo,
            string[] extraScopes,
            List<string> extraLogs,
            bool strictScopeMatch = false)
        {
            ExtraTrace(extraLogs,
                    $"Getting IdentityToken for debugging session in environment {loginInfo?.HostInfo?.HostName} and scopes " +
                    $"{string.Join(" ", extraScopes)}"
            );
            IdentityToken identityToken = null;
            try
            {
                // The cached token is reused only if it matches the extra scopes, under the
                // caller's strictness, and HasExpired is false for the whole token.
                if (LoginInfoService.TryGetValidCachedToken(loginInfo, extraScopes, out IdentityToken tokenWithExtraScopes, out _, strictScopeMatch) && !tokenWithExtraScopes.HasExpired())
                {
                    ExtraTrace(extraLogs, "Using cached IdentityToken from ILoginInfo");
                    identityToken = tokenWithExtraScopes;
                }
                else
                {
                    ExtraTrace(extraLogs, "Requesting a new IdentityToken from Identity Server for debugging");
                    // A debugging token is got by presenting the ID token of a cached token that
                    // holds the server-call scopes; without one the user must sign in first.
                    if (!LoginInfoService.TryGetValidCachedToken(loginInfo, ServerCallScopes, out var tokenForDebug, out _, false))
                    {
                        throw new IdentityServiceException(OperationFailType.MissingAccessToken, "Missing access toke to debug. Please open environment Logic in Service Studio");
                    }

                    (HttpResponseMessage responseMessage, ServerIdentityResponses.TokenInfo tokenInfo, string rawResponse) response = this.ServerIdentityClient.SynchronousRequestDebuggingAccessToken("POST", tokenForDebug.TokenInfo.IdToken, string.Join(" ", extraScopes), loginInfo.HostInfo.HostName);
                    var responseRawResponse = response.responseMessage.IsSuccessStatusCode ? "" : "\nResponse: " + response.rawResponse + "\n";
                    ExtraTrace(extraLogs, $"Request SynchronousRequestDebuggingAccessToken returned [{ response.responseMessage.StatusCode}] {responseRawResponse}");

                    if (response.responseMessage.IsSuccessStatusCode)
                    {
                        // The debugging token is built with a null service configuration, and it
                        // is saved with the same strictness used for the lookup.
                        identityToken = new IdentityToken(response.tokenInfo, null);
                        LoginInfoService.SaveLoginInfo(loginInfo, identityToken, strictScopeMatch);
                    }
                    else if (response.responseMessage.StatusCode == HttpStatusCode.BadRequest)
                    {
                        throw GetBadRequestException(response.responseMessage, response.rawResponse);
                    }
                    else
                    {
                        throw new Exception(Utils.GetExceptionMessage(response.responseMessage.StatusCode));
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure is wrapped here, including the MissingAccessToken exception above,
                // so callers see only FailedToFetchServerIdentityTokensForDebug.
                throw new IdentityServiceException(OperationFailType.FailedToFetchServerIdentityTokensForDebug, e);
            }
            ExtraTrace(extraLogs, $"ILoginInfo-Token for debugging session in environment {loginInfo?.HostInfo?.HostName} and scopes {string.Join(" ", extraScopes)}");
            return identityToken;
        }
        /// <summary>
        /// Callers must hold tokensAccessLock; pre-validation may replace tokenToRenew's service
        /// configuration before the request uses it.
        /// </summary>
        private IdentityToken RenewAccessToken(LoginInfoWithTokens loginInfo, IdentityToken tokenToRenew)
        {
            LogOperation($"Renewing identity tokens for environment {loginInfo?.HostInfo?.HostName}");

            IdentityToken renewedToken = null;

            if (IsRefreshTokenPreValidationOk(loginInfo, tokenToRenew))
            {
                // The old refresh token is kept before the request so it can be carried over when
                // the response has no new one.
                var refreshToken = tokenToRenew.TokenInfo?.RefreshToken;

                try
                {
                    TokensRenewalResponse tokensResponse = this.IdentityServiceClientInstance.RenewAccessToken(
                        tokenToRenew.ServiceConfiguration.OpenIdConfig,
                        tokenToRenew.ServiceConfiguration.ClientId,
                        tokenToRenew.TokenInfo.RefreshToken);

                    var responseRawResponse = tokensResponse.HttpMessage.IsSuccessStatusCode ? "" : "\nResponse: " + tokensResponse.RawResponse + "\n";
                    LogOperation($"Request {nameof(this.IdentityServiceClientInstance.RenewAccessToken)} returned [{tokensResponse.HttpMessage.StatusCode}] {responseRawResponse}");

                    if (tokensResponse.HttpMessage.IsSuccessStatusCode)
                    {
                        if (tokensResponse.Tokens.Scope == null)
                        {

                            LogOperation(
                                "Received tokens do not reflect any update of the authorization scope. As required by specification, this means the authorized scopes " +
                                "have not changed."
                            );
                            // A missing scope on refresh means nothing changed, so the previous
                            // token's authorized scopes are used (the defaults when they are unknown).
                            tokensResponse.Tokens.Scope = string.Join(" ", tokenToRenew.TokenInfo.Scopes ?? MergeScopes(IdentityScopes.DefaultScopes, ServerCallScopes));
                            LogOperation($"Defaulted to previous authorized scope(s) '{tokensResponse.Tokens.Scope}'.");
                        }
                        // The new token keeps the previous service configuration, including any
                        // configuration that pre-validation reloaded.
                        var config = tokenToRenew.ServiceConfiguration;
                        renewedToken = new IdentityToken(tokensResponse.Tokens , config);

                        // When the server returns no new refresh token, the old one is kept, so
                        // later renewals still work.
                        if (renewedToken.TokenInfo.RefreshToken.IsNullOrEmpty())
                        {
                            renewedToken.TokenInfo.RefreshToken = refreshToken;
                        }

                        TryUpdateUserName(loginInfo, renewedToken.TokenInfo.IdToken, tokenToRenew.ServiceConfiguration.UsernameClaims);
                        // Saved without strict scope matching, the same as the Authenticate lookup
                        // that triggers this renewal.
                        LoginInfoService.SaveLoginInfo(loginInfo, renewedToken, false);
                    }

                    else
                    {

                        // Both checks are case-insensitive substring searches on the raw body of a
                        // 400; "invalid_grant" is tested first, so a body with both strings counts
                        // as an expired refresh token.
                        if (tokensResponse.HttpMessage.StatusCode == HttpStatusCode.BadRequest && StringUtils.ContainsIgnoreCase(tokensResponse.RawResponse, "invalid_grant"))
                        {
                            ClearCachedToken(loginInfo);
                            throw new IdentityServiceException(OperationFailType.RefreshTokenExpired, "Refresh token is expired. The user must reauthenticate again.");
                        }

                        if (tokensResponse.HttpMessage.StatusCode == HttpStatusCode.BadRequest && StringUtils.ContainsIgnoreCase(tokensResponse.RawResponse, "invalid_client_id"))
                        {
                            ClearCachedToken(loginInfo);
                            throw new IdentityServiceException(OperationFailType.InvalidIdentityServiceConfiguration, "Client ID is not created in Identity Service. The environment OIDC configuration must be updated accordingly.");

                        }

                        // Any other failure throws a plain Exception; Authenticate then strips the
                        // cached token and wraps it as FailedToRenewAccessToken.
                        throw new Exception(Utils.GetExceptionMessage(tokensResponse.HttpMessage.StatusCode));
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                // Thrown when the refresh token, host name or user name is missing; a missing
                // service configuration throws its own exception inside pre-validation.
                throw new IdentityServiceException(
                    OperationFailType.RenewAccessTokenPreValidationFailed,
                    "PreValidation retrieved an error so the IdentityToken renew operation will not be attempted."
                );
            }

            LogOperation($"Identity tokens were renewed for environment: {loginInfo?.HostInfo?.HostName}");

            return renewedToken;
        }

        /// <summary>
        /// Rebuilds TokenInfo from the ID token alone and keeps nothing else, so later Authenticate
        /// calls cannot renew with the old refresh token.
        /// </summary>
        private void ClearCachedToken(LoginInfoWithTokens loginInfo)
        {
            LogOperation($"Clearing login info for environment {loginInfo?.HostInfo?.HostName}");

            if (loginInfo.Token?.TokenInfo != null)
            {
                loginInfo.Token.TokenInfo = new IdentityTokenInfo(loginInfo.Token.TokenInfo.IdToken);
            }

            // Raised even when there was no token to strip, so listeners always hear about a
            // clear.
            LoginInfoChanged?.Invoke(this, EventArgs.Empty);

        }

        /// <summary>
        /// Returns false when renewal cannot be tried; throws only when the token endpoint is
        /// missing and no configuration exists for the host.
        /// </summary>
        private bool IsRefreshTokenPreValidationOk(ILoginInfoBase loginInfo, IdentityToken previousToken)
        {
            LogOperation($"Starting to PreValidate refresh token for environment: {loginInfo?.HostInfo?.HostName}");

            var tokenInfo = previousToken?.TokenInfo;
            if (tokenInfo == null || tokenInfo.RefreshToken.IsNullOrEmpty())
            {
                LogOperation("PreValidation with result [Token renew not possible] text: Refresh token not available.");
                return false;
            }

            // A null HostInfo counts as an empty host. A login left with a null UserName, because
            // an earlier token had no username claim, fails here.
            if ((loginInfo.HostInfo?.HostName.IsNullOrEmpty() ?? true) || loginInfo.UserName.IsNullOrEmpty())
            {
                LogOperation("PreValidation with result [Token renew not possible] text: Empty host name or user name.");
                return false;
            }

            // A missing configuration, OpenID config or token endpoint all count as absent, and
            // trigger a lookup by host.
            if (previousToken?.ServiceConfiguration?.OpenIdConfig?.TokenEndpoint?.IsNullOrEmpty() ?? true)
            {
                var config = ConfigurationManager.TryGetIdentityServiceConfiguration(loginInfo.HostInfo);
                if (config == null)
                {
                    LogOperation("PreValidation with result [Token renew not possible] text: Invalid Identity Service configuration.");
                    throw new IdentityServiceException(OperationFailType.InvalidIdentityServiceConfiguration, "Identity Service configuration not found. The environment OIDC configuration must be updated accordingly");
                }
                // Changes the caller's token in place, so the reloaded configuration goes with the
                // token after renewal too.
                previousToken.ServiceConfiguration = config;
            }

            return true;
        }

        /// <summary>
        /// Builds an exception without throwing it, so callers write "throw
        /// GetBadRequestException(...)" and get the stack trace at the call site.
        /// </summary>
        private RESTServices.Databases.BadRequestException GetBadRequestException(HttpResponseMessage response, string rawResponse = null)
        {
            var errorMessage = rawResponse.IsNullOrEmpty() ? string.Empty : $"\nResponse: {rawResponse}\n";
            // The request details go into Data through null-conditional access, so an entry is
            // null when the request, content or header is absent.
            return new RESTServices.Databases.BadRequestException($"{Utils.GetExceptionMessage(response.StatusCode)}\n{errorMessage}"){
                Data = {
                    { "RequestUri", response.RequestMessage?.RequestUri },
                    { "RequestMethod", response.RequestMessage?.Method?.Method},
                    { "RequestContentType", response.RequestMessage?.Content?.Headers?.ContentType?.MediaType},
                    { "RequestContentLength", response.RequestMessage?.Content?.Headers?.ContentLength }
                }
            };
        }

        /// <summary>
        /// Claims are read from the ID token; a parse failure propagates from
        /// ExtractUserNameFromJwtTokenPayload after the cached token is stripped.
        /// </summary>
        private void TryUpdateUserName(LoginInfoWithTokens loginInfo, string idJwtToken, string[] usernameClaims)
        {
            string username = ExtractUserNameFromJwtTokenPayload(loginInfo, idJwtToken, usernameClaims);

            if (username == null)
            {
                LogOperation("Could not extract username from the received token.");
            }

            // Assigned even when null, so a token without any username claim clears the stored
            // username.
            loginInfo.UserName = username;
            LogOperation("Username extracted from token: " + loginInfo.UserName);
        }

        /// <summary>
        /// Adds text to the list only when the list is non-null.
        /// </summary>
        private void ExtraTrace(List<string> extraTraceLogs, string text)
        {
            Action<string> log = (message) => extraTraceLogs?.Add(message);
            log(text);
        }
    }
    /// <summary>
    /// Fixes ServerCallScopes to a single scope string and exposes one shared instance through
    /// ForServiceStudio.
    /// </summary>
    public class ServiceCenterIdentityTokenManager : IdentityServiceTokenManager
    {

        /// <summary>
        /// Read on each access and returns the static instance created when the type is
        /// initialized.
        /// </summary>
        public static ServiceCenterIdentityTokenManager ForServiceStudio =>
            ServiceCenterIdentityTokenManager.TokenManager;

        /// <summary>
        /// An instance field holding the single scope that ServerCallScopes returns for this
        /// manager.
        /// </summary>
        private readonly string[] ServiceCenterServerScopes = new[]{"@Service_Studio.<SERVICE_SCOPE_ID>"};
        protected override string[] ServerCallScopes => this.ServiceCenterServerScopes;

        /// <summary>
        /// The class has no constructor of its own, so its default public constructor still allows
        /// more instances beside this shared one.
        /// </summary>
        private static readonly ServiceCenterIdentityTokenManager TokenManager = new ServiceCenterIdentityTokenManager();
    }
}
