/*
 * Declares drag lifecycle signatures. Start and end receive an IDragSourceMediator, with start
 * also getting DragEventArgs, while enter, leave, over and drop receive an IDropTargetMediator.
 */
using System.Runtime.CompilerServices;

namespace ServiceStudio.View
{
    public delegate void DragEndEventHandler(IDragSourceMediator sender);

    public delegate void DragEnterEventHandler(IDropTargetMediator sender);

    public delegate void DragLeaveEventHandler(IDropTargetMediator sender);

    public delegate void DragOverEventHandler(IDropTargetMediator sender);

    public delegate void DragStartEventHandler(IDragSourceMediator sender, DragEventArgs args);

    public delegate void DropEventHandler(IDropTargetMediator sender);
}
