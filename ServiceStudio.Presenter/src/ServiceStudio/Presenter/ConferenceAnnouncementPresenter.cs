/*
 * Controls an announcement banner that is shown only while a user setting allows it, a server
 * login is active and the banner has not been closed in this session. The view pulls its state
 * through GetInfo and is told to refresh whenever the login state changes or the banner is closed.
 * Dispose detaches every handler attached in the constructor before disposing the view.
 */
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public class ConferenceAnnouncementPresenter : IConferenceAnnouncementPresenter
    {
        private static readonly Uri getNowUrl = new("https://www.bridania.com/downloads/getnow");

        private readonly IConferenceAnnouncementView view;
        private readonly ITopLevelPresenter topLevelPresenter;

        /// <summary>
        /// A session-only flag that no shown code resets, so once closed the banner stays hidden
        /// for the life of this instance.
        /// </summary>
        private bool hasClosedBannerThisSession = false;

        public ConferenceAnnouncementPresenter(ITopLevelPresenter topLevelPresenter, IConferenceAnnouncementView view)
        {
            this.view = view;
            this.topLevelPresenter = topLevelPresenter;

            topLevelPresenter.ServerCommunicationsProvider.LoginChanged += ServerCommunicationsProvider_LoginChanged;
            // Logout is routed to the same handler, so the view refreshes as soon as the user logs
            // out.
            topLevelPresenter.ServerCommunicationsProvider.LoggedOut += ServerCommunicationsProvider_LoginChanged;
            view.RegisterNowClicked += View_RegisterNowClicked;
            view.CloseButtonClicked += View_CloseButtonClickedOrBannerDismissed;
            view.GetInfo += View_GetInfo;
            // Called after every handler is attached, so nothing the view raises while loading
            // goes unhandled.
            view.Load();
        }

#pragma warning disable IDE1006 // Naming Styles
        private ConferenceAnnouncementInfo View_GetInfo()
        {
            // If the user is logged in and the banner was not closed this session
            // the banner should be visible, otherwise doesn't.

            return new ConferenceAnnouncementInfo
            {
                isShown = UserSettings.Settings.Instance.ShowBuildForTheFutureHackathon2026Announcement && topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn && !hasClosedBannerThisSession
            };
        }
#pragma warning restore IDE1006 // Naming Styles

        private void ServerCommunicationsProvider_LoginChanged(ServerCommunicationsProvider obj)
        {
            // Only asks the view to refresh; the visible state comes from View_GetInfo, which
            // reads IsLoggedIn at call time.
            view.RefreshViewInfo();
        }

        private void View_RegisterNowClicked()
        {
            Runtime.Instance.Open(topLevelPresenter, getNowUrl);
        }

        private void View_CloseButtonClickedOrBannerDismissed(bool isX)
        {
            hasClosedBannerThisSession = true;

            // Only the X button hides the banner for good, by turning the setting off and saving
            // it. Any other dismissal hides it for this session only.
            if (isX)
            {
                UserSettings.Settings.Instance.ShowBuildForTheFutureHackathon2026Announcement = false;
                UserSettings.Settings.Instance.Save(true);
            }

            view.RefreshViewInfo();
        }

        public void Dispose()
        {
            // Removing these handlers stops the provider from calling into this presenter, and
            // into its view, after the view is disposed.
            topLevelPresenter.ServerCommunicationsProvider.LoginChanged -= ServerCommunicationsProvider_LoginChanged;
            topLevelPresenter.ServerCommunicationsProvider.LoggedOut -= ServerCommunicationsProvider_LoginChanged;

            view.RegisterNowClicked -= View_RegisterNowClicked;
            view.CloseButtonClicked -= View_CloseButtonClickedOrBannerDismissed;
            view.GetInfo -= View_GetInfo;

            this.view.Dispose();
        }
    }
}
