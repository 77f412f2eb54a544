namespace ServiceStudio.View
{
    /// <summary>
    /// The DebuggerStartTabView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IDebuggerStartTabView : IDebuggerStartTabViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
