/*
 * Describes a property descriptor that wraps properties of another object. It exposes itself as a
 * PropertyDescriptor, the wrapped object, and one or two wrapped properties. It also links to its
 * parent and outermost wrapper descriptors, so nested wrappers can be walked up.
 */
namespace ServiceStudio.Model.PropertyDescriptors
{
    public interface IWrapperPropertyDescriptor
    {
        PropertyDescriptor AsPropertyDescriptor { get; }
        ServiceStudio.Model.AbstractObject WrappedObject { get; }
        PropertyDescriptor WrappedProperty { get; }
        PropertyDescriptor SecondWrappedProperty { get; }
        void MakeConcrete();
        bool AllowsElementSelector { get; }
        PropertyDescriptor ParentPropertyDescriptor { get; }
        IWrapperPropertyDescriptor TopWrapperPropertyDescriptor { get; }
        bool IsGhostPropertyDescriptor { get; }
        /// <summary>
        /// The object whose scope the wrapped value is edited in.
        /// </summary>
        ServiceStudio.Model.AbstractObject ObjectForScope { get; }
    }
}
