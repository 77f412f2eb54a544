/*
 * Bridges the license message script to .NET. The nested Properties object is the native object
 * the script calls. Its single method raises AcknowledgedChanged with the flag it receives.
 */
using ServiceStudio.View;
using ReactViewControl;
using BridaNia.Internal.Db;

namespace ServiceStudio.WebViewImplementation 
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IMobileAppLicenseMessageViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IMobileAppLicenseMessageViewModule
    {
    }

    public class MobileAppLicenseMessageViewModule : ViewModuleContainer, IMobileAppLicenseMessageViewModuleReact
    {
		internal interface IProperties
		{
			void AcknowledgedChanged(bool hasAcknowledged);
		}
		private class Properties : IProperties
		{
			protected MobileAppLicenseMessageViewModule Owner { get; }

			public Properties(MobileAppLicenseMessageViewModule owner) => this.Owner = owner;
			/// <summary>
			/// Passes hasAcknowledged on as received. With no subscribers the call does nothing.
			/// </summary>
			public void AcknowledgedChanged(bool hasAcknowledged) { Owner.AcknowledgedChanged?.Invoke(hasAcknowledged); }
		}

        public virtual IMobileAppLicenseMessageView View => GetViewAdapter("");
        private IMobileAppLicenseMessageView view;
        /// <summary>
        /// Built lazily and cached, so the viewName given first is kept.
        /// </summary>
        internal IMobileAppLicenseMessageView GetViewAdapter(string viewName) => view ?? (view = new MobileAppLicenseMessageViewAdapter(this, viewName));

        public event MobileAppLicenseMessageViewAcknowledgedChangedEventHandler AcknowledgedChanged;

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/MobileAppLicenseMessage.view.js";
        protected override string NativeObjectName => "MobileAppLicenseMessageView";
        protected override string ModuleName => "MobileAppLicenseMessage.view";
        protected override object CreateNativeObject() => new Properties(this);
        /// <summary>
        /// The one event name matches the single Properties method.
        /// </summary>
        protected override string[] Events => new [] {"acknowledgedChanged"};
    }
}
