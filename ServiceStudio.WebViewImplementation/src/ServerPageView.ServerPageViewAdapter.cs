/*
 * Adapts the server page view module to the IServerPageView contract by forwarding events,
 * properties and methods to Component, the module held by the ViewAdapter base. No state is kept
 * in this part of the class. Subscriptions, flag values and child panes all live on the module, so
 * the adapter and the module it wraps see the same state.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal partial class ServerPageViewAdapter : ViewAdapter<IServerPageViewModuleReact>, IServerPageView
    {
        /// <summary>
        /// Returns the adapter itself, so a holder of the adapter can reach it through the
        /// IServerPageView contract.
        /// </summary>
        public IServerPageView View => this;

        /// <summary>
        /// Add and remove both edit the module's event, so a handler added here can be removed here
        /// or on the module. The module's Properties object raises it when its Connect method runs.
        /// </summary>
        public event ServerPageViewConnectEventHandler Connect
        {
            add => Component.Connect += value;
            remove => Component.Connect -= value;
        }
        public event ServerPageViewGetServerPageInfoEventHandler GetServerPageInfo
        {
            add => Component.GetServerPageInfo += value;
            remove => Component.GetServerPageInfo -= value;
        }
        public event ServerPageViewViewReadyEventHandler ViewReady
        {
            add => Component.ViewReady += value;
            remove => Component.ViewReady -= value;
        }

        /// <summary>
        /// Values go straight to the module's auto-properties. Setting one does not by itself send
        /// anything to the script side.
        /// </summary>
        public bool IsStatusBarEnabled {
            get => Component.IsStatusBarEnabled;
            set => Component.IsStatusBarEnabled = value;
        }

        public bool ShouldRenderConferenceAnnouncement {
            get => Component.ShouldRenderConferenceAnnouncement;
            set => Component.ShouldRenderConferenceAnnouncement = value;
        }

        /// <summary>
        /// Each method here only forwards. The module turns the call into a named script method
        /// call.
        /// </summary>
        public void Refresh()
        {
            Component.Refresh();
        }

        public void ResetBusyCursor()
        {
            Component.ResetBusyCursor();
        }

        public void StartLoading(string loadingMessage)
        {
            Component.StartLoading(loadingMessage);
        }

        public void StopLoading()
        {
            Component.StopLoading();
        }

        public void SetInitialState()
        {
            Component.SetInitialState();
        }

        /// <summary>
        /// CreateInnerView also calls the module's LoadInnerView, passing the ids it generates.
        /// </summary>
        public void LoadInnerView(string viewName)
        {
            Component.LoadInnerView(viewName);
        }

        /// <summary>
        /// The adapter does not cache the child panes; each read asks the module again.
        /// </summary>
        public ITopPaneViewModule TopPane
        {
            get => Component.TopPane;
        }

        public IConferenceAnnouncementViewModule ConferenceAnnouncement
        {
            get => Component.ConferenceAnnouncement;
        }

        public IStatusBarViewModule StatusBar
        {
            get => Component.StatusBar;
        }

    }

    /// <summary>
    /// Declares no members of its own; everything it offers comes from DialogConfiguration.
    /// </summary>
    internal class ServerPageViewDialogConfiguration : DialogConfiguration  { }

}
