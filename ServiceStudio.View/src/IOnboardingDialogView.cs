namespace ServiceStudio.View
{
    /// <summary>
    /// The OnboardingDialogView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IOnboardingDialogView : IOnboardingDialogViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
