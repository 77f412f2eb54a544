/*
 * The top-level workspace control. It forwards four events and three refresh commands to a
 * WorkspaceViewModule, and exposes the six child pane modules that the module gets through
 * GetOrAddChildView: the left, right, top and bottom panes, the editor canvas and the status bar.
 * View wraps the control in a WorkspaceViewAdapter.
 */
using System.Reactive.Subjects;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation
{
    public class WorkspaceView : ExtendedReactView, IWorkspaceViewModule
    {
        private IWorkspaceView view = null;
        public IWorkspaceView View
        {
            get
            {
                // Built on the first read and reused on every read after that.
                return this.view ?? (this.view = new WorkspaceViewAdapter(this));
            }
        }

        public WorkspaceView() : base(new WorkspaceViewModule()) { }

        protected new WorkspaceViewModule MainModule
        {
            // Typed view of the base module; the cast relies on the constructor having passed a
            // WorkspaceViewModule.
            get { return (WorkspaceViewModule)base.MainModule; }
        }

        public event WorkspaceViewGetBottomPaneVisibilityEventHandler GetBottomPaneVisibility
        {
            // The three Get events answer questions from the page. When nobody handles them, the
            // module's Properties returns a default.
            add { MainModule.GetBottomPaneVisibility += value; }
            remove { MainModule.GetBottomPaneVisibility -= value; }
        }

        public event WorkspaceViewGetLeftPaneVisibilityEventHandler GetLeftPaneVisibility
        {
            add { MainModule.GetLeftPaneVisibility += value; }
            remove { MainModule.GetLeftPaneVisibility -= value; }
        }

        public event WorkspaceViewGetWorkspacePanesInfoEventHandler GetWorkspacePanesInfo
        {
            add { MainModule.GetWorkspacePanesInfo += value; }
            remove { MainModule.GetWorkspacePanesInfo -= value; }
        }

        public event WorkspaceViewWorkspacePanesInfoChangedEventHandler WorkspacePanesInfoChanged
        {
            // Raised when the page reports new pane layout info.
            add { MainModule.WorkspacePanesInfoChanged += value; }
            remove { MainModule.WorkspacePanesInfoChanged -= value; }
        }

        public void UpdateBottomPaneVisibility()
        {
            // Each of these three commands makes the module call the script method of the same
            // name in lower camel case.
            MainModule.UpdateBottomPaneVisibility();
        }

        public void UpdateLeftPaneVisibility()
        {
            MainModule.UpdateLeftPaneVisibility();
        }

        public void RefreshPanesInfo()
        {
            MainModule.RefreshPanesInfo();
        }

        public ILeftPaneViewModule LeftPane
        {
            // Each pane is fetched from the module on every read, which passes the request to
            // GetOrAddChildView.
            get { return MainModule.LeftPane; }
        }

        public IRightPaneViewModule RightPane
        {
            get { return MainModule.RightPane; }
        }

        public ITopPaneViewModule TopPane
        {
            get { return MainModule.TopPane; }
        }

        public IBottomPaneViewModule BottomPane
        {
            get { return MainModule.BottomPane; }
        }

        public IMultipleEditorsViewModule EditorCanvas
        {
            get { return MainModule.EditorCanvas; }
        }

        public IStatusBarViewModule StatusBar
        {
            get { return MainModule.StatusBar; }
        }
    }
}
