/*
 * Declares a widget that adds a read-only CanSubmit flag to the shared widget, command, import,
 * paste, undo and drag-drop contracts.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.Undo;

namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetThatCanSubmit : IWidget, ICommandTarget, IImportTarget, IPasteTarget, ITrackableObject, IDropTarget, IDraggableObject
    {
        bool CanSubmit { get; }
    }
}
