/*
 * Extends ITopLevelReferenceableElement without adding any members of its own.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IPassiveTopLevelReferenceableElement : ITopLevelReferenceableElement
    {
    }
}
