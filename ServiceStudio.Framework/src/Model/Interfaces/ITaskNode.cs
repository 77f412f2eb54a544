/*
 * Extends INode without additions, so implementers still supply AsAbstractNode.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ITaskNode : INode
    {
    }
}
