/*
 * Replaces the attribute-name and value descriptors of an existing ExtendedProperty with wrappers
 * bound to its parent, itself and its one-based position; every other descriptor passes through
 * unchanged.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    public class ExtendedPropertyPropertyTransformer
        : AutoRegistryPropertyTransformer<ExtendedPropertyPropertyTransformer, ExtendedProperty>
    {
        protected override IPropertyDescriptor TransformProperty(ExtendedProperty extendedProperty, IPropertyDescriptor prop, MergeContext mergeContext, bool forFindText)
        {
            // The first property in the parent gets 1, matching the numbering
            // GhostExtendedPropertyCollectionExtender gives placeholders after the last one.
            int index = extendedProperty.GetIndexInParentSequence() + 1;

            if (prop == ExtendedProperty.AttributeNamePropertyDescriptor)
                return new ExtendedPropertyWrapperPropertyDescriptor<string>(extendedProperty.Parent, extendedProperty, ExtendedProperty.AttributeNamePropertyDescriptor, index);
            else if (prop == ExtendedProperty.ValuePropertyDescriptor)
                return new ExtendedPropertyWrapperPropertyDescriptor<Expressions.AbstractExpression>(extendedProperty.Parent, extendedProperty, ExtendedProperty.ValuePropertyDescriptor, index);

            return prop;
        }
    }
}
