/*
 * Empty standalone interface; it has no base type and no members.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ITopLevelReferenceableElementParent
    {
    }
}
