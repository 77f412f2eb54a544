/*
 * Declares a drop-target subject. Its events ask for presenter and view drop targets,
 * highlighting, drag leave, drop and drag-drop handling.
 */
namespace ServiceStudio.View
{
    public interface IDropTargetSubject
    {
        /// <summary>
        /// Presenter and view drop-target requests are separate events with their own handler
        /// types.
        /// </summary>
        event PresenterDropTargetRequestedEventHandler PresenterDropTargetRequested;
        event ViewDropTargetRequestedEventHandler ViewDropTargetRequested;
        event HighlightRequestedEventHandler HighlightRequested;
        event DragLeaveRequestedEventHandler DragLeaveRequested;
        event DropRequestedEventHandler DropRequested;
        event DragDropRequestedEventHandler DragDropRequested;
    }
}
