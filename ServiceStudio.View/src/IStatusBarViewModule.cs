/*
 * Contract for the status bar module. The implementer raises Get events for eSpace, login and
 * status data and an event on a login info click, while callers use the Refresh methods and the
 * SaveStarted and SaveCompleted pair to update it.
 */
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface IStatusBarViewModule
    {
        IStatusBarView View { get; }

        //Events
        event StatusBarViewGetESpaceInfoEventHandler GetESpaceInfo;
        event StatusBarViewGetLoginInfoEventHandler GetLoginInfo;
        event StatusBarViewGetStatusMessageEventHandler GetStatusMessage;
        event StatusBarViewLoginInfoClickedEventHandler LoginInfoClicked;

        //Methods
        void RefreshESpaceInfo();
        void RefreshLoginInfo();
        void RefreshStatusMessage();
        void SaveCompleted();
        void SaveStarted();
    }
}
