/*
 * Hosts the bottom pane as a React-backed view: the constructor hands a new BottomPaneViewModule
 * to the base, and every event, method and pane property here forwards straight to that module.
 * Subscribing to an event here attaches the handler to the module's own event, and the module's
 * script callbacks raise that event. The View property wraps this object in a
 * BottomPaneViewAdapter for code that works against IBottomPaneView.
 */
using ServiceStudio.WebViewImplementation.Framework;
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    public class BottomPaneView : ExtendedReactView, IBottomPaneViewModule
    {
        /// <summary>
        /// Lazily created adapter; it stays null until View is first read, and the same instance is
        /// returned on every later read.
        /// </summary>
        private IBottomPaneView view;
        public IBottomPaneView View
        {
            get
            {
                return view ?? (view = new BottomPaneViewAdapter(this));
            }
        }

        public BottomPaneView() : base(new BottomPaneViewModule()) { }

        /// <summary>
        /// The cast succeeds because the constructor passed a BottomPaneViewModule to the base.
        /// </summary>
        protected BottomPaneViewModule MainModule => (BottomPaneViewModule)base.MainModule;

        /// <summary>
        /// Add and remove both go to the module's event, so a handler added here can be removed
        /// here or on the module.
        /// </summary>
        public event BottomPaneViewGetBottomPaneInfoEventHandler GetBottomPaneInfo
        {
            add => MainModule.GetBottomPaneInfo += value;
            remove => MainModule.GetBottomPaneInfo -= value;
        }

        public event BottomPaneViewIsCollapsedChangedEventHandler IsCollapsedChanged
        {
            add => MainModule.IsCollapsedChanged += value;
            remove => MainModule.IsCollapsedChanged -= value;
        }

        public event BottomPaneViewSelectedPaneChangedEventHandler SelectedPaneChanged
        {
            add => MainModule.SelectedPaneChanged += value;
            remove => MainModule.SelectedPaneChanged -= value;
        }

        public event BottomPaneViewClosePaneEventHandler ClosePane
        {
            add => MainModule.ClosePane += value;
            remove => MainModule.ClosePane -= value;
        }

        public event BottomPaneViewCloseAllFindResultsEventHandler CloseAllFindResults
        {
            add => MainModule.CloseAllFindResults += value;
            remove => MainModule.CloseAllFindResults -= value;
        }

        public void RefreshBottomPaneVisibility()
        {
            MainModule.RefreshBottomPaneVisibility();
        }

        public void RefreshInnerPanes()
        {
            MainModule.RefreshInnerPanes();
        }

        public void UpdatePaneInfo(PaneInfo info)
        {
            MainModule.UpdatePaneInfo(info);
        }

        public void SelectPane(string paneId)
        {
            MainModule.SelectPane(paneId);
        }

        /// <summary>
        /// Each child pane module is fetched from the main module on every read, and this view
        /// keeps no copy of it.
        /// </summary>
        public IDataGridViewModule FindResultsPane => MainModule.FindResultsPane;

        public IDataGridViewModule FindConsumersPane => MainModule.FindConsumersPane;

        public IDataGridViewModule VerifyMessagesPane => MainModule.VerifyMessagesPane;

        public IDataGridViewModule ServerMessagesPane => MainModule.ServerMessagesPane;

        public IDebuggerPaneViewModule DebuggerPane => MainModule.DebuggerPane;
    }
}
