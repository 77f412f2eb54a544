/*
 * Decides how a user connects to a development environment, runs that login, and records the
 * result. For each host it probes whether identity-service token login applies, checking the
 * feature flag, platform health, environment support and certificate trust. It then hands the work
 * to an identity login service or to a legacy password service. A login runs either directly when
 * silent or as a cancellable slow operation, and ends by updating the presenter's server
 * connection, other aggregator windows, the most-recently-used server settings and telemetry.
 * Failures are sorted by exception type, which may show a message or prompt the user and retry.
 * State is shared through static members (company-details tasks, the certificate whitelist) and
 * the global user settings.
 */
#region

using System;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Identity.IdentityService;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Communication.RESTServices;
using BridaNia.Communication.WebServices;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.ExtendedLoginInfo;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.Handshake;
using ServiceStudio.ServerCommunications.Phoenix;
using ServiceStudio.ServerCommunications.ServiceCenter.Services.Identity;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using EditDataTelemetry = ServiceStudio.Presenter.EditData.EditDataTelemetry;

#endregion

namespace ServiceStudio.Presenter.Login
{

    [Experiment("d2dab3bd-6c8d-5026-a1de-d9c04315ed96")]
    public partial class LoginService: ILoginService, IIdentityLoginService, IBaseLoginService
	{
		#region Constants

		/// <summary>
		/// Label for a presenter that is not logged in, or for any caller asking for a server
		/// connect; GetLoginActionLabel picks one of these three labels.
		/// </summary>
		private const String LoginActionConnect = "Connect to environment";

		private const String LoginActionSwitchServer = "Switch environment";

		/// <summary>
		/// Used only when a fixed presenter is logged in and its window also holds non-fixed
		/// aggregators.
		/// </summary>
		private const String LoginActionConnectToAnother = "Connect to another environment";

		#endregion
		
		/// <summary>
		/// Shows the dialog, handles external authorization and logout, and is picked for any host
		/// that supports identity-service authentication.
		/// </summary>
		private readonly IIdentityLoginService _identityLoginService;
		/// <summary>
		/// Password-based service chosen by GetServiceWithEnvironmentSupportValidation when
		/// identity-service authentication is off or unsupported for the host.
		/// </summary>
		private readonly IBaseLoginService _loginLegacyService;
		/// <summary>
		/// Static readonly, so the user setting is read once when the type is first used; later
		/// changes to the setting do not reach the REST client built in the public constructor.
		/// </summary>
		private static readonly TimeSpan ServiceCenterTimeout = TimeSpan.FromSeconds(ServiceStudio.UserSettings.Settings.Instance.ServerCommunicationShortTimeoutInSeconds);
		/// <summary>
		/// Static and concurrent, so every instance and thread shares it; PrepareEnvironment adds
		/// with TryAdd, so the first task stored for a login stays and later ones are dropped.
		/// </summary>
		private static readonly System.Collections.Concurrent.ConcurrentDictionary<IExtendedLoginInfo,Task> _companyDetailsTasks = new System.Collections.Concurrent.ConcurrentDictionary<IExtendedLoginInfo, Task>();
		private readonly ILoginProvider _loginProvider;
		private readonly BridaNia.Communication.Identity.Identity.IdentityService.IIdentityServiceAPI _identityServiceApi;
        // Only return surveys with the product feedback if the user has the app loaded within 5 days
        protected const int NewUserTimeframe_Days = 5;
        /// <summary>
        /// Timeout for the single GET that IsProductSurveyAvailable makes for the survey content.
        /// </summary>
        protected static readonly TimeSpan SurveyTimeout = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Maximum survey content length in characters; longer content makes the survey count as
        /// unavailable.
        /// </summary>
        protected const int SurveyMaxLength = 30000;
        
        public ILoginProvider LoginProvider => this._loginProvider;

        /// <summary>
        /// Takes every collaborator from the caller, so a subclass can supply its own services
        /// instead of the ones the public constructor builds.
        /// </summary>
        protected LoginService(
            IIdentityLoginService identityLoginService,
            IBaseLoginService loginLegacyService, 
            BridaNia.Communication.Identity.Identity.IdentityService.IIdentityServiceAPI identityServiceApi,
            ILoginProvider loginProvider)
        {
            this._identityLoginService = identityLoginService;
            this._loginLegacyService = loginLegacyService;
            this._identityServiceApi = identityServiceApi;
            this._loginProvider = loginProvider;
        }
        
        /// <summary>
        /// Order matters: the login provider must exist before IdentityServiceLogin receives it.
        /// Both the identity login and the adapter are given this instance, so they can call back
        /// into it.
        /// </summary>
        public LoginService(BridaNia.Communication.Rest.IRestService restService)
        {
            this._loginProvider = new LoginProvider();
            this._identityLoginService = new IdentityServiceLogin(this, _loginProvider, new OpenIdLoginFlow(LoginRequestsCache.Default));
            this._identityServiceApi = new ServiceCenterIdentityServiceAPIRestClient(restService, ServiceCenterTimeout);
            this._loginLegacyService = new LoginServiceAdapter(this);
        }

        public bool IsLoginActivationMissing(ILoginInfoBase loginInfo)
        {
            // A null login passes null user name and secret to the checker rather than failing
            // here.
            return LoginEnvironmentChecker.SharedInstance.IsDeactivatedAccount(loginInfo?.UserName, loginInfo?.Secret);
        }

        public bool IsProspectUser(string username, string password)
        {
            // Returns the checker's SilentLogin result unchanged; nothing else is checked.
            return LoginEnvironmentChecker.SharedInstance.SilentLogin(username, password);
        }

        /// <summary>
        /// A login holds a removable token when it carries an identity token with an id token,
        /// the one the identity server's logout prompt is given.
        /// </summary>
        public static bool HasRemovableToken(ExtendedLoginInfoWithTokens loginInfo)
        {
            return !string.IsNullOrEmpty(loginInfo?.Token?.TokenInfo?.IdToken);
        }

        /// <summary>
        /// A login holds a valid token when its identity token carries a refresh token, so it can
        /// be renewed, and the login names a host and a user.
        /// </summary>
        public static bool HasValidToken(ExtendedLoginInfoWithTokens loginInfo)
        {
            return !string.IsNullOrEmpty(loginInfo?.Token?.TokenInfo?.RefreshToken)
                && !string.IsNullOrEmpty(loginInfo.HostInfo?.HostName)
                && !string.IsNullOrEmpty(loginInfo.UserName);
        }

        /// <summary>
        /// Example: "myhost:8443" is sanitized and split on ':' into ["myhost", "8443"], and
        /// "myhost" is returned. A name without a colon gives a one-element array holding the whole
        /// name.
        /// </summary>
        public static string ExtractHostNameFromHostNameWithPortNumber(string hostName, out string[] hostNameParts)
        {
            hostName = HostInfoUtils.SanitizeHostname(hostName);
            hostNameParts = hostName.Split(':');
            return hostNameParts[0];
        }

        /// <summary>
        /// Returns null, not a completed task, when no fetch was started for this login, so callers
        /// must check for null before awaiting. Lookup uses the key equality of the login info.
        /// </summary>
        public static Task GetCompanyDetailsTask(IExtendedLoginInfo loginInfo)
        {
            if (_companyDetailsTasks.TryGetValue(loginInfo, out var task))
                return task;

            return null;
        }

        /// <summary>
        /// May return null when no stored token login matches; GetLoginToUse then falls back to the
        /// login it was given.
        /// </summary>
        internal static IExtendedLoginInfo CreateLoginInfoWithTokens(HostInfo hostInfo, string userName = null)
        {
            return IdentityServiceLogin.FindMruLogin(hostInfo, userName);
        }

        /// <summary>
        /// Same as the token variant but searches stored password logins; null when none matches.
        /// </summary>
        internal static IExtendedLoginInfo CreateLoginInfoWithPassword(HostInfo hostInfo, string userName = null)
        {
            return LoginServiceAdapter.FindPasswordLogin(hostInfo, userName);
        }

