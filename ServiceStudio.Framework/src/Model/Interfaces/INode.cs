/*
 * Declares a read-only AsAbstractNode property of type AbstractNode and has no base interface.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface INode
    {
        AbstractNode AsAbstractNode { get; }
    }
}
