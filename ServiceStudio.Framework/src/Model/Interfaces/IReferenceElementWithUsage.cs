/*
 * Element under a top-level reference element, with an unused flag and that flag's metadata.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceElementWithUsage: IObject
    {
        bool IsUnused { get; }
        ServiceStudio.Model.PropertyMetadata IsUnusedPropertyMetadata { get; }
        ITopLevelReferenceElement Parent { get; }
    }
}
