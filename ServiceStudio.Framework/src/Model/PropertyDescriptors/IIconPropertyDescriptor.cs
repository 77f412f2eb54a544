namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// interface implemented by PropertyDescriptors referencing icons.
    /// </summary>
    public interface IIconPropertyDescriptor
    {
        /// <summary>
        /// property descriptor that implements the icon
        /// </summary>
        PropertyDescriptor AsPropertyDescriptor { get; }
    }
}
