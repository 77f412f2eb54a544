/*
 * Adapts a bottom-pane module to the IBottomPaneView interface by forwarding event subscriptions,
 * method calls and pane properties to the Component held by the ViewAdapter base. It can be built
 * from a BottomPaneView or from a module with an optional view name, and both are passed straight
 * to the base. Its only own state is a counter that gives each new find-results data grid a
 * distinct view name when it is registered as a module under Component.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    class BottomPaneViewAdapter : ViewAdapter<IBottomPaneViewModuleReact>, IBottomPaneView
    {
        public BottomPaneViewAdapter(BottomPaneView view) : base(view) {}
        public BottomPaneViewAdapter(IBottomPaneViewModuleReact module, string viewName = null) : base(module, viewName) { }

        /// <summary>
        /// Returns the adapter itself, because it already implements IBottomPaneView.
        /// </summary>
        public IBottomPaneView View => this;
        /// <summary>
        /// These event accessors keep no handler list of their own, so subscribing or unsubscribing
        /// acts directly on the matching event of Component.
        /// </summary>
        public event BottomPaneViewGetBottomPaneInfoEventHandler GetBottomPaneInfo
        {
            add => Component.GetBottomPaneInfo += value;
            remove => Component.GetBottomPaneInfo -= value;
        }

        public event BottomPaneViewIsCollapsedChangedEventHandler IsCollapsedChanged
        {
            add => Component.IsCollapsedChanged += value;
            remove => Component.IsCollapsedChanged -= value;
        }

        public event BottomPaneViewSelectedPaneChangedEventHandler SelectedPaneChanged
        {
            add => Component.SelectedPaneChanged += value;
            remove => Component.SelectedPaneChanged -= value;
        }

        public event BottomPaneViewClosePaneEventHandler ClosePane
        {
            add => Component.ClosePane += value;
            remove => Component.ClosePane -= value;
        }

        public event BottomPaneViewCloseAllFindResultsEventHandler CloseAllFindResults
        {
            add => Component.CloseAllFindResults += value;
            remove => Component.CloseAllFindResults -= value;
        }

        /// <summary>
        /// Counts the find-results views this adapter has created, and is never reset.
        /// </summary>
        private uint findResultsViewCounter = 0;

        IDataGridView IBottomPaneView.CreateFindResultsView()
        {
            // Post-increment means the first call yields "findResults-0" and the second yields
            // "findResults-1".
            var viewName = "findResults-" + findResultsViewCounter++;
            return ViewRegistry.NewModule<IDataGridView>(Component, viewName);
        }

        public void RefreshBottomPaneVisibility()
        {
            Component.RefreshBottomPaneVisibility();
        }

        public void RefreshInnerPanes()
        {
            Component.RefreshInnerPanes();
        }

        public void UpdatePaneInfo(PaneInfo info)
        {
            Component.UpdatePaneInfo(info);
        }

        public void SelectPane(string paneId)
        {
            Component.SelectPane(paneId);
        }

        /// <summary>
        /// Pane modules are read from Component on every access and are not cached here.
        /// </summary>
        public IDataGridViewModule FindResultsPane => Component.FindResultsPane;
        public IDataGridViewModule FindConsumersPane => Component.FindConsumersPane;
        public IDataGridViewModule VerifyMessagesPane => Component.VerifyMessagesPane;
        public IDataGridViewModule ServerMessagesPane => Component.ServerMessagesPane;
        public IDebuggerPaneViewModule DebuggerPane => Component.DebuggerPane;

        string IWebView.ViewName => ViewName;
    }
}
