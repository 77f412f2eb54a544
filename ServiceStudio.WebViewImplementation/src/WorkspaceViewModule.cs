/*
 * The .NET side of the Workspace.view script module. The page asks .NET for pane visibility and
 * layout through Properties, which is registered as WorkspaceView and turns each call into an
 * event, with a fallback value when there is no handler. The three public commands go the other
 * way and call script methods by name. The six panes are child modules got from GetOrAddChildView
 * under fixed keys, each with a concrete module type.
 */
using ServiceStudio.View;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IWorkspaceViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IWorkspaceViewModule
    {
    }

    public class WorkspaceViewModule : ViewModuleContainer, IWorkspaceViewModuleReact, IWorkspaceViewModule
    {
        private IWorkspaceView view;

        public virtual IWorkspaceView View
        {
            get { return this.GetViewAdapter(""); }
        }

        internal IWorkspaceView GetViewAdapter(string viewName)
        {
            // The first caller's viewName names the cached adapter; later names are ignored.
            return this.view ?? (this.view = new WorkspaceViewAdapter(this, viewName));
        }

        public event WorkspaceViewGetBottomPaneVisibilityEventHandler GetBottomPaneVisibility;
        public event WorkspaceViewGetLeftPaneVisibilityEventHandler GetLeftPaneVisibility;
        public event WorkspaceViewGetWorkspacePanesInfoEventHandler GetWorkspacePanesInfo;
        public event WorkspaceViewWorkspacePanesInfoChangedEventHandler WorkspacePanesInfoChanged;

        public void UpdateBottomPaneVisibility()
        {
            // A call to the script method through the base ExecutionEngine, with no return value.
            this.ExecutionEngine.ExecuteMethod(this, "updateBottomPaneVisibility");
        }

        public void UpdateLeftPaneVisibility()
        {
            this.ExecutionEngine.ExecuteMethod(this, "updateLeftPaneVisibility");
        }

        public void RefreshPanesInfo()
        {
            this.ExecutionEngine.ExecuteMethod(this, "refreshPanesInfo");
        }
        
        public ILeftPaneViewModule LeftPane
        {
            // Each pane property asks the base GetOrAddChildView for the child under its own fixed
            // key and concrete type, and returns it through the pane interface.
            get { return GetOrAddChildView<LeftPaneViewModule>("leftPane"); }
        }

        public IRightPaneViewModule RightPane
        {
            get { return GetOrAddChildView<RightPaneViewModule>("rightPane"); }
        }

        public ITopPaneViewModule TopPane
        {
            get { return GetOrAddChildView<TopPaneViewModule>("topPane"); }
        }

        public IBottomPaneViewModule BottomPane
        {
            get { return GetOrAddChildView<BottomPaneViewModule>("bottomPane"); }
        }

        public IMultipleEditorsViewModule EditorCanvas
        {
            get { return GetOrAddChildView<MultipleEditorsViewModule>("editorCanvas"); }
        }

        public IStatusBarViewModule StatusBar
        {
            get { return GetOrAddChildView<StatusBarViewModule>("statusBar"); }
        }

        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/Workspace.view.js"; }
        }

        protected override string NativeObjectName
        {
            get { return "WorkspaceView"; }
        }

        protected override string ModuleName
        {
            get { return "Workspace.view"; }
        }

        protected override object CreateNativeObject()
        {
            return new WorkspaceViewModule.Properties(this);
        }

        protected override string[] Events
        {
            // Lower-camel forms of the four Properties method names.
            get { return new string[] { "getBottomPaneVisibility", "getLeftPaneVisibility", "getWorkspacePanesInfo", "workspacePanesInfoChanged" }; }
        }

        /// <summary>
        /// The calls the script side can make into .NET; three return values and one is a
        /// notification.
        /// </summary>
        internal interface IProperties
        {
            bool GetBottomPaneVisibility();
            LeftPaneState GetLeftPaneVisibility();
            WorkspacePanesInfo GetWorkspacePanesInfo();
            void WorkspacePanesInfoChanged(WorkspacePanesInfo info);
        }

        private class Properties : IProperties
        {
            protected WorkspaceViewModule Owner { get; }

            public Properties(WorkspaceViewModule owner)
            {
                Owner = owner;
            }

            public bool GetBottomPaneVisibility()
            {
                // With no handler this returns false, so the bottom pane is reported as not
                // visible. With several handlers, the last return value wins.
                return Owner.GetBottomPaneVisibility?.Invoke() ?? false;
            }

            public LeftPaneState GetLeftPaneVisibility()
            {
                // Falls back to LeftPaneState.Hidden when no handler is attached.
                return Owner.GetLeftPaneVisibility?.Invoke() ?? LeftPaneState.Hidden;
            }

            public WorkspacePanesInfo GetWorkspacePanesInfo()
            {
                // Falls back to default(WorkspacePanesInfo): null if it is a class, or all fields
                // zero if it is a struct.
                return Owner.GetWorkspacePanesInfo?.Invoke() ?? default(WorkspacePanesInfo);
            }

            public void WorkspacePanesInfoChanged(WorkspacePanesInfo info)
            {
                // Passes the page's info straight to the handlers; when none are attached, it is
                // dropped.
                Owner.WorkspacePanesInfoChanged?.Invoke(info);
            }
        }
    }
}
