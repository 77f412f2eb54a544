/*
 * Adapts the right pane module to the IRightPaneView interface that presenters use. Every member
 * forwards to Component cast to IRightPaneViewModule, so event subscriptions land on the module's
 * own events. The dialog configuration keeps all base DialogConfiguration values.
 */
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.Presenter;
using WebViewControl;
using System.Web;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation {
    class RightPaneViewDialogConfiguration : DialogConfiguration {
    }

    class RightPaneViewAdapter : ViewAdapter<IRightPaneViewModuleReact>, IRightPaneView {
        public RightPaneViewAdapter(RightPaneView view) : base(view) {}
        /// <summary>
        /// The view name defaults to null here, while the module's GetViewAdapter passes an empty
        /// string.
        /// </summary>
        public RightPaneViewAdapter(IRightPaneViewModuleReact module, string viewName = null) : base(module, viewName) {}
        public IRightPaneView View { get { return this; } }
        /// <summary>
        /// If Component does not implement IRightPaneViewModule, the as cast yields null and
        /// subscribing throws NullReferenceException.
        /// </summary>
        public event RightPaneViewGetPanesHeightEventHandler GetPanesHeight { add { (Component as IRightPaneViewModule).GetPanesHeight += value; } remove { (Component as IRightPaneViewModule).GetPanesHeight -= value; } }
        public event RightPaneViewPanesHeightChangedEventHandler PanesHeightChanged { add { (Component as IRightPaneViewModule).PanesHeightChanged += value; } remove { (Component as IRightPaneViewModule).PanesHeightChanged -= value; } }
        public void RefreshPanesHeight() { (Component as IRightPaneViewModule).RefreshPanesHeight(); }
        public ITreeAggregatorViewModule TreeAggregator => (Component as IRightPaneViewModule).TreeAggregator;
        public IPropertiesPanelViewModule PropertiesPanel => (Component as IRightPaneViewModule).PropertiesPanel;
        string IWebView.ViewName => ViewName;
    }
}
