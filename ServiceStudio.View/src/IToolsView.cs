namespace ServiceStudio.View
{
    /// <summary>
    /// The ToolsView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IToolsView : IToolsViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
