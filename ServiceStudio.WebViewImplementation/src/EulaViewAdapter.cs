/*
 * Presents an EULA module or view as IEulaView. It forwards the IsLicenseReadChanged subscription
 * and the License value to the Component from the ViewAdapter base. The adapter holds no fields of
 * its own, so it and the module share the same handlers and text.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    class EulaViewAdapter : ViewAdapter<IEulaViewModuleReact>, IEulaView
    {

        public EulaViewAdapter(EulaView view) : base(view)
        {
        }

        /// <summary>
        /// Reached from EulaViewModule.GetViewAdapter, which passes the module and its view name.
        /// </summary>
        public EulaViewAdapter(IEulaViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public IEulaView View => this;

        public event EulaViewIsLicenseReadChangedEventHandler IsLicenseReadChanged
        {
            add => Component.IsLicenseReadChanged += value;
            remove => Component.IsLicenseReadChanged -= value;
        }

        public string License
        {
            get => Component.License;
            set => Component.License = value;
        }

        /// <summary>
        /// Maps IWebView.ViewName to the name kept by the base.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
