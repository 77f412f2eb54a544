/*
 * Offers natural-language-to-aggregate suggestions for database aggregates. Each request goes
 * first to LocalEngine and otherwise to the RemoteEngine, which the provider builds in
 * SetupRemoteEngine and reads through remoteEngine.Value. Availability changes of that engine are
 * forwarded as provider state changes. The base class is given the same feature flag key that
 * DataSetEventsHandler checks.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;
using ServiceStudio.PluginAPI.Suggestions;
using BridaNia.ObjectKeys;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Plugin.DataManipulationSmartAssistant.Telemetry;
using ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine;
using ServiceStudio.Plugins.AI.Common.SuggestionsProvider;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Telemetry;
using System;
using System.Threading.Tasks;
using BridaNia.Model.Logic.Aggregates.Database;
using ServiceStudio.Plugins.AI.Common.Engine.Statician;
using SmartAssistantTelemetry = ServiceStudio.Plugin.DataManipulationSmartAssistant.Telemetry.Telemetry;

namespace ServiceStudio.Plugin.DataManipulationSmartAssistant
{
    internal class NL2AggregateSuggestionsProvider : SuggestionsProviderBase<NL2AggregateSuggestionsProvider, INaturalLanguageRequest, ActionSuggestion<IDatabaseAggregate>, RemoteEngine>
    {
        #region SuggestionsProvider
        public override string Name => nameof(NL2AggregateSuggestionsProvider);
        protected override string TelemetryEventEmitter => SmartAssistantTelemetry.EventEmitter;
        protected override string OperationalTelemetryEventName => SmartAssistantTelemetry.DataManipulationSmartAssistantOperationalTelemetryParameters.OperationalTelemetryEventName;

        /// <summary>
        /// The public constructor supplies no statician or remote engine and reads the
        /// disabled-communications flag from workspace settings; the internal one lets all three be
        /// passed in.
        /// </summary>
        public NL2AggregateSuggestionsProvider() : this(null, null, ServiceStudio.PluginAPI.WorkspaceProvider.Settings.DisabledCommunications) { }
        internal NL2AggregateSuggestionsProvider(IStatician staticianDefault, RemoteEngine remoteEngineDefault, bool disabledCommunications) : base(staticianDefault, remoteEngineDefault, disabledCommunications, "98d6f699-fd51-53c7-a825-bf4ec6aab72d")
        { }

        protected override RemoteEngine SetupRemoteEngine()
        {
            RemoteEngine remoteEngine = new RemoteEngine(Telemetry, statician.Value, null);
            // Subscribing here makes every availability change of the engine raise
            // TriggerStateChanged on the provider.
            remoteEngine.AvailabilityChanged += OnRemoteEngineAvailabilityChanged;
            return remoteEngine;
        }

        private void OnRemoteEngineAvailabilityChanged()
        {
            TriggerStateChanged();
        }

        protected override TelemetryParameters GetOperationalTelemetryParameters()
        {
            return new SmartAssistantTelemetry.DataManipulationSmartAssistantOperationalTelemetryParameters();
        }
        #endregion SuggestionsProvider

        #region SuggestionsProvider<INaturalLanguageRequest,ActionSuggestion<IDatabaseAggregate>>

        public override bool AppliesTo(object target)
        {
            // The type check runs first, so any target that is not an IDatabaseAggregate is
            // rejected without consulting the base.
            return target is IDatabaseAggregate && base.AppliesTo(target);
        }

        private Task<Results<ActionSuggestion<IDatabaseAggregate>>> GetSuggestions(INaturalLanguageRequest context, Action<string> logOperation, IWorkspace workspace)
        {
            // A single-word sentence always gets LocalEngine's result, even a failure, and never
            // reaches the remote engine; longer sentences get null from LocalEngine and go remote.
            return LocalEngine.GetSuggestions(context, logOperation) ??
                   remoteEngine.Value.GetSuggestions(context, logOperation, workspace);
        }

        public override Task<Results<ActionSuggestion<IDatabaseAggregate>>> GetSuggestionsAsync(INaturalLanguageRequest context, Action<string> logOperation = null, IWorkspace workspace = null)
        {
            // A no-op logger replaces null so both engines can call logOperation directly.
            logOperation ??= (string msg) => { };

            return HandlePredictionTaskResult(
                () => GetSuggestions(context, logOperation, workspace),
                () => remoteEngine.Value.GetFeatureContextForTroubleshooting(context)
            );
        }

        public override Task PrepareSuggestions(INaturalLanguageRequest context, System.Threading.CancellationToken cancellationToken, Action<string> log = null, IWorkspace workspace = null)
        {
            // Do nothing, at this point, we cannot prepare anything.
            return Task.CompletedTask;
        }
        #endregion SuggestionsProvider<INaturalLanguageRequest,ActionSuggestion<IDatabaseAggregate>>
    }
}
