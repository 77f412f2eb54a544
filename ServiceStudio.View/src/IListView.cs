namespace ServiceStudio.View
{
    /// <summary>
    /// The ListView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IListView : IListViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
