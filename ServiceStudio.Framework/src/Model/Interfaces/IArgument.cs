/*
 * Defines the contracts that tie arguments to named parameters. A provider exposes parameters, a
 * consumer holds arguments bound to them and can create new ones, and each argument points back to
 * its parameter. Consumers and arguments also expose a previous provider or parameter value and
 * the property descriptors involved. IArgumentWithoutParameter covers an argument known only by
 * parameter name, value, default value and type.
 */
#region

using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
#endregion


namespace ServiceStudio.Model.Interfaces
{
    public interface IArgumentParameter : IReferedByName
    {
        bool IsValidParameter { get; }
    }

    public interface IArgumentParametersConsumer<TParameter> : IObject
    where TParameter : IArgumentParameter
    {
        IEnumerable<IArgument<TParameter>> Arguments { get; }
        IArgumentParametersProvider<TParameter> ParametersProvider { get; }
        PreviousValue PreviousParametersProviderValue { get; }
        PropertyDescriptor ParametersProviderPropertyDescriptor { get; }
        IArgument<TParameter> CreateNewArgument();
        /// <summary>
        /// OnBeforeSynchronizeArguments returns an object of the type OnAfterSynchronizeArguments
        /// accepts. A caller can pass the first's result to the second to carry state across one
        /// synchronization.
        /// </summary>
        object OnBeforeSynchronizeArguments();
        void OnAfterSynchronizeArguments(object stateBeforeSynchronization);
    }

    public interface IArgumentParametersProvider<TParameter> : IReferedByName
    where TParameter : IArgumentParameter
    {
        IEnumerable<TParameter> Parameters { get; }
    }

    public interface IArgumentWithoutParameter : IObject
    {
        string ParameterName { get; }

        ServiceStudio.Expressions.AbstractExpression Value { get; }

        ServiceStudio.Expressions.AbstractExpression DefaultValue { get; }

        AbstractType Type { get; }
    }

    /// <summary>
    /// IArgument shares the TParameter constraint of its consumer and provider, so a consumer lists
    /// and creates only arguments of its own parameter type.
    /// </summary>
    public interface IArgument<TParameter> : IObjectThatCanBeUnused
        where TParameter : IArgumentParameter
    {
        TParameter Parameter { get; set; }
        PreviousValue PreviousParameterValue { get; set; }
        PropertyDescriptor ValuePropertyDescriptor { get; }
        bool ValueIsEmpty { get; }
        // Clear verification cache of ValueIsEmpty
        void InvalidateValueVerifyCache();
        VerifyMessageId MessageIdIfUnused { get; }
    }

}
