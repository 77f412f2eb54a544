/*
 * Validates the source record expression of widgets. After the base checks pass, it rejects an
 * expression that refers directly to an edit record, show record, list records, table records or
 * custom widget, reporting a wrong-widget-use message.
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
    public class WidgetSourceRecordPropertyDescriptor<ObjectType> : ExpressionPropertyDescriptor<ObjectType>
        where ObjectType : AbstractWidget
    {
        /// <summary>
        /// Unlike the record-list descriptor, this list also includes edit record and show record.
        /// IsInstanceOfType means subclasses of these types match too.
        /// </summary>
        private static readonly Type[] RecordWidgetsTypes =
        {
            typeof(global::ServiceStudio.Model.WebWidgets.EditRecord),
            typeof(ShowRecord),
            typeof(ListRecords),
            typeof(global::ServiceStudio.Model.WebWidgets.TableRecords),
            typeof(CustomWidget)
        };

        public WidgetSourceRecordPropertyDescriptor(PropertyDescriptorInfo info,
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
            // The base checks come first, and their failure returns at once, so at most one of the
            // two kinds of error is added.
            if (!base.Validate(owner, expressionType, rootExpressionElement, addMessage))
            {
                return false;
            }

            // A null reference, meaning no single object is referred to directly, skips the
            // widget-type check and passes.
            AbstractObject reference = AbstractExpression.GetDirectReferenceObj(rootExpressionElement);

            if (reference != null &&
                RecordWidgetsTypes.Any(t => t.IsInstanceOfType(reference)))
            {
                // The message names the property through its display name for this owner.
                addMessage(new VerifyMessage(owner, this,
                    VerifyMessageId.InvalidPropertyValue_WrongWidgetUse, this.GetDisplayName(owner)));
                return false;
            }

            return true;
        }
    }
}
