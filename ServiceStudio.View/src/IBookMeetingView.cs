namespace ServiceStudio.View
{
    /// <summary>
    /// The BookMeetingView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IBookMeetingView : IBookMeetingViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
