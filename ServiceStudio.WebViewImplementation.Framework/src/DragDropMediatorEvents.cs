/*
 * Delegate types for the IDragDropMediator events. Start, enter and over return DragDropFeedback
 * so the handler can answer the raiser, while end, leave and drop return nothing. Source-side
 * delegates get only dragSourceId; target-side ones get dropTargetId plus DropTargetEventArgs.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public delegate DragDropFeedback DragDropMediatorDragStartEventHandler(string dragSourceId);

    public delegate void DragDropMediatorDragEndEventHandler(string dragSourceId);

    public delegate DragDropFeedback DragDropMediatorDragEnterEventHandler(string dropTargetId, DropTargetEventArgs args);

    public delegate DragDropFeedback DragDropMediatorDragOverEventHandler(string dropTargetId, DropTargetEventArgs args);

    public delegate void DragDropMediatorDragLeaveEventHandler(string dropTargetId, DropTargetEventArgs args);

    public delegate void DragDropMediatorDropEventHandler(string dropTargetId, DropTargetEventArgs args);
}
