/*
 * Implements the bottom pane module that links .NET code to the script file BottomPane.view.js.
 * Calls from .NET, such as SelectPane or UpdatePaneInfo, go out through ExecutionEngine by script
 * method name. The script's callbacks come back through the nested Properties object, which raises
 * this module's events. Child pane modules are looked up by name with GetOrAddChildView. The
 * Events list and the IProperties members name the same five callbacks, once in camelCase and once
 * in PascalCase.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IBottomPaneViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IBottomPaneViewModule
    {
    }

    public class BottomPaneViewModule : ViewModuleContainer, IBottomPaneViewModuleReact, IBottomPaneViewModule, ReactViewControl.IViewModule
    {



        /// <summary>
        /// Cached adapter, shared by View and GetViewAdapter.
        /// </summary>
        private IBottomPaneView view;
        /// <summary>
        /// Virtual, so a subclass can supply another adapter; the base version asks GetViewAdapter
        /// with an empty view name.
        /// </summary>
        public virtual IBottomPaneView View
        {
            get
            {
                return GetViewAdapter("");
            }
        }

        /// <Summary>Provide adapter to the private view.</Summary>
        internal IBottomPaneView GetViewAdapter(string viewName)
        {
            // Only the first call creates the adapter, so the viewName of that first call sticks.
            // After View has been read, GetViewAdapter("x") returns the adapter that was built
            // with "".
            return view ?? (view = new BottomPaneViewAdapter(this, viewName));
        }

        public event BottomPaneViewGetBottomPaneInfoEventHandler GetBottomPaneInfo;

        public event BottomPaneViewIsCollapsedChangedEventHandler IsCollapsedChanged;

        public event BottomPaneViewSelectedPaneChangedEventHandler SelectedPaneChanged;

        public event BottomPaneViewClosePaneEventHandler ClosePane;

        public event BottomPaneViewCloseAllFindResultsEventHandler CloseAllFindResults;

        public void RefreshBottomPaneVisibility()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshBottomPaneVisibility");
        }

        public void RefreshInnerPanes()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshInnerPanes");
        }

        public void UpdatePaneInfo(PaneInfo info)
        {
            ExecutionEngine.ExecuteMethod(this, "updatePaneInfo", info);
        }

        public void SelectPane(string paneId)
        {
            ExecutionEngine.ExecuteMethod(this, "selectPane", paneId);
        }

        /// <summary>
        /// Each read calls GetOrAddChildView with the pane's script-side name; the four grid panes
        /// share the DataGridViewModule type and differ only by that name.
        /// </summary>
        public IDataGridViewModule FindResultsPane => GetOrAddChildView<DataGridViewModule>("findResultsPane");

        public IDataGridViewModule FindConsumersPane => GetOrAddChildView<DataGridViewModule>("findConsumersPane");

        public IDataGridViewModule VerifyMessagesPane => GetOrAddChildView<DataGridViewModule>("verifyMessagesPane");

        public IDataGridViewModule ServerMessagesPane => GetOrAddChildView<DataGridViewModule>("serverMessagesPane");

        /// <summary>
        /// The debugger pane uses its own module type, DebuggerPaneViewModule, under the name
        /// debuggerPane.
        /// </summary>
        public IDebuggerPaneViewModule DebuggerPane => GetOrAddChildView<DebuggerPaneViewModule>("debuggerPane");






        /** Constructors ***********/

        public BottomPaneViewModule() : base() { }


        /// <summary>
        /// The script path, native object name and module name tie this class to the generated
        /// BottomPane script.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/BottomPane.view.js";

        protected override string NativeObjectName => "BottomPaneView";

        protected override string ModuleName => "BottomPane.view";

        /// <summary>
        /// Each call builds a new Properties bound to this module.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// A new array is built on every read, and its order matches the IProperties members.
        /// </summary>
        protected override string[] Events => new string[]{
            "getBottomPaneInfo",
            "isCollapsedChanged",
            "selectedPaneChanged",
            "closePane",
            "closeAllFindResults"
        };




        internal interface IProperties
        {
            BottomPaneInfo GetBottomPaneInfo();
            void IsCollapsedChanged(bool isCollapsed);
            void SelectedPaneChanged(string paneId);
            void ClosePane(string paneId);
            void CloseAllFindResults();
        }


            private class Properties: IProperties
            {
                protected BottomPaneViewModule Owner { get; }

                public Properties(BottomPaneViewModule owner)
                {
                    Owner = owner;
                }


                public BottomPaneInfo GetBottomPaneInfo()
                {
                    // With no subscriber, the script gets default(BottomPaneInfo); with several
                    // subscribers, C# multicast invocation returns the result of the last one
                    // added.
                    return Owner.GetBottomPaneInfo?.Invoke() ?? default;
                }

                public void IsCollapsedChanged(bool isCollapsed)
                {
                    // The module's event is raised only when someone has subscribed; otherwise the
                    // script's notification is dropped.
                    Owner.IsCollapsedChanged?.Invoke(isCollapsed);
                }

                public void SelectedPaneChanged(string paneId)
                {
                    Owner.SelectedPaneChanged?.Invoke(paneId);
                }

                public void ClosePane(string paneId)
                {
                    Owner.ClosePane?.Invoke(paneId);
                }

                public void CloseAllFindResults()
                {
                    Owner.CloseAllFindResults?.Invoke();
                }

            }


    }
}
