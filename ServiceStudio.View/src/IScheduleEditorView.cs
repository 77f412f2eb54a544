namespace ServiceStudio.View
{
    /// <summary>
    /// The ScheduleEditorView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IScheduleEditorView : IScheduleEditorViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
