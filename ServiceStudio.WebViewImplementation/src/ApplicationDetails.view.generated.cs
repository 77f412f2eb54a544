/*
 * Implements the .NET side of the Application Details React module: ApplicationDetailsViewModule
 * holds the host's event handlers and property values, and a private Properties object receives
 * the script callbacks. Each callback on Properties raises the matching module event and turns a
 * missing subscriber into the return type's default. Data flows the other way in two ways.
 * PropertiesValues packs the seven property values under camelCase keys. ApplicationDetailsChanged
 * and ShowErrorOnNativeAppPanel ask the ExecutionEngine to run the script method of that name. The
 * adapter is created lazily and cached, and the nativeApps child module is fetched through
 * GetOrAddChildView.
 */
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation
{
    using ServiceStudio.View;

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IApplicationDetailsViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IApplicationDetailsViewModule
    {
    }

    /// <summary>
    /// Application Details
    /// </summary>
    public class ApplicationDetailsViewModule : ViewModuleContainer, IApplicationDetailsViewModuleReact, ServiceStudio.View.IApplicationDetailsViewModule
    {
        #region IApplicationDetailsViewModuleReact

        /// <summary>
        /// Cache for the adapter built by GetViewAdapter. It is null until the first call and is
        /// never reassigned afterwards.
        /// </summary>
        private IApplicationDetailsView view;

        /// <summary>
        /// Virtual, so a subclass can supply another adapter. By default it requests the adapter
        /// with an empty view name, which only takes effect if this is the first request.
        /// </summary>
        public virtual IApplicationDetailsView View => this.GetViewAdapter("");

        /// <summary>
        /// Auxiliary method to create the adapter to be used by other
        /// wrapper systems, taking into consideration the possibility of
        /// subviews being defined in the target application view. Creating
        /// multiple adapters of this type is guaranteed to return the same
        /// adapter.
        /// </summary>
        internal IApplicationDetailsView GetViewAdapter(string viewName)
        {
            // The null-coalescing assignment builds the adapter once, and later calls return the
            // cached one and ignore their viewName. For example, GetViewAdapter("a") followed by
            // GetViewAdapter("b") yields the adapter created with "a" both times.
            return this.view ?? (this.view = new ApplicationDetailsViewAdapter(this, viewName));
        }

        /// <summary>
        /// Field-like events: the adapter's accessors add handlers to these, and Properties reads
        /// them as delegates so it can invoke them and use their return values.
        /// </summary>
        public event ApplicationDetailsViewGetApplicationDetailsEventHandler GetApplicationDetails;
        public event ApplicationDetailsViewModuleActionClickedEventHandler ModuleActionClicked;
        public event ApplicationDetailsViewNotifyIsCreatingModuleChangedEventHandler NotifyIsCreatingModuleChanged;
        public event ApplicationDetailsViewAddDependencyClickedEventHandler AddDependencyClicked;
        public event ApplicationDetailsViewOpenDependencyClickedEventHandler OpenDependencyClicked;
        public event ApplicationDetailsViewCreateModuleClickedEventHandler CreateModuleClicked;
        public event ApplicationDetailsViewEditApplicationClickedEventHandler EditApplicationClicked;
        public event ApplicationDetailsViewDeleteApplicationClickedEventHandler DeleteApplicationClicked;
        public event ApplicationDetailsViewDownloadApplicationClickedEventHandler DownloadApplicationClicked;
        public event ApplicationDetailsViewConvertToServiceClickedEventHandler ConvertToServiceClicked;
        public event ApplicationDetailsViewOpenInBrowserClickedEventHandler OpenInBrowserClicked;
        public event ApplicationDetailsViewHomeLinkClickedEventHandler HomeLinkClicked;
        public event ApplicationDetailsViewHomeModuleBecameVisibleEventHandler HomeModuleBecameVisible;
        public event ApplicationDetailsViewGetNativeAppBuilderUrlEventHandler GetNativeAppBuilderUrl;
        public event ApplicationDetailsViewSelectedTabChangedEventHandler SelectedTabChanged;
        public event ApplicationDetailsViewOpenAppEventHandler OpenApp;
        public event ApplicationDetailsViewOpenDocEventHandler OpenDoc;
        public event ApplicationDetailsViewTogglePWAEventHandler TogglePWA;
        public event ApplicationDetailsViewGetPwaAppUrlEventHandler GetPwaAppUrl;
        /// <summary>
        /// Plain auto-properties with no change notification of their own. PropertiesValues reads
        /// their current values each time it is evaluated.
        /// </summary>
        public bool IsHomeLinkVisible { get; set; }

        public bool IsReadOnly { get; set; }

        public ApplicationKind ApplicationKind { get; set; }

        public string NativeAppBuilderFrameName { get; set; }

        public string ServerName { get; set; }

        public bool IsDistributionPanelAvailable { get; set; }

        public bool IsDistributionPanelSelected { get; set; }

        public void ApplicationDetailsChanged()
        {
            // Passes only this module and the script method name, with no arguments. The details
            // themselves are available to script through the getApplicationDetails callback
            // handled by Properties.
            base.ExecutionEngine.ExecuteMethod(this, "applicationDetailsChanged");
        }

        public void ShowErrorOnNativeAppPanel()
        {
            base.ExecutionEngine.ExecuteMethod(this, "showErrorOnNativeAppPanel");
        }

        #endregion

        #region Submodules accessed from ReactJS

        /// <summary>
        /// Each read goes through GetOrAddChildView with the key nativeApps. The child is typed as
        /// NativeAppsViewModule but exposed through the INativeAppsViewModule interface.
        /// </summary>
        public ServiceStudio.View.INativeAppsViewModule NativeApps => 
            this.GetOrAddChildView<NativeAppsViewModule>("nativeApps");

        #endregion

        #region ReactJS integration

        /// <summary>
        /// Path of the generated script file for this module, kept next to ModuleName and
        /// NativeObjectName below.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/ApplicationDetails.view.js";

        protected override string NativeObjectName => "ApplicationDetailsView";

        protected override string ModuleName => "ApplicationDetails.view";

        /// <summary>
        /// Returns a new Properties wrapper around this module on each call. The wrapper holds
        /// nothing but its owner, so every instance raises the same module events.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Callback names in camelCase, one per IProperties member and in the same order, for
        /// example getApplicationDetails for GetApplicationDetails. A new array is built each time
        /// the property is read.
        /// </summary>
        protected override string[] Events => new[]
        {
            "getApplicationDetails",
            "moduleActionClicked",
            "notifyIsCreatingModuleChanged",
            "addDependencyClicked",
            "openDependencyClicked",
            "createModuleClicked",
            "editApplicationClicked",
            "deleteApplicationClicked",
            "downloadApplicationClicked",
            "convertToServiceClicked",
            "openInBrowserClicked",
            "homeLinkClicked",
            "homeModuleBecameVisible",
            "getNativeAppBuilderUrl",
            "selectedTabChanged",
            "openApp",
            "openDoc",
            "togglePWA",
            "getPwaAppUrl"
        };

        /// <summary>
        /// Snapshot of the seven properties under their camelCase keys, rebuilt on every read.
        /// Values such as the bools and ApplicationKind are boxed into object, so later property
        /// changes do not show up in an array already taken.
        /// </summary>
        protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues => new[]
        {
            new System.Collections.Generic.KeyValuePair<string, object>("isHomeLinkVisible", this.IsHomeLinkVisible)
            , new System.Collections.Generic.KeyValuePair<string, object>("isReadOnly", this.IsReadOnly)
            , new System.Collections.Generic.KeyValuePair<string, object>("applicationKind", this.ApplicationKind)
            , new System.Collections.Generic.KeyValuePair<string, object>("nativeAppBuilderFrameName", this.NativeAppBuilderFrameName)
            , new System.Collections.Generic.KeyValuePair<string, object>("serverName", this.ServerName)
            , new System.Collections.Generic.KeyValuePair<string, object>("isDistributionPanelAvailable", this.IsDistributionPanelAvailable)
            , new System.Collections.Generic.KeyValuePair<string, object>("isDistributionPanelSelected", this.IsDistributionPanelSelected)
        };

        /// <summary>
        /// The callback surface implemented by Properties. Each member corresponds to the module
        /// event of the same name.
        /// </summary>
        internal interface IProperties
        {
            ServiceStudio.View.ApplicationDetails GetApplicationDetails();

            void ModuleActionClicked(string moduleKey, ServiceStudio.View.ActionType actionType);

            void NotifyIsCreatingModuleChanged(bool newValue);

            void AddDependencyClicked();

            void OpenDependencyClicked(string dependencyKey);

            bool CreateModuleClicked(string moduleName, ServiceStudio.View.NewModuleType moduleType);

            void EditApplicationClicked();

            void DeleteApplicationClicked();

            void DownloadApplicationClicked();

            void ConvertToServiceClicked();

            void OpenInBrowserClicked();

            void HomeLinkClicked();

            void HomeModuleBecameVisible();

            string GetNativeAppBuilderUrl();

            void SelectedTabChanged(string newTabId, ServiceStudio.View.TelemetrySystemEvent data);

            void OpenApp();

            void OpenDoc(double helpId);

            void TogglePWA(bool value);

            string GetPwaAppUrl();
        }

        /// <summary>
        /// Private implementation of IProperties whose members do nothing but relay each call to
        /// the matching event on Owner.
        /// </summary>
        private class Properties : IProperties
        {
            protected ApplicationDetailsViewModule Owner { get; }

            public Properties(ApplicationDetailsViewModule owner)
            {
                this.Owner = owner;
            }

            public ServiceStudio.View.ApplicationDetails GetApplicationDetails()
            {
                // With no subscriber, the null-conditional invoke yields nothing and ?? default
                // supplies default(ApplicationDetails), so the caller receives that value instead
                // of an exception.
                return (this.Owner.GetApplicationDetails?.Invoke() ?? default);
            }

            public void ModuleActionClicked(string moduleKey, ServiceStudio.View.ActionType actionType)
            {
                this.Owner.ModuleActionClicked?.Invoke(moduleKey, actionType);
            }

            public void NotifyIsCreatingModuleChanged(bool newValue)
            {
                this.Owner.NotifyIsCreatingModuleChanged?.Invoke(newValue);
            }

            public void AddDependencyClicked()
            {
                this.Owner.AddDependencyClicked?.Invoke();
            }

            public void OpenDependencyClicked(string dependencyKey)
            {
                this.Owner.OpenDependencyClicked?.Invoke(dependencyKey);
            }

            public bool CreateModuleClicked(string moduleName, ServiceStudio.View.NewModuleType moduleType)
            {
                // Without a subscriber the result is false. With several subscribers, the bool
                // from the last handler in the invocation list is returned.
                return (this.Owner.CreateModuleClicked?.Invoke(moduleName, moduleType) ?? default);
            }

            public void EditApplicationClicked()
            {
                this.Owner.EditApplicationClicked?.Invoke();
            }

            public void DeleteApplicationClicked()
            {
                this.Owner.DeleteApplicationClicked?.Invoke();
            }

            public void DownloadApplicationClicked()
            {
                this.Owner.DownloadApplicationClicked?.Invoke();
            }

            public void ConvertToServiceClicked()
            {
                this.Owner.ConvertToServiceClicked?.Invoke();
            }

            public void OpenInBrowserClicked()
            {
                this.Owner.OpenInBrowserClicked?.Invoke();
            }

            public void HomeLinkClicked()
            {
                this.Owner.HomeLinkClicked?.Invoke();
            }

            public void HomeModuleBecameVisible()
            {
                this.Owner.HomeModuleBecameVisible?.Invoke();
            }

            public string GetNativeAppBuilderUrl()
            {
                // Returns null when nobody is subscribed, for example before the host attaches its
                // handler. With several subscribers, the last handler's string is used.
                return this.Owner.GetNativeAppBuilderUrl?.Invoke() ?? default;
            }

            public void SelectedTabChanged(string newTabId, ServiceStudio.View.TelemetrySystemEvent data)
            {
                this.Owner.SelectedTabChanged?.Invoke(newTabId, data);
            }

            public void OpenApp()
            {
                this.Owner.OpenApp?.Invoke();
            }

            /// <summary>
            /// helpId arrives as a double and is handed unchanged to the OpenDoc handlers.
            /// </summary>
            public void OpenDoc(double helpId)
            {
                this.Owner.OpenDoc?.Invoke(helpId);
            }

            public void TogglePWA(bool value)
            {
                this.Owner.TogglePWA?.Invoke(value);
            }

            public string GetPwaAppUrl()
            {
                // Same rule as GetNativeAppBuilderUrl: null with no subscribers, otherwise the
                // last handler's string.
                return this.Owner.GetPwaAppUrl?.Invoke() ?? default;
            }
        }
        #endregion
    }
}
