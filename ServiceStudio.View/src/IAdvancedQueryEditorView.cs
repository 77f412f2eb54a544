namespace ServiceStudio.View
{
    /// <summary>
    /// The AdvancedQueryEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IAdvancedQueryEditorView : IAdvancedQueryEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