        /// <summary>
        /// Runs the identity API health check with certificate retry. The finally block always
        /// sends telemetry, even when the check throws: healthChecked stays false unless the call
        /// returned, so a failed call is reported as unchecked with a false result.
        /// </summary>
        internal static bool IsPlatformHealthy(ITopLevelPresenter topLevelPresenter, string hostname)
        {
            bool healthCheckResult = false;
            bool healthChecked = false;
            DateTime startTime = DateTime.Now;
            hostname = HostInfoUtils.SanitizeHostname(hostname);
            var hostInfo = HostInfo.GetHostInfo(hostname);
            var identityServiceApi = topLevelPresenter.LoginService.GetIdentityService();

            try
            {
                // If the user accepts an insecure certificate, this lambda runs a second time and
                // overwrites both flags with the second run's outcome.
                return ExecuteWithCertificateRetry(() =>
                {
                    healthCheckResult = identityServiceApi.CheckPlatformHealth(hostInfo);
                    healthChecked = true;
                    return healthCheckResult;
                }, topLevelPresenter, hostInfo, OperationFailType.CheckPlatformHealth);
            }
            finally
            {
                IdentityServiceTelemetry.TrackServerApiHealthRoundTrip(healthChecked, healthCheckResult, startTime);
            }
        }

        /// <summary>
        /// Returns false with no network call when the identity-service feature flag is off. Unlike
        /// IsPlatformHealthy, it has no certificate retry, so exceptions reach the caller once the
        /// telemetry in finally has been sent.
        /// </summary>
        internal static bool CheckIdentityServiceSupport(ITopLevelPresenter topLevelPresenter, string hostname)
        {
            if (!Common.FeatureManagement.FeaturesProvider.Values.IdentityServiceIntegration_EAP)
                return false;

            bool isSupported = false;
            bool supportChecked = false;
            DateTime startTime = DateTime.Now;

            try
            {
                hostname = HostInfoUtils.SanitizeHostname(hostname);
                var hostInfo = HostInfo.GetHostInfo(hostname);
                var identityServiceApi = topLevelPresenter.LoginService.GetIdentityService();
                // Clears the API's cache before the support query, so this call asks again instead
                // of reusing an earlier cached answer.
                identityServiceApi.InvalidateCache();
                isSupported = identityServiceApi.EnvironmentSupportsIdentityServiceAuthentication(hostInfo);
                supportChecked = true;
                return isSupported;
            }
            finally
            {
                IdentityServiceTelemetry.TrackEnvironmentSupportRoundTrip(supportChecked, isSupported, startTime);
            }
        }

        /// <summary>
        /// True only when the Service Center web service is not reachable and the host exposes the
        /// identity well-known endpoint; the endpoint is probed only after the first test passes.
        /// Any exception other than IdentityServiceException is wrapped as a
        /// CheckEnvironmentSupport failure.
        /// </summary>
        public virtual bool SupportsPhoenixIdentityLogin(ITopLevelPresenter topLevelPresenter, string hostname)
        {
            hostname = HostInfoUtils.SanitizeHostname(hostname);
            var hostInfo = HostInfo.GetHostInfo(hostname);

            try
            {
                return ExecuteWithCertificateRetry(
                    () => !IsServiceCenterAvailable(hostname)
                          && PhoenixEnvironmentHelper.HasIdentityWellKnownEndpoint(topLevelPresenter.ServerCommunicationsProvider.RestService, hostname),
                    topLevelPresenter,
                    hostInfo,
                    OperationFailType.CheckEnvironmentSupport);
            }
            catch (Exception exception) when (exception is not IdentityServiceException)
            {
                throw new IdentityServiceException(OperationFailType.CheckEnvironmentSupport, exception);
            }
        }

        /// <summary>
        /// A not-found web error counts as unavailable; any status other than Success also gives
        /// false. Every other exception goes to the caller.
        /// </summary>
        private static bool IsServiceCenterAvailable(string hostname)
        {
            try
            {
                return WebServicesUtils.CheckServiceCenterWebServiceStatus(ServiceStudioWebServiceDefaults.Instance, hostname) == WebExceptionStatus.Success;
            }
            catch (Exception exception) when (exception.IsNotFoundWebExceptionError())
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the operation once. If the exception chain holds an AuthenticationException, the
        /// user is asked about the insecure connection. On Yes, the host is whitelisted and the
        /// operation runs once more, and anything that second run throws propagates unwrapped. On
        /// any other answer an IdentityServiceException of the given type is thrown. Exceptions
        /// without an AuthenticationException pass through unchanged.
        /// </summary>
        private static T ExecuteWithCertificateRetry<T>(
            Func<T> operation,
            ITopLevelPresenter topLevelPresenter,
            HostInfo hostInfo,
            OperationFailType operationFailType)
        {
            try
            {
                return operation();
            }
            catch (Exception exception) when (exception.ContainsExceptionOfType<AuthenticationException>(out _))
            {
                string hostName = hostInfo.HostName;
                // The message is built against a fresh HostInfo that carries only the host name.
                MessageDefinition messageDefinition = new CommunicationExceptionWithMessageId(ServerCommunicationsMessageId.InsecureConnection, new[] { hostName })
                    .ToMessageDefinition(new HostInfo { HostName = hostName });

                if (Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter, messageDefinition, null) == ShowMessageResult.Yes)
                {
                    BridaNia.Communication.Identity.TrustWhitelistCertificatePolicy.AddAddress(hostName); // allow self-signed certificates
                    // The whitelist entry stays in place, so StartLogin later enables untrusted
                    // certificates for this host without prompting again.
                    return operation();
                }

                throw new IdentityServiceException(operationFailType, exception);
            }
        }

        /// <summary>
        /// If an earlier prompt already whitelisted the host, untrusted certificates are allowed
        /// before the login starts, so the insecure-connection prompt is not shown a second time.
        /// </summary>
        public bool StartLogin(
            ITopLevelPresenter aggregator,
            IExtendedLoginInfo loginInfo,
            LoginOptions loginOptions,
            CancellationToken token = default)
        {
            if (loginInfo?.HostInfo?.HostName != null
                && BridaNia.Communication.Identity.TrustWhitelistCertificatePolicy.HasAddress(loginInfo.HostInfo.HostName))
            {
                loginOptions.AllowUntrustedCertificates = true;
            }

            return LoginToSpecificServer(aggregator, loginInfo, loginOptions, token);
        }

		/// <summary>
		/// The delegate is chosen per host; a login with no host name gives a null service and the
		/// method returns false.
		/// </summary>
		public virtual bool TryLogin(
            ITopLevelPresenter topLevelPresenter,
            IExtendedLoginInfo loginInfo,
            LoginOptions loginOptions = default,
			CancellationToken token = default)
		{
			IBaseLoginService serviceToUse = GetServiceWithEnvironmentSupportValidation(topLevelPresenter, loginInfo);
			return serviceToUse?.TryLogin(topLevelPresenter, loginInfo, loginOptions, token: token) ?? false;
		}

