/*
 * Runs a browser-based OpenID authorization-code login with a PKCE-style code challenge against a
 * host's identity service. RequestAuthorization loads and caches the host's OpenID configuration,
 * checks scope and challenge-method support, stores the verifier in a request cache keyed by owner
 * window and hostname, and opens the authorization URL. TryLoginWithTokens then takes the returned
 * code, finds the cached request and has the token manager turn it into a token. ShowLoginPrompt
 * opens the end-session URL and marks a sign-out pending until CancelLogin clears it. In these
 * flows, identity service exceptions are logged, reported to telemetry and shown to the user
 * instead of propagating.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Identity.IdentityService;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.Common.ExtendedLoginInfo;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.Login;
using ServiceStudio.UserSettings;

internal class OpenIdLoginFlow : IIdentityLoginHandler
{
    #region Constants

    protected const string CodeChallengeS256Value = "S256";
    protected const string ClientIdParam = "client_id";
    protected const string RedirectUriParam = "redirect_uri";
    protected const string ResponseTypeParam = "response_type";
    protected const string CodeChallengeParam = "code_challenge";
    protected const string CodeChallengeMethodParam = "code_challenge_method";
    protected const string IdTokenHintParam = "id_token_hint";
    protected const string LoginHintParam = "login_hint";

    private const string RedirectUriKey = "redirectUri";
    private const string PostLogoutRedirectUriParam = "post_logout_redirect_uri";

    #endregion

    /// <summary>
    /// Redirect target sent in authorization and end-session requests, built once from a looked-up
    /// prefix and the Auth command-line switch text with any leading hyphens removed.
    /// </summary>
    protected static readonly string AuthRedirectUrl =
        string.Concat(StringResources.LookupString(259803), CommandLineSwitch.Auth.ToSwitchString().TrimStart('-'));

    private static readonly OSTraceSwitch Trace = new OSTraceSwitch(StringResources.LookupString(259823), null);

    private readonly IAuthorizationRequestsCache _authorizationRequestsCache;

    /// <summary>
    /// OpenID configurations keyed by GetCompleteHostName; entries are added only by
    /// LoadConfiguration and never removed here, so after one successful load every later lookup
    /// for that host skips the network call.
    /// </summary>
    protected readonly ConcurrentDictionary<string, OpenIdConfiguration> ConfigurationsByHost =
        new ConcurrentDictionary<string, OpenIdConfiguration>();

    public OpenIdLoginFlow(IAuthorizationRequestsCache authorizationRequestsCache)
    {
        // LogOperation is static, so each new instance reassigns it; every assignment routes
        // token-manager messages to the same static Trace switch with a looked-up prefix.
        IdentityServiceTokenManager.LogOperation = message => Trace.WriteLine(StringResources.LookupString(258313) + message);
        _authorizationRequestsCache = authorizationRequestsCache;
    }

    /// <summary>
    /// Set true by ShowLoginPrompt and cleared only by CancelLogin within this class.
    /// </summary>
    public bool IsSignOutPending { get; private set; }

    /// <summary>
    /// The hostname is sanitized first so that the same string keys both the request cache here and
    /// the lookup in TryLoginWithTokens, which sanitizes the same way.
    /// </summary>
    public void RequestAuthorization(ITopLevelPresenter presenter, string hostname, string loginHint = null)
    {
        Trace.WriteLine(StringResources.LookupString(259536));
        hostname = HostInfoUtils.SanitizeHostname(hostname);
        var hostInfo = HostInfo.GetHostInfo(hostname);
        var identityService = presenter.LoginService.GetIdentityService();
        try
        {
            // Fetched separately from the OpenID configuration because its ClientId is needed to
            // build the authorization URL.
            var configuration = identityService.GetIdentityServiceConfigurationForEnvironment(hostInfo);
            if (!TryGetOpenIdConfiguration(presenter, identityService, hostInfo, out var openIdConfiguration))
            {
                throw new IdentityServiceException(OperationFailType.OpenIdConfigurationUnavailable, StringResources.LookupString(259580));
            }
            if (!identityService.IsRequiredScopeSupported(openIdConfiguration.SupportedScopes))
            {
                throw new IdentityServiceException(OperationFailType.ScopeNotSupported, StringResources.LookupString(259121));
            }
            // A null method list skips this check, so a server that advertises no challenge
            // methods still gets the request; only a list lacking the looked-up method is
            // rejected.
            if (openIdConfiguration.SupportedCodeChallengeMethods != null && !SupportsS256Challenge(openIdConfiguration.SupportedCodeChallengeMethods))
            {
                throw new IdentityServiceException(OperationFailType.CodeChallengeMethodNotSupported, StringResources.LookupString(259210));
            }

            // The challenge goes into the URL while the verifier stays only in the cached request
            // info, which TryLoginWithTokens later hands to the token manager.
            var (codeChallenge, codeVerifier) = GenerateCodeChallenge();
            var requestInfo = new AuthorizationRequestInfo
            {
                CodeChallenge = (codeChallenge, codeVerifier),
                RedirectUrl = AuthRedirectUrl
            };
            // Must be cached before the browser opens, since the returning code is matched to this
            // entry by owner window and hostname.
            _authorizationRequestsCache.CacheValue(presenter.GetOwnerAggregatorWindow(), hostname, requestInfo);

            var clientId = configuration.ClientId;
            var authorizationUri = BuildAuthorizationUri(clientId, openIdConfiguration.AuthorizationEndpoint, hostname, codeChallenge, loginHint, identityService.RequiredScopeSupport);
            OpenUrl(presenter, authorizationUri);
        }
        catch (IdentityServiceException e)
        {
            HandleIdentityServiceException(presenter, e);
        }
    }

    public void ShowLoginPrompt(ITopLevelPresenter presenter, string hostname, string idTokenHint)
    {
        Trace.WriteLine(StringResources.LookupString(259258));
        hostname = HostInfoUtils.SanitizeHostname(hostname);
        var hostInfo = HostInfo.GetHostInfo(hostname);
        var identityService = presenter.LoginService.GetIdentityService();
        try
        {
            // Set before the configuration lookup, so it stays true even when that lookup fails
            // and the error is shown.
            IsSignOutPending = true;
            if (!TryGetOpenIdConfiguration(presenter, identityService, hostInfo, out var openIdConfiguration))
            {
                throw new IdentityServiceException(OperationFailType.OpenIdConfigurationUnavailable, StringResources.LookupString(259277));
            }
            var endSessionUri = BuildEndSessionUri(openIdConfiguration.EndSessionEndpoint, idTokenHint);
            OpenUrl(presenter, endSessionUri);
        }
        catch (IdentityServiceException e)
        {
            HandleIdentityServiceException(presenter, e);
        }
    }

    /// <summary>
    /// Returns the cached configuration if present; otherwise loads it under the runtime's
    /// slow-operation wrapper and reads the cache again, so false means the load failed or yielded
    /// no configuration.
    /// </summary>
    public virtual bool TryGetOpenIdConfiguration(ITopLevelPresenter presenter, IIdentityServiceAPI identityService, HostInfo hostInfo, out OpenIdConfiguration configuration)
    {
        var hostName = hostInfo.GetCompleteHostName();
        if (ConfigurationsByHost.TryGetValue(hostName, out configuration))
        {
            return true;
        }
        // LoadConfiguration catches and displays its own identity service errors, so those never
        // propagate from this call.
        Runtime.Instance.DoSlowOperation(presenter, () => LoadConfiguration(presenter, identityService, hostInfo));
        return ConfigurationsByHost.TryGetValue(hostName, out configuration);
    }

    public virtual bool TryLoginWithTokens(ITopLevelPresenter presenter, string hostname, string code, out ExtendedLoginInfoWithTokens loginInfo)
    {
        Trace.WriteLine(StringResources.LookupString(259842) + hostname);
        // Assigned first so every false return leaves the out value null.
        loginInfo = null;
        hostname = HostInfoUtils.SanitizeHostname(hostname);
        var hostInfo = HostInfo.GetHostInfo(hostname);
        var identityService = presenter.LoginService.GetIdentityService();
        try
        {
            if (!TryGetOpenIdConfiguration(presenter, identityService, hostInfo, out _))
            {
                Trace.WriteLine(StringResources.LookupString(259906) + hostInfo.HostName);
                // Returns false with only a trace entry; a load error, if any, was already shown
                // by LoadConfiguration.
                return false;
            }

            var aggregatorWindow = presenter.GetOwnerAggregatorWindow();
            // Reads LoginRequestsCache.Default with the window and sanitized hostname as the key
            // pair; without a matching entry the code cannot be used and an error is shown.
            if (!LoginRequestsCache.Default.TryGetValue(aggregatorWindow, hostname, out var requestInfo))
            {
                throw new IdentityServiceException(OperationFailType.AuthorizationRequestNotFound, StringResources.LookupString(259977));
            }
            requestInfo.Code = code;

            // Matches any MRU entry for the host, not only password-based ones, so existing saved
            // details are carried into the token login info.
            var knownServer = Settings.Instance.MruServers.FirstOrDefault<IExtendedLoginInfo>(server => hostInfo.Equals(server.HostInfo));
            if (knownServer == null)
            {
                loginInfo = new ExtendedLoginInfoWithTokens { HostInfo = hostInfo };
            }
            else
            {
                loginInfo = new ExtendedLoginInfoWithTokens(knownServer);
            }

            var tokenManager = ServiceCenterIdentityTokenManager.ForServiceStudio;
            var configuration = identityService.GetIdentityServiceConfigurationForEnvironment(hostInfo);
            loginInfo.Token = tokenManager.FinalyzeAuthorization(loginInfo, configuration, requestInfo);
            // Cleared only after the token is obtained; if FinalyzeAuthorization throws, the entry
            // stays cached.
            LoginRequestsCache.Default.ClearValue(aggregatorWindow, hostname);
            Trace.WriteLine(StringResources.LookupString(260029) + hostname);
            return true;
        }
        catch (IdentityServiceException e)
        {
            HandleIdentityServiceException(presenter, e);
        }
        return false;
    }

    public void CancelLogin()
    {
        IsSignOutPending = false;
    }

    public virtual void OpenUrl(ITopLevelPresenter presenter, Uri uri)
    {
        Trace.WriteLine(StringResources.LookupString(260068) + uri.GetLeftPart(UriPartial.Path));
        Runtime.Instance.Open(presenter, uri);
    }

    /// <summary>
    /// Returns (challenge, verifier): the verifier is 32 random bytes in base64url, 44 base64
    /// characters with one '=' trimmed, so 43; the challenge is the base64url SHA-256 of the
    /// verifier's UTF-8 bytes, also 32 bytes and 43 characters.
    /// </summary>
    public virtual (string, string) GenerateCodeChallenge()
    {
        var randomNumberGenerator = RandomNumberGenerator.Create();
        var bytes = new byte[32];
        randomNumberGenerator.GetBytes(bytes);
        var codeVerifier = ToBase64Url(bytes);
        using (var sha256 = SHA256.Create())
        {
            return (ToBase64Url(sha256.ComputeHash(Encoding.UTF8.GetBytes(codeVerifier))), codeVerifier);
        }
    }

    private bool SupportsS256Challenge(string[] supportedMethods)
    {
        return supportedMethods.Contains(StringResources.LookupString(259585));
    }

    /// <summary>
    /// Concatenates the query by hand in a fixed order from looked-up parameter prefixes; values
    /// that may hold reserved characters go through Escape, and the host is sent as an https URL
    /// both as its own parameter and inside the state value.
    /// </summary>
    private Uri BuildAuthorizationUri(string clientId, string authorizationEndpoint, string hostname, string codeChallenge, string loginHint, string[] scopes)
    {
        var clientIdParameter = StringResources.LookupString(259588) + Escape(clientId);
        // Scopes are joined with a looked-up separator and escaped as one value, so the separator
        // is percent-encoded along with them if it is reserved.
        var scopeParameter = StringResources.LookupString(259601) + Escape(string.Join(StringResources.LookupString(259626), scopes));
        var responseTypeParameter = StringResources.LookupString(259624);
        // Left unescaped because base64url output uses only letters, digits, '-' and '_', which
        // need no encoding.
        var codeChallengeParameter = StringResources.LookupString(259637) + codeChallenge;
        var redirectUriParameter = StringResources.LookupString(259653) + Escape(AuthRedirectUrl);
        var codeChallengeMethodParameter = StringResources.LookupString(259671);
        var hostUrl = Uri.UriSchemeHttps + StringResources.LookupString(259684) + hostname;
        var hostParameter = StringResources.LookupString(259704) + Escape(hostUrl);
        var stateParameter = $"{StringResources.LookupString(259699)}{StringResources.LookupString(259701)}{StringResources.LookupString(259723)}{StringResources.LookupString(259727)}{Escape(hostUrl)}";

        var separator = StringResources.LookupString(259743);
        var url = $"{authorizationEndpoint}{StringResources.LookupString(259737)}{clientIdParameter}{separator}{scopeParameter}{separator}{responseTypeParameter}{separator}{codeChallengeParameter}{separator}{redirectUriParameter}{separator}{codeChallengeMethodParameter}{separator}{hostParameter}{separator}{stateParameter}";

        // The login hint is added only when it passes email validation; any other hint is dropped
        // without notice.
        if (!loginHint.IsNullOrEmpty() && EmailValidationHelper.IsValid(loginHint))
        {
            var loginHintParameter = StringResources.LookupString(259725) + Escape(loginHint);
            url = url + separator + loginHintParameter;
        }
        return new Uri(url);
    }

    /// <summary>
    /// Builds the end-session URL carrying the id token hint plus AuthRedirectUrl under two
    /// separately looked-up parameter names.
    /// </summary>
    private Uri BuildEndSessionUri(string endSessionEndpoint, string idTokenHint)
    {
        var idTokenHintParameter = StringResources.LookupString(259741) + idTokenHint;
        var postLogoutRedirectParameter = StringResources.LookupString(259758) + Escape(AuthRedirectUrl);
        var redirectParameter = StringResources.LookupString(259769) + Escape(AuthRedirectUrl);
        var separator = StringResources.LookupString(259781);
        return new Uri($"{endSessionEndpoint}{StringResources.LookupString(259783)}{idTokenHintParameter}{separator}{postLogoutRedirectParameter}{separator}{redirectParameter}");
    }

    private static string Escape(string value)
    {
        // Percent-encodes every character outside the unreserved set, e.g. "a b/c" becomes
        // "a%20b%2Fc".
        return Uri.EscapeDataString(value);
    }

    private void LoadConfiguration(ITopLevelPresenter presenter, IIdentityServiceAPI identityService, HostInfo hostInfo)
    {
        try
        {
            var configuration = FetchConfiguration(identityService, hostInfo);
            // A null configuration is not cached, so the next TryGetOpenIdConfiguration call tries
            // to load it again.
            if (configuration == null)
            {
                return;
            }
            var hostName = hostInfo.GetCompleteHostName();
            ConfigurationsByHost[hostName] = configuration;
        }
        catch (IdentityServiceException e)
        {
            HandleIdentityServiceException(presenter, e);
        }
    }

    /// <summary>
    /// Shared failure path: logs the exception under its operation type, reports it to telemetry
    /// and shows the user an error, after which callers return normally.
    /// </summary>
    private void HandleIdentityServiceException(ITopLevelPresenter presenter, IdentityServiceException exception)
    {
        var logger = presenter.GetGeneralLogger();
        ExceptionType? exceptionType = null;
        logger.LogException(exception, exception.OperationType.ToString(), exceptionType);
        IdentityServiceTelemetry.ReportIdentityServiceException(exception);
        presenter.LoginService.ShowIdentityServiceErrorMessage(presenter, exception);
    }

    private OpenIdConfiguration FetchConfiguration(IIdentityServiceAPI identityService, HostInfo hostInfo)
    {
        // Start time is taken before the call and telemetry is sent in finally, so the round trip
        // is tracked even when the call throws, with a null configuration in that case.
        var startTime = DateTime.Now;
        OpenIdConfiguration configuration = null;
        try
        {
            var identityServiceConfiguration = identityService.GetIdentityServiceConfigurationForEnvironment(hostInfo);
            // A null service configuration yields a null result instead of an exception.
            configuration = identityServiceConfiguration?.OpenIdConfig;
            return configuration;
        }
        finally
        {
            IdentityServiceTelemetry.TrackIdentityServiceConfigurationRoundTrip(configuration, startTime);
        }
    }

    /// <summary>
    /// Base64url without padding: bytes 0xFB 0xFF give "+/8=", which becomes "-_8".
    /// </summary>
    internal static string ToBase64Url(byte[] bytes)
    {
        return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
