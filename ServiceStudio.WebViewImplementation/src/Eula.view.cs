/*
 * Builds the host side of the license agreement script module. It loads Eula.view.js and sends the
 * License text to the script as its only initial property, "license". The script can raise just
 * one event, isLicenseReadChanged. The Properties object from CreateNativeObject forwards that
 * event as a bool to the module's IsLicenseReadChanged handlers. An adapter is created on first
 * request and cached, which gives callers the IEulaView form.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.View;

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IEulaViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IEulaViewModule
    {
    }

    public class EulaViewModule : ViewModuleContainer, IEulaViewModuleReact
    {
        /// <summary>
        /// Cached adapter. The view name from the first GetViewAdapter call stays with it.
        /// </summary>
        private IEulaView view;

        /// <summary>
        /// Requests the adapter with an empty name, or returns the one already cached.
        /// </summary>
        public virtual IEulaView View => GetViewAdapter(string.Empty);

        internal IEulaView GetViewAdapter(string viewName)
        {
            return this.view ??
                (this.view = new EulaViewAdapter(this, viewName));
        }
        /// <summary>
        /// Raised only from Properties.IsLicenseReadChanged.
        /// </summary>
        public event EulaViewIsLicenseReadChangedEventHandler IsLicenseReadChanged;

        /// <summary>
        /// The script receives this value as "license" each time PropertiesValues is read.
        /// </summary>
        public string License { get; set; }

        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/Eula.view.js"; }
        }

        protected override string NativeObjectName
        {
            get { return "EulaView"; }
        }

        protected override string ModuleName
        {
            get { return "Eula.view"; }
        }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            // The single event name matches IProperties.IsLicenseReadChanged in camel case.
            get { return new string[] {@"isLicenseReadChanged"}; }
        }

        protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
        {
            get { return new System.Collections.Generic.KeyValuePair<string, object>[] {new System.Collections.Generic.KeyValuePair<string, object>("license", this.License)}; }
        }

        internal interface IProperties
        {
            void IsLicenseReadChanged(bool isAccepted);

        }

        private class Properties : IProperties
        {
            protected EulaViewModule Owner { get; }

            public Properties(EulaViewModule owner)
            {
                this.Owner = owner;
            }

            public void IsLicenseReadChanged(bool isAccepted)
            {
                // The bool from the script is passed on unchanged. Nothing happens when no handler
                // is attached.
                this.Owner.IsLicenseReadChanged?.Invoke(isAccepted);
            }
        }
    }
}
