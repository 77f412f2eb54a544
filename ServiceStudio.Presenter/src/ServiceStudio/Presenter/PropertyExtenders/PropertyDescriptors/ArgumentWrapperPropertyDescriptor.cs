/*
 * Shows one argument of an input-parameters consumer as an editable property whose value can be
 * chosen from suggestions or copied from unused arguments. Its group comes from the parent
 * property descriptor. When the edited object is a query, a change first goes to matching
 * arguments of each RefreshQuery that refers to that query. Only then is the argument itself set.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class ArgumentWrapperPropertyDescriptor : BaseArgumentWrapperPropertyDescriptor<IInputParametersConsumer, Argument, IInputParameter, AbstractExpression>
    {
        /// <summary>
        /// An unused argument is offered for copying under a label built from the
        /// "datalist.argument_was" format and the name its parameter had before.
        /// </summary>
        public ArgumentWrapperPropertyDescriptor(string parametersProviderName, string description, Argument argument,
            IEnumerable<Argument> unusedArguments, PropertyDescriptor parentPropertyDescriptor) :
            base(parametersProviderName, SName.ArgumentWrapperPropertyDescriptor, description,
            GetGroupBasedOnParentPropertyDescriptor(argument, parentPropertyDescriptor), argument, unusedArguments,
            parentPropertyDescriptor, previousArgument => StringUtils.F("datalist.argument_was", previousArgument.PreviousParameterValue.PreviousName))
        {
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
        {
            // Suggestions are computed from the expression types the wrapped property requires for
            // this argument, and the extra possible values are appended after them.
            return GetArgumentSuggestions(WrappedObject, WrappedObject.GetRequiredExpressionTypesForSuggestions(WrappedProperty as IExpressionPropertyDescriptor)).Concat(AdditionalPossibleValues);
        }

        public override PropertyDescriptor SecondWrappedProperty => Argument.ParameterPropertyDescriptor;

        public override CommandResult SetValue(IObject obj, object propValue)
        {
            if (obj is AbstractQuery query)
            {
                // The old text must be read before the base call, because afterwards the query's
                // argument already holds the new value and nothing would match.
                var oldValueAsString = GetStringRepresentationWithoutExtraInfo(obj, GetValue(obj));

                // Selects arguments of the referring refresh queries that target the same
                // parameter and whose text equals the old text. If the old value was "Id", a
                // refresh argument showing "Id" is updated and one showing "0" is left alone.
                // ToArray fixes the list before any of them change.
                var otherQueryArguments = query.ReferersOfType<RefreshQuery>()
                    .SelectMany(refreshQuery => refreshQuery.Arguments, (refreshQuery, argument) => new Pair<RefreshQuery, Argument>(refreshQuery, argument))
                    .Where(pair => pair.Second.Parameter == WrappedObject.Parameter && WrappedProperty.GetStringRepresentationWithoutExtraInfo(pair.Second, WrappedProperty.GetValue(pair.Second)) == oldValueAsString)
                    .Select(x => x.Second)
                    .ToArray();
                foreach (var argument in otherQueryArguments)
                {
                    WrappedProperty.SetValue(argument, propValue);
                }
            }

            // Runs last, after the matching refresh arguments have received the value.
            return base.SetValue(obj, propValue);
        }

        public override int Indentation => base.Indentation;
    }
}
