using System;
using BridaNia.Model.Implementation;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using Icon = ServiceStudio.Model.Icon;


namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Special property descriptor for Site/Session variables default values.
    /// Invalid type conversions that originate from expressions are handled by this descriptor
    /// and not by the SemanticVerify. 
    /// This was done, so the Site/Session default value can be 
    /// set to an 'Action' without causing errors.
    /// </summary>
    public class SiteOrSessionDefaultValuePropertyDescriptor<ObjectType> : DefaultValuePropertyDescriptor<ObjectType>
        where ObjectType : AbstractObject
    {
        /// <summary>
        /// Default value for site or session variables, where the type-conversion check on function
        /// calls is done here.
        /// </summary>
        public SiteOrSessionDefaultValuePropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, AbstractExpression> propertyGetter,
            Action<ObjectType, AbstractExpression> propertySetter,
            Func<ObjectType, TypeConversion> typeConversionGetter,
            CollectionIndex collectionIndex,
            PropertyMetadata propertyMetadata
        ) : base(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata)
        {
        }

        protected override Boolean Validate(
            ObjectType obj,
            ExpressionTypeReference expressionType,
            ExpressionElement rootExpressionElement,
            Action<VerifyMessage> addMessage)
        {
            if (!base.Validate(obj, expressionType, rootExpressionElement, addMessage))
            {
                return false;
            }

            // Only a default value whose root is a function call gets the invalid literal check;
            // the base check must pass first.
            if (rootExpressionElement is CallFunction)
            {
                VerifyMessage invalidConversion = GetInvalidLiteralMsg(obj);
                if (invalidConversion != null)
                {
                    // One message is added and validation stops, so no later check runs after an
                    // invalid conversion.
                    addMessage(invalidConversion);
                    return false;
                }
            }
            return true;
        }
    }
}
