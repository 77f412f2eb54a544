/*
 * Has no members and no base interface, serving only as a tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerScreenFlowNodeWithNavigationLinks
    {
    }
}
