/*
 * Extends IObject and exposes a read-only OwnerESpace property of type ESpace.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IExecuteActionClientSideTarget : IObject
    {
        ESpace OwnerESpace { get; }
    }
}
