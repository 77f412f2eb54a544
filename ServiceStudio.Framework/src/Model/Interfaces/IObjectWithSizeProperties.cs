/*
 * Object that validates a given size property by its descriptor.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithSizeProperties : IObject
    {
        bool ValidateSizeProperty(PropertyDescriptor property);
    }
}
