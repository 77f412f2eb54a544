using System.Collections.Generic;

using BridaNia.Model.Implementation;

using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Interface for Collection Extender objects
    /// </summary>
    public interface ICollectionExtender
    {
        /// <summary>
        /// Returns if the extender is applicable to the object and children provided
        /// </summary>
        /// <param name="obj">The owner object</param>
        /// <param name="children">The owner children</param>
        /// <param name="index">The collection index of the children collection</param>
        bool AppliesTo(AbstractObject obj, IEnumerable<AbstractObject> children, CollectionIndex index);

        /// <summary>
        /// Returns the properties (expanded) to display when owner object is displayed by the ESpaceTree
        /// </summary>
        /// <param name="ownerObject">The object that will display the properties</param>
        /// <param name="children">The children that should be enumerated (already in a single select list)</param>
        /// <param name="index">The collection index of the children collection</param>
        IEnumerable<PropertyDescriptor> ExtendCollection(AbstractObject ownerObject, IEnumerable<AbstractObject> children, CollectionIndex index, MergeContext context, bool forFindText);
    }
}
