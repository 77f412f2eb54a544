namespace ServiceStudio.View
{
    /// <summary>
    /// The LockModuleView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ILockModuleView : ILockModuleViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
