/*
 * Connects a script-rendered view for generating native Android and iOS apps to the C# host. Host
 * code calls the Refresh methods, each of which asks the ExecutionEngine to run a named function
 * in the generated script. In the other direction, the script calls methods on the Properties
 * object from CreateNativeObject. Each such call raises the module event of the same name, so
 * subscribers either supply data (build status, configurations, filenames, install link) or react
 * to clicks. Host code reaches the module through the adapter cached in the view field.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface INativeAppsViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.INativeAppsViewModule
    {
    }

    public class NativeAppsViewModule : ViewModuleContainer, INativeAppsViewModuleReact
    {
        /// <summary>
        /// Null until GetViewAdapter first runs; after that it always holds the one adapter that
        /// View returns.
        /// </summary>
        private INativeAppsView view;
        /// <summary>
        /// The adapter is cached on first use, so only the first view name is kept.
        /// </summary>
        public virtual INativeAppsView View => GetViewAdapter("");

        /// <summary>
        /// Builds the adapter only when the field is still null. For example, a first call with
        /// "Apps" creates an adapter named "Apps", and a later read of View returns that same
        /// adapter rather than one built with the empty name.
        /// </summary>
        internal INativeAppsView GetViewAdapter(string viewName)
        {
            return view ??= new NativeAppsViewAdapter(this, viewName);
        }
        
        /// <summary>
        /// Nothing in this class raises these events directly; each one fires only when the script
        /// calls the matching Properties method. With no subscriber, the Properties fallbacks
        /// decide what the script receives.
        /// </summary>
        public event NativeAppsViewGeneratingAppsHelpClickedEventHandler GeneratingAppsHelpClicked;
        public event NativeAppsViewGetBuildStatusInfoEventHandler GetBuildStatusInfo;
        public event NativeAppsViewGetConfigurationsEventHandler GetConfigurations;
        public event NativeAppsViewConfiguringAndroidHelpClickedEventHandler ConfiguringAndroidHelpClicked;
        public event NativeAppsViewConfiguringIOSHelpClickedEventHandler ConfiguringIOSHelpClicked;
        public event NativeAppsViewAndroidKeystoreUploadButtonClickedEventHandler AndroidKeystoreUploadButtonClicked;
        public event NativeAppsViewAndroidKeystoreUploadClearButtonClickedEventHandler AndroidKeystoreUploadClearButtonClicked;
        public event NativeAppsViewIosCertificateUploadButtonClickedEventHandler IosCertificateUploadButtonClicked;
        public event NativeAppsViewIosCertificateClearButtonClickedEventHandler IosCertificateClearButtonClicked;
        public event NativeAppsViewIosProvisioningProfileUploadButtonClickedEventHandler IosProvisioningProfileUploadButtonClicked;
        public event NativeAppsViewIosProvisioningProfileClearButtonClickedEventHandler IosProvisioningProfileClearButtonClicked;
        public event NativeAppsViewGetLatestBuildInfoEventHandler GetLatestBuildInfo;
        public event NativeAppsViewGetInstallLinkEventHandler GetInstallLink;
        public event NativeAppsViewGetAndroidKeystoreFilenameEventHandler GetAndroidKeystoreFilename;
        public event NativeAppsViewGetIosCertificateFilenameEventHandler GetIosCertificateFilename;
        public event NativeAppsViewGetIosProvisioningProfileFilenameEventHandler GetIosProvisioningProfileFilename;
        public event NativeAppsViewGenerateAppAndroidEventHandler GenerateAppAndroid;
        public event NativeAppsViewGenerateAppIOSEventHandler GenerateAppIOS;
        public event NativeAppsViewGetBuildTypesInfoEventHandler GetBuildTypesInfo;
        public event NativeAppsViewDownloadInstallationLinkClickedEventHandler DownloadInstallationLinkClicked;
        public event NativeAppsViewAutomaticallyGeneratedBuildsLinkClickedEventHandler AutomaticallyGeneratedBuildsLinkClicked;
        public event NativeAppsViewMessageDismissedEventHandler MessageDismissed;

        /// <summary>
        /// Each Refresh method sends only a function name to the script and passes no arguments, so
        /// the script must fetch fresh data itself, usually by calling back into a getter such as
        /// GetInstallLink. The name string has to match a function exported by the generated
        /// script.
        /// </summary>
        public void RefreshInstallLink()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshInstallLink");
        }

        public void RefreshConfigurations()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshConfigurations");
        }
        
        /// <summary>
        /// The Android and iOS configuration refreshes use their own script function names,
        /// separate from refreshConfigurations, so a caller can redraw one platform without asking
        /// the script to reload both.
        /// </summary>
        public void RefreshAndroidConfiguration()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshAndroidConfiguration");
        }

        public void RefreshIOSConfiguration()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshIOSConfiguration");
        }

        public void RefreshAndroidKeystoreFilename()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshAndroidKeystoreFilename");
        }

        public void RefreshIosCertificateFilename()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshIosCertificateFilename");
        }

        public void RefreshIosProvisioningProfileFilename()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshIosProvisioningProfileFilename");
        }

        public void RefreshBuildStatus()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshBuildStatus");
        }

        /// <summary>
        /// Like the others, this returns nothing and does not wait for a result from the script.
        /// </summary>
        public void RefreshLatestBuildInfo()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshLatestBuildInfo");
        }

        /// <summary>
        /// This path, NativeObjectName, ModuleName and Events must match the generated script; a
        /// mismatch silently breaks the bridge.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/NativeApps.view.js";

        /// <summary>
        /// Here the native object name carries a View suffix that the module name lacks, so neither
        /// string can be derived from the other; each must be copied exactly.
        /// </summary>
        protected override string NativeObjectName => "NativeAppsView";
        protected override string ModuleName => "NativeApps.view";
        /// <summary>
        /// The new Properties instance keeps only a reference to this module and reads the events
        /// each time it is called. Handlers attached after this object is created are therefore
        /// still invoked.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }
        /// <summary>
        /// Order and spelling must mirror the event names the script raises; each name maps to the
        /// IProperties method of the same name.
        /// </summary>
        protected override string[]? Events { get; } = { "generatingAppsHelpClicked", "getBuildStatusInfo", "getConfigurations", "configuringAndroidHelpClicked", "configuringIOSHelpClicked", "androidKeystoreUploadButtonClicked", "androidKeystoreUploadClearButtonClicked", "iosCertificateUploadButtonClicked", "iosCertificateClearButtonClicked", "iosProvisioningProfileUploadButtonClicked", "iosProvisioningProfileClearButtonClicked", "getLatestBuildInfo", "getInstallLink", "getAndroidKeystoreFilename", "getIosCertificateFilename", "getIosProvisioningProfileFilename", "generateAppAndroid", "generateAppIOS", "getBuildTypesInfo", "downloadInstallationLinkClicked", "automaticallyGeneratedBuildsLinkClicked", "messageDismissed" };

        /// <summary>
        /// The methods are either getters that hand data to the script or void notifications for
        /// user actions. Adding one means adding an event on the module, an implementation in
        /// Properties and a name in Events; skip any of these and the call is not wired.
        /// </summary>
        internal interface IProperties
        {
            void GeneratingAppsHelpClicked();

            BuildStatusInfo GetBuildStatusInfo();

            Configurations GetConfigurations();

            void ConfiguringAndroidHelpClicked();

            void ConfiguringIOSHelpClicked();

            void AndroidKeystoreUploadButtonClicked();

            void AndroidKeystoreUploadClearButtonClicked();

            void IosCertificateUploadButtonClicked();

            void IosCertificateClearButtonClicked();

            void IosProvisioningProfileUploadButtonClicked();

            void IosProvisioningProfileClearButtonClicked();

            LatestBuildInfo GetLatestBuildInfo();

            string? GetInstallLink();

            UpdateFilename GetAndroidKeystoreFilename();

            UpdateFilename GetIosCertificateFilename();

            UpdateFilename GetIosProvisioningProfileFilename();

            /// <summary>
            /// The returned flag tells the script whether the build request was accepted; it is
            /// false when no handler is attached.
            /// </summary>
            bool GenerateAppAndroid(NativeAppAndroidConfiguration config);

            /// <summary>
            /// Behaves like GenerateAppAndroid: the script gets false when nothing handles the iOS
            /// build.
            /// </summary>
            bool GenerateAppIOS(NativeAppIOSConfiguration config);

            BuildTypesInfo GetBuildTypesInfo();

            void DownloadInstallationLinkClicked();

            void AutomaticallyGeneratedBuildsLinkClicked();

            /// <summary>
            /// Apart from the two generate methods, this is the only notification that carries an
            /// argument from the script.
            /// </summary>
            void MessageDismissed(string id);
        }

        /// <summary>
        /// Object exposed to the script. When nothing is subscribed, methods do nothing and getters
        /// return default values instead of throwing.
        /// </summary>
        private class Properties : IProperties
        {
            /// <summary>
            /// The back reference through which every Properties method reaches the module's
            /// events; it is set once in the constructor.
            /// </summary>
            protected NativeAppsViewModule Owner { get; }
            
            public Properties(NativeAppsViewModule owner)
            {
                Owner = owner;
            }

            public void GeneratingAppsHelpClicked()
            {
                Owner.GeneratingAppsHelpClicked?.Invoke();
            }

            public BuildStatusInfo GetBuildStatusInfo()
            {
                // With no handler, value types reach the script as their defaults and reference
                // types as null.
                return Owner.GetBuildStatusInfo?.Invoke() ?? default;
            }

            /// <summary>
            /// The result comes from a single handler call; if several handlers are subscribed, the
            /// script receives only the last handler's return value.
            /// </summary>
            public Configurations GetConfigurations()
            {
                return Owner.GetConfigurations?.Invoke() ?? default;
            }

            public void ConfiguringAndroidHelpClicked()
            {
                Owner.ConfiguringAndroidHelpClicked?.Invoke();
            }

            public void ConfiguringIOSHelpClicked()
            {
                Owner.ConfiguringIOSHelpClicked?.Invoke();
            }

            public void AndroidKeystoreUploadButtonClicked()
            {
                Owner.AndroidKeystoreUploadButtonClicked?.Invoke();
            }

            public void AndroidKeystoreUploadClearButtonClicked()
            {
                Owner.AndroidKeystoreUploadClearButtonClicked?.Invoke();
            }

            public void IosCertificateUploadButtonClicked()
            {
                Owner.IosCertificateUploadButtonClicked?.Invoke();
            }

            public void IosCertificateClearButtonClicked()
            {
                Owner.IosCertificateClearButtonClicked?.Invoke();
            }

            public void IosProvisioningProfileUploadButtonClicked()
            {
                Owner.IosProvisioningProfileUploadButtonClicked?.Invoke();
            }

            public void IosProvisioningProfileClearButtonClicked()
            {
                Owner.IosProvisioningProfileClearButtonClicked?.Invoke();
            }

            public LatestBuildInfo GetLatestBuildInfo()
            {
                return Owner.GetLatestBuildInfo?.Invoke() ?? default;
            }

            /// <summary>
            /// The return type is already nullable, so this getter needs no default fallback, and
            /// with no handler the script receives null.
            /// </summary>
            public string? GetInstallLink()
            {
                return Owner.GetInstallLink?.Invoke();
            }

            /// <summary>
            /// All three filename getters share the UpdateFilename return type and the same
            /// fallback. Each answers a separate Refresh...Filename call made by the host.
            /// </summary>
            public UpdateFilename GetAndroidKeystoreFilename()
            {
                return Owner.GetAndroidKeystoreFilename?.Invoke() ?? default;
            }

            public UpdateFilename GetIosCertificateFilename()
            {
                return Owner.GetIosCertificateFilename?.Invoke() ?? default;
            }

            public UpdateFilename GetIosProvisioningProfileFilename()
            {
                return Owner.GetIosProvisioningProfileFilename?.Invoke() ?? default;
            }

            public bool GenerateAppAndroid(NativeAppAndroidConfiguration config)
            {
                // No handler means the build is reported as not started.
                return Owner.GenerateAppAndroid?.Invoke(config) ?? default;
            }

            /// <summary>
            /// The configuration object is passed to the handler as received from the script, with
            /// no checks here.
            /// </summary>
            public bool GenerateAppIOS(NativeAppIOSConfiguration config)
            {
                return Owner.GenerateAppIOS?.Invoke(config) ?? default;
            }

            public BuildTypesInfo GetBuildTypesInfo()
            {
                // The same fallback rule as the other getters applies: with no subscriber the
                // script gets the default BuildTypesInfo.
                return Owner.GetBuildTypesInfo?.Invoke() ?? default;
            }

            public void DownloadInstallationLinkClicked()
            {
                Owner.DownloadInstallationLinkClicked?.Invoke();
            }

            public void AutomaticallyGeneratedBuildsLinkClicked()
            {
                Owner.AutomaticallyGeneratedBuildsLinkClicked?.Invoke();
            }

            public void MessageDismissed(string id)
            {
                // The id comes from the script as given and is passed on unchanged.
                Owner.MessageDismissed?.Invoke(id);
            }
        }
    }
}
