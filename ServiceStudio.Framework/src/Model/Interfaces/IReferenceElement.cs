/*
 * Extends IObject and declares nothing further; it acts as a tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceElement : IObject
    {
    }
}
