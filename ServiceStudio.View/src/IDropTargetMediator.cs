/*
 * Declares a disposable drop-target mediator raising drag enter, over, leave and drop events.
 */
using System;

namespace ServiceStudio.View
{
    public interface IDropTargetMediator : IDisposable
    {
        event DragEnterEventHandler DragEnter;
        event DragOverEventHandler DragOver;
        event DragLeaveEventHandler DragLeave;
        event DropEventHandler Drop;
    }
}
