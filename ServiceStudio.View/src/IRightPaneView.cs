namespace ServiceStudio.View
{
    /// <summary>
    /// The RightPaneView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IRightPaneView : IRightPaneViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
