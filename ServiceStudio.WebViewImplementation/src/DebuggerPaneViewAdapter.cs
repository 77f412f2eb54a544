/*
 * Exposes the debugger pane module through the IDebuggerPaneView interface by forwarding each
 * member to Component, the module held by the ViewAdapter base. The event accessors attach and
 * detach handlers directly on the module's events. A handler added here is therefore stored and
 * raised by the module, not by the adapter. The refresh, toggle and select methods pass their
 * arguments through unchanged. The child view properties ask the module again on every read.
 */
#nullable disable
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The adapter keeps no state beyond what the base holds. Every behaviour comes from the module
    /// that Component returns.
    /// </summary>
    class DebuggerPaneViewAdapter : ViewAdapter<IDebuggerPaneViewModuleReact>, IDebuggerPaneView
    {
        // Required for UI Designer
        public DebuggerPaneViewAdapter(DebuggerPaneView view) :
            base(view)
        {
        }

        // Normal constructor
        public DebuggerPaneViewAdapter(IDebuggerPaneViewModuleReact module, string viewName = null) :
            base(module, viewName)
        {
        }

        /// <summary>
        /// Returns the adapter itself, so a caller holding the adapter and a caller asking it for
        /// View get the same object.
        /// </summary>
        public IDebuggerPaneView View { get { return this; } }

        /// <summary>
        /// No handler list is kept here. Adding the same handler twice subscribes it twice on the
        /// module, following normal delegate combination.
        /// </summary>
        public event DebuggerPaneViewGetPanesWidthEventHandler GetPanesWidth
        {
            add
            {
                Component.GetPanesWidth += value;
            }
            remove
            {
                Component.GetPanesWidth -= value;
            }
        }

        public event DebuggerPaneViewGetConcurrentUsersCountEventHandler GetConcurrentUsersCount
        {
            add
            {
                Component.GetConcurrentUsersCount += value;
            }
            remove
            {
                Component.GetConcurrentUsersCount -= value;
            }
        }

        public event DebuggerPaneViewPanesWidthChangedEventHandler PanesWidthChanged
        {
            add
            {
                Component.PanesWidthChanged += value;
            }
            remove
            {
                Component.PanesWidthChanged -= value;
            }
        }

        public event DebuggerPaneViewLeftTabChangedEventHandler LeftTabChanged
        {
            add
            {
                Component.LeftTabChanged += value;
            }
            remove
            {
                Component.LeftTabChanged -= value;
            }
        }

        public event DebuggerPaneViewRightTabChangedEventHandler RightTabChanged
        {
            add
            {
                Component.RightTabChanged += value;
            }
            remove
            {
                Component.RightTabChanged -= value;
            }
        }

        /// <summary>
        /// These methods add no logic of their own. Each one calls the module's method of the same
        /// name with the same arguments.
        /// </summary>
        public void RefreshPanesWidth()
        {
            Component.RefreshPanesWidth();
        }

        public void RefreshConcurrentUsers()
        {
            Component.RefreshConcurrentUsers();
        }

        /// <summary>
        /// The three flags reach the module unchanged and in the same order.
        /// </summary>
        public void ToggleDebugTab(bool isDebugging, bool isMobileRuntimeESpace, bool canUseClientVariables)
        {
            Component.ToggleDebugTab(isDebugging, isMobileRuntimeESpace, canUseClientVariables);
        }

        public void SelectLeftTab(DebuggerPaneLeftTab tab)
        {
            Component.SelectLeftTab(tab);
        }

        /// <summary>
        /// These getters keep no cache, so each read returns whatever the module returns at that
        /// moment.
        /// </summary>
        public ITreeViewModule Threads { get { return Component.Threads; } }
        public ITreeViewModule Users { get { return Component.Users; } }

        public IToolbarViewModule Toolbar { get { return Component.Toolbar; } }
        public IDebuggerStartTabViewModule DebuggerStartTab { get { return Component.DebuggerStartTab; } }
        public IDataGridViewModule Watches { get { return Component.Watches; } }
        public IDataGridViewModule Widgets { get { return Component.Widgets; } }

        public IDataGridViewModule AutoVariables { get { return Component.AutoVariables; } }
        public IDataGridViewModule LocalVariables { get { return Component.LocalVariables; } }
        public IDataGridViewModule SiteProperties { get { return Component.SiteProperties; } }
        public IDataGridViewModule ClientVariables { get { return Component.ClientVariables; } }
        public IDataGridViewModule SessionVariables { get { return Component.SessionVariables; } }

        public IListViewModule BreakpointList { get { return Component.BreakpointList; } }

        /// <summary>
        /// Explicit implementation, so code that holds the adapter as an IWebView gets the ViewName
        /// kept by the base class.
        /// </summary>
        string IWebView.ViewName
        {
            get { return ViewName; }
        }
    }
}
