/*
 * Object with an intermediate kind that reports whether it contributes properties, given
 * forceShowHiddenProperties.
 */
namespace ServiceStudio.Model.Interfaces
{
    public partial interface IIntermediateObject : IObject
    {
        IIntermediateObjectKind IntermediateObjectKind { get; }
        bool ContributesWithProperties(bool forceShowHiddenProperties);
    }
}
