/*
 * Declares the native apps module for Android and iOS builds. The view raises Get events for build
 * status, configurations, build types, latest build details, the install link and the filenames of
 * the Android keystore, iOS certificate and provisioning profile. Each of those three files has a
 * paired upload event and clear event. Further events cover help links, generating an Android or
 * iOS app, download and automatically generated builds links, and dismissing a message. Each
 * Refresh method names one of these pieces of data, so the host can target a single part rather
 * than the whole view.
 */
namespace ServiceStudio.View;

public interface INativeAppsViewModule
{
    INativeAppsView View { get; }

    event NativeAppsViewGeneratingAppsHelpClickedEventHandler GeneratingAppsHelpClicked;
    event NativeAppsViewGetBuildStatusInfoEventHandler GetBuildStatusInfo;
    event NativeAppsViewGetConfigurationsEventHandler GetConfigurations;
    event NativeAppsViewConfiguringAndroidHelpClickedEventHandler ConfiguringAndroidHelpClicked;
    event NativeAppsViewConfiguringIOSHelpClickedEventHandler ConfiguringIOSHelpClicked;
    event NativeAppsViewAndroidKeystoreUploadButtonClickedEventHandler AndroidKeystoreUploadButtonClicked;
    event NativeAppsViewAndroidKeystoreUploadClearButtonClickedEventHandler AndroidKeystoreUploadClearButtonClicked;
    event NativeAppsViewIosCertificateUploadButtonClickedEventHandler IosCertificateUploadButtonClicked;
    event NativeAppsViewIosCertificateClearButtonClickedEventHandler IosCertificateClearButtonClicked;
    event NativeAppsViewIosProvisioningProfileUploadButtonClickedEventHandler IosProvisioningProfileUploadButtonClicked;
    event NativeAppsViewIosProvisioningProfileClearButtonClickedEventHandler IosProvisioningProfileClearButtonClicked;
    event NativeAppsViewGetLatestBuildInfoEventHandler GetLatestBuildInfo;
    event NativeAppsViewGetInstallLinkEventHandler GetInstallLink;
    event NativeAppsViewGetAndroidKeystoreFilenameEventHandler GetAndroidKeystoreFilename;
    event NativeAppsViewGetIosCertificateFilenameEventHandler GetIosCertificateFilename;
    event NativeAppsViewGetIosProvisioningProfileFilenameEventHandler GetIosProvisioningProfileFilename;
    event NativeAppsViewGenerateAppAndroidEventHandler GenerateAppAndroid;
    event NativeAppsViewGenerateAppIOSEventHandler GenerateAppIOS;
    event NativeAppsViewGetBuildTypesInfoEventHandler GetBuildTypesInfo;
    event NativeAppsViewDownloadInstallationLinkClickedEventHandler DownloadInstallationLinkClicked;
    event NativeAppsViewAutomaticallyGeneratedBuildsLinkClickedEventHandler AutomaticallyGeneratedBuildsLinkClicked;
    event NativeAppsViewMessageDismissedEventHandler MessageDismissed;

    void RefreshInstallLink();

    void RefreshConfigurations();

    void RefreshAndroidConfiguration();

    void RefreshIOSConfiguration();

    void RefreshAndroidKeystoreFilename();

    void RefreshIosCertificateFilename();

    void RefreshIosProvisioningProfileFilename();

    /// <summary>
    /// Build status and latest build info have their own refresh calls, apart from the
    /// configuration and filename refreshes.
    /// </summary>
    void RefreshBuildStatus();

    void RefreshLatestBuildInfo();
}
