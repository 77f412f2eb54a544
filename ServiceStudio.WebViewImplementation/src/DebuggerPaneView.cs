/*
 * Hosts the debugger pane as a React view control whose main module is a DebuggerPaneViewModule.
 * Its five events, four commands and twelve child view properties all forward to that module.
 * Handlers are stored on the module's events, and commands reach the script through the module.
 * Threads, Watches, BreakpointList and the other children come from the module's GetOrAddChildView
 * lookups. View lazily wraps the control in a DebuggerPaneViewAdapter for code that works against
 * IDebuggerPaneView.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class DebuggerPaneView : ExtendedReactView, IDebuggerPaneViewModule
    {
        /// <summary>
        /// Cached adapter, kept apart from the one that DebuggerPaneViewModule.View creates.
        /// </summary>
        IDebuggerPaneView view;

        public IDebuggerPaneView View
        {
            get { return view ?? (view = new DebuggerPaneViewAdapter(this)); }
        }

        public DebuggerPaneView() : base(new DebuggerPaneViewModule())
        {
        }

        /// <summary>
        /// Hides the base MainModule with the concrete type. The cast throws InvalidCastException
        /// if base.MainModule is of any other type.
        /// </summary>
        protected new DebuggerPaneViewModule MainModule
        {
            get { return (DebuggerPaneViewModule)base.MainModule; }
        }

        /// <summary>
        /// Each accessor adds or removes the handler on the module's event, where the module's
        /// Properties object invokes it.
        /// </summary>
        public event DebuggerPaneViewGetPanesWidthEventHandler GetPanesWidth
        {
            add { MainModule.GetPanesWidth += value; }
            remove { MainModule.GetPanesWidth -= value; }
        }
    
        public event DebuggerPaneViewGetConcurrentUsersCountEventHandler GetConcurrentUsersCount
        {
            add { MainModule.GetConcurrentUsersCount += value; }
            remove { MainModule.GetConcurrentUsersCount -= value; }
        }
    
        public event DebuggerPaneViewPanesWidthChangedEventHandler PanesWidthChanged
        {
            add { MainModule.PanesWidthChanged += value; }
            remove { MainModule.PanesWidthChanged -= value; }
        }
    
        public event DebuggerPaneViewLeftTabChangedEventHandler LeftTabChanged
        {
            add { MainModule.LeftTabChanged += value; }
            remove { MainModule.LeftTabChanged -= value; }
        }
    
        public event DebuggerPaneViewRightTabChangedEventHandler RightTabChanged
        {
            add { MainModule.RightTabChanged += value; }
            remove { MainModule.RightTabChanged -= value; }
        }
    
        public void RefreshPanesWidth()
        {
            MainModule.RefreshPanesWidth();
        }
    
        public void RefreshConcurrentUsers()
        {
            MainModule.RefreshConcurrentUsers();
        }
    
        /// <summary>
        /// The three flags are passed through in this order and are not checked here.
        /// </summary>
        public void ToggleDebugTab(bool isDebugging, bool isMobileRuntimeESpace, bool canUseClientVariables)
        {
            MainModule.ToggleDebugTab(isDebugging, isMobileRuntimeESpace, canUseClientVariables);
        }
    
        /// <summary>
        /// Passes the tab value on as given.
        /// </summary>
        public void SelectLeftTab(DebuggerPaneLeftTab tab)
        {
            MainModule.SelectLeftTab(tab);
        }
    
        /// <summary>
        /// The child properties return whatever the module yields for the matching key (Threads
        /// uses "threads", for example). This control keeps no reference of its own.
        /// </summary>
        public ITreeViewModule Threads
        {
            get { return MainModule.Threads; }
        }
    
        public ITreeViewModule Users
        {
            get { return MainModule.Users; }
        }
    
        public IToolbarViewModule Toolbar
        {
            get { return MainModule.Toolbar; }
        }
    
        public IDebuggerStartTabViewModule DebuggerStartTab
        {
            get { return MainModule.DebuggerStartTab; }
        }
    
        public IDataGridViewModule Watches
        {
            get { return MainModule.Watches; }
        }
    
        public IDataGridViewModule Widgets
        {
            get { return MainModule.Widgets; }
        }
    
        public IDataGridViewModule AutoVariables
        {
            get { return MainModule.AutoVariables; }
        }
    
        public IDataGridViewModule LocalVariables
        {
            get { return MainModule.LocalVariables; }
        }
    
        public IDataGridViewModule SiteProperties
        {
            get { return MainModule.SiteProperties; }
        }
    
        public IDataGridViewModule ClientVariables
        {
            get { return MainModule.ClientVariables; }
        }
    
        public IDataGridViewModule SessionVariables
        {
            get { return MainModule.SessionVariables; }
        }
    
        public IListViewModule BreakpointList
        {
            get { return MainModule.BreakpointList; }
        }
    }
}