        /// <summary>
        /// Returns early when auto-connect is disabled, when only multi-server mode was requested,
        /// or when the presenter is already logged in. With no last server it opens the login
        /// command empty. Otherwise it finds stored credentials for the last server and user, and
        /// either auto-logs in or opens the login command prefilled.
        /// </summary>
        public void DoAutoLoginOnServiceStudioStartup(ITopLevelPresenter topLevelPresenter, AutoLoginType autoLoginType)
        {
            if (ServiceStudio.UserSettings.Settings.Instance.DisableAutoConnectToLastServer
                || autoLoginType == AutoLoginType.OnlyIfServerInMultiServerMode
               )
            {
                return;
            }

            // auto login already made as part of connecting to global session server
            if (topLevelPresenter.ServerCommunicationsProvider?.IsLoggedIn ?? false)
            {
                return;
            }

            // If there is not a last server, automatic login not applicable, so we still request user logIn, as it has not been done so far
            var lastServer = ServiceStudio.UserSettings.Settings.Instance.LastServer;
            // The first run, or a cleared setting, reaches here and prompts the user instead of
            // silently doing nothing.
            if (lastServer.IsEmpty())
            {
                RequestLogIn(topLevelPresenter, null);
                return;
            }

            var hostInfoLastServer= HostInfo.GetHostInfo(lastServer);

            // Token logins are searched first, and only with the identity-service flag on; the
            // password list is the fallback. Both match the last server's host and, ignoring case,
            // the last user name.
            IExtendedLoginInfo loginInfo = Common.FeatureManagement.FeaturesProvider.Values.IdentityServiceIntegration_EAP
                ? ServiceStudio.UserSettings.Settings.Instance.MruServers.TokenBasedServersList
                    .FirstOrDefault(li => li.HostInfo.Equals(hostInfoLastServer) && StringUtils.EqualsIgnoreCase(li.UserName, ServiceStudio.UserSettings.Settings.Instance.LastServerUserName))
                : null;
            loginInfo ??= ServiceStudio.UserSettings.Settings.Instance.MruServers.PasswordBasedServersList
                .FirstOrDefault(li => li.HostInfo.Equals(hostInfoLastServer) && StringUtils.EqualsIgnoreCase(li.UserName, ServiceStudio.UserSettings.Settings.Instance.LastServerUserName));
            // There is no credentials stored for the last server
            if (loginInfo == null)
                return;

            var hostName = loginInfo?.HostInfo?.GetCompleteHostName();
            var connected = false;

            if (!hostName.IsNullOrEmpty() )
            {
                // Silent mode means no error dialogs at startup; the login may be converted to
                // token or password type depending on what the host supports.
                if(Common.FeatureManagement.FeaturesProvider.Values.IdentityServiceIntegration_EAP)
                    loginInfo = AdaptLoginInfoToLoginValidation(topLevelPresenter,loginInfo, true);
        
                // A login with nothing usable, or one whose host is unhealthy, stays unconnected
                // and leads to the prompt below.
                if (IsLoginInfoComplete(loginInfo))
                    connected = true;
            }
        
            if (!connected)
            {
                RequestLogIn(topLevelPresenter, loginInfo);
                return;
            }
            
            // For a personal environment whose stored host name is empty, or which is a trial or
            // free edition, the environment checker's ValidateAndLogin runs first. If it fails,
            // startup stops without auto-login and without a prompt.
            if (loginInfo?.HostInfo?.HostName is not null
                && hostInfoLastServer.HostEnvironmentType == HostInfo.EnvironmentType.PersonalEnvironment
                && (hostInfoLastServer.HostName.IsNullOrEmpty() || hostInfoLastServer.IsPersonalCloudTrialOrFreeEditionEnvironment())
                && !LoginEnvironmentChecker.SharedInstance.ValidateAndLogin(topLevelPresenter, loginInfo.UserName, loginInfo.Secret, loginInfo.HostInfo?.HostName)
            )
            {
                return;
            }

            LoginProvider.DoAutoLogin(topLevelPresenter, loginInfo, true, default(LoginOptions));
        }

        /// <summary>
        /// Returns true at once when no new authentication is needed, meaning the presenter is
        /// logged into the same host. A complete login is tried automatically, and otherwise the
        /// dialog opens. Unattended and silent-server presenters never see a dialog; they get
        /// false.
        /// </summary>
        public bool TryAutoLoginOrShowLoginDialog(
            ITopLevelPresenter topLevelPresenter,
            IExtendedLoginInfo loginInfo,
            LoginOptions loginOptions = default,
            string dialogTitle = null,
            string loginInstructions = null,
            Icon loginInstructionsIcon = default)
		{
			// The login is resolved through stored MRU entries first, so a sparse request such as
			// host only can pick up saved credentials.
			var login = this.GetLoginToUse(topLevelPresenter, loginInfo);
			if (MustLogin(topLevelPresenter, login) is false)
			{
				return true;
			}

			if (login != null)
			{
			    var hostName = (login.HostInfo?.GetCompleteHostName());
			    if (login != null && !hostName.IsNullOrEmpty())
			    {
                    if(Common.FeatureManagement.FeaturesProvider.Values.IdentityServiceIntegration_EAP)
			            login = AdaptLoginInfoToLoginValidation(topLevelPresenter, login);
			        if (IsLoginInfoComplete(login))
			            return LoginProvider.DoAutoLogin(topLevelPresenter, login, false, loginOptions);
			    }
			}

			// Reached when the login is null, has no host, or is still incomplete after
			// adaptation.
			return topLevelPresenter.IsUnattended || topLevelPresenter.ServerSilentMode ?
				false:
				ShowLoginDialog(topLevelPresenter, login, dialogTitle, loginInstructions, loginInstructionsIcon);
		}

		public virtual bool ShowLoginDialog(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo = null, string dialogTitle = null, string instructions = null, Icon instructionsIcon = default)
        {
            return _identityLoginService.ShowLoginDialog(topLevelPresenter, loginInfo, dialogTitle, instructions, instructionsIcon);
        }

        public void OpenExternalAuthorization(ITopLevelPresenter topLevelPresenter, string environment, string username = null)
        {
            _identityLoginService.OpenExternalAuthorization(topLevelPresenter, environment, username);
        }

        public void HandleExternalAuthorizationRedirect(ITopLevelPresenter topLevelPresenter, string environment, string authCode)
        {
            _identityLoginService.HandleExternalAuthorizationRedirect(topLevelPresenter, environment, authCode);
        }

        public void OpenIdentityLogoutPage(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo)
        {
            _identityLoginService.OpenIdentityLogoutPage(topLevelPresenter, loginInfo);
        }

        /// <summary>
        /// Resolution: a null login with a presenter becomes the presenter's current login, which
        /// can be null. A login without a host is returned as is. A token or password login is
        /// replaced by a matching stored entry, and an empty user name searches with null. A
        /// DefaultLoginInfo is resolved by probing the environment.
        /// </summary>
        public IExtendedLoginInfo GetLoginToUse(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo)
        {
            if (loginInfo is null && topLevelPresenter is not null)
                return topLevelPresenter.ServerCommunicationsProvider?.LoginInfo;

            if (loginInfo?.HostInfo is null)
                return loginInfo;

            IExtendedLoginInfo loginToUse = null;
            if (loginInfo is ExtendedLoginInfoWithTokens)
                loginToUse = CreateLoginInfoWithTokens(
                    loginInfo.HostInfo, 
                    loginInfo.UserName.IsNullOrEmpty() ? null : loginInfo.UserName) ?? loginInfo;
            if (loginInfo is ExtendedLoginInfoWithPassword)
                loginToUse = CreateLoginInfoWithPassword(
                    loginInfo.HostInfo, 
                    loginInfo.UserName.IsNullOrEmpty() ? null : loginInfo.UserName) ?? loginInfo;
      
            // Each subtype branch falls back to loginInfo itself, so a token or password login
            // normally returns here and never reaches the DefaultLoginInfo check.
            if (!loginToUse.IsNullOrDefault())
                return loginToUse;
            
            if (loginInfo is BridaNia.Communication.Identity.Login.DefaultLoginInfo)
                return GetLastWorkingLoginInfo(topLevelPresenter, loginInfo);
        
            return loginInfo;
        }
        
        /// <summary>
        /// With the identity-service flag off, the error is dropped without any message.
        /// </summary>
        public void ShowIdentityServiceErrorMessage(
            ITopLevelPresenter topLevelPresenter, 
            IdentityServiceException identityServiceException)
        {
            if (Common.FeatureManagement.FeaturesProvider.Values.IdentityServiceIntegration_EAP)
                _identityLoginService.ShowIdentityServiceErrorMessage(topLevelPresenter, identityServiceException);
        }

