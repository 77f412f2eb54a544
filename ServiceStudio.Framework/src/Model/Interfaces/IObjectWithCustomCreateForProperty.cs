/*
 * A single void hook, CustomizeAfterCreateAndSetProperty, receives the target AbstractObject and
 * the PropertyDescriptor involved.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithCustomCreateForProperty
    {
        void CustomizeAfterCreateAndSetProperty(AbstractObject targetObj, PropertyDescriptor prop);
    }
}
