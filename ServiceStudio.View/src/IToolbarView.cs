namespace ServiceStudio.View
{
    /// <summary>
    /// The ToolbarView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IToolbarView : IToolbarViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
