namespace ServiceStudio.View
{
    /// <summary>
    /// The SearchBarView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ISearchBarView : ISearchBarViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
