/*
 * Wraps the licenses module in a view control and an adapter. LicensesView creates its own
 * LicensesViewModule and forwards event subscriptions to it, so handlers attached on the view are
 * raised from the module's Properties object. LicensesViewAdapter forwards the same events through
 * its Component, and LicensesViewDialogConfiguration fixes the dialog size.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    #region Avalonia View classes

    #region LicensesView class
    public class LicensesView : ExtendedReactView, ILicensesViewModule
    {
        private ILicensesView view;

        /// <summary>
        /// Created on first access around this view and cached afterwards.
        /// </summary>
        public ILicensesView View { get { return view ?? (view = new LicensesViewAdapter(this)); } }

        public LicensesView()
            : base(new LicensesViewModule())
        {

        }
        /// <summary>
        /// Safe to cast because the constructor passes a LicensesViewModule to the base.
        /// </summary>
        protected LicensesViewModule MainModule { get { return (LicensesViewModule)base.MainModule; } }

        public event LicensesViewGetLicensesEventHandler GetLicenses
        {
            // Subscriptions are kept on the module's event, not in this class.
            add { MainModule.GetLicenses += value; }
            remove { MainModule.GetLicenses -= value; }
        }
        public event LicensesViewCloseEventHandler Close
        {
            add { MainModule.Close += value; }
            remove { MainModule.Close -= value; }
        }
    }
    #endregion

    #region LicensesViewDialogConfiguration class
    class LicensesViewDialogConfiguration : DialogConfiguration
    {
        /// <summary>
        /// Fixed width of 800 and height of 600, overriding the base DialogConfiguration values.
        /// </summary>
        public override int Width { get { return 800; } }
        public override int Height { get { return 600; } }
    }
    #endregion
    #endregion

    #region View Adapter classes
    class LicensesViewAdapter : ViewAdapter<ILicensesViewModuleReact>, ILicensesView
    {
        #region Constructor
        /// <summary>
        /// Wraps a LicensesView directly; the other constructor wraps a bare module and an optional
        /// view name.
        /// </summary>
        public LicensesViewAdapter(LicensesView view)
            : base(view)
        {

        }
        public LicensesViewAdapter(ILicensesViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {

        }
        #endregion

        #region Implementation of ILicensesView
        public ILicensesView View { get { return this; } }
        #endregion
        #region Implementation of ILicensesViewModule
        public event LicensesViewGetLicensesEventHandler GetLicenses
        {
            // The cast is needed because the events are declared on ILicensesViewModule, not on
            // the JS-facing interface.
            add { ((ILicensesViewModule)this.Component).GetLicenses += value; }
            remove { ((ILicensesViewModule)this.Component).GetLicenses -= value; }
        }
        public event LicensesViewCloseEventHandler Close
        {
            add { ((ILicensesViewModule)this.Component).Close += value; }
            remove { ((ILicensesViewModule)this.Component).Close -= value; }
        }
        #endregion
        #region Implementation of  IWebView
        /// <summary>
        /// Explicitly maps IWebView.ViewName to the name inherited from ViewAdapter.
        /// </summary>
        string IWebView.ViewName { get { return ViewName; }}
        #endregion
    }
    #endregion
}
