/*
 * Shows the activity pane in a web view, which starts loading when the presenter is constructed.
 */
using ServiceStudio.Commands;
using ServiceStudio.Properties;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using System.Windows;
using BridaNia.ObjectKeys;
using ServiceStudio.AI;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// New Commit console with a webview.
    /// </summary>
    public class ActivityPanePresenterNew : AbstractPresenter, IActivityPaneCommandTarget
    {
        /// <summary>
        /// If the parent presenter is not an AbstractPresenter, the as-cast passes null to the base
        /// instead of throwing.
        /// </summary>
        public ActivityPanePresenterNew(string id, IBottomPanePresenter parentPresenter, IDebuggerPaneView view) : base(id, parentPresenter as AbstractPresenter, MergeContext.None, view)
        {
            // The view must also implement IWebView, or this cast throws before Load runs.
            ServiceStudio.View.IWebView webview = (ServiceStudio.View.IWebView)view;
            webview.Load();
        }

        public bool ShowOnlyCommitsOfCurrentESpace { get; set; }

        public void WakeRefreshThread(bool forceRefresh) { }

    }

}
