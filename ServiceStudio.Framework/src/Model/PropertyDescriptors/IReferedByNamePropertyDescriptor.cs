using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Descriptor of a property that points to another object by name and can report its previous
    /// value.
    /// </summary>
    public interface IReferedByNamePropertyDescriptor : IModelObjectPropertyDescriptor
    {
        /// <summary>
        /// Returns the previous value of the property identified by this property descriptor in the specified object.
        /// </summary>
        PreviousValue GetPreviousValue(IObjectWithPropertiesReferedByName obj);
    }
}
