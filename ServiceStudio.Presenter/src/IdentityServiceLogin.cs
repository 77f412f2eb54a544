/*
 * Runs identity-service (token-based) login, logout and external-authorization steps by handing
 * work to an injected login service, login provider and identity login handler. Every public
 * method except the two logout-state ones runs inside a Safe wrapper tagged with an
 * IdentityServiceTelemetry event label. On error, TryLogin and ShowLoginDialog return false and
 * FindMruLogin returns null. In the external flow, OpenExternalAuthorization requests
 * authorization, then HandleExternalAuthorizationRedirect turns the returned auth code into tokens
 * and passes them to TryLogin. LogOut opens the logout page first, then clears the stored secret
 * of the matching saved entry and saves settings.
 */
using System;
using System.Linq;
using System.Threading;

using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Login;

using BridaNia.RuntimeCommon;

using ServiceStudio.Common;
using ServiceStudio.Common.ExtendedLoginInfo;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Login;
using ServiceStudio.UserSettings;

internal class IdentityServiceLogin : IIdentityLoginService
{
    /// <summary>
    /// Trace switch used only by ShowIdentityServiceErrorMessage to log exception details before
    /// the error is shown.
    /// </summary>
    private static readonly OSTraceSwitch s_IdentityServiceLoginServiceTrace = new OSTraceSwitch("IdentityServiceLoginService", null);

    internal const string IDENTITY_SERVICE_AUTHENTICATION_TYPE = "IdentityServiceAuthentication";

    private readonly ILoginService m_LoginService;
    private readonly ILoginProvider m_LoginProvider;
    private readonly IIdentityLoginHandler m_IdentityLoginHandler;

    internal IdentityServiceLogin(ILoginService loginService, ILoginProvider loginProvider, IIdentityLoginHandler identityLoginHandler)
    {
        m_LoginService = loginService;
        m_LoginProvider = loginProvider;
        m_IdentityLoginHandler = identityLoginHandler;
    }

    /// <summary>
    /// Searches the saved token-based server list for entries whose HostInfo equals hostInfo. With
    /// a username it returns the first entry whose user name matches ignoring case, so "Dev" finds
    /// a saved "dev". Without one it returns the first entry for the host. It returns null when
    /// nothing matches or an error occurs.
    /// </summary>
    public static IExtendedLoginInfo FindMruLogin(HostInfo hostInfo, string? username = null)
    {
        return Safe
            .Function(() =>
            {
                var loginsForHost = Settings.Instance.MruServers.TokenBasedServersList.Where((e) => !e.Equals(HostInfo.Empty) && e.HostInfo.Equals(hostInfo));
                // A null or empty username means any user saved for the host is acceptable.
                if (!string.IsNullOrEmpty(username))
                {
                    return loginsForHost.FirstOrDefault(e => e.UserName.Equals(username, StringComparison.InvariantCultureIgnoreCase));
                }
                return loginsForHost.FirstOrDefault();
            }).OnError((Exception e) =>
            {
                return (ExtendedLoginInfoWithTokens)null;
            }).ExecuteWithFullyVisibleErrorHandling(IdentityServiceTelemetry.BuildEventLabel(IdentityServiceTelemetry.IdentityServiceTelemetryEventType.GetMruLoginByHostInfo, false));
    }

    /// <summary>
    /// Converts loginInfo to its token-typed form and returns StartLogin's result. Exceptions are
    /// reported visibly under the FinalizeLogin label and become false.
    /// </summary>
    public bool TryLogin(ITopLevelPresenter aggregator, IExtendedLoginInfo loginInfo, LoginOptions loginOptions = default, CancellationToken token = default)
    {
        return Safe.Function(() =>
            m_LoginService.StartLogin(aggregator, loginInfo.AsExtendedLoginInfoWithTokenType(), loginOptions, token)
        ).OnError((err) => { 

                return false; 

            }).ExecuteWithFullyVisibleErrorHandling(IdentityServiceTelemetry.BuildEventLabel(IdentityServiceTelemetry.IdentityServiceTelemetryEventType.FinalizeLogin, false));
    }

    /// <summary>
    /// Returns the login provider's ShowLogin result for loginInfo, or false if showing the dialog
    /// throws.
    /// </summary>
    public bool ShowLoginDialog(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo? loginInfo = null, string? dialogTitle = null, string? instructions = null, Icon instructionsIcon = default)
    {
        return Safe.Function(() =>
            m_LoginProvider.ShowLogin(topLevelPresenter, loginInfo, false)
        ).OnError((err) => { return false; }).ExecuteWithFullyVisibleErrorHandling(IdentityServiceTelemetry.BuildEventLabel(IdentityServiceTelemetry.IdentityServiceTelemetryEventType.DisplayLoginDialog, false));
    }

