/*
 * Adds placeholder property descriptors to one child collection of an editable object. A subclass
 * fixes that collection when it is constructed, AppliesTo filters on it, and ExtendCollection asks
 * the subclass for the descriptors, passing the current child count as the index.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter.CollectionExtenders
{
    public abstract class AbstractGhostPropertyCollectionExtender<ConcreteCollectionExtender, ObjectType, ChildType>
        : AutoRegistryCollectionExtender<ConcreteCollectionExtender, ObjectType, ChildType>
        where ConcreteCollectionExtender : AbstractGhostPropertyCollectionExtender<ConcreteCollectionExtender, ObjectType, ChildType>, new()
        where ObjectType : class, IParent<ChildType>
        where ChildType : AbstractObject
    {
        /// <summary>
        /// Collection this extender targets; set once by the subclass constructor and compared in
        /// AppliesTo.
        /// </summary>
        protected readonly CollectionIndex CollectionIndex;

        protected abstract IEnumerable<PropertyDescriptor> CreateGhostProperties(ObjectType obj, int ghostChildIndex, bool forFindText);

        protected AbstractGhostPropertyCollectionExtender(CollectionIndex collectionIndex)
        {
            CollectionIndex = collectionIndex;
        }

        protected override bool AppliesTo(ObjectType obj, IEnumerable<ChildType> collection, CollectionIndex index)
            => base.AppliesTo(obj, collection, index) && index == CollectionIndex;

        protected override IEnumerable<PropertyDescriptor> ExtendCollection(ObjectType obj, IEnumerable<ChildType> children, CollectionIndex index, MergeContext mergeContext, bool forFindText)
        {
            // Read-only objects and any merge context other than none get no extra entries; with
            // three children, CreateGhostProperties receives 3.
            if (!obj.AsAbstractObject.IsReadOnly && mergeContext.IsNone())
                return CreateGhostProperties(obj, children.Count(), forFindText);
            return Enumerable.Empty<PropertyDescriptor>();
        }
    }
}
