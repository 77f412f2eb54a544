/*
 * A view control built over a new EulaViewModule. It forwards the license text and the
 * read-changed event to that module. It also offers an adapter as IEulaView, created on first use
 * and then reused.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.WebViewImplementation.Framework;
    public class EulaView : ExtendedReactView, IEulaViewModule
    {

        private IEulaView view;

        /// <summary>
        /// The adapter is created once, over this whole view, and then reused.
        /// </summary>
        public IEulaView View =>
                    this.view  ?? (view = new EulaViewAdapter(this));

        public EulaView() : base(new EulaViewModule())
        {
        }

        /// <summary>
        /// The cast always succeeds because the only constructor passes an EulaViewModule to the
        /// base.
        /// </summary>
        protected new EulaViewModule MainModule => (EulaViewModule)base.MainModule;

        public event EulaViewIsLicenseReadChangedEventHandler IsLicenseReadChanged
        {
            // Handlers are stored on the module, which raises them when the script reports a
            // change.
            add => MainModule.IsLicenseReadChanged += value;
            remove => MainModule.IsLicenseReadChanged -= value;
        }

        public string License
        {
            get => this.MainModule.License;
            set => this.MainModule.License = value;
        }
    }
}
