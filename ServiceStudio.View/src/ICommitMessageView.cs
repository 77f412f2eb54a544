namespace ServiceStudio.View
{
    /// <summary>
    /// The CommitMessageView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ICommitMessageView : ICommitMessageViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
