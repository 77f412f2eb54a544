namespace ServiceStudio.View
{
    /// <summary>
    /// The StructureFromJsonEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IStructureFromJsonEditorView : IStructureFromJsonEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
