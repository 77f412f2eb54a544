/*
 * Describes the expression property holding a widget's null value. No suggestions are shown while
 * editing, and a type mismatch is reported with one fixed invalid-null message.
 */
using System;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using ServiceStudio.Expressions;
using ServiceStudio.Verify;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class WidgetNullValuePropertyDescriptor<ObjectType> : ExpressionPropertyDescriptor<ObjectType>
        where ObjectType : AbstractObject
    {
        public WidgetNullValuePropertyDescriptor(PropertyDescriptorInfo info,
            Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, AbstractExpression> propertyGetter,
            Action<ObjectType, AbstractExpression> propertySetter,
            Func<ObjectType, TypeConversion> typeConversionGetter,
            CollectionIndex collectionIndex,
            PropertyMetadata propertyMetadata)
            : base(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata, false)
        {
        }

        /// <summary>
        /// The popup no longer shows the suggestions because is not applicable for NULL values.
        /// </summary>
        protected override bool ShowSuggestions(ObjectType obj) 
            => false;

        /// <summary>
        /// The required and actual type names are not passed on, so every type mismatch gives the
        /// same message whatever the types are.
        /// </summary>
        protected override VerifyMessage GetInvalidTypeMessage(ObjectType obj, RequiredTypes requiredTypes, ExpressionTypeReference sourceType)
            => new VerifyMessage(obj, this, VerifyMessageId.InvalidPropertyValue_InvalidNull);
    }
}
