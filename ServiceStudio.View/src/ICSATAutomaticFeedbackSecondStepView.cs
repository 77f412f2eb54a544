namespace ServiceStudio.View
{
    /// <summary>
    /// The CSATAutomaticFeedbackSecondStepView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ICSATAutomaticFeedbackSecondStepView : ICSATAutomaticFeedbackSecondStepViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
