namespace ServiceStudio.View
{
    /// <summary>
    /// The StandardEditionTrialBannerView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IStandardEditionTrialBannerView : IStandardEditionTrialBannerViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
