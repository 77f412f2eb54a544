/*
 * Extends IObject without members, so it only tags implementing objects.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithUnusedParametersWarning : IObject
    {
    }
}
