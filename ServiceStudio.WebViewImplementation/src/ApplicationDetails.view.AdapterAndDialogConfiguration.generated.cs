/*
 * Exposes the Application Details web view through the ServiceStudio.View.IApplicationDetailsView
 * contract by delegating every member to a script-backed module held as Component. The adapter
 * keeps no state of its own. Each event accessor attaches or detaches the caller's handler
 * directly on the Component's event, each property reads or writes the Component's value, and each
 * method call is passed straight through. A handler added through the adapter therefore lands in
 * the same invocation list as one added on the module itself, and removing it through either path
 * removes it. The dialog configuration class adds nothing to its DialogConfiguration base.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

// --- Generative Types
//   ApplicationDetailsViewModuleActionClickedEventHandler : (moduleKey : Text, actionType : ActionType) : Void
//   ApplicationDetailsViewNotifyIsCreatingModuleChangedEventHandler : (newValue : Boolean) : Void
//   ApplicationDetailsViewAddDependencyClickedEventHandler : () : Void
//   ApplicationDetailsViewOpenDependencyClickedEventHandler : (dependencyKey : Text) : Void
//   ApplicationDetailsViewCreateModuleClickedEventHandler : (moduleName : Text, moduleType : NewModuleType) : Boolean
//   ApplicationDetailsViewEditApplicationClickedEventHandler : () : Void
//   ApplicationDetailsViewDeleteApplicationClickedEventHandler : () : Void
//   ApplicationDetailsViewDownloadApplicationClickedEventHandler : () : Void
//   ApplicationDetailsViewConvertToServiceClickedEventHandler : () : Void
//   ApplicationDetailsViewOpenInBrowserClickedEventHandler : () : Void
//   ApplicationDetailsViewHomeLinkClickedEventHandler : () : Void
//   ApplicationDetailsViewHomeModuleBecameVisibleEventHandler : () : Void
//   ApplicationDetailsViewGetNativeAppBuilderUrlEventHandler : () : Text
//   ApplicationDetailsViewSelectedTabChangedEventHandler : (newTabId : Text, data : TelemetrySystemEvent) : Void
//   ApplicationDetailsViewOpenAppEventHandler : () : Void
//   ApplicationDetailsViewOpenDocEventHandler : (helpId : Decimal) : Void
//   ApplicationDetailsViewTogglePWAEventHandler : (value : Boolean) : Void
//   ApplicationDetailsViewGetPwaAppUrlEventHandler : () : Text
//   ApplicationDetailsViewModule : IApplicationDetailsViewModule
//   ApplicationDetailsView : IApplicationDetailsView

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Application Details
    /// </summary>
    internal class ApplicationDetailsViewDialogConfiguration : DialogConfiguration
    {
        /// <summary>
        /// Sets nothing beyond what the DialogConfiguration base constructor does.
        /// </summary>
        public ApplicationDetailsViewDialogConfiguration()
        {
        }
    }

    /// <summary>
    /// Application Details
    /// </summary>
    internal class ApplicationDetailsViewAdapter : ViewAdapter<IApplicationDetailsViewModuleReact>, ServiceStudio.View.IApplicationDetailsView
    {
        #region Constructors

        /// <summary>
        /// Passes the view to the ViewAdapter base constructor unchanged and initialises nothing
        /// else here.
        /// </summary>
        public ApplicationDetailsViewAdapter(ApplicationDetailsView view)
            : base(view)
        {
        }

        /// <summary>
        /// Used by ApplicationDetailsViewModule.GetViewAdapter, which passes itself as the module
        /// along with the requested view name. viewName is null when omitted, and both arguments go
        /// to the base unchanged.
        /// </summary>
        public ApplicationDetailsViewAdapter(IApplicationDetailsViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {
        }

        #endregion Constructors

        #region IApplicationDetailsView

        /// <summary>
        /// Returns the adapter itself, because the adapter already implements
        /// IApplicationDetailsView, so callers get no separate object.
        /// </summary>
        public IApplicationDetailsView View => this;

        /// <summary>
        /// The explicit add/remove accessors mean the adapter holds no delegate field. Subscribing
        /// here adds the handler to ApplicationDetailsViewModule.GetApplicationDetails, whose
        /// invoker in Properties returns the default ApplicationDetails when nobody is subscribed.
        /// </summary>
        public event ApplicationDetailsViewGetApplicationDetailsEventHandler GetApplicationDetails
        {
            add     { this.Component.GetApplicationDetails += value; }
            remove  { this.Component.GetApplicationDetails -= value; }
        }
        public event ApplicationDetailsViewModuleActionClickedEventHandler ModuleActionClicked
        {
            add     { this.Component.ModuleActionClicked += value; }
            remove  { this.Component.ModuleActionClicked -= value; }
        }
        public event ApplicationDetailsViewNotifyIsCreatingModuleChangedEventHandler NotifyIsCreatingModuleChanged
        {
            add     { this.Component.NotifyIsCreatingModuleChanged += value; }
            remove  { this.Component.NotifyIsCreatingModuleChanged -= value; }
        }
        public event ApplicationDetailsViewAddDependencyClickedEventHandler AddDependencyClicked
        {
            add     { this.Component.AddDependencyClicked += value; }
            remove  { this.Component.AddDependencyClicked -= value; }
        }
        public event ApplicationDetailsViewOpenDependencyClickedEventHandler OpenDependencyClicked
        {
            add     { this.Component.OpenDependencyClicked += value; }
            remove  { this.Component.OpenDependencyClicked -= value; }
        }
        /// <summary>
        /// This event returns a value. The module invokes the delegate as a whole, so with several
        /// subscribers only the last handler's bool is returned, and with no subscribers the result
        /// is false.
        /// </summary>
        public event ApplicationDetailsViewCreateModuleClickedEventHandler CreateModuleClicked
        {
            add     { this.Component.CreateModuleClicked += value; }
            remove  { this.Component.CreateModuleClicked -= value; }
        }
        public event ApplicationDetailsViewEditApplicationClickedEventHandler EditApplicationClicked
        {
            add     { this.Component.EditApplicationClicked += value; }
            remove  { this.Component.EditApplicationClicked -= value; }
        }
        public event ApplicationDetailsViewDeleteApplicationClickedEventHandler DeleteApplicationClicked
        {
            add     { this.Component.DeleteApplicationClicked += value; }
            remove  { this.Component.DeleteApplicationClicked -= value; }
        }
        public event ApplicationDetailsViewDownloadApplicationClickedEventHandler DownloadApplicationClicked
        {
            add     { this.Component.DownloadApplicationClicked += value; }
            remove  { this.Component.DownloadApplicationClicked -= value; }
        }
        public event ApplicationDetailsViewConvertToServiceClickedEventHandler ConvertToServiceClicked
        {
            add     { this.Component.ConvertToServiceClicked += value; }
            remove  { this.Component.ConvertToServiceClicked -= value; }
        }
        public event ApplicationDetailsViewOpenInBrowserClickedEventHandler OpenInBrowserClicked
        {
            add     { this.Component.OpenInBrowserClicked += value; }
            remove  { this.Component.OpenInBrowserClicked -= value; }
        }
        public event ApplicationDetailsViewHomeLinkClickedEventHandler HomeLinkClicked
        {
            add     { this.Component.HomeLinkClicked += value; }
            remove  { this.Component.HomeLinkClicked -= value; }
        }
        public event ApplicationDetailsViewHomeModuleBecameVisibleEventHandler HomeModuleBecameVisible
        {
            add     { this.Component.HomeModuleBecameVisible += value; }
            remove  { this.Component.HomeModuleBecameVisible -= value; }
        }
        /// <summary>
        /// Follows the same return rule as CreateModuleClicked: the last subscriber's string is
        /// used, or null when there are none.
        /// </summary>
        public event ApplicationDetailsViewGetNativeAppBuilderUrlEventHandler GetNativeAppBuilderUrl
        {
            add     { this.Component.GetNativeAppBuilderUrl += value; }
            remove  { this.Component.GetNativeAppBuilderUrl -= value; }
        }
        /// <summary>
        /// The handler receives the new tab id together with a TelemetrySystemEvent, which the
        /// module passes on untouched.
        /// </summary>
        public event ApplicationDetailsViewSelectedTabChangedEventHandler SelectedTabChanged
        {
            add     { this.Component.SelectedTabChanged += value; }
            remove  { this.Component.SelectedTabChanged -= value; }
        }
        public event ApplicationDetailsViewOpenAppEventHandler OpenApp
        {
            add     { this.Component.OpenApp += value; }
            remove  { this.Component.OpenApp -= value; }
        }
        public event ApplicationDetailsViewOpenDocEventHandler OpenDoc
        {
            add     { this.Component.OpenDoc += value; }
            remove  { this.Component.OpenDoc -= value; }
        }
        public event ApplicationDetailsViewTogglePWAEventHandler TogglePWA
        {
            add     { this.Component.TogglePWA += value; }
            remove  { this.Component.TogglePWA -= value; }
        }
        /// <summary>
        /// Same rule again: the last subscriber's string, or null with no subscribers.
        /// </summary>
        public event ApplicationDetailsViewGetPwaAppUrlEventHandler GetPwaAppUrl
        {
            add     { this.Component.GetPwaAppUrl += value; }
            remove  { this.Component.GetPwaAppUrl -= value; }
        }
        /// <summary>
        /// Reads and writes the module's auto-property. The module reports this value under the key
        /// isHomeLinkVisible in PropertiesValues, and the adapter itself caches nothing.
        /// </summary>
        public bool IsHomeLinkVisible
        {
            get     { return this.Component.IsHomeLinkVisible; }
            set     { this.Component.IsHomeLinkVisible = value; }
        }
        public bool IsReadOnly
        {
            get     { return this.Component.IsReadOnly; }
            set     { this.Component.IsReadOnly = value; }
        }
        /// <summary>
        /// The enum value ends up boxed as an object under the key applicationKind when the module
        /// builds PropertiesValues.
        /// </summary>
        public ApplicationKind ApplicationKind
        {
            get     { return this.Component.ApplicationKind; }
            set     { this.Component.ApplicationKind = value; }
        }
        public string NativeAppBuilderFrameName
        {
            get     { return this.Component.NativeAppBuilderFrameName; }
            set     { this.Component.NativeAppBuilderFrameName = value; }
        }
        public string ServerName
        {
            get     { return this.Component.ServerName; }
            set     { this.Component.ServerName = value; }
        }
        public bool IsDistributionPanelAvailable
        {
            get     { return this.Component.IsDistributionPanelAvailable; }
            set     { this.Component.IsDistributionPanelAvailable = value; }
        }
        public bool IsDistributionPanelSelected
        {
            get     { return this.Component.IsDistributionPanelSelected; }
            set     { this.Component.IsDistributionPanelSelected = value; }
        }
        /// <summary>
        /// Calls the module, which asks its ExecutionEngine to run the script method
        /// applicationDetailsChanged with no arguments.
        /// </summary>
        public void ApplicationDetailsChanged()
        {
            this.Component.ApplicationDetailsChanged();
        }
        /// <summary>
        /// Same pattern as ApplicationDetailsChanged, targeting the script method
        /// showErrorOnNativeAppPanel.
        /// </summary>
        public void ShowErrorOnNativeAppPanel()
        {
            this.Component.ShowErrorOnNativeAppPanel();
        }
        /// <summary>
        /// Returns the module's nativeApps child, which the module fetches through
        /// GetOrAddChildView on each read rather than from a field of the adapter.
        /// </summary>
        public INativeAppsViewModule NativeApps => this.Component.NativeApps;

        /// <summary>
        /// Explicit implementation of IWebView.ViewName that surfaces the ViewName of the
        /// ViewAdapter base class.
        /// </summary>
        string ServiceStudio.View.IWebView.ViewName => this.ViewName;

        #endregion IApplicationDetailsView
    }
}