    public void ShowIdentityServiceErrorMessage(ITopLevelPresenter topLevelPresenter, IdentityServiceException identityServiceException)
    {
        Safe.Action(() =>
        {
            // Writes the operation type, message, stack trace and inner exception to the trace
            // before the provider displays the error.
            s_IdentityServiceLoginServiceTrace.WriteLine($"IdentityServiceException: {identityServiceException.OperationType.ToString()} - {identityServiceException.Message}\n\t {identityServiceException.StackTrace}\n\t {identityServiceException.InnerException}");
            m_LoginProvider.ShowIdentityServiceError(topLevelPresenter, identityServiceException);
        }).ExecuteWithFullyVisibleErrorHandling(IdentityServiceTelemetry.BuildEventLabel(IdentityServiceTelemetry.IdentityServiceTelemetryEventType.DisplayLoginErrorMessage, false));
    }

    public virtual void OpenExternalAuthorization(ITopLevelPresenter topLevelPresenter, string environment, string? username = null)
    {
        Safe.Action(() =>
        {
            m_IdentityLoginHandler.RequestAuthorization(topLevelPresenter, environment, username);
        }).ExecuteWithFullyVisibleErrorHandling(IdentityServiceTelemetry.BuildEventLabel(IdentityServiceTelemetry.IdentityServiceTelemetryEventType.OpenExternalAuthPage, false));
    }

    public void HandleExternalAuthorizationRedirect(ITopLevelPresenter topLevelPresenter, string environment, string authCode)
    {
        Safe.Action(() =>
        {
            // The provider's stage is set to logging in before the code is exchanged. If
            // TryLoginWithTokens fails, the method returns here without calling TryLogin.
            m_LoginProvider.SetLoginProcessStageToLoggingIn();
            if (!m_IdentityLoginHandler.TryLoginWithTokens(topLevelPresenter, environment, authCode, out var extendedLoginInfoWithTokens))
                return;

            // The bool result is not used; TryLogin already reports its own errors and turns them
            // into false.
            TryLogin(topLevelPresenter, extendedLoginInfoWithTokens);
        }).ExecuteWithFullyVisibleErrorHandling(IdentityServiceTelemetry.BuildEventLabel(IdentityServiceTelemetry.IdentityServiceTelemetryEventType.HandleExternalAuthorizationRedirect, false));
    }

    public void OpenIdentityLogoutPage(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo)
    {
        Safe.Action(() =>
        {
            // Only token-based logins are considered. The prompt opens only when
            // LoginService.HasRemovableToken accepts the entry, and it receives the host name and
            // ID token. Unlike the other methods, errors here are handled silently.
            if (loginInfo is ExtendedLoginInfoWithTokens { } extendedLoginInfoWithTokens)
            {
                if (LoginService.HasRemovableToken(extendedLoginInfoWithTokens))
                {
                    m_IdentityLoginHandler.ShowLoginPrompt(topLevelPresenter, extendedLoginInfoWithTokens.HostInfo.HostName, extendedLoginInfoWithTokens.Token.TokenInfo.IdToken);
                }
            }
        }).ExecuteWithSilentErrorHandling(IdentityServiceTelemetry.BuildEventLabel(IdentityServiceTelemetry.IdentityServiceTelemetryEventType.LogOut, false));
    }

    public void LogOut(ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo)
    {
        Safe.Action(() =>
        {
            // A login without tokens is left untouched: no logout page and no secret reset.
            if (loginInfo is not ExtendedLoginInfoWithTokens extendedLoginInfo)
                return;

            // This call has its own silent error wrapper, nested inside this method's visible one.
            OpenIdentityLogoutPage(topLevelPresenter, loginInfo);

            // Only the first saved entry whose host and username match is reset, so other
            // entries for the same host keep their secrets.
            var shareableLoginInfo = Settings.Instance.MruServers.TokenBasedServersList
                .FirstOrDefault(login => extendedLoginInfo.HostInfo.Equals(login.HostInfo)
                    && string.Equals(login.UserName, extendedLoginInfo.UserName, StringComparison.InvariantCultureIgnoreCase));
            if (shareableLoginInfo != null)
            {
                shareableLoginInfo.ResetSecret();
                // The reset secret is persisted at once; without Save it would live only in
                // memory.
                Settings.Instance.Save(true);
            }
        }).ExecuteWithFullyVisibleErrorHandling(IdentityServiceTelemetry.BuildEventLabel(IdentityServiceTelemetry.IdentityServiceTelemetryEventType.LogOut, false));
    }

    /// <summary>
    /// Reports the handler's pending sign-out flag; no Safe wrapper is used here.
    /// </summary>
    public bool IsLogoutInProgress()
    {
        return m_IdentityLoginHandler.IsSignOutPending;
    }

    public void SetLogoutFinished()
    {
        // Logout is marked finished by cancelling the handler's login.
        m_IdentityLoginHandler.CancelLogin();
    }
}
