namespace ServiceStudio.View
{
    /// <summary>
    /// The EntityEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IEntityEditorView : IEntityEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
