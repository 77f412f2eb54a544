/*
 * Keeps the installation view's state on the .NET side: plain properties, events that the script
 * raises through the Properties object, and three functions that call script methods by name
 * through ExecutionEngine. A single adapter wraps the module for IInstallationView callers.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IInstallationViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IInstallationViewModule
    {
    }

    public partial class InstallationViewModule : ViewModuleContainer, IInstallationViewModuleReact
    {
        private IInstallationView view;
        public virtual IInstallationView View => GetViewAdapter("");

        /// <summary>
        /// The adapter is created on the first call and cached in view; later calls return that
        /// same adapter even if they pass a different viewName.
        /// </summary>
        internal IInstallationView GetViewAdapter(string viewName) => view ??= new InstallationViewAdapter(this, viewName);

        #region Events

        /// <summary>
        /// Raised from the nested Properties object when the script calls the matching camel-case
        /// event; with no handler, the call does nothing.
        /// </summary>
        public event InstallationViewCustomizeAppClickedEventHandler CustomizeAppClicked;
        public event InstallationViewOpenInBrowserClickedEventHandler OpenInBrowserClicked;
        public event InstallationViewLivePreviewClickedEventHandler LivePreviewClicked;
        public event InstallationViewDocumentationLinkClickedEventHandler DocumentationLinkClicked;
        public event InstallationViewLogVideoEventEventHandler LogVideoEvent;
        public event InstallationViewLogVideoErrorEventHandler LogVideoError;

        #endregion

        #region Properties

        public string ApplicationName { get; set; }

        public string VideoUrl { get; set; }

        public bool ShowDocumentationLink { get; set; }

        public bool ShowLivePreviewLink { get; set; }

        #endregion

        #region Functions

        /// <summary>
        /// The script method names are camel-case literals and must match the function names in the
        /// Installation.view script.
        /// </summary>
        public void UpdatePercentage(double value) => ExecutionEngine.ExecuteMethod(this, "updatePercentage", value);

        public void InstallationFinished() => ExecutionEngine.ExecuteMethod(this, "installationFinished");

        public double GetTimeLeft() => ExecutionEngine.EvaluateMethod<double>(this, "getTimeLeft");

        #endregion
    }
}
