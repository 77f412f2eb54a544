using System;
using System.Runtime.CompilerServices;

namespace ServiceStudio.View
{
    /// <summary>
    /// Event raised by DragBehavior when a DragSourceMediator is requesting the DragInfo
    /// </summary>
    /// <param name="draggableObject">Object being dragged</param>
    /// <returns>Drag info associated with this object</returns>
    public delegate ServiceStudio.DragDrop.DragInfo DragStartRequestedEventHandler(ServiceStudio.DragDrop.IDraggableObject draggableObject);

    /// <summary>
    /// Event raised when a drop is requested
    /// </summary>
    /// <param name="objectBeingDragged">Dragged object</param>
    /// <param name="viewDropTarget">Drop target</param>
    public delegate void DropRequestedEventHandler(object objectBeingDragged, object viewDropTarget);

    /// <summary>
    /// Event raised when a drag ends
    /// </summary>
    public delegate void DragEndedEventHandler();

    /// <summary>
    /// Event raised when a drag starts
    /// </summary>
    public delegate void DragStartedEventHandler();

    /// <summary>
    /// Event raised when a drop operation is started
    /// </summary>
    /// <param name="dragInfo">Drag info object</param>
    /// <param name="dropTarget">Drop target</param>
    /// <param name="dropLocation">Drop location</param>
    /// <param name="allowedDropTypes">Allowed drag drop operations</param>
    /// <param name="testOnly">Does it only test the drop</param>
    /// <param name="extraInfo">Drop extra info</param>
    public delegate ServiceStudio.DragDrop.DropFeedback DragDropRequestedEventHandler(ServiceStudio.DragDrop.DragInfo dragInfo, ServiceStudio.DragDrop.IDropTarget dropTarget, ServiceStudio.DragDrop.DropTargetRelativeLocation dropLocation, ServiceStudio.DragDrop.AllowedDropTypes allowedDropTypes, bool testOnly, ServiceStudio.DragDrop.IDropLocationExtraInfo extraInfo);

    /// <summary>
    /// Event raised when a drag left another UI element different from its parent
    /// </summary>
    public delegate void DragLeaveRequestedEventHandler();

    /// <summary>
    /// Event raised when a drag source is being requested
    /// </summary>
    /// <param name="dragSourceKey">Element key</param>
    /// <returns>Element content to be used as drag image</returns>
    public delegate ServiceStudio.DragDrop.IDraggableObject DragSourceRequestedEventHandler(string dragSourceKey);
}
