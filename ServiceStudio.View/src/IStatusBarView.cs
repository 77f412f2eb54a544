namespace ServiceStudio.View
{
    /// <summary>
    /// The StatusBarView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IStatusBarView : IStatusBarViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
