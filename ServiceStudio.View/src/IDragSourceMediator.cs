/*
 * Declares a disposable drag-source mediator that raises drag start and drag end events.
 */
using System;

namespace ServiceStudio.View
{
    public interface IDragSourceMediator : IDisposable
    {
        event DragStartEventHandler DragStart;
        event DragEndEventHandler DragEnd;
    }
}
