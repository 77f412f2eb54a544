namespace ServiceStudio.View
{
    /// <summary>
    /// The ExecutedSQLView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IExecutedSQLView : IExecutedSQLViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
