/*
 * Builds on IObject without members; implementing it just marks a type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerScreenFlowNode : IObject
    {
    }
}
