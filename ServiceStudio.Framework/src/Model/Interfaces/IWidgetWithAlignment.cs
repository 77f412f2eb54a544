/*
 * Declares a widget that adds an Align value, both readable and writable, to the shared widget,
 * editing and drag-drop contracts.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetWithAlignment : IWidget, ICommandTarget, IImportTarget, IPasteTarget, ITrackableObject, IDropTarget, IDraggableObject  
    {
        Align Align { get; set; }
    }
}
