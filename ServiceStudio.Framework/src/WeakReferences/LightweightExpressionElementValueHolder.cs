/*
 * Holds a lightweight expression element. When it is a LightweightReferenceElement, its reference
 * is also kept in a separate holder, and every GetValue writes it back into the same element
 * instance with SetReferenceWithoutTracking.
 */
using ServiceStudio.Expressions;
using ServiceStudio.LightweightExpressions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WeakReferences
{
    internal class LightweightExpressionElementValueHolder : ValueHolder<LightweightElement>
    {
        LightweightElement value;
        ValueHolder<ExpressionElementReference> valueReference;

        public LightweightExpressionElementValueHolder() { }

        public override LightweightElement GetValue()
        {
            if (valueReference != null)
            {
                ((LightweightReferenceElement)value).SetReferenceWithoutTracking(valueReference);
            }

            return value;
        }

        public override void SetValue(LightweightElement value)
        {
            value.MustBeSet();

            this.value = value;
            // Only this branch sets valueReference, so the cast in GetValue always meets a
            // LightweightReferenceElement.
            if (value is LightweightReferenceElement referenceElement)
            {
                this.valueReference = ValueHolderFactory<ExpressionElementReference>.Create(referenceElement.Reference);
            }
            else
            {
                this.valueReference = null;
            }
        }
    }
}
