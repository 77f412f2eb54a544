/*
 * Object that names, by descriptor, the property that may hold JavaScript.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectThatMayContainJavaScript : IObject
    {
        PropertyDescriptor PropertyThatMayContainJavaScript { get; }
    }
}
