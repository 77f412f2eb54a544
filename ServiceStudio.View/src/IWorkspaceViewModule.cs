/*
 * Interface that lets workspace code drive a workspace view without holding the view directly: the
 * view asks through the Get events for pane visibility and pane layout, reports layout changes
 * back, and exposes each surrounding pane through its own module interface.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// This interface wraps IView to make it easier to test the view module 
    /// </summary>
    public interface IWorkspaceViewModule
    {
        IWorkspaceView View { get; }

        event WorkspaceViewGetBottomPaneVisibilityEventHandler GetBottomPaneVisibility;
        event WorkspaceViewGetLeftPaneVisibilityEventHandler GetLeftPaneVisibility;
        event WorkspaceViewGetWorkspacePanesInfoEventHandler GetWorkspacePanesInfo;
        event WorkspaceViewWorkspacePanesInfoChangedEventHandler WorkspacePanesInfoChanged;

        void UpdateBottomPaneVisibility();
        void UpdateLeftPaneVisibility();
        void RefreshPanesInfo();

        /// <summary>
        /// Each child pane is reached through its own module interface, so each can be substituted
        /// separately in tests.
        /// </summary>
        ILeftPaneViewModule LeftPane { get; }
        IRightPaneViewModule RightPane { get; }
        ITopPaneViewModule TopPane { get; }
        IBottomPaneViewModule BottomPane { get; }
        IMultipleEditorsViewModule EditorCanvas { get; }
        IStatusBarViewModule StatusBar { get; }
    }
}
