/*
 * Extends IObject with no members; IDestinationWithUrl includes it as a base.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IScreenFlowNode : IObject
    {
    }
}
