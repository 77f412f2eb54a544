namespace ServiceStudio.View
{
    /// <summary>
    /// The WhatsNewView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IWhatsNewView : IWhatsNewViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
