/*
 * Exposes the Native Apps screen to the rest of the program as an INativeAppsView by forwarding
 * every member to the Component that the ViewAdapter base supplies. Each event subscription is
 * handed straight to the component's event of the same name, so handlers run when the component
 * raises them. Each Refresh call is passed on with no arguments. The adapter keeps no state of its
 * own beyond what the base holds, so two adapters over the same component share the same handlers.
 */
namespace ServiceStudio.WebViewImplementation
{
  using ServiceStudio.View;
  using ServiceStudio.WebViewImplementation.Framework;
  
  /// <summary>Native Apps web view.</summary>
  internal class NativeAppsViewAdapter : ViewAdapter<INativeAppsViewModuleReact>, INativeAppsView
  {
    /// <summary>
    /// Wraps a complete NativeAppsView. Every member below reaches the script side only through the
    /// Component this base call sets up.
    /// </summary>
    public NativeAppsViewAdapter(NativeAppsView view) :
      base(view)
    {
    }
    
    /// <summary>
    /// viewName may be left out and is then null. It goes unchanged to the base, and the explicit
    /// IWebView.ViewName at the end of the class returns it from there.
    /// </summary>
    public NativeAppsViewAdapter(INativeAppsViewModuleReact module, string viewName = null) :
      base(module, viewName)
    {
    }
    
    /// <summary>
    /// Returns this adapter itself, so code that asks a view for its View gets the same instance
    /// and the same event wiring back.
    /// </summary>
    public INativeAppsView View
    {
      get
      {
        return this;
      }
    }
    
    /// <summary>
    /// The add and remove accessors write to the component's event, not to a field here. Removing a
    /// handler therefore needs the same delegate instance that was added. Adding one twice makes it
    /// run twice per raise, by normal C# delegate rules.
    /// </summary>
    public event NativeAppsViewGeneratingAppsHelpClickedEventHandler GeneratingAppsHelpClicked
    {
      add
      {
        this.Component.GeneratingAppsHelpClicked += value;
      }
      remove
      {
        this.Component.GeneratingAppsHelpClicked -= value;
      }
    }
    
    public event NativeAppsViewGetBuildStatusInfoEventHandler GetBuildStatusInfo
    {
      add
      {
        this.Component.GetBuildStatusInfo += value;
      }
      remove
      {
        this.Component.GetBuildStatusInfo -= value;
      }
    }
    
    /// <summary>
    /// Uses the same pass-through pattern as every event in this class. A handler attached before
    /// the component is ready depends entirely on how the base provides Component.
    /// </summary>
    public event NativeAppsViewGetConfigurationsEventHandler GetConfigurations
    {
      add
      {
        this.Component.GetConfigurations += value;
      }
      remove
      {
        this.Component.GetConfigurations -= value;
      }
    }
    
    public event NativeAppsViewConfiguringAndroidHelpClickedEventHandler ConfiguringAndroidHelpClicked
    {
      add
      {
        this.Component.ConfiguringAndroidHelpClicked += value;
      }
      remove
      {
        this.Component.ConfiguringAndroidHelpClicked -= value;
      }
    }
    
    public event NativeAppsViewConfiguringIOSHelpClickedEventHandler ConfiguringIOSHelpClicked
    {
      add
      {
        this.Component.ConfiguringIOSHelpClicked += value;
      }
      remove
      {
        this.Component.ConfiguringIOSHelpClicked -= value;
      }
    }
    
    /// <summary>
    /// The upload and clear events for the Android keystore, iOS certificate and provisioning
    /// profile come in pairs. Each one forwards on its own, so a handler for one never sees the
    /// other.
    /// </summary>
    public event NativeAppsViewAndroidKeystoreUploadButtonClickedEventHandler AndroidKeystoreUploadButtonClicked
    {
      add
      {
        this.Component.AndroidKeystoreUploadButtonClicked += value;
      }
      remove
      {
        this.Component.AndroidKeystoreUploadButtonClicked -= value;
      }
    }
    
    public event NativeAppsViewAndroidKeystoreUploadClearButtonClickedEventHandler AndroidKeystoreUploadClearButtonClicked
    {
      add
      {
        this.Component.AndroidKeystoreUploadClearButtonClicked += value;
      }
      remove
      {
        this.Component.AndroidKeystoreUploadClearButtonClicked -= value;
      }
    }
    
    public event NativeAppsViewIosCertificateUploadButtonClickedEventHandler IosCertificateUploadButtonClicked
    {
      add
      {
        this.Component.IosCertificateUploadButtonClicked += value;
      }
      remove
      {
        this.Component.IosCertificateUploadButtonClicked -= value;
      }
    }
    
    public event NativeAppsViewIosCertificateClearButtonClickedEventHandler IosCertificateClearButtonClicked
    {
      add
      {
        this.Component.IosCertificateClearButtonClicked += value;
      }
      remove
      {
        this.Component.IosCertificateClearButtonClicked -= value;
      }
    }
    
    public event NativeAppsViewIosProvisioningProfileUploadButtonClickedEventHandler IosProvisioningProfileUploadButtonClicked
    {
      add
      {
        this.Component.IosProvisioningProfileUploadButtonClicked += value;
      }
      remove
      {
        this.Component.IosProvisioningProfileUploadButtonClicked -= value;
      }
    }
    
    public event NativeAppsViewIosProvisioningProfileClearButtonClickedEventHandler IosProvisioningProfileClearButtonClicked
    {
      add
      {
        this.Component.IosProvisioningProfileClearButtonClicked += value;
      }
      remove
      {
        this.Component.IosProvisioningProfileClearButtonClicked -= value;
      }
    }
    
