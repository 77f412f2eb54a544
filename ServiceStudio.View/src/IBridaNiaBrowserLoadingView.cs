namespace ServiceStudio.View
{
    /// <summary>
    /// The BridaNiaBrowserLoadingView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IBridaNiaBrowserLoadingView : IBridaNiaBrowserLoadingViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
