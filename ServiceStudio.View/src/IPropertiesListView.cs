namespace ServiceStudio.View
{
    /// <summary>
    /// The PropertiesListView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IPropertiesListView : IPropertiesListViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
