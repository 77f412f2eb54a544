namespace ServiceStudio.View
{
    /// <summary>
    /// The VersionConflictView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IVersionConflictView : IVersionConflictViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
