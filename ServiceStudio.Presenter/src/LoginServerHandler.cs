/*
 * Server-page lifecycle handler for logins. Attaching initializes the view, Detach starts or stops
 * Standard Edition trial monitoring depending on the server's licensing, and Reset stores the last
 * server and user in user settings. Detach acts only when the trial feature flag is on. For
 * free-edition servers it passes the host name, user name and secret to the shared monitor,
 * waiting for the login dialog to close if it is open. For any other server, including one with no
 * licensing info, it logs the monitor out.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;

internal class LoginServerHandler :	IServerPageLifecycle
{
    private readonly ServerCommunicationsProvider communicationsProvider;
    private readonly ServerPagePresenter serverPagePresenter;

    public LoginServerHandler(ServerPagePresenter serverPagePresenter, ServerCommunicationsProvider serverCommunications)
    {
        this.serverPagePresenter = serverPagePresenter;
        this.communicationsProvider = serverCommunications;
    }

    public void Attach(IServerPageTopLevelView serverPage)
    {
        this.serverPagePresenter.InitializeView();
    }

    public void Detach()
    {
        if (FeaturesProvider.Values.PGE_SS_StandardEditionTrial)
        {
            if (communicationsProvider.ServerLicensingInfo?.IsFreeEdition == true)
            {
                if (serverPagePresenter.LoginService.LoginProvider.IsLoginDialogOpen)
                {
                    // The check is deferred until the dialog closes, and the handler removes
                    // itself after running, so each subscription triggers one check.
                    serverPagePresenter.LoginService.LoginProvider.LoginDialogClosed += SubscribeToLoginDialogClosed;
                }
                else
                {
                    CheckVisibilitiesOnLogin();
                }
            }
            else
            {
                StandardEditionTrialMonitor.Instance.Logout();
            }
        }
    }

    public void Reset()
    {
        // Settings are written and saved only when the host name is non-empty and differs from
        // LastServer, or the user name differs from LastServerUserName; for example, the same host
        // with a new user still saves.
        if (communicationsProvider.LoginInfo?.HostInfo?.GetCompleteHostName() is string urlEnvironment &&
            !urlEnvironment.IsNullOrEmpty() &&
            (ServiceStudio.UserSettings.Settings.Instance.LastServer != urlEnvironment ||
                (ServiceStudio.UserSettings.Settings.Instance.LastServerUserName != communicationsProvider.LoginInfo.UserName)))
        {
            ServiceStudio.UserSettings.Settings.Instance.LastServer = urlEnvironment;
            ServiceStudio.UserSettings.Settings.Instance.LastServerUserName = communicationsProvider.LoginInfo.UserName;
            ServiceStudio.UserSettings.Settings.Instance.Save(true);
        }
    }

    void SubscribeToLoginDialogClosed()
    {
        CheckVisibilitiesOnLogin();
        serverPagePresenter.LoginService.LoginProvider.LoginDialogClosed -= SubscribeToLoginDialogClosed;
    }
    
    private void CheckVisibilitiesOnLogin()
    {
        // Nothing happens when LoginInfo or HostInfo is null. StartLogin records the credentials
        // and starts the periodic timer, then RefreshEnvironmentsInfo applies whatever environment
        // info is cached for this host.
        if (communicationsProvider.LoginInfo?.HostInfo?.GetCompleteHostName() is string urlEnvironment)
        {
            StandardEditionTrialMonitor.Instance.StartLogin(urlEnvironment, communicationsProvider.LoginInfo.UserName, communicationsProvider.LoginInfo.Secret);
            StandardEditionTrialMonitor.Instance.RefreshEnvironmentsInfo(urlEnvironment);
        }
    }
}
