using ServiceStudio.Commands;
using ServiceStudio.Presenter.EnvironmentSettings;
using ServiceStudio.Properties;
using ServiceStudio.Services;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.Platform;
using ServiceStudio.Model.ModelExceptions;
using System.Windows;
using BridaNia.ObjectKeys;
using System.Windows.Controls;
using BridaNia.ServiceStudio.Plugins;
using BridaNia.ServiceStudio.ModelIntegration.Packaging;
using BridaNia.ServiceStudio.ModelIntegration;
using BridaNia.ServiceStudio.ModelIntegration.Generation;
using ServiceStudio.Integration.Logging;
using ServiceStudio.AI;
using ServiceStudio.Presenter.Commands;
using static BridaNia.ServiceStudio.ModelIntegration.CommitData;
using ServiceStudio.Model;
using BridaNia.ServiceStudio.ModelIntegration.ObjectState;
using ServiceStudio.Util;
using BridaNia.ServiceStudio.FaultHandling;
using BridaNia.ServiceStudio.Common.Support;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// New Commit console with a webview.
    /// </summary>
    public class ActivityPanePresenterNew : AbstractPresenter, IActivityPaneCommandTarget
    {
        public ActivityPanePresenterNew(string id, IBottomPanePresenter parentPresenter, IDebuggerPaneView view) : base(id, parentPresenter as AbstractPresenter, MergeContext.None, view)
        {
            // The cast assumes every view handed in also implements IWebView; a view that doesn't
            // will make construction throw an InvalidCastException.
            ServiceStudio.View.IWebView webview = (ServiceStudio.View.IWebView)view;
            // The page is loaded once, here in the constructor, so the web view has content from
            // the moment the pane is created.
            webview.Load();
        }

        /// <summary>
        /// When true, the list is limited to the commits of the current module.
        /// </summary>
        public bool ShowOnlyCommitsOfCurrentESpace { get; set; }

        /// <summary>
        /// Refresh requests are accepted and ignored; forceRefresh has no effect.
        /// </summary>
        public void WakeRefreshThread(bool forceRefresh) { }

    }

}
