/*
 * Control that hosts the native-apps script module. The constructor creates a NativeAppsViewModule
 * as the main module, and the rest of the class forwards to it. Each event accessor adds or
 * removes the handler directly on that module, and each Refresh method calls the module method of
 * the same name. View wraps this control in a NativeAppsViewAdapter the first time it is read and
 * caches it.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class NativeAppsView : ExtendedReactView, INativeAppsViewModule
    {
        private INativeAppsView view;
        /// <summary>
        /// Created lazily once and then reused, so every caller of View shares the same adapter
        /// instance.
        /// </summary>
        public INativeAppsView View => view ??= new NativeAppsViewAdapter(this);

        /// <summary>
        /// The module passed here is the one MainModule later casts to, so it must stay a
        /// NativeAppsViewModule.
        /// </summary>
        public NativeAppsView() : base(new NativeAppsViewModule())
        {
        }
        
        /// <summary>
        /// Hides the base property with a typed version; the cast holds because the constructor
        /// always supplies a NativeAppsViewModule.
        /// </summary>
        protected new NativeAppsViewModule MainModule => (NativeAppsViewModule) base.MainModule;
        
        /// <summary>
        /// Handlers are stored on the module, not on this control, so a handler must be removed
        /// with the same delegate instance that was added.
        /// </summary>
        public event NativeAppsViewGeneratingAppsHelpClickedEventHandler GeneratingAppsHelpClicked
        {
            add => MainModule.GeneratingAppsHelpClicked += value;
            remove => MainModule.GeneratingAppsHelpClicked -= value;
        }

        /// <summary>
        /// Like the other Get events, subscribing here only forwards to MainModule; what the module
        /// does with the handler result lies in NativeAppsViewModule.
        /// </summary>
        public event NativeAppsViewGetBuildStatusInfoEventHandler GetBuildStatusInfo
        {
            add => MainModule.GetBuildStatusInfo += value;
            remove => MainModule.GetBuildStatusInfo -= value;
        }

        public event NativeAppsViewGetConfigurationsEventHandler GetConfigurations
        {
            add => MainModule.GetConfigurations += value;
            remove => MainModule.GetConfigurations -= value;
        }

        public event NativeAppsViewConfiguringAndroidHelpClickedEventHandler ConfiguringAndroidHelpClicked
        {
            add => MainModule.ConfiguringAndroidHelpClicked += value;
            remove => MainModule.ConfiguringAndroidHelpClicked -= value;
        }

        public event NativeAppsViewConfiguringIOSHelpClickedEventHandler ConfiguringIOSHelpClicked
        {
            add => MainModule.ConfiguringIOSHelpClicked += value;
            remove => MainModule.ConfiguringIOSHelpClicked -= value;
        }

        /// <summary>
        /// The upload and clear events for the keystore, certificate and provisioning profile come
        /// in pairs, each forwarded separately to the module.
        /// </summary>
        public event NativeAppsViewAndroidKeystoreUploadButtonClickedEventHandler AndroidKeystoreUploadButtonClicked
        {
            add => MainModule.AndroidKeystoreUploadButtonClicked += value;
            remove => MainModule.AndroidKeystoreUploadButtonClicked -= value;
        }

        public event NativeAppsViewAndroidKeystoreUploadClearButtonClickedEventHandler AndroidKeystoreUploadClearButtonClicked
        {
            add => MainModule.AndroidKeystoreUploadClearButtonClicked += value;
            remove => MainModule.AndroidKeystoreUploadClearButtonClicked -= value;
        }

        public event NativeAppsViewIosCertificateUploadButtonClickedEventHandler IosCertificateUploadButtonClicked
        {
            add => MainModule.IosCertificateUploadButtonClicked += value;
            remove => MainModule.IosCertificateUploadButtonClicked -= value;
        }

        public event NativeAppsViewIosCertificateClearButtonClickedEventHandler IosCertificateClearButtonClicked
        {
            add => MainModule.IosCertificateClearButtonClicked += value;
            remove => MainModule.IosCertificateClearButtonClicked -= value;
        }

        public event NativeAppsViewIosProvisioningProfileUploadButtonClickedEventHandler IosProvisioningProfileUploadButtonClicked
        {
            add => MainModule.IosProvisioningProfileUploadButtonClicked += value;
            remove => MainModule.IosProvisioningProfileUploadButtonClicked -= value;
        }

        public event NativeAppsViewIosProvisioningProfileClearButtonClickedEventHandler IosProvisioningProfileClearButtonClicked
        {
            add => MainModule.IosProvisioningProfileClearButtonClicked += value;
            remove => MainModule.IosProvisioningProfileClearButtonClicked -= value;
        }

        public event NativeAppsViewGetLatestBuildInfoEventHandler GetLatestBuildInfo
        {
            add => MainModule.GetLatestBuildInfo += value;
            remove => MainModule.GetLatestBuildInfo -= value;
        }

        public event NativeAppsViewGetInstallLinkEventHandler GetInstallLink
        {
            add => MainModule.GetInstallLink += value;
            remove => MainModule.GetInstallLink -= value;
        }

        /// <summary>
        /// The three filename events match RefreshAndroidKeystoreFilename,
        /// RefreshIosCertificateFilename and RefreshIosProvisioningProfileFilename below.
        /// </summary>
        public event NativeAppsViewGetAndroidKeystoreFilenameEventHandler GetAndroidKeystoreFilename
        {
            add => MainModule.GetAndroidKeystoreFilename += value;
            remove => MainModule.GetAndroidKeystoreFilename -= value;
        }

        public event NativeAppsViewGetIosCertificateFilenameEventHandler GetIosCertificateFilename
        {
            add => MainModule.GetIosCertificateFilename += value;
            remove => MainModule.GetIosCertificateFilename -= value;
        }

        public event NativeAppsViewGetIosProvisioningProfileFilenameEventHandler GetIosProvisioningProfileFilename
        {
            add => MainModule.GetIosProvisioningProfileFilename += value;
            remove => MainModule.GetIosProvisioningProfileFilename -= value;
        }

        /// <summary>
        /// The Android and iOS generate events are separate, so each platform needs its own
        /// subscriber.
        /// </summary>
        public event NativeAppsViewGenerateAppAndroidEventHandler GenerateAppAndroid
        {
            add => MainModule.GenerateAppAndroid += value;
            remove => MainModule.GenerateAppAndroid -= value;
        }

        public event NativeAppsViewGenerateAppIOSEventHandler GenerateAppIOS
        {
            add => MainModule.GenerateAppIOS += value;
            remove => MainModule.GenerateAppIOS -= value;
        }

        public event NativeAppsViewGetBuildTypesInfoEventHandler GetBuildTypesInfo
        {
            add => MainModule.GetBuildTypesInfo += value;
            remove => MainModule.GetBuildTypesInfo -= value;
        }

        public event NativeAppsViewDownloadInstallationLinkClickedEventHandler DownloadInstallationLinkClicked
        {
            add => MainModule.DownloadInstallationLinkClicked += value;
            remove => MainModule.DownloadInstallationLinkClicked -= value;
        }

        public event NativeAppsViewAutomaticallyGeneratedBuildsLinkClickedEventHandler AutomaticallyGeneratedBuildsLinkClicked
        {
            add => MainModule.AutomaticallyGeneratedBuildsLinkClicked += value;
            remove => MainModule.AutomaticallyGeneratedBuildsLinkClicked -= value;
        }

        public event NativeAppsViewMessageDismissedEventHandler MessageDismissed
        {
            add => MainModule.MessageDismissed += value;
            remove => MainModule.MessageDismissed -= value;
        }

        /// <summary>
        /// Every Refresh method here forwards to the module without adding logic, so any change in
        /// behavior belongs in NativeAppsViewModule.
        /// </summary>
        public void RefreshInstallLink() 
        {
            MainModule.RefreshInstallLink();
        }
        
        public void RefreshConfigurations() 
        {
            MainModule.RefreshConfigurations();
        }
        
        public void RefreshAndroidConfiguration() 
        {
            MainModule.RefreshAndroidConfiguration();
        }
        
        public void RefreshIOSConfiguration() 
        {
            MainModule.RefreshIOSConfiguration();
        }
        
        public void RefreshAndroidKeystoreFilename() 
        {
            MainModule.RefreshAndroidKeystoreFilename();
        }
        
        public void RefreshIosCertificateFilename() 
        {
            MainModule.RefreshIosCertificateFilename();
        }
        
        public void RefreshIosProvisioningProfileFilename() 
        {
            MainModule.RefreshIosProvisioningProfileFilename();
        }
        
        public void RefreshBuildStatus() 
        {
            MainModule.RefreshBuildStatus();
        }
        
        public void RefreshLatestBuildInfo() 
        {
            MainModule.RefreshLatestBuildInfo();
        }
    }
}
