/*
 * Declares a widget linked to a parent edit record that can be read and written, plus a flag for
 * whether that property is user visible.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.Undo;

namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetWithParentEditRecord : IWidget, ICommandTarget, IImportTarget, IPasteTarget, ITrackableObject, IDropTarget, IDraggableObject
    {
        IValidationWidget ParentEditRecord { get; set; }
        bool ParentEditRecordPropertyIsUserVisible { get; }
    }
}
