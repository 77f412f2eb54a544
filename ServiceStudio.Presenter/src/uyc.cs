/*
 * Identity login contracts: a handler that requests authorization or shows a login prompt for a
 * host, gets the OpenID configuration and logs in with tokens through Try-pattern out values,
 * opens URLs and can cancel, plus a struct holding a message with an optional link.
 */
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Identity.IdentityService;
using ServiceStudio.Presenter;
using System;

internal interface IIdentityLoginHandler
{
    bool IsSignOutPending { get; }
    void RequestAuthorization(ITopLevelPresenter topLevelPresenter, string hostName, string? userName = null);
    void ShowLoginPrompt(ITopLevelPresenter topLevelPresenter, string hostName, string userName);
    /// <summary>
    /// Try pattern: a false result means the configuration could not be obtained, and the out value
    /// should then not be relied on.
    /// </summary>
    bool TryGetOpenIdConfiguration(ITopLevelPresenter topLevelPresenter, IIdentityServiceAPI identityService, HostInfo hostInfo, out OpenIdConfiguration configuration);
    bool TryLoginWithTokens(ITopLevelPresenter topLevelPresenter, string hostName, string userName, out ServiceStudio.Common.ExtendedLoginInfo.ExtendedLoginInfoWithTokens loginInfo);
    void CancelLogin();
    void OpenUrl(ITopLevelPresenter topLevelPresenter, Uri url);
    (string, string) GenerateCodeChallenge();
}
/// <summary>
/// A message for the login dialog, with an optional link (its address and the text shown for it).
/// </summary>
internal struct ExternalEndpoint
{
    public string Text;
    /// <summary>
    /// As a reference-typed struct field, Link is null in a default ExternalEndpoint, which
    /// therefore carries no link.
    /// </summary>
    public Uri Link;
    public string LinkText;
}
