using BridaNia.Model.Implementation;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using System;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Interface to be implemented by property descriptors associated to expressions.
    /// </summary>
    public interface IExpressionPropertyDescriptor : IPropertyModelObjectPropertyDescriptor
    {
        /// <summary>
        /// The index of the collection to which the expression belongs.
        /// </summary>
        CollectionIndex CollectionIndex { get; }

        /// <summary>
        /// True when the expression denotes a variable, so it is a target that can be assigned to.
        /// </summary>
        bool IsVariableExpression { get; }

        /// <summary>
        /// True when the expression holds a literal value.
        /// </summary>
        bool IsLiteralExpression { get; }

        /// <summary>
        /// True when the property holds a test value.
        /// </summary>
        bool IsTestValueProperty { get; }

        /// <summary>
        /// Returns true if the expression can be converted to another type.
        /// </summary>
        bool SupportsTypeConversion { get; }

        /// <summary>
        /// The type conversion configured for the expression of the given owner, or null when there is none.
        /// </summary>
        TypeConversion GetTypeConversion(IObject obj);

        /// <summary>
        /// Run the validations on the model object.
        /// </summary>
        /// <param name="owner">The object owning the expression.</param>
        /// <param name="expressionType">The type of the expression being validated.</param>
        /// <param name="rootExpressionElement">An optional expression element to be used as the root of the validation. If null, the current value expression is used.</param>
        /// <param name="addMessage">The callback used to capture verification messages.</param>
        /// <returns>True if the expression was validated, false if no validation are supported for this property.</returns>
        bool Validate(IObject owner, ExpressionTypeReference expressionType, ExpressionElement? rootExpressionElement, Action<VerifyMessage> addMessage);

        /// <summary>
        /// Verifies if the expression type is valid. If so it returns null else it returns an invalid type message.
        /// </summary>
        VerifyMessage? ValidateAgainstTypes(IObject owner, ExpressionTypeReference expressionType, RequiredTypes? requiredTypes);
    }
}
