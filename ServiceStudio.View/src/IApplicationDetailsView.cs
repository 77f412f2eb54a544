namespace ServiceStudio.View
{
    /// <summary>
    /// The ApplicationDetailsView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IApplicationDetailsView : IApplicationDetailsViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
