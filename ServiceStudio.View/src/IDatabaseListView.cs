namespace ServiceStudio.View
{
    /// <summary>
    /// The DatabaseListView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IDatabaseListView : IDatabaseListViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
