namespace ServiceStudio.View
{
    /// <summary>
    /// The InstallationView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IInstallationView : IInstallationViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
