namespace ServiceStudio.View
{
    /// <summary>
    /// The TableEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ITableEditorView : ITableEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
