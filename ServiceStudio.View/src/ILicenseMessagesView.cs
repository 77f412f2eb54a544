namespace ServiceStudio.View
{
    /// <summary>
    /// The LicenseMessagesView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface ILicenseMessagesView : ILicenseMessagesViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
