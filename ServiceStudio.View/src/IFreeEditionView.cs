namespace ServiceStudio.View
{
    /// <summary>
    /// The FreeEditionView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IFreeEditionView : IFreeEditionViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