        /// <summary>
        /// With the login-dialog error flag on, the error goes to the login provider's display;
        /// otherwise it is shown as a platform server message.
        /// </summary>
        public void ShowLoginError(ITopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition)
        {
            if (Common.FeatureManagement.FeaturesProvider.Values.MTSI_LoginDialogErrorMessages_GA)
            {
                this.LoginProvider.ShowLoginError(topLevelPresenter, messageDefinition); 
                return;
            }
            
            Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter, messageDefinition, null);
        }

        public void ShowAccountDeactivatedErrorMessage(ITopLevelPresenter topLevelPresenter, string email)
        {
            this.LoginProvider.ShowAccountDeactivatedErrorMessage(topLevelPresenter, email);
        }
		
        /// <summary>
        /// Does nothing when there is no current login. The identity logout runs only when the host
        /// resolves to IdentityServiceLogin, and the provider logout always follows, so the local
        /// session ends whichever service handled the login.
        /// </summary>
        public void Logout(ITopLevelPresenter topLevelPresenter)
        {
            var loginInfo = topLevelPresenter.ServerCommunicationsProvider?.LoginInfo;
            if (loginInfo == null)
                return;

            if (GetServiceWithEnvironmentSupportValidation(topLevelPresenter, loginInfo) is IdentityServiceLogin identityServiceLogin)
                identityServiceLogin.LogOut(topLevelPresenter, loginInfo);

            topLevelPresenter.ServerCommunicationsProvider.Logout();
        }

		/// <summary>
		/// True when not logged in. When logged in, true only if the requested host differs from
		/// the current one, and a null login gives false. The target and its server communications
		/// provider must be non-null.
		/// </summary>
		public virtual bool MustLogin(
			ITopLevelPresenter target,
			ILoginInfoBase loginInfo)
		{
			var serverCommunicationsProvider = target.ServerCommunicationsProvider;
			// If user is logged in, only request login if we need to authenticate against a different OS server
			// Otherwise, we are in "multiple aggregators, same server" mode and don't need a new authentication for each aggregator
			if (!serverCommunicationsProvider.IsLoggedIn)
				return true;

			return loginInfo != null
				? !serverCommunicationsProvider.LoginInfo.HostInfo.Equals(loginInfo.HostInfo)
				: false;
		}
        
        /// <summary>
        /// Checked in this order, so the first true flag wins: personal edition maps to
        /// PersonalEnvironment, PGE edition to PlatformProductionCloud, enterprise cloud to Cef,
        /// and anything else, or missing licensing info, to Unknown.
        /// </summary>
        internal static BridaNia.Communication.Identity.HostInfo.EnvironmentType GetTopLevelPresenterPlatformType(ITopLevelPresenter presenter)
        {
            var infoHelper = presenter?.ServerCommunicationsProvider?.ServerLicensingInfo;
            if (infoHelper == null)
            {
               return BridaNia.Communication.Identity.HostInfo.EnvironmentType.Unknown;
            }
            
            if(infoHelper.Value.IsPersonalEdition)
                return BridaNia.Communication.Identity.HostInfo.EnvironmentType.PersonalEnvironment;
           
            if (infoHelper.Value.IsPGEEdition)
                return BridaNia.Communication.Identity.HostInfo.EnvironmentType.PlatformProductionCloud;
            
            return infoHelper.Value.IsBridaNiaEnterpriseCloud ? BridaNia.Communication.Identity.HostInfo.EnvironmentType.Cef: BridaNia.Communication.Identity.HostInfo.EnvironmentType.Unknown;
        }
        
        /// <summary>
        /// Unlike HasRemovableToken, this also requires a host name; with no host name it returns
        /// false even when an id token is present.
        /// </summary>
        internal static bool HasTokens(ExtendedLoginInfoWithTokens login)
        {
            var hostName = login?.HostInfo?.HostName;
            var idToken = login?.Token?.TokenInfo?.IdToken;
            
            if (!hostName.IsNullOrEmpty())
                return !idToken.IsNullOrEmpty();
            
            return false;
        }


        /// <summary>
        /// Returns null when there is no host. Otherwise the identity-support probe, which may show
        /// an error, picks the login type, a stored login of that type for the host and user is
        /// used if found, and else the given login is converted to that type.
        /// </summary>
        private IExtendedLoginInfo GetLastWorkingLoginInfo(
            ITopLevelPresenter topLevelPresenter, 
            IExtendedLoginInfo loginInfo)
        {
            BridaNia.Communication.Identity.HostInfo hostInfo = loginInfo?.HostInfo;
    
            bool isIdentityServiceSupported;
            if (hostInfo == null || hostInfo.HostName.IsNullOrEmpty())
                return null;

            isIdentityServiceSupported = IsIdentityServiceAuthenticationSupported(topLevelPresenter, hostInfo.HostName);
    
            var loginAux = isIdentityServiceSupported
                ? CreateLoginInfoWithTokens(loginInfo.HostInfo, loginInfo.UserName)
                : CreateLoginInfoWithPassword(loginInfo.HostInfo, loginInfo.UserName);
            if (!loginAux.IsNullOrDefault())
                return loginAux;
    
            return isIdentityServiceSupported
                ? loginInfo.AsExtendedLoginInfoWithTokenType()
                : loginInfo.AsExtendedLoginInfoWithPasswordType();
        }
        
        /// <summary>
        /// Any identity-service failure yields false, which makes the caller fall back to password
        /// login. Server-API-not-found errors are logged and reported but not shown.
        /// </summary>
        /// <summary>
        /// The login service that fits the environment of the given login: the identity-service
        /// login when that environment supports identity-service authentication, the legacy
        /// password login otherwise. Null when the login names no host.
        /// </summary>
        private IBaseLoginService GetServiceWithEnvironmentSupportValidation(ITopLevelPresenter topLevelPresenter, ILoginInfoBase loginInfo)
        {
            string hostname = loginInfo?.HostInfo?.HostName;
            if (hostname.IsNullOrEmpty())
                return null;

            return IsIdentityServiceAuthenticationSupported(topLevelPresenter, hostname)
                ? _identityLoginService
                : _loginLegacyService;
        }

        /// <summary>
        /// Returns false with no network call when the identity-service flag is off. It calls the
        /// virtual GetIdentityService, so an overriding subclass's API is used. Exceptions other
        /// than IdentityServiceException are not caught here.
        /// </summary>
        private bool IsIdentityServiceAuthenticationSupported(ITopLevelPresenter topLevelPresenter, string hostname)
        {
            if (!Common.FeatureManagement.FeaturesProvider.Values.IdentityServiceIntegration_EAP)
                return false;
            
            try
            {
                hostname = HostInfoUtils.SanitizeHostname(hostname);
                var hostInfo = HostInfo.GetHostInfo(hostname);

                return GetIdentityService()
                    .EnvironmentSupportsIdentityServiceAuthentication(hostInfo);
            }
            catch (IdentityServiceException identityServiceException)
            {
                topLevelPresenter.GetGeneralLogger()
                    .LogException(identityServiceException, identityServiceException.OperationType.ToString());

                IdentityServiceTelemetry.ReportIdentityServiceException(identityServiceException);
                if (!IdentityServiceExceptionExtensions.IsServerAPINotFoundError(identityServiceException))
                    ShowIdentityServiceErrorMessage(topLevelPresenter, identityServiceException);
            }

            return false;
        }
		
		/// <summary>
		/// Virtual so a subclass can return a different API; every probe in this class goes through
		/// it or through the presenter's login service.
		/// </summary>
		public virtual BridaNia.Communication.Identity.Identity.IdentityService.IIdentityServiceAPI GetIdentityService()
		{
			return _identityServiceApi;
		}
		
		/// <summary>
		/// Passes needsServerConnect as false, so a logged-in presenter without the fixed-window
		/// case gets the "Switch environment" label.
		/// </summary>
		public static string GetLoginActionLabel(ITopLevelPresenter topLevelPresenter)
		{
			return GetLoginActionLabel(topLevelPresenter, needsServerConnect: false);
		}

