namespace ServiceStudio.View
{
    /// <summary>
    /// The GuidedAssistanceAnnouncementView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IGuidedAssistanceAnnouncementView : IGuidedAssistanceAnnouncementViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
