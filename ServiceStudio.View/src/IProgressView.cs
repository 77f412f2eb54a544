namespace ServiceStudio.View
{
    /// <summary>
    /// The ProgressView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IProgressView : IProgressViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
