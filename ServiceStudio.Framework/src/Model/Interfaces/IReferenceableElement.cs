/*
 * Extends IObject and declares nothing more, serving as a type tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceableElement : IObject
    {
    }
}
