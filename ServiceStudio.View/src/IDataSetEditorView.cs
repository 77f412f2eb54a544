namespace ServiceStudio.View
{
    /// <summary>
    /// The DataSetEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IDataSetEditorView : IDataSetEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
