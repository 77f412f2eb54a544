using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.PropertyDescriptors.SuggestionProviders;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors.SuggestionProviders
{
    /// <summary>
    /// This class provides the predefined values for the Position argument of List Insert and List Remove.
    ///
    /// Since at these places, the system has a lot of dependencies from the "0 First, 1 Second,...", 0-based indexing
    /// was adopted.
    /// It was still done in a way that allows to easily change to another indexing system.
    /// </summary>
    public sealed class ListActionsPositionSuggestionProvider :
        AutoRegistrySuggestionProvider<ListActionsPositionSuggestionProvider, Argument, ArgumentWrapperPropertyDescriptor>
    {
        /// <summary>
        /// Matched against the original key, so reference generic parameters are recognised as the
        /// same positions.
        /// </summary>
        private static readonly BridaNia.ObjectKeys.ObjectKey[] _appliesToKeys =
        {
            FixedKeys.ListInsert_Position,
            FixedKeys.ListRemove_Position
        };

        protected override bool AppliesTo(Argument obj, ArgumentWrapperPropertyDescriptor prop)
        {
            // Applies by parameter key rather than by argument, so any call to List Insert or List
            // Remove gets these suggestions for Position.
            return AppliesTo(prop.WrappedObject.Parameter);
        }

        private bool AppliesTo(IInputParameter parameter)
        {
            return _appliesToKeys.Contains(GetKey(parameter));
        }

        /// <summary>
        /// A ReferenceGenericInputParameter has its own key at the argument level, so the key it
        /// was created from is used instead.
        /// </summary>
        private BridaNia.ObjectKeys.ObjectKey GetKey(IInputParameter parameter)
        {
            //May have thought our way around the fact that ReferenceGenericInputParameter is a new ObjectKey / Parameter at the Argument level
            //but it's tied to the two actions used here so we'll keep them as it is
            return parameter is ReferenceGenericInputParameter referenceParameter
                ? referenceParameter.OriginalKey
                : parameter.AsAbstractObject.Key;
        }

        protected override bool HasExtraPredefinedValues(Argument obj, ArgumentWrapperPropertyDescriptor prop)
        {
            return true;
        }

        protected override IEnumerable<PropertyDescriptor.PredefinedValue>
            GetPredefinedValues(Argument obj, ArgumentWrapperPropertyDescriptor prop,
                                Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions)
        {
            if (GetKey(prop.WrappedObject.Parameter) == FixedKeys.ListRemove_Position)
            {
                return GetListRemovePredefinedValues(obj, getDefaultSuggestions);
            }

            // For List Insert, Zero, the first position, is placed ahead of the defaults.
            return new[] { PropertyDescriptor.Zero }.Concat(getDefaultSuggestions());
        }

        private IEnumerable<PropertyDescriptor.PredefinedValue> GetListRemovePredefinedValues(
            Argument argument,
            Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions)
        {
            var predefinedValuesList = new LinkedList<PropertyDescriptor.PredefinedValue>();
            //add Zero first
            var zero = predefinedValuesList.AddFirst(PropertyDescriptor.Zero);

            // The loop runs at most once; break stands in for an early exit to the default
            // combination.
            while (true)
            {
                // Offers the record list index only when the call has the RecordList argument of
                // List Remove.
                var listArgument = argument.ParentInputParametersConsumer.Arguments.Cast<Argument>().FirstOrDefault(arg => GetKey(arg.Parameter) == FixedKeys.ListRemove_RecordList);
                var isListRecordListRemove = listArgument != null;

                if (isListRecordListRemove)
                {
                    var expression = listArgument.Value;
                    // An empty or invalid list expression gives no index entry, so only Zero and
                    // the defaults are offered.
                    if (expression == null || !listArgument.IsValid)
                    {
                        //Return whatever is there by default only
                        break;
                    }

                    // The index is found by name in scope, for example "Users Index" for a list
                    // shown as "Users"; the lookup may find nothing.
                    var referenceNodeName = listArgument.Value.DisplayName + " Index";
                    var referencedNode = listArgument.Value.RootExpressionElement.OwnerExpression.ReferedObjects.FirstOrDefault();

                    predefinedValuesList.AddLast(new PropertyDescriptor.PredefinedValue(
                                                    referenceNodeName,
                                                    referencedNode == null ? Icon.Empty : referencedNode.Icon,(argument.Scope.Lookup(referenceNodeName, false)), true, false)
                                                );
                    // Once the index entry is added the defaults are left out, so only Zero and
                    // the index are suggested.
                    return predefinedValuesList;
                }

                break;
            }

            //Otherwise combine first and Zero with the rest
            return predefinedValuesList.Concat(getDefaultSuggestions());
        }
    }
}
