/*
 * Declares a widget that can take drops. CanDropInside answers whether dropping inside it is
 * possible. The two TryHandle methods each return a DropResult and report through an out parameter
 * how the drop was handled. The second one places the drop before or after, as the after flag
 * chooses.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.Undo;

namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetThatCanHandleDrop : IWidget, ICommandTarget, IImportTarget, IPasteTarget, ITrackableObject, IDropTarget, IDraggableObject
    {
        bool CanDropInside();
        DropResult TryHandleDrop(DropParameters dropParameters, ServiceStudio.Model.AbstractWidget realDropTarget, out DropHandleType handleType);
        DropResult TryHandleDropBeforeOrAfter(DropParameters dropParameters, ServiceStudio.Model.AbstractWidget realDropTarget, bool after, out DropHandleType handleType);
    }
}
