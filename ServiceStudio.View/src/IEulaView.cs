namespace ServiceStudio.View
{
    /// <summary>
    /// The EulaView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IEulaView : IEulaViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
