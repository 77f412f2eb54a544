namespace ServiceStudio.View
{
    /// <summary>
    /// The ConferenceAnnouncementView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IConferenceAnnouncementView : IConferenceAnnouncementViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
