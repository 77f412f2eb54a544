namespace ServiceStudio.View
{
    /// <summary>
    /// The TreeView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ITreeView : ITreeViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
