namespace ServiceStudio.View
{
    /// <summary>
    /// The AddRemoveReferencesView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IAddRemoveReferencesView : IAddRemoveReferencesViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
