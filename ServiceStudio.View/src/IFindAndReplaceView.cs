namespace ServiceStudio.View
{
    /// <summary>
    /// The FindAndReplaceView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IFindAndReplaceView : IFindAndReplaceViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
