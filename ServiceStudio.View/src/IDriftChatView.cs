namespace ServiceStudio.View
{
    /// <summary>
    /// The DriftChatView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IDriftChatView : IDriftChatViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
