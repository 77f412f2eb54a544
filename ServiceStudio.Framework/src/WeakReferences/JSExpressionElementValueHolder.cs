/*
 * Holds a JavaScript expression element. When it is a ReferenceElement, its reference is also kept
 * in a separate holder, and every GetValue writes that reference back into the element with
 * SetReferenceWithoutTracking.
 */
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.Expressions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WeakReferences
{
    internal class JSExpressionElementValueHolder : ValueHolder<JavascriptElement>
    {

        JavascriptElement value;
        ValueHolder<ExpressionElementReference> valueReference;

        public JSExpressionElementValueHolder() { }

        public override JavascriptElement GetValue()
        {
            if (valueReference != null)
            {
                ((ReferenceElement)value).SetReferenceWithoutTracking(valueReference);
            }

            return value;
        }

        public override void SetValue(JavascriptElement value)
        {
            value.MustBeSet();

            this.value = value;
            // valueReference is non-null only for ReferenceElement values, which is what makes the
            // cast in GetValue hold.
            if(value is ReferenceElement referenceElement)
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
