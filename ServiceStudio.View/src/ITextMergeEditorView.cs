namespace ServiceStudio.View
{
    /// <summary>
    /// The TextMergeEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ITextMergeEditorView : ITextMergeEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
