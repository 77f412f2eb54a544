namespace ServiceStudio.View
{
    /// <summary>
    /// The MergeUndoWarningView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IMergeUndoWarningView : IMergeUndoWarningViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
