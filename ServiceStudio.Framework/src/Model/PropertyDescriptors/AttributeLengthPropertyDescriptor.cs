/*
 * Validates an attribute's Length property as a literal expression whose allowed range depends on
 * the attribute's data type. The min/max hooks return the bounds that the base class checks
 * against, and the Add...Msg overrides build the messages reported when a bound is broken. The
 * mandatory check applies only to entity and custom entity attributes.
 */
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class AttributeLengthPropertyDescriptor : LiteralExpressionPropertyDescriptor<AbstractAttribute>
    {
        public AttributeLengthPropertyDescriptor(PropertyDescriptorInfo info, Func<AbstractAttribute, PropertyMetadata> metadataGetter, Func<AbstractAttribute, AbstractExpression> propertyGetter, Action<AbstractAttribute, AbstractExpression> propertySetter, Func<AbstractAttribute, TypeConversion> typeConversionGetter, BridaNia.Model.Implementation.CollectionIndex collectionIndex, PropertyMetadata propertyMetadata)
            : base(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata)
        {
        }

        protected override VerifyMessage GetInvalidLiteralMsg(AbstractAttribute obj)
        {
            return new VerifyMessage(obj, this, VerifyMessageId.InvalidPropertyValue_Length, new string[] { obj.GetParent().DisplayName, obj.Name });
        }

        /// <summary>
        /// The max-value message carries the property name, the limit, the attribute's display name
        /// and its parent's display name.
        /// </summary>
        protected override void AddInvalidMaxValueMsg(AbstractAttribute obj, int requiredMaxValue, Action<VerifyMessage> addMessage)
        {
            addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidAttributePropertyValue_PropSmaller, new string[] { GetDisplayName(obj), requiredMaxValue.ToString(), obj.DisplayName, obj.GetParent().DisplayName }));
        }

        protected override void AddInvalidMinValueMsg(AbstractAttribute obj, int requiredMinValue, Action<VerifyMessage> addMessage)
        {
            // The min-value message carries the attribute type's display name instead, or empty
            // text when the attribute has no type.
            addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidAttributePropertyValue_PropBigger, new string[] { GetDisplayName(obj), requiredMinValue.ToString(), obj.AttributeType == null ? String.Empty : obj.AttributeType.DisplayName }));
        }

        /// <summary>
        /// For a Decimal attribute the maximum is the attribute's DefaultDecimalLength. Other types
        /// fall back to the base limit.
        /// </summary>
        protected override int? GetRequiredMaxValue(AbstractAttribute obj)
        {
            if (obj.AttributeType.SafeGetUnderlyingType() == TypeKind.Decimal)
            {
                return obj.DefaultDecimalLength;
            }

            return base.GetRequiredMaxValue(obj);
        }

        protected override int? GetRequiredMinValue(AbstractAttribute obj)
        {
            var kind = obj.AttributeType.SafeGetUnderlyingType();
            // Decimal and Text attributes need a Length of at least 1, so a value of 0 is reported
            // through AddInvalidMinValueMsg.
            if (kind == TypeKind.Decimal || kind == TypeKind.Text)
            {
                return 1;
            }

            return base.GetRequiredMinValue(obj);
        }

        protected override IEnumerable<VerifyMessage> GetMandatoryVerifyMessages(AbstractAttribute obj)
        {
            if ((obj is EntityAttribute) || (obj is CustomEntityAttribute))
            {
                // A missing or non-integer value gets the Length message. An integer literal goes
                // on to the base mandatory checks.
                if (GetValue(obj).AsIntegerLiteral() == null)
                {
                    return new VerifyMessage(obj, this, VerifyMessageId.InvalidPropertyValue_Length, new string[] { obj.GetParent().DisplayName, obj.DisplayName }).ToEnumerable();
                }
                else
                {
                    return base.GetMandatoryVerifyMessages(obj);
                }
            }
            // Attributes that are neither entity nor custom entity attributes have no mandatory
            // Length.
            return Enumerable.Empty<VerifyMessage>();
        }
    }
}
