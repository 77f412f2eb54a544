/*
 * Creates an IProperty for a given PropertyDescriptor through a single Create method.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.View;

public interface IPropertyFactory
{
    IProperty Create(PropertyDescriptor property);
}