        /// <summary>
        /// Probe order: no host name or an unhealthy platform leaves the login unchanged; a host
        /// that supports the identity service gets a token login, any other a password login.
        /// IsPlatformHealthy may still show the certificate prompt even in silent mode, since
        /// silentMode only suppresses the identity error message below.
        /// </summary>
        private IExtendedLoginInfo AdaptLoginInfoToLoginValidation(ITopLevelPresenter topLevelPresenter,
            IExtendedLoginInfo loginInfo, bool silentMode = false)
        {
            try
            {
                string hostname = loginInfo?.HostInfo?.GetCompleteHostName();
                if (hostname.IsNullOrEmpty())
                    return loginInfo;

                if (!IsPlatformHealthy(topLevelPresenter, hostname))
                    return loginInfo;
                
                if (CheckIdentityServiceSupport(topLevelPresenter, hostname))
                {
                    return loginInfo.AsExtendedLoginInfoWithTokenType();
                }
                
                return loginInfo.AsExtendedLoginInfoWithPasswordType();
            }
            catch (IdentityServiceException exception)
            {
                // Server-API-not-found errors are never shown, and silent callers see no error at
                // all; every case is logged and reported to telemetry and returns the original
                // login.
                if (!IdentityServiceExceptionExtensions.IsServerAPINotFoundError(exception) && !silentMode)
                    ShowIdentityServiceErrorMessage(topLevelPresenter, exception);

                topLevelPresenter.GetGeneralLogger()
                    .LogException(exception, exception.OperationType.ToString());
                IdentityServiceTelemetry.ReportIdentityServiceException(exception);
                return loginInfo;
            }
        }

        /// <summary>
        /// Example: a password login with user "ana" and an empty secret is incomplete. A token
        /// login counts as complete only with a non-empty refresh token. Any other login type, or
        /// an empty host, is never complete.
        /// </summary>
        private static bool IsLoginInfoComplete(IExtendedLoginInfo loginInfo)
        {
            var hostInfo = loginInfo?.HostInfo;

            if (hostInfo == null || hostInfo.Equals(HostInfo.Empty))
                return false;
            
            if (loginInfo is ExtendedLoginInfoWithPassword)
                return !loginInfo.UserName.IsNullOrEmpty() && !loginInfo.Secret.IsNullOrEmpty();
            
            if (loginInfo is not ExtendedLoginInfoWithTokens loginInfoTokens)
                return false;

            // A null anywhere in the chain makes the comparison false, so a missing refresh token
            // counts as incomplete.
            return loginInfoTokens.Token?.TokenInfo?.RefreshToken?.Length > 0;
        }

        public bool IsLogoutInProgress() => _identityLoginService.IsLogoutInProgress();

        public void SetLogoutFinished() => _identityLoginService.SetLogoutFinished();

        /// <summary>
        /// Does nothing during unit tests or when the login command cannot execute for this
        /// presenter; virtual so subclasses can replace the prompt.
        /// </summary>
        protected virtual void RequestLogIn(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo)
        {
            if (Runtime.Instance.RunningUnitTests || Commands.Login.CanExecute(topLevelPresenter) == false)
                return;

            Commands.Login.Execute(topLevelPresenter, loginInfo);
        }
        
        /// <summary>
        /// Applies a finished BeginLogin to the presenter's connection and windows. The
        /// releaseConfiguration argument receives loginOptions.Silent from LoginToSpecificServer,
        /// so every silent login takes the direct end-login branch. The presenter's provider must
        /// be non-null.
        /// </summary>
        private static void SendDataToBackend(
            ITopLevelPresenter topLevelPresenter,
            LoginData loginData,
            bool releaseConfiguration, 
            CancellationToken cancellationToken = default)
        {
            // Retries TryEnter in 100 ms slices until the lock on the LoginServiceAdapter type
            // object is held; any code locking that same object is serialized with this one. The
            // finally block releases the lock.
            while (!Monitor.TryEnter(typeof(LoginServiceAdapter), 100))
            {
            }
            try
            {
                ServerCommunicationsProvider serverCommunicationsProvider = topLevelPresenter.ServerCommunicationsProvider;

                try
                {
                    if (serverCommunicationsProvider.IsLoggedIn)
                        LogServiceStudioStartedUsingMultipleServers(topLevelPresenter, loginData.LoginInfo);
                }
                catch { }
                
                // Runs before EndAsyncLogin, so the company-details fetch may start while the
                // connection is still being finished.
                PrepareEnvironment(topLevelPresenter, loginData);

                // Already logged in and not silent: a different login, in a window holding user
                // (non-fixed) aggregators, moves the presenter to another window instead of
                // replacing the shared connection.
                if ((releaseConfiguration == false) && (serverCommunicationsProvider.IsLoggedIn == true))
                {
                    IAggregatorWindow ownerAggregatorWindow = topLevelPresenter.GetOwnerAggregatorWindow();
                    if (!serverCommunicationsProvider.LoginInfo.Equals(loginData.LoginInfo)
                        && ownerAggregatorWindow.Aggregators.Any(presenter => presenter.IsFixed == false))
                    {
                        // Picks another window already logged in with the same login that can host
                        // more aggregators, preferring the one with the fewest aggregators.
                        IAggregatorWindow preferredAggregatorWindow = RuntimeImplementation.Instance.AggregatorWindows
                                                                                            .Where(aw => aw != ownerAggregatorWindow && aw.ServerCommunicationsProvider.IsLoggedIn && aw.ServerCommunicationsProvider.LoginInfo.Equals(loginData.LoginInfo) && aw.CanHostMoreAggregators)
                                                                                            .OrderBy(aw => aw.Aggregators.Count())
                                                                                            .FirstOrDefault();
                        bool isNewWindow = false;
                        if (preferredAggregatorWindow == null)
                        {
                            // The new window opens 20 pixels right of and below the owner window,
                            // and its own provider finishes the login.
                            Pair<int, int> newWindowLocation = Pair.Create(ownerAggregatorWindow.WindowLeft + 20, ownerAggregatorWindow.WindowTop + 20);
                            preferredAggregatorWindow = RuntimeImplementation.Instance.CreateAggregatorWindow(newWindowLocation);
                            preferredAggregatorWindow.ServerCommunicationsProvider.EndAsyncLogin(loginData);
                            isNewWindow = true;
                        }

                        if (!topLevelPresenter.IsFixed)
                        {
                            // Fixed presenters stay in their original window; only a non-fixed
                            // presenter is attached to, and later selected in, the preferred
                            // window.
                            preferredAggregatorWindow.Attach((IAggregatorPresenter)topLevelPresenter);
                        }

                        if (isNewWindow)
                        {
                            preferredAggregatorWindow.Show();
                        }
                        else
                        {
                            preferredAggregatorWindow.Activate();
                        }

                        if (!topLevelPresenter.IsFixed)
                        {
                            preferredAggregatorWindow.SelectedTopLevelPresenter = topLevelPresenter;
                        }
                    }
                    else
                    {
                        // Reached when the login is the same or the owner window has only fixed
                        // aggregators; the current provider then takes the login.
                        ownerAggregatorWindow = topLevelPresenter.GetOwnerAggregatorWindow();
                        if (serverCommunicationsProvider.LoginInfo.Equals(loginData.LoginInfo) || !ownerAggregatorWindow.Aggregators.Any(ap => !ap.IsFixed))
                            serverCommunicationsProvider.EndAsyncLogin(loginData);
                    }
                }
                else if ((releaseConfiguration == true) || (serverCommunicationsProvider.IsLoggedIn == false))
                {
                    // Silent or first login: the provider ends the login and copies its state to
                    // the other aggregators in the window.
                    serverCommunicationsProvider.EndAsyncLogin(loginData);
                    // Let other aggregators know about logged in server
                    SyncLoginToAllAggregators(topLevelPresenter);
                }

                // Runs after every branch, including those that moved the presenter to another
                // window.
                EditDataTelemetry.TrackEnvironmentEligibility(topLevelPresenter);
            }
            finally
            {
                Monitor.Exit(typeof(LoginServiceAdapter));
            }
        }

