/*
 * Exposes the mobile app license message as a control with one event. That event is forwarded to
 * the module created in the constructor.
 */
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation 
{
    public class MobileAppLicenseMessageView : ExtendedReactView, IMobileAppLicenseMessageViewModule
    {
		public IMobileAppLicenseMessageView View => view ?? (view = new MobileAppLicenseMessageViewAdapter(this));
		private IMobileAppLicenseMessageView view;

		public MobileAppLicenseMessageView() : base(new MobileAppLicenseMessageViewModule()) { }
		/// <summary>
		/// The cast holds because the constructor passes a MobileAppLicenseMessageViewModule to the
		/// base.
		/// </summary>
		protected new MobileAppLicenseMessageViewModule MainModule => (MobileAppLicenseMessageViewModule) base.MainModule;

		public event MobileAppLicenseMessageViewAcknowledgedChangedEventHandler AcknowledgedChanged
        {
            add => MainModule.AcknowledgedChanged += value;
            remove => MainModule.AcknowledgedChanged -= value;
        }
    }
}
