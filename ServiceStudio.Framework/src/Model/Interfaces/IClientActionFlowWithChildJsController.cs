/*
 * Declares no members and extends no interface; it only tags types.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IClientActionFlowWithChildJsController
    {
    }
}
