namespace ServiceStudio.View
{
    /// <summary>
    /// The BridaNiaBrowserNotFoundView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IBridaNiaBrowserNotFoundView : IBridaNiaBrowserNotFoundViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
