/*
 * Declares a model object tied to a property descriptor that can merge with another such object
 * and can locate and replace its references to other model objects.
 */
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A model object that is linked to the property descriptor it belongs to.
    /// </summary>
    public interface IPropertyObject : IObject
    {
        IPropertyModelObjectPropertyDescriptor AssociatedProperty { get; }
        void MergeWith(IPropertyObject other, System.Func<IReferer, ServiceStudio.Model.AbstractObject, ServiceStudio.Model.AbstractObject> mapper);
        /// <summary>
        /// Returns text selections marking where obj is referred to within this object.
        /// </summary>
        System.Collections.Generic.IEnumerable<ServiceStudio.Presenter.TextSelection> GetReferedObjectLocations(ServiceStudio.Model.AbstractObject obj);
        /// <summary>
        /// Swaps references from previousObject to newObject for find-and-replace.
        /// </summary>
        void ReplaceReferencesForFindAndReplace(ServiceStudio.Model.AbstractObject previousObject, ServiceStudio.Model.AbstractObject newObject);
    }
}
