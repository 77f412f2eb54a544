namespace ServiceStudio.View
{
    /// <summary>
    /// The NativeAppsView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface INativeAppsView : INativeAppsViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
