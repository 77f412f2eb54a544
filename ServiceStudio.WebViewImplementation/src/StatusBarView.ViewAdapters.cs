/*
 * Gives the status bar view control and its module container each a lazily built adapter that
 * exposes them as IStatusBarView.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.View;
    using ServiceStudio.WebViewImplementation.Framework;

    /// <summary>
    /// Implementation of <see cref="IViewModule"/>
    /// </summary>
    public partial class StatusBarView : ExtendedReactView, ServiceStudio.View.IStatusBarViewModule
    {
        private ServiceStudio.View.IStatusBarView view;

        #region Properties

        public ServiceStudio.View.IStatusBarView View
        {
            // Built on first read and cached, so later reads get the same adapter.
            get { return view ?? (view = new StatusBarViewAdapter(this)); }
        }

        #endregion
    }

    /// <summary>
    /// Implementation of <see cref="IStatusBarViewModuleReact"/>
    /// </summary>
    public partial class StatusBarViewModule : ViewModuleContainer, IStatusBarViewModuleReact
    {
        private ServiceStudio.View.IStatusBarView view;

        #region Constructors

        #endregion

        public virtual IStatusBarView View
        {
            get { return GetViewAdapter(""); }
        }

        internal IStatusBarView GetViewAdapter(string viewName)
        {
            // Only the first call builds the adapter; later calls return it unchanged and keep the
            // first call's viewName.
            return view ?? (view = new StatusBarViewAdapter(this, viewName));
        }
    }
}
