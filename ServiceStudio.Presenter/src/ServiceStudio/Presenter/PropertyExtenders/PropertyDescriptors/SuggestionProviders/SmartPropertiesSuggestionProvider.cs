/*
 * Supplies AI-generated value suggestions for the properties of an Assign node and its
 * assignments, gated by a feature flag and by a suggestions provider obtained from the plugin
 * layer. PreparePredefinedValues runs an asynchronous fill. The fill asks the provider for
 * suggestions for the assign target, then for the variable and the value of each assignment in
 * turn. It converts the answers to PredefinedValue entries, merges them with built-in values and
 * stores them in a shared cache. HasExtraPredefinedValues and GetPredefinedValues later read that
 * cache, turning errors into false or null. Failures of the fill are flattened, logged and sent as
 * a telemetry event.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.PropertyDescriptors.SuggestionProviders;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Suggestions;
using static ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Utils;
using SSTelemetry = ServiceStudio.Telemetry.SSTelemetry;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors.SuggestionProviders;

public sealed class SmartPropertiesSuggestionProvider : AutoRegistrySuggestionProvider<SmartPropertiesSuggestionProvider, AbstractObject, PropertyDescriptor>
{
    /// <summary>
    /// Incremented once per fill. Every request made during one fill carries the same session id,
    /// and later fills get higher ones.
    /// </summary>
    private long _counter;
    /// <summary>
    /// Lazy, so the plugin lookup happens on first use. A null value makes AppliesTo and
    /// PreparePredefinedValues do nothing.
    /// </summary>
    private Lazy<SuggestionsProvider<Tuple<AbstractObject, PropertyDescriptor, long>, IValueSuggestion<object>>?> SuggestionProvider { get; set; } = new(() => PluginProvider.GetValueSuggestionsProvider<Tuple<AbstractObject, PropertyDescriptor, long>, object>());

    public override SuggestionProviderPriority Priority => SuggestionProviderPriority.Last;

    /// <summary>
    /// Written by the asynchronous fill and read by the two getters, so the getters see only what
    /// the last finished fill stored.
    /// </summary>
    private readonly PredefinedValueCache _weakStateTable = new();

    protected override bool AppliesTo(AbstractObject obj, PropertyDescriptor prop)
    {
        // The `is var` pattern only binds and matches even when no Assign is found, so the
        // provider's AppliesTo decides that case.
        return FeaturesProvider.Values.AI_NBX_PropertySuggestions &&
            obj.FindParentOrSelf<Assign>() is var assign && 
            SuggestionProvider.Value is { } provider && 
            provider.AppliesTo(assign);
    }

    protected override bool HasExtraPredefinedValues(AbstractObject obj, PropertyDescriptor prop)
    {
        // Any error is reported silently and counted as no extra values.
        return Safe.Function(() => _weakStateTable.HasPredefinedValues(obj, prop)).OnError(_ => false).ExecuteWithSilentErrorHandling(Globals.MessageStrings.FailedCheckForExtraPropertyValues);
    }

    /// <summary>
    /// The base-values factory argument is ignored, so only cached suggestions are returned, or
    /// null if reading the cache fails.
    /// </summary>
    protected override IEnumerable<PredefinedValue> GetPredefinedValues(AbstractObject obj, PropertyDescriptor prop, Func<IEnumerable<PredefinedValue>> _)
    {
        return Safe.Function(() => _weakStateTable.GetPredefinedValues(obj, prop))
            .OnError(_ => null)
            .ExecuteWithSilentErrorHandling(Globals.MessageStrings.FailedGetExtraPropertyValues);
    }

    /// <summary>
    /// Swaps in a given provider for the duration of the callback. The finally block restores the
    /// previous one even if the callback throws.
    /// </summary>
    internal void WithTemporaryProvider(SuggestionsProvider<Tuple<AbstractObject, PropertyDescriptor, long>, IValueSuggestion<object>> suggestionsProvider, Action<SmartPropertiesSuggestionProvider> assert)
    {
        var savedProvider = SuggestionProvider;
        SuggestionProvider = new(() => suggestionsProvider);
        try
        {
            assert(this);
        }
        finally
        {
            SuggestionProvider = savedProvider;
        }
    }

    protected override async Task PreparePredefinedValues(AbstractObject obj, PropertyDescriptor propDescriptor)
    {
        // Awaiting the continuation rather than the fill means a faulted fill is handled by
        // OnAssignmentChangedCompleted and is not rethrown to the caller.
        if (SuggestionProvider.Value is { } suggestionProvider && suggestionProvider.AppliesTo(obj))
        {
            await OnAssignmentChanged((Assign)obj)
                .ContinueWith(OnAssignmentChangedCompleted, Tuple.Create(obj, propDescriptor));
        }
    }

    private static void OnAssignmentChangedCompleted(Task solution, object? state)
    {
        // Only faulted fills are handled; successful and cancelled ones are ignored.
        if (solution.IsFaulted)
        {
            var aggregateException = solution.Exception;
            if (aggregateException is not null)
            {
                // Flatten merges nested AggregateExceptions into one level before logging.
                aggregateException = aggregateException.Flatten();
                Providers.Instance.GetGeneralLogger().LogException(aggregateException);

                // The state is the object/descriptor tuple built in PreparePredefinedValues; `as`
                // yields null for any other state.
                LogEventFailed(aggregateException, state as Tuple<AbstractObject, PropertyDescriptor>);
            }
        }
    }

    private async Task OnAssignmentChanged(Assign e)
    {
        // Interlocked gives distinct ids even when fills overlap.
        var sessionId = Interlocked.Increment(ref _counter);
        // Fetch suggestions for the assigned variable
        var wrapperTarget = GetTargetPropertyDescriptor(e);
        // Requests run one after another: target first, then variable and value for each
        // assignment in collection order.
        await FillValues(e, wrapperTarget);

        var properties = GetPropertiesToFill(e);
        foreach (var prop in properties)
        {
            // Fetch suggestions for the variable and the value of each assignment
            await FillValues(prop.assignment, prop.variableDescriptor);
            await FillValues(prop.assignment, prop.valueDescriptor);
        }

        return;

        // Local functions
        async Task FillValues(AbstractObject obj, AssignmentWrapperPropertyDescriptor desc)
        {
            var values = await GetSuggestedValues(desc);
            var predefinedValues = values?.Select(SmartProperty).ToArray();
            // A null or empty result removes any earlier cached entry so stale suggestions are not
            // shown.
            if (predefinedValues.IsNullOrEmpty())
            {
                _weakStateTable.RemovePredefinedValues(obj, desc);
                return;
            }

            // Combines the AI values with the descriptor's built-in values, using the eSpace's
            // aggregator.
            var orderedValues = AssignmentSuggestions.BuildSuggestions(predefinedValues, desc.GetBuiltinPredefinedValues(obj, Runtime.Instance.GetAggregator(obj.OwnerESpace)), obj, desc);
            var finalPredefinedValues = orderedValues?.ToArray();

            _weakStateTable.SetPredefinedValues(obj, desc.WrappedProperty, finalPredefinedValues);
        }

        async Task<IEnumerable<IValueSuggestion<object>>?> GetSuggestedValues(PropertyDescriptor prop)
        {
            var value = SuggestionProvider.Value;

            // The null-forgiving operator relies on PreparePredefinedValues having checked that
            // the provider exists.
            var results = await value!.GetSuggestionsAsync(Tuple.Create<AbstractObject, PropertyDescriptor, long>(e, prop, sessionId));
            return results;
        }

        static AssignmentWrapperPropertyDescriptor GetTargetPropertyDescriptor(Assign target)
        {
            // The target descriptor gets index Assignments.Count. For example, with three
            // assignments it gets index 3, while the entries from GetPropertiesToFill get indexes
            // 0 to 2.
            return new AssignmentWrapperPropertyDescriptor(target, null, Assignment.VariablePropertyDescriptor, target.Assignments.Count);
        }

        static AssignmentEntry[] GetPropertiesToFill(Assign target)
        {
            var space = target?.OwnerESpace;
            // Without an owning eSpace or a presenter context, an empty array is returned, so only
            // the target descriptor is filled.
            if (space is null)
            {
                return [];
            }

            var context = Runtime.Instance.GetAggregator(space).GetPresenterContext();
            if (context is null)
            {
                return [];
            }

            var bag = new List<AssignmentEntry>();
            var index = 0;

            foreach (var assignment in target!.SafeGetChildCollection<Assignment>(BridaNia.Model.Implementation.CollectionIndex.Assignments))
            {
                bag.Add(new AssignmentEntry
                {
                    assignment = assignment,
                    variableDescriptor = AssignmentWrapperPropertyDescriptor.CreateForVariable(assignment, index),
                    valueDescriptor = AssignmentWrapperPropertyDescriptor.CreateForValue(assignment, index)
                });
                // Counts the position in the collection so each entry's descriptors carry its
                // 0-based index.
                index++;
            }

            return bag.ToArray();
        }
    }

    private static PredefinedValue SmartProperty(IValueSuggestion<object> suggestion)
    {
        // A null icon becomes Icon.Empty. The extraInfo flag marks the value as coming from smart
        // properties.
        return new PredefinedValue(suggestion.DisplayText, suggestion.Icon is not null ? (Icon)suggestion.Icon : Icon.Empty, suggestion.Value, isRealValue: true, isAction: false, extraInfo: new Dictionary<string, object>()
        {{ Globals.PredefinedValuePropertiesKeys.UseSmartProperties, true }});
    }

    private static void LogEventFailed(AggregateException e, Tuple<AbstractObject, PropertyDescriptor>? tuple)
    {
        // Rethrowing the captured exception inside Safe.Action routes it to the OnError handler
        // with its original stack. Errors raised while sending telemetry are swallowed.
        Safe.Action(
        () => ExceptionDispatchInfo.Capture(e).Throw())
        .OnError(exception =>
        {
            var customEvents = new TelemetryParameters()
            {
                {"Event", "Smart Properties AssignmentChanged" },
                {"ErrorMessage", ExceptionUtils.GetFlattenedErrorMessage(e)}
            };
            var nodeParameters = Node(tuple);
            if (nodeParameters is not null)
                customEvents += nodeParameters;
            // Sent as a generic system event labelled with the failed call's kind, with the failure
            // category as its source.
            SSTelemetry.SystemEvent.Generic("AIFunctionCallFailed", source: "Failed", parameters: customEvents);
        })
        .ExecuteWithSilentErrorHandling(Globals.MessageStrings.AINBXSmartPropertiesTelemetry);
    }

    private static TelemetryParameters? Node(Tuple<AbstractObject, PropertyDescriptor>? tuple)
    {
        // Node details are added only when a tuple is present and its object is loaded.
        if (tuple is not { Item1.IsLoaded: true })
            return null;
        return new TelemetryParameters
        {
            { "ModuleName", tuple.Item1?.OwnerESpace?.Name },
            { "ModuleType", tuple.Item1?.OwnerESpace?.ESpaceType },
            { "NodeName", tuple.Item1?.DisplayName },
            { "NodeType", tuple.Item1?.AbstractObjectKind?.DisplayName },
            { "Property Name", tuple.Item2?.DisplayName }
        };
    }

    /// <summary>
    /// Pairs each assignment with its variable and value descriptors for the fill loop.
    /// </summary>
    private class AssignmentEntry
    {
        public Assignment assignment = null!;
        public AssignmentWrapperPropertyDescriptor variableDescriptor = null!;
        public AssignmentWrapperPropertyDescriptor valueDescriptor = null!;
    }
}
