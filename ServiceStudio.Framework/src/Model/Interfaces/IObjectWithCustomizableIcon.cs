/*
 * Object with a settable byte-array icon Image and the descriptor of that property.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithCustomizableIcon : IObject
    {
        byte[] Image { get; set; }
        PropertyDescriptor ImagePropertyDescriptor { get; }
    }
}
