/*
 * Presents the status bar module through IStatusBarView by forwarding each event subscription and
 * each method call to Component. The adapter keeps no state, so several adapters over one module
 * share the same handlers.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal partial class StatusBarViewAdapter : ViewAdapter<IStatusBarViewModuleReact>, IStatusBarView
    {
        public IStatusBarView View => this;

        /// <summary>
        /// Handlers for the three Get events return data to the module's caller. If several are
        /// attached, only the last one's value is used.
        /// </summary>
        public event StatusBarViewGetESpaceInfoEventHandler GetESpaceInfo
        {
            add => Component.GetESpaceInfo += value;
            remove => Component.GetESpaceInfo -= value;
        }
        public event StatusBarViewGetLoginInfoEventHandler GetLoginInfo
        {
            add => Component.GetLoginInfo += value;
            remove => Component.GetLoginInfo -= value;
        }
        public event StatusBarViewGetStatusMessageEventHandler GetStatusMessage
        {
            add => Component.GetStatusMessage += value;
            remove => Component.GetStatusMessage -= value;
        }
        /// <summary>
        /// Unlike the Get events, this one returns nothing; subscribers are only told that the
        /// login info was clicked.
        /// </summary>
        public event StatusBarViewLoginInfoClickedEventHandler LoginInfoClicked
        {
            add => Component.LoginInfoClicked += value;
            remove => Component.LoginInfoClicked -= value;
        }

        /// <summary>
        /// The refresh calls carry no data and go straight to the module, which names the script
        /// method.
        /// </summary>
        public void RefreshESpaceInfo()
        {
            Component.RefreshESpaceInfo();
        }

        public void RefreshLoginInfo()
        {
            Component.RefreshLoginInfo();
        }

        public void RefreshStatusMessage()
        {
            Component.RefreshStatusMessage();
        }

        /// <summary>
        /// Save notices take no arguments and are forwarded as they come; nothing here enforces an
        /// order between them.
        /// </summary>
        public void SaveCompleted()
        {
            Component.SaveCompleted();
        }

        public void SaveStarted()
        {
            Component.SaveStarted();
        }

    }
}
