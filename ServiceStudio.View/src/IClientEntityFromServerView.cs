namespace ServiceStudio.View
{
    /// <summary>
    /// The ClientEntityFromServerView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IClientEntityFromServerView : IClientEntityFromServerViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
