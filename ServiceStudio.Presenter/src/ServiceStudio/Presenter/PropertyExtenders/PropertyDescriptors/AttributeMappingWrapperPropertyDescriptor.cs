/*
 * Shows the source value of one attribute mapping of a type conversion as an editable property,
 * labelled with the display name of the mapping's target. Suggestions come from the expression
 * types the source value requires. GetGroupName builds a group title from the conversion's source
 * and target element types.
 */
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class AttributeMappingWrapperPropertyDescriptor : WrapperPropertyDescriptor<IParent<TypeConversion>,
        AttributeMappingSource, AbstractExpression>, IChildObjectPropertyDescriptor
    {
        /// <summary>
        /// Returned as ParentPropertyDescriptor so that this row is nested under the property that
        /// created it.
        /// </summary>
        private readonly PropertyDescriptor parentPropertyDescriptor;

        public AttributeMappingWrapperPropertyDescriptor(
            AttributeMapping mapping, PropertyDescriptor parentPropertyDescriptor, string group) :
            base(
                new PropertyDescriptorInfo(
                    AttributeMappingSource.ValuePropertyDescriptor.PropertyType,
                    AttributeMappingSource.ValuePropertyDescriptor.Name,
                    mapping.TargetValue.DisplayName,
                    null,
                    group,
                    false, false, false, true, true, false, false, null),
                AttributeMappingSource.ValuePropertyDescriptor,
                mapping.SourceValue)
        {
            this.parentPropertyDescriptor = parentPropertyDescriptor;
        }

        /// <summary>
        /// Scope is taken from the mapping source itself, with no fallback to an owner.
        /// </summary>
        public override AbstractObject ObjectForScope => WrappedObject;

        public override PropertyDescriptor ParentPropertyDescriptor => parentPropertyDescriptor;

        /// <summary>
        /// Each non-empty type name adds a clause. With types A and B the result is
        /// ConversionMappings, WithElementType, A, And, B joined by spaces. With A empty, the And
        /// clause follows ConversionMappings directly.
        /// </summary>
        public static string GetGroupName(TypeConversion typeConversion)
        {
            string group = SName.ConversionMappings;

            string leftType = TypeConversion.GetTypeDisplayName(typeConversion.SourceElementType);
            string rightType = TypeConversion.GetTypeDisplayName(typeConversion.TargetElementType);

            if (!leftType.IsEmpty())
            {
                group += " " + SName.WithElementType + " " + leftType;
            }

            if (!rightType.IsEmpty())
            {
                group += " " + SName.And + " " + rightType;
            }

            return group;
        }

        public CollectionIndex CollectionIndex => CollectionIndex.AttributesMappings;

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
        {
            // The types the source value must have, as required by its own value descriptor,
            // restrict which mapping suggestions are offered.
            var expectedTypes = WrappedObject.GetRequiredExpressionTypes(AttributeMappingSource.ValuePropertyDescriptor);
            return GetMappingSuggestions(WrappedObject, expectedTypes);
        }
    }
}
