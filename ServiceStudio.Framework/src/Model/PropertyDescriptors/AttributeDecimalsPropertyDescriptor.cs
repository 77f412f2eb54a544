/*
 * Validates an attribute's Decimals property, which is a literal expression that must be a whole
 * number. Validation runs the base literal checks first, then flags a Decimal-typed expression,
 * then compares the parsed Decimals value against the attribute's parsed Length. The min/max
 * overrides and the mandatory-message override produce the messages for out-of-range or missing
 * values. The mandatory check applies only to entity and custom entity attributes and returns no
 * messages for any other attribute kind.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class AttributeDecimalsPropertyDescriptor : LiteralExpressionPropertyDescriptor<AbstractAttribute>
    {
        public AttributeDecimalsPropertyDescriptor(PropertyDescriptorInfo info, Func<AbstractAttribute, PropertyMetadata> metadataGetter, Func<AbstractAttribute, AbstractExpression> propertyGetter, Action<AbstractAttribute, AbstractExpression> propertySetter, Func<AbstractAttribute, TypeConversion> typeConversionGetter, BridaNia.Model.Implementation.CollectionIndex collectionIndex, PropertyMetadata propertyMetadata)
            : base(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata)
        {
        }

        protected override VerifyMessage GetInvalidLiteralMsg(AbstractAttribute obj)
        {
            return new VerifyMessage(obj, this, VerifyMessageId.InvalidPropertyValue_Decimals, new string[] { obj.GetParent().DisplayName, obj.Name });
        }

        /// <summary>
        /// Returns false without further checks when the base validation fails, so the length
        /// comparison only sees expressions that passed the base checks.
        /// </summary>
        protected override bool Validate(AbstractAttribute obj, ExpressionTypeReference expressionType, ExpressionElement rootExpressionElement, Action<VerifyMessage> addMessage)
        {
            if (!base.Validate(obj, expressionType, rootExpressionElement, addMessage))
            {
                return false;
            }

            // A Decimal-typed expression is reported as an invalid literal, but validation still
            // goes on to the length comparison and can still return true.
            if (expressionType.UnderlyingType == TypeKind.Decimal)
            {
                addMessage(GetInvalidLiteralMsg(obj));
            }

            AbstractExpression lengthExpression = obj.Length;
            // A missing Length gives empty text, which fails the integer parse below, so the
            // comparison is skipped.
            string lengthText = lengthExpression == null ? String.Empty : lengthExpression.GetText();
            string decimalsText = AbstractExpression.GetExpressionElementText(obj.Scope, rootExpressionElement);

            int length, decimals;
            // Both texts must parse as integers before they are compared. For example, Length "5"
            // and Decimals "8" parse to 5 and 8, and since 8 > 5 the decimals error is added.
            // Length "10" with Decimals "2" passes.
            if (int.TryParse(lengthText, NumberStyles.Integer, Constants.IntegerFormatProvider, out length) && int.TryParse(decimalsText, NumberStyles.Integer, Constants.IntegerFormatProvider, out decimals) && (decimals > length))
            {
                addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidAttributePropertyValue_InvalidDecimals));
                return false;
            }

            return true;
        }

        protected override void AddInvalidMaxValueMsg(AbstractAttribute obj, int requiredMaxValue, Action<VerifyMessage> addMessage)
        {
            // Message arguments are the property display name, the required limit as text, and the
            // attribute type's display name, or empty text when there is no type.
            addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidAttributePropertyValue_PropSmaller, new string[] { GetDisplayName(obj), requiredMaxValue.ToString(), obj.AttributeType == null ? String.Empty : obj.AttributeType.DisplayName }));
        }

        protected override void AddInvalidMinValueMsg(AbstractAttribute obj, int requiredMinValue, Action<VerifyMessage> addMessage)
        {
            addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidAttributePropertyValue_PropBigger, new string[] { GetDisplayName(obj), requiredMinValue.ToString(), obj.AttributeType == null ? String.Empty : obj.AttributeType.DisplayName }));
        }

        protected override IEnumerable<VerifyMessage> GetMandatoryVerifyMessages(AbstractAttribute obj)
        {
            // Only entity and custom entity attributes need this property. Every other attribute
            // kind yields no mandatory messages.
            if ((obj is EntityAttribute) || (obj is CustomEntityAttribute))
            {
                // A value that is not an integer literal, including a missing one, gets the
                // Decimals message instead of the base mandatory messages.
                if (GetValue(obj).AsIntegerLiteral() == null)
                {
                    return new VerifyMessage(obj, this, VerifyMessageId.InvalidPropertyValue_Decimals, new string[] { obj.GetParent().DisplayName, obj.DisplayName }).ToEnumerable();
                }
                else
                {
                    return base.GetMandatoryVerifyMessages(obj);
                }
            }
            return Enumerable.Empty<VerifyMessage>();
        }
    }
}
