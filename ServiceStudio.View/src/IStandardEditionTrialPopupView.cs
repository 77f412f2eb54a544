namespace ServiceStudio.View
{
    /// <summary>
    /// The StandardEditionTrialPopupView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IStandardEditionTrialPopupView : IStandardEditionTrialPopupViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
