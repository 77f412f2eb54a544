/*
 * Empty interface without a base type; its only use is as a tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceableCustomObject
    {
    }
}
