namespace ServiceStudio.View
{
    /// <summary>
    /// The ExtendedSelectDataView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IExtendedSelectDataView : IExtendedSelectDataViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
