namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Implemented by descriptors whose property value is itself a model object, as expressions
    /// are.
    /// </summary>
    public interface IPropertyModelObjectPropertyDescriptor
    {
        /// <summary>
        /// property descriptor that implements this interface.
        /// </summary>
        PropertyDescriptor AsPropertyDescriptor { get; }

        /// <summary>
        /// The metadata of the property whose value is the model object.
        /// </summary>
        PropertyMetadata PropertyMetadata { get; }
    }
}
