namespace ServiceStudio.View
{
    /// <summary>
    /// The MessageBannerView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IMessageBannerView : IMessageBannerViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
