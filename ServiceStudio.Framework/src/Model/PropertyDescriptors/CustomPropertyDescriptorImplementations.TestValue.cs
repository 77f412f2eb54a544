/*
 * An expression property for test values that adds one rule to the default-value checks. Outside
 * query parameters, a root expression that is a function call is rejected with the invalid-literal
 * message. IsTestValueProperty flags the descriptor as a test value to callers.
 */
#nullable disable
using System;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class TestValuePropertyDescriptor<ObjectType> : DefaultValuePropertyDescriptor<ObjectType> where ObjectType : ServiceStudio.Model.Interfaces.IObject
    {
        public TestValuePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, ServiceStudio.Expressions.AbstractExpression> propertyGetter, Action<ObjectType, ServiceStudio.Expressions.AbstractExpression> propertySetter, Func<ObjectType, TypeConversion> typeConversionGetter, BridaNia.Model.Implementation.CollectionIndex collectionIndex, PropertyMetadata propertyMetadata)
            : base(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata)
        {
        }

        /// <summary>
        /// Base validation runs first, and its failure is returned at once without the extra check.
        /// Query parameters may use a function call as the root. For other objects, a CallFunction
        /// root fails only when GetInvalidLiteralMsg returns a message; if it returns null, the
        /// call is accepted and true is returned.
        /// </summary>
        protected override bool Validate(ObjectType obj, ServiceStudio.Expressions.ExpressionTypeReference expressionType, ServiceStudio.Expressions.ExpressionElements.ExpressionElement rootExpressionElement, Action<ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            if (!base.Validate(obj, expressionType, rootExpressionElement, addMessage))
            {
                return false;
            }
            if (!((obj is ServiceStudio.Model.Interfaces.IQueryParameter)) && rootExpressionElement is ServiceStudio.Expressions.ExpressionElements.CallFunction)
            {
                ServiceStudio.Verify.VerifyMessage verifyMessage = this.GetInvalidLiteralMsg(obj);
                if (verifyMessage != null)
                {
                    addMessage(verifyMessage);
                    return false;
                }
            }
            return true;
        }

        public override bool IsTestValueProperty
        {
            get { return true; }
        }
    }
}
