namespace ServiceStudio.View
{
    /// <summary>
    /// The JSEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IJSEditorView : IJSEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
