/*
 * Adapts the license message control or module to its view interface. It forwards
 * AcknowledgedChanged to the base adapter's Component.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// It declares no overrides, so every dialog setting comes from the base configuration.
    /// </summary>
    class MobileAppLicenseMessageViewDialogConfiguration : DialogConfiguration
    {
    }
    internal class MobileAppLicenseMessageViewAdapter : ViewAdapter<IMobileAppLicenseMessageViewModuleReact>, IMobileAppLicenseMessageView
    {
        public MobileAppLicenseMessageViewAdapter(MobileAppLicenseMessageView view) : base(view)
        {
        }
        public MobileAppLicenseMessageViewAdapter(IMobileAppLicenseMessageViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public IMobileAppLicenseMessageView View => this;
        public event MobileAppLicenseMessageViewAcknowledgedChangedEventHandler AcknowledgedChanged { add => Component.AcknowledgedChanged += value; remove => Component.AcknowledgedChanged -= value; }

        string IWebView.ViewName { get { return this.ViewName; } }
    }
}
