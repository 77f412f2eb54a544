namespace ServiceStudio.View
{
    /// <summary>
    /// The NewVersionView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface INewVersionView : INewVersionViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
