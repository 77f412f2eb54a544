using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Interface to be implemented by property descriptors associated to lightweight expressions.
    /// </summary>
    public interface ILightweightExpressionPropertyDescriptor : IPropertyModelObjectPropertyDescriptor
    {
        /// <summary>
        /// The index of the collection to which the expression belongs.
        /// </summary>
        CollectionIndex CollectionIndex { get; }
    }
}
