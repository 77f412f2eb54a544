namespace ServiceStudio.View
{
    /// <summary>
    /// The WalkthroughStepView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IWalkthroughStepView : IWalkthroughStepViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
