namespace ServiceStudio.View
{
    /// <summary>
    /// The FileDetailsView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IFileDetailsView : IFileDetailsViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
