namespace ServiceStudio.View
{
    /// <summary>
    /// The LoginView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ILoginView : ILoginViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
