/*
 * Base class for verify-message commands that offer to create, on an argument's parameters
 * provider, the parameter the argument used to refer to. Applicability, label and icon all reach
 * the provider through GetProvider. Derived classes supply GetArgumentValueType.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages
{
    public abstract class BaseCreateParameterFromConsumer<ConcreteCommandType, TArgument, TParameter> : VerifyMessageCommand<ConcreteCommandType, TArgument>
        where ConcreteCommandType : BaseCreateParameterFromConsumer<ConcreteCommandType, TArgument, TParameter>, new()
        where TArgument : AbstractObject, IArgument<TParameter>
        where TParameter : IInputOrReferenceParameter
    {

        protected abstract ExpressionTypeReference GetArgumentValueType(TArgument argument);

        protected override bool InnerAppliesTo(TArgument argument)
        {
            var provider = GetProvider(argument);
            // The command is hidden when there is no provider or the provider refuses new
            // parameters. GetDisplayName and GetIcon dereference the provider without a null test,
            // so they depend on this check having passed.
            return provider is not null && provider.MayAddNewParameter;
        }

        protected override string GetDisplayName(TArgument argument)
        {
            // Example: a previous parameter named 'Id' whose provider kind displays as 'Input
            // Parameter' gives Create 'Id' Input Parameter.
            return "Create '" + argument.PreviousParameterValue.PreviousName + "' " + GetProvider(argument).ParametersKind.DisplayName;
        }

        protected override Icon GetIcon(TArgument argument)
        {
            return GetProvider(argument).ParametersKind.Icon;
        }

        private static IInputOrReferenceParametersProvider<TParameter> GetProvider(TArgument argument)
        {
            // The direct cast throws if the provider does not implement the typed interface. A
            // null provider passes through as null.
            return (IInputOrReferenceParametersProvider<TParameter>)argument.GetConsumer<TParameter>().ParametersProvider;
        }
    }
}
