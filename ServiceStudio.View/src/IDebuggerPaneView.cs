namespace ServiceStudio.View
{
    /// <summary>
    /// The DebuggerPaneView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IDebuggerPaneView : IDebuggerPaneViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
