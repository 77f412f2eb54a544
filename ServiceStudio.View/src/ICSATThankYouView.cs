namespace ServiceStudio.View
{
    /// <summary>
    /// The CSATThankYouView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ICSATThankYouView : ICSATThankYouViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
