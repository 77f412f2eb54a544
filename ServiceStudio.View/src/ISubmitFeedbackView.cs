namespace ServiceStudio.View
{
    /// <summary>
    /// The SubmitFeedbackView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ISubmitFeedbackView : ISubmitFeedbackViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
