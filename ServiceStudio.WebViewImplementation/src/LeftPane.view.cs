/*
 * Wraps the left pane module in a view control and in an adapter. LeftPaneView builds its own
 * LeftPaneViewModule and forwards its events, refresh call and Tools property to it, so handlers
 * attached on the view are stored on the module's events. LeftPaneViewAdapter performs the same
 * forwarding through its Component, built either from a LeftPaneView or from a module plus view
 * name.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    #region Avalonia View classes

    #region LeftPaneView class
    public class LeftPaneView : ExtendedReactView, ILeftPaneViewModule
    {
        private ILeftPaneView view;

        /// <summary>
        /// Built on first access around this view and cached afterwards.
        /// </summary>
        public ILeftPaneView View { get { return view ?? (view = new LeftPaneViewAdapter(this)); } }

        public LeftPaneView()
            : base(new LeftPaneViewModule())
        {

        }
        /// <summary>
        /// The cast holds because the constructor always hands the base a LeftPaneViewModule.
        /// </summary>
        protected LeftPaneViewModule MainModule { get { return (LeftPaneViewModule)base.MainModule; } }

        public event LeftPaneViewGetLeftPaneStateEventHandler GetLeftPaneState
        {
            // Handlers are stored on the module's event, where Properties raises them.
            add { MainModule.GetLeftPaneState += value; }
            remove { MainModule.GetLeftPaneState -= value; }
        }
        public event LeftPaneViewLeftPaneCollapsedToggledEventHandler LeftPaneCollapsedToggled
        {
            add { MainModule.LeftPaneCollapsedToggled += value; }
            remove { MainModule.LeftPaneCollapsedToggled -= value; }
        }
        public void RefreshLeftPaneState()
        {
            MainModule.RefreshLeftPaneState();
        }
        public IToolsViewModule Tools { get { return MainModule.Tools; } }
    }
    #endregion

    #region LeftPaneViewDialogConfiguration class
    /// <summary>
    /// Overrides nothing, so the base DialogConfiguration settings apply.
    /// </summary>
    class LeftPaneViewDialogConfiguration : DialogConfiguration
    {
    }
    #endregion
    #endregion

    #region View Adapter classes
    class LeftPaneViewAdapter : ViewAdapter<ILeftPaneViewModuleReact>, ILeftPaneView
    {
        #region Constructor
        public LeftPaneViewAdapter(LeftPaneView view)
            : base(view)
        {

        }
        /// <summary>
        /// viewName defaults to null; LeftPaneViewModule itself passes an empty string.
        /// </summary>
        public LeftPaneViewAdapter(ILeftPaneViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {

        }
        #endregion

        #region Implementation of ILeftPaneView
        /// <summary>
        /// The adapter serves as its own ILeftPaneView.
        /// </summary>
        public ILeftPaneView View { get { return this; } }
        #endregion
        #region Implementation of ILeftPaneViewModule
        public event LeftPaneViewGetLeftPaneStateEventHandler GetLeftPaneState
        {
            // Component is cast to ILeftPaneViewModule because the events are declared there, not
            // on the JS-facing interface; RefreshLeftPaneState below needs no cast.
            add { ((ILeftPaneViewModule)this.Component).GetLeftPaneState += value; }
            remove { ((ILeftPaneViewModule)this.Component).GetLeftPaneState -= value; }
        }
        public event LeftPaneViewLeftPaneCollapsedToggledEventHandler LeftPaneCollapsedToggled
        {
            add { ((ILeftPaneViewModule)this.Component).LeftPaneCollapsedToggled += value; }
            remove { ((ILeftPaneViewModule)this.Component).LeftPaneCollapsedToggled -= value; }
        }
        public void RefreshLeftPaneState()
        {
            this.Component.RefreshLeftPaneState();
        }
        /// <summary>
        /// Returns whatever Tools module the wrapped component exposes.
        /// </summary>
        public IToolsViewModule Tools { get { return ((ILeftPaneViewModule)this.Component).Tools; } }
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
