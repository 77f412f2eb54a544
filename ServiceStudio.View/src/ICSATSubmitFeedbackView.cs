namespace ServiceStudio.View
{
    /// <summary>
    /// The CSATSubmitFeedbackView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ICSATSubmitFeedbackView : ICSATSubmitFeedbackViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
