namespace ServiceStudio.View
{
    /// <summary>
    /// The LeftPaneView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ILeftPaneView : ILeftPaneViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
