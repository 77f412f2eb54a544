namespace ServiceStudio.View
{
    /// <summary>
    /// The MobileAppLicenseMessageView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IMobileAppLicenseMessageView : IMobileAppLicenseMessageViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
