/*
 * Builds on IObject with no members, so it only tags implementers.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceWebFlow : IObject
    {
    }
}
