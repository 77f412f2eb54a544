/*
 * Default-value descriptor built on the literal expression descriptor, whose construction it
 * passes through unchanged. It only narrows two UI decisions, both based on the expression types
 * that the owning object requires for this descriptor. Suggestions are shown only when the
 * required type is restricted and is either a DateTime or the identifier of a static entity that
 * has records. Icons on predefined values are shown only when the single required type is an
 * entity identifier whose parent's key equals FixedKeys.Kind.
 */
namespace ServiceStudio.Model.PropertyDescriptors
{
    using System;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Expressions;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;

    /// <summary>
    /// Descriptor for the default value of a property.
    /// </summary>
    public class DefaultValuePropertyDescriptor<ObjectType> : LiteralExpressionPropertyDescriptor<ObjectType>
            where ObjectType : IObject
    {
        public DefaultValuePropertyDescriptor(PropertyDescriptorInfo info,
                                              Func<ObjectType, PropertyMetadata> metadataGetter,
                                              Func<ObjectType, AbstractExpression> propertyGetter,
                                              Action<ObjectType, AbstractExpression> propertySetter,
                                              Func<ObjectType, TypeConversion> typeConversionGetter,
                                              CollectionIndex collectionIndex,
                                              PropertyMetadata propertyMetadata)
        : base(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata)
        {
        }

        protected override bool ShowSuggestions(ObjectType obj)
        {
            // Any type is allowed, so the check stops early; SingleType may be null, and the
            // helper returns false in that case.
            RequiredTypes requiredTypes = obj.AsAbstractObject.GetRequiredExpressionTypes(this);

            return !requiredTypes.AllowsAnyType &&
                   (requiredTypes.Matches(TypeKind.DateTime) ||
                    IsStaticEntityIdentifierTypeWithRecords(requiredTypes.SingleType));
        }

        /// <summary>
        /// Checks that the type is an entity reference whose parent is a static entity with at
        /// least one record; a static entity with no records gives false. The parent is cast to
        /// AbstractEntity.
        /// </summary>
        private bool IsStaticEntityIdentifierTypeWithRecords(ExpressionTypeReference typeReference)
        {
            if (typeReference == null)
                return false;

            IEntityReferenceType entityIdentifier = typeReference.Type as IEntityReferenceType;

            return  entityIdentifier != null &&
                    entityIdentifier.Parent != null &&
                    ((AbstractEntity)entityIdentifier.Parent).IsStaticEntity && 
                    !((AbstractEntity)entityIdentifier.Parent).GetStaticRecords().IsEmpty();
        }

        public override bool ShowIconsOnPredefinedValues(IObject obj)
        {
            // Without a single required type, or when that type is not an EntityIdentifierType,
            // the result is false.
            ExpressionTypeReference expressionTypeReference = obj.AsAbstractObject.GetRequiredExpressionTypes(this).SingleType;
            EntityIdentifierType identifierType = expressionTypeReference == null ? null : expressionTypeReference.Type as EntityIdentifierType;
            return identifierType != null && identifierType.Parent.Key == FixedKeys.Kind;
        }
    }
}
