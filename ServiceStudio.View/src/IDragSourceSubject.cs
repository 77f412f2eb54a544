/*
 * Declares a drag-source subject exposing events for requesting a drag source and requesting a
 * drag start.
 */
namespace ServiceStudio.View
{
    public interface IDragSourceSubject
    {
        event DragSourceRequestedEventHandler DragSourceRequested;
        event DragStartRequestedEventHandler DragStartRequested;
    }
}
