/*
 * Extends IObject and declares nothing more, acting as a type tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ITopLevelReferenceElementParent : IObject
    {
    }
}
