using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;

namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the handler that resolves the presenter drop target for an object being dragged over a view drop target.
    /// </summary>
    public delegate Pair<IDropTarget, DropTargetRelativeLocation> PresenterDropTargetRequestedEventHandler(IDraggableObject objectBeingDragged, object viewDropTarget);
}
