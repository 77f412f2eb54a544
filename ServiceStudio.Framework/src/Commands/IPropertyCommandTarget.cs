/*
 * Command target for a property. It carries the real descriptor, paired with the object holding
 * its value, and a separate PropertyDescriptor that may differ from it.
 */
namespace ServiceStudio.Commands {
    using ServiceStudio.Model.PropertyDescriptors;

    public interface IPropertyCommandTarget : ICommandTarget
    {
        /// <summary>
        /// The object that holds RealPropertyDescriptor's value.
        /// </summary>
        ServiceStudio.Model.AbstractObject RealPropertyOwner { get; }
        PropertyDescriptor RealPropertyDescriptor { get; }
        PropertyDescriptor PropertyDescriptor { get; }
    }
}
