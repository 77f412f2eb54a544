/*
 * Builds on IObject with no members; implementing types are only tagged by it.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IEntityAction : IObject
    {
    }
}
