/*
 * Routes drag-and-drop notifications from registered drag-source and drop-target mediators through
 * static handlers, and re-raises drag start and drag end as static events. A drag start stores the
 * dragged DragInfo in ObjectBeingDragged. That value stays until a registered drop target reports
 * a drop, which disposes it and clears it. All state and events are static and shared by every
 * mediator, and each Unregister method detaches exactly the handlers its Register counterpart
 * attached.
 */
using ServiceStudio.View;
using ServiceStudio.DragDrop;

namespace ServiceStudio.View
{
    public class DragDropManager
    {
        public static event DragStartedEventHandler DragStarted;
        public static event DragEndedEventHandler DragEnded;

        /// <summary>
        /// Written on drag start and cleared only in the drop handler. A drag end alone leaves it
        /// set.
        /// </summary>
        public static DragInfo ObjectBeingDragged { get; private set; }

        public static void RegisterDragSourceMediator(IDragSourceMediator dragSourceMediator)
        {
            // Registering the same mediator twice attaches each handler twice, so its events are
            // then handled twice.
            dragSourceMediator.DragStart += OnDragSourceMediatorDragStart;
            dragSourceMediator.DragEnd += OnDragSourceMediatorDragEnd;
        }

        public static void UnregisterDragSourceMediator(IDragSourceMediator dragSourceMediator)
        {
            dragSourceMediator.DragStart -= OnDragSourceMediatorDragStart;
            dragSourceMediator.DragEnd -= OnDragSourceMediatorDragEnd;
        }

        public static void RegisterDropTargetMediator(IDropTargetMediator dropTargetMediator)
        {
            dropTargetMediator.DragEnter += OnDropTargetMediatorDragEnter;
            dropTargetMediator.DragOver += OnDropTargetMediatorDragOver;
            dropTargetMediator.DragLeave += OnDropTargetMediatorDragLeave;
            dropTargetMediator.Drop += OnDropTargetMediatorDrop;
        }

        public static void UnregisterDropTargetMediator(IDropTargetMediator dropTargetMediator)
        {
            dropTargetMediator.DragEnter -= OnDropTargetMediatorDragEnter;
            dropTargetMediator.DragOver -= OnDropTargetMediatorDragOver;
            dropTargetMediator.DragLeave -= OnDropTargetMediatorDragLeave;
            dropTargetMediator.Drop -= OnDropTargetMediatorDrop;
        }

        private static void OnDragSourceMediatorDragStart(IDragSourceMediator sender, DragEventArgs args)
        {
            // Stored before DragStarted fires, so subscribers can already read ObjectBeingDragged
            // inside their handler.
            ObjectBeingDragged = args.ObjectBeingDragged;
            DragStarted?.Invoke();
        }

        /// <summary>
        /// Enter, over and leave are subscribed but take no action.
        /// </summary>
        private static void OnDropTargetMediatorDragEnter(IDropTargetMediator sender)
        {
        }

        private static void OnDropTargetMediatorDragOver(IDropTargetMediator sender)
        {
        }

        private static void OnDropTargetMediatorDragLeave(IDropTargetMediator sender)
        {
        }

        private static void OnDropTargetMediatorDrop(IDropTargetMediator sender)
        {
            // Copied to a local, disposed if present, then cleared, so a drop that has no recorded
            // drag does nothing.
            var dragInfo = ObjectBeingDragged;
            dragInfo?.Dispose();
            ObjectBeingDragged = null;
        }

        private static void OnDragSourceMediatorDragEnd(IDragSourceMediator sender)
        {
            // Only raises DragEnded. Releasing the dragged object is left to the drop handler.
            DragEnded?.Invoke();
        }
    }
}
