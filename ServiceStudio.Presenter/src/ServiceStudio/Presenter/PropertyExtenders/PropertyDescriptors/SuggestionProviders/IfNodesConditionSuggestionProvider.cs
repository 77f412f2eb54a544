/*
 * Adds the "list is empty" runtime property of each visible query to the condition suggestions of
 * an If node that sits directly in a flow with scope. The defaults are fetched once through the
 * delegate and then reordered. Other defaults come first, the query-empty entries follow, and True
 * and False are moved to the end.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.PropertyDescriptors.SuggestionProviders;
using ServiceStudio.Scope;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors.SuggestionProviders
{
    public sealed class IfNodesConditionSuggestionProvider :
        AutoRegistrySuggestionProvider<IfNodesConditionSuggestionProvider, If, ExpressionPropertyDescriptor<If>>
    {
        protected override bool AppliesTo(If obj, ExpressionPropertyDescriptor<If> prop)
        {
            // Guards the cast in GetPredefinedValues. An If whose parent is not a flow with scope
            // keeps its default suggestions.
            return obj.Parent is AbstractFlowWithScope;
        }

        protected override bool HasExtraPredefinedValues(If obj, ExpressionPropertyDescriptor<If> prop)
        {
            // Always true, so GetPredefinedValues runs for every If this provider applies to.
            return true;
        }

        protected override System.Collections.Generic.IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValues
            (If obj, ExpressionPropertyDescriptor<If> prop,
             System.Func<System.Collections.Generic.IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions
            )
        {
            // The sequence is enumerated by both filters below, once for the non-boolean defaults
            // and once for True and False.
            var defaultSuggestions = getDefaultSuggestions();
            // Keeps the query-empty entries in the order the visible query nodes are visited.
            var queryEmptyPredefinedValues = new System.Collections.Generic.LinkedList<PropertyDescriptor.PredefinedValue>();
            foreach (var queryNode in obj.GetVisibleQueryNodesIn((AbstractFlowWithScope)obj.Parent))
            {
                // Each visible query node gives one runtime property, which labels the suggestion
                // and is also its value.
                var queryEmpty = ScopeUtils.GetQueryListEmptyRuntimeProperty(obj.Scope, queryNode);

                queryEmptyPredefinedValues.AddLast(
                                                   new PropertyDescriptor.PredefinedValue
                                                       (queryEmpty.FullDisplayName, queryEmpty.Icon, queryEmpty, true, false)
                                                  );
            }

            // For example, defaults [True, False, X] with queries Q1 and Q2 give [X, Q1's empty
            // property, Q2's empty property, True, False].
            return defaultSuggestions
                   .Where(
                            predefinedValue =>
                                !predefinedValue.IsOneOf(
                                                         PropertyDescriptor.True,
                                                         PropertyDescriptor.False)
                         )
                   .Concat(queryEmptyPredefinedValues)
                   .Concat(
                            defaultSuggestions
                               .Where(predefinedValue => predefinedValue.IsOneOf(PropertyDescriptor.True, PropertyDescriptor.False))
                          );
        }
    }
}
