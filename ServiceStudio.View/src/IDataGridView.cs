namespace ServiceStudio.View
{
    /// <summary>
    /// The DataGridView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IDataGridView : IDataGridViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
