/*
 * Validates the source record list expression of record-list composite widgets. After the base
 * checks pass, it rejects an expression that refers directly to a list records, table records or
 * custom widget, reporting a wrong-widget-use message with the property's display name.
 */
using System.Linq;
using System;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class WidgetSourceRecordListPropertyDescriptor<ObjectType> : ExpressionPropertyDescriptor<ObjectType>
        where ObjectType : AbstractWidget, IRecordListCompositeWidget
    {
        /// <summary>
        /// IsInstanceOfType is used below, so subclasses of these types are rejected as well.
        /// </summary>
        private static readonly Type[] RecordListWidgetsTypes =
        {
            typeof(ListRecords),
            typeof(global::ServiceStudio.Model.WebWidgets.TableRecords),
            typeof(CustomWidget)
        };

        public WidgetSourceRecordListPropertyDescriptor(PropertyDescriptorInfo info,
            Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, AbstractExpression> propertyGetter,
            Action<ObjectType, AbstractExpression> propertySetter,
            Func<ObjectType, TypeConversion> typeConversionGetter,
            CollectionIndex collectionIndex,
            PropertyMetadata propertyMetadata)
            : base(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata, false)
        {
        }

        protected override bool Validate(
            ObjectType owner,
            ExpressionTypeReference expressionType,
            ExpressionElement rootExpressionElement,
            Action<VerifyMessage> addMessage)
        {
            // Base errors return at once, so the widget-type check runs only on expressions that
            // are otherwise valid, and only one of the two kinds of message is reported.
            if (!base.Validate(owner, expressionType, rootExpressionElement, addMessage))
            {
                return false;
            }

            // A null reference means the expression does not point straight at an object, and such
            // an expression passes.
            AbstractObject reference = AbstractExpression.GetDirectReferenceObj(rootExpressionElement);

            if (reference != null &&
                RecordListWidgetsTypes.Any(t => t.IsInstanceOfType(reference)))
            {
                addMessage(new VerifyMessage(owner, this,
                    VerifyMessageId.InvalidPropertyValue_WrongWidgetUse, this.GetDisplayName(owner)));
                // Returning false here leaves the wrong-widget message as the only one this check
                // adds.
                return false;
            }

            return true;
        }
    }
}
