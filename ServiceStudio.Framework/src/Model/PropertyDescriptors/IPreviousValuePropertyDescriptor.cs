namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Implemented by descriptors of properties that keep the previous value of a property referred
    /// to by name.
    /// </summary>
    public interface IPreviousValuePropertyDescriptor
    {
        /// <summary>
        /// Returns the property descriptor associated to the refered by name property (property containing the previous value).
        /// </summary>
        IReferedByNamePropertyDescriptor ReferedByNameProperty { get; }

        /// <summary>
        /// Returns the PropertyDescriptor of this object.
        /// </summary>
        PropertyDescriptor AsPropertyDescriptor { get; }
    }
}
