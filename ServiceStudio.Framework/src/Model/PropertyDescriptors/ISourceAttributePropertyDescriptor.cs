namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Implemented by descriptors of source attributes, exposing the descriptor of their parent
    /// property.
    /// </summary>
    public interface ISourceAttributePropertyDescriptor
    {
        /// <summary>
        /// Returns the PropertyDescriptor of this object.
        /// </summary>
        PropertyDescriptor SourceAttributeParentPropertyDescriptor { get; }
    }
}
