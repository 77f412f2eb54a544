/*
 * Adds attribute-name and value placeholders after an object's extended properties, for whichever
 * collection index that object declares in its own metadata.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using System.Collections.Generic;

namespace ServiceStudio.Presenter.CollectionExtenders
{
    public class GhostExtendedPropertyCollectionExtender
        : AbstractGhostPropertyCollectionExtender<GhostExtendedPropertyCollectionExtender, IParent<ExtendedProperty>, ExtendedProperty>
    {
        /// <summary>
        /// The None index given to the base is never used for matching, because AppliesTo below
        /// replaces the base check.
        /// </summary>
        public GhostExtendedPropertyCollectionExtender()
            : base(CollectionIndex.None)
        { }

        /// <summary>
        /// Does not call the base: only objects implementing IObjectWithExtendedProperties qualify,
        /// and the requested index must equal their metadata index, so one extender serves objects
        /// whose extended properties sit in different collections.
        /// </summary>
        protected override bool AppliesTo(IParent<ExtendedProperty> obj, IEnumerable<ExtendedProperty> collection, CollectionIndex index)
            => (obj as IObjectWithExtendedProperties) is IObjectWithExtendedProperties objectWithProperties
            && objectWithProperties.ExtendedPropertiesCollectionMetadata.Index == index;
            
        protected override IEnumerable<PropertyDescriptor> CreateGhostProperties(IParent<ExtendedProperty> obj, int ghostChildIndex, bool forFindText)
        {
            int index = ghostChildIndex + 1;

            yield return new ExtendedPropertyWrapperPropertyDescriptor<string>(obj, null, ExtendedProperty.AttributeNamePropertyDescriptor, index);
            yield return new ExtendedPropertyWrapperPropertyDescriptor<Expressions.AbstractExpression>(obj, null, ExtendedProperty.ValuePropertyDescriptor, index);
        }
    }
}
