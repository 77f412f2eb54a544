/*
 * Contract for checking whether a source type can be assigned to a required type.
 */
using BridaNia.Model.Types;

namespace ServiceStudio.AI.Model.Suggestions
{
    public interface ITypeCompatibilityValidator
    {
        bool CanBeAssignedFrom(ITypeSignature requiredType, ITypeSignature sourceType, bool strict = false);
    }
}
