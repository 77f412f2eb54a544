/*
 * Native app build callbacks: the view pulls configurations, build status, build types, the latest
 * build and the install link, asks handlers to generate iOS or Android apps, and reports help,
 * link and message dismissal clicks. Each signing file, the iOS certificate, the provisioning
 * profile and the Android keystore, has an upload click, a clear click and a filename getter.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate Configurations NativeAppsViewGetConfigurationsEventHandler();

    /// <summary>
    /// Returns a boolean from generating with the given iOS configuration; the Android delegate
    /// below has the same shape.
    /// </summary>
    public delegate bool NativeAppsViewGenerateAppIOSEventHandler(NativeAppIOSConfiguration config);

    public delegate bool NativeAppsViewGenerateAppAndroidEventHandler(NativeAppAndroidConfiguration config);

    public delegate void NativeAppsViewDownloadInstallationLinkClickedEventHandler();

    public delegate void NativeAppsViewConfiguringAndroidHelpClickedEventHandler();

    public delegate void NativeAppsViewConfiguringIOSHelpClickedEventHandler();

    public delegate void NativeAppsViewGeneratingAppsHelpClickedEventHandler();

    public delegate string NativeAppsViewGetInstallLinkEventHandler();

    public delegate BuildStatusInfo NativeAppsViewGetBuildStatusInfoEventHandler();

    public delegate BuildTypesInfo NativeAppsViewGetBuildTypesInfoEventHandler();

    public delegate void NativeAppsViewAutomaticallyGeneratedBuildsLinkClickedEventHandler();

    public delegate void NativeAppsViewIosCertificateUploadButtonClickedEventHandler();

    public delegate void NativeAppsViewIosCertificateClearButtonClickedEventHandler();

    /// <summary>
    /// All three signing-file filename getters return UpdateFilename.
    /// </summary>
    public delegate UpdateFilename NativeAppsViewGetIosCertificateFilenameEventHandler();

    public delegate void NativeAppsViewIosProvisioningProfileUploadButtonClickedEventHandler();

    public delegate void NativeAppsViewIosProvisioningProfileClearButtonClickedEventHandler();

    public delegate UpdateFilename NativeAppsViewGetIosProvisioningProfileFilenameEventHandler();

    public delegate void NativeAppsViewAndroidKeystoreUploadButtonClickedEventHandler();

    public delegate void NativeAppsViewAndroidKeystoreUploadClearButtonClickedEventHandler();

    public delegate UpdateFilename NativeAppsViewGetAndroidKeystoreFilenameEventHandler();

    public delegate LatestBuildInfo NativeAppsViewGetLatestBuildInfoEventHandler();

    /// <summary>
    /// Dismissal identifies the message by string id.
    /// </summary>
    public delegate void NativeAppsViewMessageDismissedEventHandler(string id);
}
