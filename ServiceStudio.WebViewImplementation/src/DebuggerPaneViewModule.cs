/*
 * Implements the .NET side of the debugger pane module, backed by the script at MainJsSource.
 * Commands such as ToggleDebugTab go to the script through ExecutionEngine.ExecuteMethod with a
 * camelCase method name. The Properties object from CreateNativeObject exposes methods that raise
 * this module's five events. Unlike the data set module, it stores no settings; instead it exposes
 * twelve child views, each looked up by a fixed key through GetOrAddChildView. GetViewAdapter
 * lazily builds one adapter so .NET code can use the module as IDebuggerPaneView.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IDebuggerPaneViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IDebuggerPaneViewModule
    {
    }

    public class DebuggerPaneViewModule : ViewModuleContainer, IDebuggerPaneViewModuleReact
    {
        /// <summary>
        /// Adapter cache shared by View and GetViewAdapter.
        /// </summary>
        IDebuggerPaneView view;

        public virtual IDebuggerPaneView View
        {
            get { return GetViewAdapter(""); }
        }

        /// <summary>
        /// Builds the adapter once, and later calls return it whatever viewName they pass. Reading
        /// View first therefore fixes the name to the empty string.
        /// </summary>
        internal IDebuggerPaneView GetViewAdapter(string viewName)
        {
            return view ?? (view = new DebuggerPaneViewAdapter(this, viewName));
        }
    
        /// <summary>
        /// Field-like events that Properties reads and invokes. Handlers attached through
        /// DebuggerPaneView are stored here.
        /// </summary>
        public event DebuggerPaneViewGetPanesWidthEventHandler GetPanesWidth;
    
        public event DebuggerPaneViewGetConcurrentUsersCountEventHandler GetConcurrentUsersCount;
    
        public event DebuggerPaneViewPanesWidthChangedEventHandler PanesWidthChanged;
    
        public event DebuggerPaneViewLeftTabChangedEventHandler LeftTabChanged;
    
        public event DebuggerPaneViewRightTabChangedEventHandler RightTabChanged;
    
        /// <summary>
        /// Commands send a method name plus any arguments. They return nothing and change no state
        /// on the .NET side.
        /// </summary>
        public void RefreshPanesWidth()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshPanesWidth");
        }
    
        public void RefreshConcurrentUsers()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshConcurrentUsers");
        }
    
        public void ToggleDebugTab(bool isDebugging, bool isMobileRuntimeESpace, bool canUseClientVariables)
        {
            // Arguments go in parameter order, so isDebugging is sent first and
            // canUseClientVariables last.
            ExecutionEngine.ExecuteMethod(this, "toggleDebugTab", isDebugging, isMobileRuntimeESpace, canUseClientVariables);
        }
    
        public void SelectLeftTab(DebuggerPaneLeftTab tab)
        {
            ExecutionEngine.ExecuteMethod(this, "selectLeftTab", tab);
        }
    
        /// <summary>
        /// Each child property passes a fixed key and a concrete module type to GetOrAddChildView.
        /// The seven data grid children all use DataGridViewModule and are told apart only by their
        /// keys, from "watches" to "sessionVariables".
        /// </summary>
        public ITreeViewModule Threads
        {
            get { return GetOrAddChildView<TreeViewModule>("threads"); }
        }
    
        public ITreeViewModule Users
        {
            get { return GetOrAddChildView<TreeViewModule>("users"); }
        }
    
        public IToolbarViewModule Toolbar
        {
            get { return GetOrAddChildView<ToolbarViewModule>("toolbar"); }
        }
    
        public IDebuggerStartTabViewModule DebuggerStartTab
        {
            get { return GetOrAddChildView<DebuggerStartTabViewModule>("debuggerStartTab"); }
        }
    
        public IDataGridViewModule Watches
        {
            get { return GetOrAddChildView<DataGridViewModule>("watches"); }
        }
    
        public IDataGridViewModule Widgets
        {
            get { return GetOrAddChildView<DataGridViewModule>("widgets"); }
        }
    
        public IDataGridViewModule AutoVariables
        {
            get { return GetOrAddChildView<DataGridViewModule>("autoVariables"); }
        }
    
        public IDataGridViewModule LocalVariables
        {
            get { return GetOrAddChildView<DataGridViewModule>("localVariables"); }
        }
    
        public IDataGridViewModule SiteProperties
        {
            get { return GetOrAddChildView<DataGridViewModule>("siteProperties"); }
        }
    
        public IDataGridViewModule ClientVariables
        {
            get { return GetOrAddChildView<DataGridViewModule>("clientVariables"); }
        }
    
        public IDataGridViewModule SessionVariables
        {
            get { return GetOrAddChildView<DataGridViewModule>("sessionVariables"); }
        }
    
        /// <summary>
        /// Uses ListViewModule under the key "breakpointList", the one list child.
        /// </summary>
        public IListViewModule BreakpointList
        {
            get { return GetOrAddChildView<ListViewModule>("breakpointList"); }
        }

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/DebuggerPane.view.js";

        protected override string NativeObjectName => "DebuggerPaneView";

        protected override string ModuleName => "DebuggerPane.view";

        /// <summary>
        /// Each call returns a new Properties bound to this module.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Five camelCase names matching the five Properties methods in order. A new array is built
        /// on every read.
        /// </summary>
        protected override string[] Events =>
        [
            "getPanesWidth",
            "getConcurrentUsersCount",
            "panesWidthChanged",
            "leftTabChanged",
            "rightTabChanged"
        ];

        /// <summary>
        /// Forwards callbacks to the owner's events. Each method does nothing or returns a default
        /// when no handler is attached.
        /// </summary>
        class Properties : IProperties
        {
            protected DebuggerPaneViewModule Owner { get; }

            public Properties(DebuggerPaneViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// With several handlers, only the last one's return value is used. With none,
            /// default(PanesWidth) comes back.
            /// </summary>
            public PanesWidth GetPanesWidth()
            {
                return Owner.GetPanesWidth != null ? Owner.GetPanesWidth() : default(PanesWidth);
            }

            /// <summary>
            /// Returns 0 when nothing is subscribed, so a missing handler reads as zero concurrent
            /// users.
            /// </summary>
            public double GetConcurrentUsersCount()
            {
                return Owner.GetConcurrentUsersCount != null ? Owner.GetConcurrentUsersCount() : default(double);
            }

            public void PanesWidthChanged(PanesWidth panesWidth)
            {
                if(Owner.PanesWidthChanged != null) Owner.PanesWidthChanged(panesWidth);
            }

            public void LeftTabChanged(DebuggerPaneLeftTab tab)
            {
                if(Owner.LeftTabChanged != null) Owner.LeftTabChanged(tab);
            }

            public void RightTabChanged(DebuggerPaneRightTab tab)
            {
                if(Owner.RightTabChanged != null) Owner.RightTabChanged(tab);
            }
        }

        /// <summary>
        /// Lists the methods of the object CreateNativeObject returns. Properties implements it.
        /// </summary>
        internal interface IProperties
        {
            PanesWidth GetPanesWidth();

            double GetConcurrentUsersCount();

            void PanesWidthChanged(PanesWidth panesWidth);

            void LeftTabChanged(DebuggerPaneLeftTab tab);

            void RightTabChanged(DebuggerPaneRightTab tab);
        }
    }
}
