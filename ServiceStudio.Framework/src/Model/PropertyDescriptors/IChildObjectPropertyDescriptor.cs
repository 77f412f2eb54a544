using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Interface to be implemented by property descriptors of child objects.
    /// </summary>
    public interface IChildObjectPropertyDescriptor
    {
        /// <summary>
        /// The index of the collection to which the child belongs.
        /// </summary>
        CollectionIndex CollectionIndex { get; }
    }
}
