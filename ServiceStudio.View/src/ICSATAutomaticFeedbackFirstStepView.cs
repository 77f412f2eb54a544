namespace ServiceStudio.View
{
    /// <summary>
    /// The CSATAutomaticFeedbackFirstStepView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ICSATAutomaticFeedbackFirstStepView : ICSATAutomaticFeedbackFirstStepViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
