namespace ServiceStudio.View
{
    /// <summary>
    /// The DiscreetErrorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IDiscreetErrorView : IDiscreetErrorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
