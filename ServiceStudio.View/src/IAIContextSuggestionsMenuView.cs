namespace ServiceStudio.View
{
    /// <summary>
    /// The AIContextSuggestionsMenuView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IAIContextSuggestionsMenuView : IAIContextSuggestionsMenuViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
