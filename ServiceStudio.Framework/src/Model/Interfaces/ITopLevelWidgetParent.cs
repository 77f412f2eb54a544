/*
 * Builds on IObject without members, so it only marks implementers.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ITopLevelWidgetParent : IObject
    {
    }
}
