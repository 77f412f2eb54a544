/*
 * Holds an SQL expression element. When it is a ReferenceElement, its reference is also kept in a
 * separate holder, and every GetValue writes that reference back into the same instance with
 * SetReferenceWithoutTracking.
 */
using ServiceStudio.SQLExpressions.SQLElements;
using ServiceStudio.Expressions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WeakReferences
{
    internal class SQLExpressionElementValueHolder : ValueHolder<SQLExpressionElement>
    {

        SQLExpressionElement value;
        ValueHolder<ExpressionElementReference> valueReference;

        public SQLExpressionElementValueHolder() { }

        public override SQLExpressionElement GetValue()
        {
            if (valueReference != null)
            {
                ((ReferenceElement)value).SetReferenceWithoutTracking(valueReference);
            }

            return value;
        }

        public override void SetValue(SQLExpressionElement value)
        {
            value.MustBeSet();

            this.value = value;
            // valueReference is set only here, which is why GetValue can cast the held element to
            // ReferenceElement.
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
