namespace ServiceStudio.View
{
    /// <summary>
    /// The LoginLegacyView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ILoginLegacyView : ILoginLegacyViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