        /// <summary>
        /// Order: entries of the other login type for this host are removed, the time is stamped,
        /// the login is placed first in the MRU list, FirstLoginDate is set only once, and the
        /// settings are saved. FirstLoginDate later decides IsNewUser.
        /// </summary>
        public static void UpdateLoginSettingsAfterLogin(IExtendedLoginInfo loginInfo)
        {
            RemoveOtherLoginTypeFromMru(loginInfo);
            loginInfo.LastLogin = DateTime.Now;
            ServiceStudio.UserSettings.Settings.Instance.MruServers.AddFirst(loginInfo);
            if (!ServiceStudio.UserSettings.Settings.Instance.FirstLoginDate.HasValue)
            {
                ServiceStudio.UserSettings.Settings.Instance.FirstLoginDate = loginInfo.LastLogin;
            }
            ServiceStudio.UserSettings.Settings.Instance.Save(true);
        }

        /// <summary>
        /// Copies the connection state into every aggregator whose provider differs from this one.
        /// The window's server page gets it too, unless the presenter is that page itself.
        /// </summary>
        protected static void SyncLoginToAllAggregators(ITopLevelPresenter topLevelPresenter)
        {
            IAggregatorWindow aggregatorWindow = topLevelPresenter.GetOwnerAggregatorWindow();
            if (aggregatorWindow == null)
                return;

            aggregatorWindow.Aggregators
                .Where(aggregator => !aggregator.ServerCommunicationsProvider.Equals(topLevelPresenter.ServerCommunicationsProvider))
                .Apply(aggregator => aggregator.ServerCommunicationsProvider.CloneStateFrom(topLevelPresenter.ServerCommunicationsProvider));

            if (!(topLevelPresenter is IServerPagePresenter))
            {
                aggregatorWindow.ServerPagePresenter.ServerCommunicationsProvider.CloneStateFrom(topLevelPresenter.ServerCommunicationsProvider);
            }
        }

        /// <summary>
        /// Keeps one login type per host in the MRU lists: a token login drops the host's password
        /// entry, and a password login drops its token entry.
        /// </summary>
        private static void RemoveOtherLoginTypeFromMru(IExtendedLoginInfo loginInfo)
        {
            if (loginInfo is ExtendedLoginInfoWithTokens loginInfoWithTokens)
            {
                RemovePasswordLoginForHost(loginInfoWithTokens);
                return;
            }

            if (loginInfo is ExtendedLoginInfoWithPassword loginInfoWithPassword)
            {
                RemoveTokenLoginForHost(loginInfoWithPassword);
            }
        }

        private static void RemovePasswordLoginForHost(ExtendedLoginInfoWithTokens loginInfo)
        {
            // Only the first entry with an equal host is removed; the match ignores the user name.
            var passwordLogin = ServiceStudio.UserSettings.Settings.Instance.MruServers.PasswordBasedServersList
                .FirstOrDefault(li => li.HostInfo.Equals(loginInfo.HostInfo));
            if (!passwordLogin.IsNullOrDefault())
            {
                ServiceStudio.UserSettings.Settings.Instance.MruServers.PasswordBasedServersList.Remove(passwordLogin);
            }
        }

        private static void RemoveTokenLoginForHost(ExtendedLoginInfoWithPassword loginInfo)
        {
            var tokenLogin = ServiceStudio.UserSettings.Settings.Instance.MruServers.TokenBasedServersList
                .FirstOrDefault(li => li.HostInfo.Equals(loginInfo.HostInfo));
            if (!tokenLogin.IsNullOrDefault())
            {
                ServiceStudio.UserSettings.Settings.Instance.MruServers.TokenBasedServersList.Remove(tokenLogin);
            }
        }

        /// <summary>
        /// Sends telemetry when a presenter that is already logged in starts another login.
        /// </summary>
        private static void LogServiceStudioStartedUsingMultipleServers(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo newLoginInfo)
        {
            string currentServer = topLevelPresenter.ServerCommunicationsProvider.LoginInfo?.HostInfo?.HostName;
            string newServer = newLoginInfo?.HostInfo?.HostName;
            var extraServersInStack = topLevelPresenter.GetOwnerAggregatorWindow()?
                                                       .Aggregators?
                                                       .Select(aggregator => aggregator.ServerCommunicationsProvider?.LoginInfo?.HostInfo?.HostName);
            int nrOfWindowsOpen = RuntimeImplementation.Instance.AggregatorWindows.Count();
            // The extra servers are joined with ';'; null host names appear as empty items, and a
            // missing window sends an empty string.
            SSTelemetry.SystemEvent.Generic("Service Studio Started Using Multiple Servers", null, null, null, new TelemetryParameters
            {
                { "Current Server", currentServer },
                { "New Server", newServer },
                { "Extra Servers Logged In", string.Join(";", extraServersInStack?.ToArray() ?? Array.Empty<string>()) },
                { "Number of Development Windows Open", nrOfWindowsOpen }
            }, false);
        }

        /// <summary>
        /// Both start-from-app flags must be on. Inside Safe.Action nothing happens for unattended
        /// presenters or under unit tests; a free-edition login with no company info starts a
        /// company-details fetch that GetCompanyDetailsTask can later return. Errors are handled
        /// silently under the given operation name.
        /// </summary>
        private static void PrepareEnvironment(ITopLevelPresenter topLevelPresenter, LoginData loginData)
        {
            if(Common.FeatureManagement.FeaturesProvider.Values.PGE_StartFromAppUseCase) 
			{
				if(Common.FeatureManagement.FeaturesProvider.Values.PGE_StartFromAppUseCase_PortalAPICall) {
					Safe.Action(() => {
						if (topLevelPresenter.IsUnattended)
							return;

						bool unitTests = Runtime.Instance.RunningUnitTests;
						if (unitTests)
							return;

						if (loginData.LoginInfo?.CompanyInfo == null && loginData.IsFreeEdition())
						{
							_ = _companyDetailsTasks.TryAdd(loginData.LoginInfo, TeamMemberInviteService.Instance.GetCompanyDetailsAsync(loginData.LoginInfo));
						}
					})
					.ExecuteWithSilentErrorHandling("LaunchStartAppManager", ExceptionType.StartAppV1AccessFail);
				}
			}
		}

		/// <summary>
		/// True when the provider's protocol starts with the https scheme; a missing provider gives
		/// false. The result feeds the login telemetry below.
		/// </summary>
		private static bool IsHttpConnection(ITopLevelPresenter topLevelPresenter)
		{
			return topLevelPresenter.ServerCommunicationsProvider?.Protocol.StartsWith(Uri.UriSchemeHttps) ?? false;
		}

		/// <summary>
		/// An IdentityServiceException anywhere in the chain ends here with no message. Any other
		/// non-communication exception is wrapped as FailedLogin, logged, reported and shown. A
		/// CommunicationException goes to CancelLoginAttemptWithErrorMessage.
		/// </summary>
		internal void HandleLoginException(
			ITopLevelPresenter topLevelPresenter,
			IExtendedLoginInfo deprecatedLoginInfo,
			LoginOptions deprecatedLoginOptions,
			DateTime loginAttemptStartTime,
			Exception ex,
			CancellationToken token)
		{
			var isAuthenticationException = ex.ContainsExceptionOfType<IdentityServiceException>(out _);
			if (isAuthenticationException)
				return;

			// The cast tests only the top-level exception, unlike the chain search above, so a
			// wrapped CommunicationException takes the generic identity-error path.
			var commException = ex as CommunicationException;

			if (commException is null)
			{
				var identityServiceException = new IdentityServiceException(OperationFailType.FailedLogin, ex);
				topLevelPresenter.GetGeneralLogger().LogException(identityServiceException, identityServiceException.OperationType.ToString());
				IdentityServiceTelemetry.ReportIdentityServiceException(identityServiceException);
				ShowIdentityServiceErrorMessage(topLevelPresenter, identityServiceException);
			}
			else
			{
			    CancelLoginAttemptWithErrorMessage(topLevelPresenter, deprecatedLoginInfo,  deprecatedLoginOptions, loginAttemptStartTime, commException, token);
			}
		}

