/*
 * An IObject that exposes a read-only Flow property of type AbstractFlow.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface INodeWithFlow : IObject
    {
        AbstractFlow Flow { get; }
    }
}
