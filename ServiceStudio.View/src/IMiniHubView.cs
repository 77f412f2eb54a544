namespace ServiceStudio.View
{
    /// <summary>
    /// The MiniHubView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IMiniHubView : IMiniHubViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
