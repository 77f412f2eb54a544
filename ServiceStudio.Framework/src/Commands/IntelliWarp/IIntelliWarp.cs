/*
 * Drop handling for targets of type T: CanHandleDrop checks a drop and HandleDrop performs it,
 * both returning a DropResult.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Model;

namespace ServiceStudio.Commands.IntelliWarp
{
    public interface IIntelliWarp<T>
    {
        DropResult CanHandleDrop(T target, DropParameters dropParameters);
        DropResult HandleDrop(T target, DropParameters dropParameters);
    }
}
