/*
 * Predicate over an object and a property descriptor; it is a separate delegate type from
 * IsPropertyReadonlyRequestedHandler despite having the same signature.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter
{
    public delegate bool PropertyFilter(AbstractObject obj, PropertyDescriptor propertyDescriptor);
}