    public event NativeAppsViewGetLatestBuildInfoEventHandler GetLatestBuildInfo
    {
      add
      {
        this.Component.GetLatestBuildInfo += value;
      }
      remove
      {
        this.Component.GetLatestBuildInfo -= value;
      }
    }
    
    public event NativeAppsViewGetInstallLinkEventHandler GetInstallLink
    {
      add
      {
        this.Component.GetInstallLink += value;
      }
      remove
      {
        this.Component.GetInstallLink -= value;
      }
    }
    
    /// <summary>
    /// The filename events here pair with RefreshAndroidKeystoreFilename,
    /// RefreshIosCertificateFilename and RefreshIosProvisioningProfileFilename below only by name.
    /// Nothing in this class links a refresh to its event.
    /// </summary>
    public event NativeAppsViewGetAndroidKeystoreFilenameEventHandler GetAndroidKeystoreFilename
    {
      add
      {
        this.Component.GetAndroidKeystoreFilename += value;
      }
      remove
      {
        this.Component.GetAndroidKeystoreFilename -= value;
      }
    }
    
    public event NativeAppsViewGetIosCertificateFilenameEventHandler GetIosCertificateFilename
    {
      add
      {
        this.Component.GetIosCertificateFilename += value;
      }
      remove
      {
        this.Component.GetIosCertificateFilename -= value;
      }
    }
    
    public event NativeAppsViewGetIosProvisioningProfileFilenameEventHandler GetIosProvisioningProfileFilename
    {
      add
      {
        this.Component.GetIosProvisioningProfileFilename += value;
      }
      remove
      {
        this.Component.GetIosProvisioningProfileFilename -= value;
      }
    }
    
    /// <summary>
    /// Android and iOS generation are separate events with separate handler types. A handler
    /// subscribed to one is never called for the other platform.
    /// </summary>
    public event NativeAppsViewGenerateAppAndroidEventHandler GenerateAppAndroid
    {
      add
      {
        this.Component.GenerateAppAndroid += value;
      }
      remove
      {
        this.Component.GenerateAppAndroid -= value;
      }
    }
    
    public event NativeAppsViewGenerateAppIOSEventHandler GenerateAppIOS
    {
      add
      {
        this.Component.GenerateAppIOS += value;
      }
      remove
      {
        this.Component.GenerateAppIOS -= value;
      }
    }
    
    public event NativeAppsViewGetBuildTypesInfoEventHandler GetBuildTypesInfo
    {
      add
      {
        this.Component.GetBuildTypesInfo += value;
      }
      remove
      {
        this.Component.GetBuildTypesInfo -= value;
      }
    }
    
    public event NativeAppsViewDownloadInstallationLinkClickedEventHandler DownloadInstallationLinkClicked
    {
      add
      {
        this.Component.DownloadInstallationLinkClicked += value;
      }
      remove
      {
        this.Component.DownloadInstallationLinkClicked -= value;
      }
    }
    
    public event NativeAppsViewAutomaticallyGeneratedBuildsLinkClickedEventHandler AutomaticallyGeneratedBuildsLinkClicked
    {
      add
      {
        this.Component.AutomaticallyGeneratedBuildsLinkClicked += value;
      }
      remove
      {
        this.Component.AutomaticallyGeneratedBuildsLinkClicked -= value;
      }
    }
    
    /// <summary>
    /// This is the last forwarded event. Every event in this class keeps the handler type the
    /// interface declares, with no wrapping or conversion.
    /// </summary>
    public event NativeAppsViewMessageDismissedEventHandler MessageDismissed
    {
      add
      {
        this.Component.MessageDismissed += value;
      }
      remove
      {
        this.Component.MessageDismissed -= value;
      }
    }
    
    /// <summary>
    /// The Refresh methods carry no data and return nothing. A caller learns nothing here about
    /// whether the component refreshed, and any new value must come back through the component's
    /// own events.
    /// </summary>
    public void RefreshInstallLink()
    {
      this.Component.RefreshInstallLink();
    }
    
    public void RefreshConfigurations()
    {
      this.Component.RefreshConfigurations();
    }
    
    public void RefreshAndroidConfiguration()
    {
      this.Component.RefreshAndroidConfiguration();
    }
    
    public void RefreshIOSConfiguration()
    {
      this.Component.RefreshIOSConfiguration();
    }
    
    public void RefreshAndroidKeystoreFilename()
    {
      this.Component.RefreshAndroidKeystoreFilename();
    }
    
    public void RefreshIosCertificateFilename()
    {
      this.Component.RefreshIosCertificateFilename();
    }
    
    public void RefreshIosProvisioningProfileFilename()
    {
      this.Component.RefreshIosProvisioningProfileFilename();
    }
    
    /// <summary>
    /// Forwards to the component exactly like the other Refresh methods. The order in which callers
    /// invoke these refreshes is left to them, since the adapter imposes none.
    /// </summary>
    public void RefreshBuildStatus()
    {
      this.Component.RefreshBuildStatus();
    }
    
    public void RefreshLatestBuildInfo()
    {
      this.Component.RefreshLatestBuildInfo();
    }
    
    /// <summary>
    /// This explicit implementation is reachable only through an IWebView reference. It returns the
    /// base's ViewName, so the name given to the second constructor is the one reported.
    /// </summary>
    string IWebView.ViewName
    {
      get
      {
        return ViewName;
      }
    }
  }
}
