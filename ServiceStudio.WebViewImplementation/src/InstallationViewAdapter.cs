/*
 * Adapts the installation progress module to the IInstallationView contract by forwarding every
 * event subscription, property access and call to the wrapped Component. The events fire when the
 * module's nested Properties object relays a script callback, so a handler added here is attached
 * directly to the module's own event. Property values live on the module, and the three functions
 * become script method calls or evaluations there.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Dialog width in pixels for this view; height and the minimum sizes are not overridden here.
    /// </summary>
    class InstallationViewDialogConfiguration : Framework.DialogConfiguration
    {
        public override int Width => 840;
    }

    class InstallationViewAdapter : ViewAdapter<IInstallationViewModuleReact>, IInstallationView
    {
        /// <summary>
        /// The view is cast to the framework's ExtendedReactView so that the base constructor
        /// taking a whole view is used instead of the module overload.
        /// </summary>
        public InstallationViewAdapter(InstallationView view)
            : base((Framework.ExtendedReactView)view)
        {
        }

        /// <summary>
        /// InstallationViewModule.GetViewAdapter uses this overload, passing itself and a view
        /// name; viewName is null when omitted.
        /// </summary>
        public InstallationViewAdapter(IInstallationViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {
        }

        public IInstallationView View => this;

        #region Events

        /// <summary>
        /// Add and remove go straight to the module's event, so a handler is removed only by
        /// passing the same delegate that was added.
        /// </summary>
        public event InstallationViewCustomizeAppClickedEventHandler CustomizeAppClicked
        {
            add { Component.CustomizeAppClicked += value; }
            remove { Component.CustomizeAppClicked -= value; }
        }

        public event InstallationViewOpenInBrowserClickedEventHandler OpenInBrowserClicked
        {
            add { Component.OpenInBrowserClicked += value; }
            remove { Component.OpenInBrowserClicked -= value; }
        }

        public event InstallationViewLivePreviewClickedEventHandler LivePreviewClicked
        {
            add { Component.LivePreviewClicked += value; }
            remove { Component.LivePreviewClicked -= value; }
        }

        public event InstallationViewDocumentationLinkClickedEventHandler DocumentationLinkClicked
        {
            add { Component.DocumentationLinkClicked += value; }
            remove { Component.DocumentationLinkClicked -= value; }
        }

        public event InstallationViewLogVideoEventEventHandler LogVideoEvent
        {
            add { Component.LogVideoEvent += value; }
            remove { Component.LogVideoEvent -= value; }
        }

        public event InstallationViewLogVideoErrorEventHandler LogVideoError
        {
            add { Component.LogVideoError += value; }
            remove { Component.LogVideoError -= value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads and writes the module's auto-property; the module's PropertiesValues list reports
        /// it under the name applicationName.
        /// </summary>
        public string ApplicationName { get => Component.ApplicationName; set => Component.ApplicationName = value; }

        public string VideoUrl { get => Component.VideoUrl; set => Component.VideoUrl = value; }

        public bool ShowDocumentationLink { get => Component.ShowDocumentationLink; set => Component.ShowDocumentationLink = value; }

        public bool ShowLivePreviewLink { get => Component.ShowLivePreviewLink; set => Component.ShowLivePreviewLink = value; }

        #endregion

        #region Functions

        public void UpdatePercentage(double value) => Component.UpdatePercentage(value);

        public void InstallationFinished() => Component.InstallationFinished();

        /// <summary>
        /// Returns whatever the script's getTimeLeft evaluates to, read as a double.
        /// </summary>
        public double GetTimeLeft() => Component.GetTimeLeft();

        #endregion

        /// <summary>
        /// Explicit IWebView member, so callers holding that interface get the base ViewName.
        /// </summary>
        string IWebView.ViewName
        {
            get
            {
                return this.ViewName;
            }
        }
    }
}
