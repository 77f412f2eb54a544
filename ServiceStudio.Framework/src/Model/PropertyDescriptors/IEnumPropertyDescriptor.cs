namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// interface implemented by PropertyDescriptors referencing enums.
    /// </summary>
    public interface IEnumPropertyDescriptor
    {
        /// <summary>
        /// Suggests if the enum type allows enumerating next value.
        /// </summary>
        bool CanGetNextValue { get; }
        /// <summary>
        /// property descriptor that implements the enum
        /// </summary>
        PropertyDescriptor AsPropertyDescriptor { get; }
        /// <summary>
        /// The value that follows the given one, when the enum allows enumerating next value.
        /// </summary>
        object GetNextValue(AbstractObject obj, object value);
    }
}
