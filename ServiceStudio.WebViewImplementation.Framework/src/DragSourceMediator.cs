/*
 * Connects a view's drag-and-drop mediator to DragDropManager. The constructor registers this
 * instance, and Dispose unregisters it. When the mediator starts a drag, listeners are asked for
 * the object via DragSourceRequested and for its drag info via DragStartRequested. Feedback
 * elements with icon path and text are built from that info, then DragStart is raised. File and
 * text drags started directly skip the feedback step.
 */
using System.Linq;
using ServiceStudio.View;
using DropEventArgs = ServiceStudio.View.DragEventArgs;
using DragDropManager = ServiceStudio.View.DragDropManager;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal class DragSourceMediator : IDragSourceMediator
    {
        public DragSourceMediator(IDragDropMediator dragDropMediator, BinaryStore binaryStore)
        {
            this.binaryStore = binaryStore;
            DragDropManager.RegisterDragSourceMediator(this);
            dragDropMediator.DragStart += OnDragDropMediatorDragStart;
            dragDropMediator.DragEnd += OnDragDropMediatorDragEnd;
        }

        public event DragStartEventHandler? DragStart;
        public event DragEndEventHandler? DragEnd;

        public event DragSourceRequestedEventHandler? DragSourceRequested;
        public event DragStartRequestedEventHandler? DragStartRequested;

        public void Dispose()
        {
            DragDropManager.UnregisterDragSourceMediator(this);
        }

        readonly BinaryStore binaryStore;
        /// <summary>
        /// Dragged text equal to this token counts as internal, so no new drag is started for it.
        /// </summary>
        readonly string internalDragToken = "{aea92e96-6ca8-40d2-9d34-e7397ee655da}";

        internal void StartDragging(DragDrop.DraggedFiles draggedFiles)
        {
            // With no DragStartRequested handler, dragInfo is null and DragStart still fires with
            // it.
            var dragInfo = DragStartRequested?.Invoke(draggedFiles);
            DragStart?.Invoke(this, new DropEventArgs(dragInfo));
        }

        internal void StartDragging(DragDrop.DraggedText draggedText)
        {
            if (isExternalTextDrag(draggedText))
            {
                var dragInfo = DragStartRequested?.Invoke(draggedText);
                DragStart?.Invoke(this, new DropEventArgs(dragInfo));
            }
        }

        private DragDropFeedback OnDragDropMediatorDragStart(string dragSourceId)
        {
            var dragObject = DragSourceRequested?.Invoke(dragSourceId);
            DragDrop.DragInfo? dragInfo = null;
            // A default feedback, with no elements, is returned when no object is found or the
            // drag info is missing or invalid.
            DragDropFeedback dragDropFeedback = default;
            if (dragObject != null)
            {
                dragInfo = DragStartRequested?.Invoke(dragObject);

                if (dragInfo != null && dragInfo.IsValid)
                {
                    var draggedContent = DraggedContent.GetDraggedContent(dragInfo.EffectiveSourceObject);

                    // Only paths are computed here; the icon bytes are not put into the store by
                    // this call.
                    dragDropFeedback.elements = draggedContent.Select(e => new DragDropFeedbackElement() {
                        icon = e.Icon.GetIconPath(binaryStore),
                        text = e.Text
                    }).ToArray();
                }
            }
            DragStart?.Invoke(this, new DropEventArgs(dragInfo));
            return dragDropFeedback;
        }

        private void OnDragDropMediatorDragEnd(string dragSourceId)
        {
            DragEnd?.Invoke(this);
        }

        private bool isExternalTextDrag(DragDrop.DraggedText draggedText)
        {
            return draggedText.Content != internalDragToken;
        }
    }
}
