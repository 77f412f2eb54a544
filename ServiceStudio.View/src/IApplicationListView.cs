namespace ServiceStudio.View
{
    /// <summary>
    /// The ApplicationListView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IApplicationListView : IApplicationListViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
