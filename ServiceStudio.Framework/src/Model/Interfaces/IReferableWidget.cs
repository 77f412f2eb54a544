/*
 * Extends IReferedByName and adds no members, so it only narrows the type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferableWidget : IReferedByName
    {
    }
}
