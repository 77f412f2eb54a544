/*
 * Extends ITopLevelReferenceElement without adding members, only narrowing the type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceWebBlock : ITopLevelReferenceElement
    {
    }
}
