/*
 * Contract for the server page module. It exposes its view and three child modules (top pane,
 * conference announcement and status bar), events the implementer raises, and two display flags.
 * Callers use its methods to refresh, reset the busy cursor, start or stop a loading state with a
 * message, set the initial state and load an inner view by name.
 */
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface IServerPageViewModule
    {
        IServerPageView View { get; }

        ITopPaneViewModule TopPane { get; }

        IConferenceAnnouncementViewModule ConferenceAnnouncement { get; }

        IStatusBarViewModule StatusBar { get; }

        //Events
        event ServerPageViewConnectEventHandler Connect;
        event ServerPageViewGetServerPageInfoEventHandler GetServerPageInfo;
        event ServerPageViewViewReadyEventHandler ViewReady;

        //Properties
        bool IsStatusBarEnabled { set; get; }
        bool ShouldRenderConferenceAnnouncement { set; get; }

        void Refresh();

        void ResetBusyCursor();

        void StartLoading(string loadingMessage);

        void StopLoading();

        void SetInitialState();

        void LoadInnerView(string viewName);
    }
}
