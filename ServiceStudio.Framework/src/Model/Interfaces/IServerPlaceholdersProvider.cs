/*
 * Extends IObject and adds no members, so it only tags implementers.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerPlaceholdersProvider : IObject
    {
    }
}