		/// <summary>
		/// Silent attempts return with no message and no failure telemetry. For an
		/// insecure-connection or HTTP-downgrade message the user is asked; on Yes the host is
		/// whitelisted and the login is retried with relaxed options. Each retry can fail and
		/// prompt again.
		/// </summary>
		private void CancelLoginAttemptWithErrorMessage(
			ITopLevelPresenter topLevelPresenter,
			IExtendedLoginInfo deprecatedLoginInfo,
			LoginOptions deprecatedLoginOptions,
			DateTime loginAttemptStartTime,
			CommunicationException commException,
			CancellationToken token)
		{
			bool isTryingSilentLogin = deprecatedLoginOptions.Silent;
			if (isTryingSilentLogin)
				return;
			
			MessageDefinition messageDefinition = commException.ToMessageDefinition(deprecatedLoginInfo.HostInfo);

			LogLoginFailure(topLevelPresenter, loginAttemptStartTime, commException, messageDefinition, deprecatedLoginInfo);
			
			// Only these two message ids lead to a prompt and a retry; every other id goes to the
			// error display below.
			if (new[]{ ServerCommunicationsMessageId.InsecureConnection.Id, ServerCommunicationsMessageId.HTTPDowngrade.Id}.Contains(messageDefinition.Id))
			{
				if (Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter, messageDefinition, null) != ShowMessageResult.Yes)
				{
					return; // Login option denied by user
				}
				
				// The relaxed options go to this local variable, which is what the retry receives.
				var loginDeprecated = deprecatedLoginOptions;
				// Downgrade permission is granted only for the HTTPDowngrade message, while
				// untrusted certificates are allowed for both.
				loginDeprecated.PermissionToDowngradeToHttp = (messageDefinition.Id == ServerCommunicationsMessageId.HTTPDowngrade.Id);
				loginDeprecated.AllowUntrustedCertificates = true;
				BridaNia.Communication.Identity.TrustWhitelistCertificatePolicy.AddAddress(deprecatedLoginInfo.HostInfo.HostName); // allow self-signed certificates
				LoginProvider.OnLoginRetry();

				// Retry operation (recursive)
				LoginToSpecificServer(topLevelPresenter, deprecatedLoginInfo, loginDeprecated, token);
				return;
			}
			
