namespace ServiceStudio.View
{
    /// <summary>
    /// The NotificationsHubView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface INotificationsHubView : INotificationsHubViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
