/*
 * Extends IReferedByName and adds no members, narrowing the type only.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IUserRaisableException : IReferedByName
    {
    }
}