			// With the error-dialog flag on, environment info is refreshed with the attempt's
			// credentials and the matching environment, which may be null, is passed to the
			// dialog. Otherwise a free-environment unknown failure gets its own dialog, and every
			// other error uses ShowLoginError.
			if (FeaturesProvider.Values.PGE_SS_DisplayLoginErrorDialog)
			{
                LoginEnvironmentChecker.SharedInstance.RefreshEnvironmentsInfo(deprecatedLoginInfo.HostInfo.HostName, deprecatedLoginInfo.UserName, deprecatedLoginInfo.Secret);
                // The match is an exact string comparison of hostnames.
                var environmentHostInfo = LoginEnvironmentChecker.SharedInstance.LastEnvironmentsInfo?.Infrastructures?.FirstOrDefault(env => env.Hostname == deprecatedLoginInfo.HostInfo.HostName);
                LoginProvider.ShowLoginError(topLevelPresenter, messageDefinition, environmentHostInfo, deprecatedLoginInfo.UserName);
            }
            else if (messageDefinition.Id == ServerCommunicationsMessageId.FreeEnvironmentUnknownFailure.Id)
            {
                LoginProvider.ShowEnvironmentUnavailableError();
            }
            else
            {
                ShowLoginError(topLevelPresenter, messageDefinition);
            }
		}
		
		/// <summary>
		/// Sends failure telemetry. A message id, when present, is sent on its own. Example: a
		/// free-environment unknown failure with no message id sends the looked-up prefix followed
		/// by the exception message.
		/// </summary>
		private static void LogLoginFailure(
			ITopLevelPresenter topLevelPresenter,
			DateTime startLoginAttemptTime,
			CommunicationException commException,
			MessageDefinition messageDefinition,
			IExtendedLoginInfo login)
		{
			bool breakingChange = messageDefinition.Id == ServerCommunicationsMessageId.FreeEnvironmentUnknownFailure.Id;

			var messagePrefix = breakingChange
				? StringResources.LookupString(258504)
				: "";

			var customParams = commException.MessageId?.ToString() ?? messagePrefix + commException.Message;
			SSTelemetry.LoginEnvironment.Login(login, false, IsHttpConnection(topLevelPresenter), DateTime.UtcNow - startLoginAttemptTime, () => FeaturesProvider.Values.GetRawFeaturesValues(), customParams);
        }

		/// <summary>
		/// The references cache and browser are notified only when the login was not cancelled; the
		/// settings, survey, dialog close and success telemetry run either way.
		/// </summary>
		private void CompleteLogin(
			ITopLevelPresenter topLevelPresenter,
			IExtendedLoginInfo loginInfo,
			LoginOptions loginOptions,
			CancellationToken cancellationToken,
			DateTime loginStartTime)
		{
			if (!cancellationToken.IsCancellationRequested)
			{
				// Notifies the references cache manager that a new login was done.
				ServiceStudio.ServerCommunications.References.ReferenceCacheManager.NotifyNewLogin();
				if (topLevelPresenter.IsUnattended == false)
				{
					var browser = topLevelPresenter.GetOwnerAggregatorWindow().BridaNiaBrowserPresenter;
					browser?.NotifyLoginChanged();
				}
			}

			// Set from the presenter's licensing info before the settings are saved, so the MRU
			// entry keeps the environment type.
			loginInfo.HostInfo.HostEnvironmentType = GetTopLevelPresenterPlatformType(topLevelPresenter);

			UpdateLoginSettingsAfterLogin(loginInfo);
			
			// Uses the LastLogin stamped just above by UpdateLoginSettingsAfterLogin.
			StartProductSurvey(topLevelPresenter, loginInfo.LastLogin, loginInfo.HostInfo.IsPersonalCloudTrialOrFreeEditionEnvironment());
			
			// Reset helpbox count timer when login is successful
			ToolsPresenter.ResetHelpBoxExperimentTimer();
			LoginProvider.CloseLoginDialog(true);
			
			// The duration counts from loginStartTime, which for non-silent logins is reset when
			// BeginLogin starts.
			SSTelemetry.LoginEnvironment.Login(loginInfo, true, IsHttpConnection(topLevelPresenter), DateTime.UtcNow - loginStartTime, () => FeaturesProvider.Values.GetRawFeaturesValues(), "");
		}

        /// <summary>
        /// Runs at most once per settings store: when the survey flag is off it returns, and when
        /// the user is not eligible the process is marked as run and never checked again.
        /// Eligibility (new user, free environment, available content) includes a blocking GET on
        /// the calling thread.
        /// </summary>
        private static void StartProductSurvey(ITopLevelPresenter topLevelPresenter, DateTime loginTime, bool isFreeEnvironment, int? delayMilliseconds = null)
        {
            if (!Common.FeatureManagement.FeaturesProvider.Values.PGE_ProductSurvey || ServiceStudio.UserSettings.Settings.Instance.HasProductSurveyProcessRun)
                return;

            if (IsNewUser(loginTime) && isFreeEnvironment && IsProductSurveyAvailable())
            {
                int delay = delayMilliseconds ?? GetSurveyActivationDelay(loginTime);
                // The background task sleeps for the delay; if the onboarding tour is running, it
                // schedules a new attempt with the reactivation delay instead of showing the
                // survey.
                ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(() =>
                {
                    if (delay > 0)
                        Thread.Sleep(delay);

                    if (GuidedTourControllerWrapper.Instance.IsGuidedTourRunning(GuidedTourType.Onboarding))
                    {
                        StartProductSurvey(topLevelPresenter, loginTime, isFreeEnvironment, ServiceStudio.UserSettings.Settings.Instance.ProductSurveyReactivation_Miliseconds);
                        return;
                    }

                    ProductSurveyDialog.Instance.ShowSurvey(topLevelPresenter, loginTime);
                    MarkProductSurveyProcessRun();
                }, default(CancellationToken));
                return;
            }

            MarkProductSurveyProcessRun();
        }

        /// <summary>
        /// Example: first login on day 1 at 10:00 and this login on day 5 at 09:00 give 3 days 23
        /// hours, under 5, so new. No first-login date gives false.
        /// </summary>
        private static bool IsNewUser(DateTime loginTime)
        {
            var firstLoginDate = ServiceStudio.UserSettings.Settings.Instance.FirstLoginDate;
            return firstLoginDate.HasValue
                   && loginTime - firstLoginDate.Value < TimeSpan.FromDays(NewUserTimeframe_Days);
        }

        /// <summary>
        /// A value that fails to parse leaves 0, meaning no delay; "15" gives 15 minutes, or 900000
        /// ms.
        /// </summary>
        private static int GetSurveyActivationDelay(DateTime loginTime)
        {
            int.TryParse(Common.FeatureManagement.FeaturesProvider.Values.PGE_ProductSurvey_ActivationTime_Minutes, out int activationMinutes);
            if (activationMinutes <= 0)
                return 0;

            return (int)TimeSpan.FromMinutes(activationMinutes).TotalMilliseconds;
        }

        private static void MarkProductSurveyProcessRun()
        {
            ServiceStudio.UserSettings.Settings.Instance.HasProductSurveyProcessRun = true;
            ServiceStudio.UserSettings.Settings.Instance.Save(true);
        }

        /// <summary>
        /// Only survey content of at most SurveyMaxLength (30000) characters counts as available.
        /// Longer content is logged with its length, and any failure returns false.
        /// </summary>
        private static bool IsProductSurveyAvailable()
        {
            try
            {
                var requestParameters = new HttpRequestParameters(
                    Common.FeatureManagement.FeaturesProvider.Values.PGE_ProductSurvey_URL,
                    null,
                    null,
                    SurveyTimeout,
                    true,
                    true,
                    false,
                    default(CancellationToken));
                // One GET with SurveyTimeout; any exception from the request is logged in the
                // catch below and gives false.
                string surveyContent = RestServiceProvider.Instance.Get(requestParameters).GetStringResult();

                if (surveyContent == null)
                {
                    LogProductSurveyError(StringResources.LookupString(258184));
                    return false;
                }

                if (surveyContent.Length <= SurveyMaxLength)
                    return true;

                LogProductSurveyError($"{StringResources.LookupString(258101)}{surveyContent.Length}");
                return false;
            }
            catch (Exception exception)
            {
                LogProductSurveyError(exception.ToString());
            }

            return false;
        }

        /// <summary>
        /// Sends a statistics event named by looked-up resource strings, with a fixed key/value
        /// pair and the message.
        /// </summary>
        private static void LogProductSurveyError(string message)
        {
            var telemetryParameters = new TelemetryParameters
            {
                { StringResources.LookupString(258227), StringResources.LookupString(258228) },
                { StringResources.LookupString(258254), message }
            };
            SSTelemetry.Statistics.Generic(StringResources.LookupString(258209), telemetryParameters, null, null);
        }

        /// <summary>
        /// Gets the text action label to be shown in the environment login section.
        /// The action label indicates if the user is trying to log in for the first time, switch to another environment, or connect to another environment.
        /// </summary>
        private static string GetLoginActionLabel(ITopLevelPresenter topLevelPresenter, bool needsServerConnect)
        {
            #region condition for text first login or switch server

            // Not logged in always gives the connect label, whatever needsServerConnect is.
            if (!topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn)
            {
                return LoginActionConnect;
            }

            // A fixed presenter whose window holds any user (non-fixed) aggregator gets the
            // "Connect to another environment" label; otherwise the label depends on
            // needsServerConnect.
            if (topLevelPresenter.IsFixed)
            {
                var aggregatorWindow = topLevelPresenter.GetOwnerAggregatorWindow();

                // If there are any user aggregators, this action is to connect to another server
                if (aggregatorWindow.Aggregators.Any(ap => !ap.IsFixed))
                {
                    return LoginActionConnectToAnother;
                }
            }

            return needsServerConnect ? LoginActionConnect : LoginActionSwitchServer;

            #endregion
        }

		/// <summary>
		/// For attended presenters, the login command must be able to execute (checked by a debug
		/// assertion), and the provider must be non-null. Silent logins run BeginLogin,
		/// SendDataToBackend and CompleteLogin in turn on the calling thread with no progress UI.
		/// Other logins run inside a cancellable slow operation.
		/// </summary>
		private bool LoginToSpecificServer(
            ITopLevelPresenter topLevelPresenter,
            IExtendedLoginInfo loginInfo,
            LoginOptions loginOptions,
            CancellationToken token = default)
		{
            if (!topLevelPresenter.IsUnattended)
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(Commands.Login.CanExecute(topLevelPresenter));

            ServerCommunicationsProvider serverCommunicationsProvider = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckNotNull(topLevelPresenter.ServerCommunicationsProvider, StringResources.LookupString(258425));
            DateTime timeToMeasureLogin = DateTime.UtcNow;

            try
            {
                if (loginOptions.Silent)
                {
                    // BeginLogin exceptions here skip the slow-operation machinery and reach the
                    // outer catch.
                    LoginData silentLoginData = serverCommunicationsProvider.BeginLogin(
                        loginInfo,
                        loginOptions.AllowUntrustedCertificates,
                        loginOptions.PermissionToDowngradeToHttp);

                    SendDataToBackend(topLevelPresenter, silentLoginData, loginOptions.Silent, token);

                    CompleteLogin(topLevelPresenter, loginInfo, loginOptions, token, timeToMeasureLogin);
                    return true;
                }

                LoginData loginData = null;
                // loginData is captured by the closures: it is assigned by the pre-operation
                // delegate and read by the SendDataToBackend action.
                VerySlowOperation verySlowOperation = new VerySlowOperation(
                    VerySlowOperationId.Login,
                    "Logging into " + loginInfo.HostInfo.HostName + StringResources.LookupString(258476),
                    new VerySlowOperation.CancellablePreOperationDelegate((cancellationToken, resultFeedback) =>
                    {
						// Resetting the start time here makes the measured duration begin when
						// BeginLogin actually runs.
						timeToMeasureLogin = DateTime.UtcNow;
                        loginData = serverCommunicationsProvider.BeginLogin(
                            loginInfo,
                            loginOptions.AllowUntrustedCertificates,
                            loginOptions.PermissionToDowngradeToHttp);
                    }),
                    true,
                    null,
                    new System.Action(() =>
                    {
                        SendDataToBackend(topLevelPresenter, loginData, loginOptions.Silent, token);
                    }),
                    new System.Action(LoginProvider.OnBeforeLoginOperationStarts),
                    new System.Action(() =>
                    {
						CompleteLogin(topLevelPresenter, loginInfo, loginOptions, token, timeToMeasureLogin);
					}), 
                    new System.Action(LoginProvider.OnAfterLoginOperationEnds),
                    false,
                    false);

                SlowOperationRunner executor = new SlowOperationRunner(topLevelPresenter, verySlowOperation, token);
                // Exceptions reported by the runner go to the same handler as the outer catch, and
                // the runner's result is returned.
                return executor.TryRun((ex) =>
                {
                    HandleLoginException(topLevelPresenter, loginInfo, loginOptions, timeToMeasureLogin, ex, token);
                });
            }
            catch (Exception ex)
            {
                // A silent communication failure passes this handler with no message and no
                // telemetry, because CancelLoginAttemptWithErrorMessage returns at once for silent
                // options.
                HandleLoginException(topLevelPresenter, loginInfo, loginOptions, timeToMeasureLogin, ex, token);
                return false;
            }
        }
    }
}
