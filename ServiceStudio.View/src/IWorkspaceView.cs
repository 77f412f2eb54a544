namespace ServiceStudio.View
{
    /// <summary>
    /// The WorkspaceView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IWorkspaceView : IWorkspaceViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
