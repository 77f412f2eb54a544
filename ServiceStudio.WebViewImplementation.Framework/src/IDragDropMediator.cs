/*
 * Exposes the six drag-and-drop events. For the events that return DragDropFeedback, C# hands back
 * only the last subscriber's result when several handlers are attached.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface IDragDropMediator
    {
        event DragDropMediatorDragStartEventHandler DragStart;
        event DragDropMediatorDragEndEventHandler DragEnd;
        event DragDropMediatorDragEnterEventHandler DragEnter;
        event DragDropMediatorDragOverEventHandler DragOver;
        event DragDropMediatorDragLeaveEventHandler DragLeave;
        event DragDropMediatorDropEventHandler Drop;
    }
}
