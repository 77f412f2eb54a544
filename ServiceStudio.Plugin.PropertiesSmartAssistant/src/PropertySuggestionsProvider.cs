/*
 * Supplies value suggestions for Assign nodes by combining a remote prediction engine with a local
 * rules engine. Every call carries a context tuple of object, property descriptor and iteration
 * number. ProcessIteration requests predictions once per iteration number and reuses that task,
 * and the rules engine turns the predictions into suggestions. GetSuggestionsAsync races that work
 * against a UI timeout and records completion, failure or timeout with the statistics object and
 * the remote engine. PrepareSuggestions starts a remote request early and does not wait for it.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.AI.Model.Suggestions;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Plugin.PropertiesSmartAssistant.Engine;
using ServiceStudio.Plugin.PropertiesSmartAssistant.Rules;
using ServiceStudio.Plugin.PropertiesSmartAssistant.Settings;
using ServiceStudio.Plugins.AI.Common.SuggestionsProvider;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.PluginAPI.Telemetry;
using static ServiceStudio.Plugin.PropertiesSmartAssistant.Engine.RemoteEngine.Reply;
using static ServiceStudio.Plugin.PropertiesSmartAssistant.Telemetry.Telemetry;
using static ServiceStudio.PluginAPI.WorkspaceProvider;
using static BridaNia.RuntimeCommon.CollectionsExtensions;

namespace ServiceStudio.Plugin.PropertiesSmartAssistant
{
    /// <summary>
    /// The generic arguments fix the context as (object, property descriptor, iteration number),
    /// the result as object value suggestions and the engine as RemoteEngine; statician and
    /// remoteEngine are not declared here and are read through .Value.
    /// </summary>
    internal class PropertySuggestionsProvider :
        SuggestionsProviderBase<PropertySuggestionsProvider, Tuple<AbstractObject, PropertyDescriptor, long>, IValueSuggestion<object>, RemoteEngine>
    {
        /// <summary>
        /// Built lazily only when communications are enabled; with communications disabled the
        /// constructor returns before assigning it, so the field stays null.
        /// </summary>
        private readonly Lazy<RulesEngine> rulesEngine;
        protected override string TelemetryEventEmitter => PropertiesSmartAssistant.Telemetry.Telemetry.EventEmitter;
        
        protected override string OperationalTelemetryEventName => "propertiesSmartAssistantOperationalTelemetry";

        public override string Name => nameof(PropertySuggestionsProvider);

        /// <summary>
        /// Pending prediction request for the iteration number held in currentIteration;
        /// ProcessIteration replaces both together when a new iteration arrives.
        /// </summary>
        private Task<Results<RemoteEngine.Reply.Prediction>> currentIterationPayload;
        /// <summary>
        /// Starts at long.MinValue so the first ProcessIteration call sees a different iteration
        /// number and issues a request, unless the context itself carries long.MinValue.
        /// </summary>
        private long currentIteration = long.MinValue;

        /// <summary>
        /// No statistics object or remote engine is supplied here, and the disabled-communications
        /// flag is read from the workspace settings.
        /// </summary>
        public PropertySuggestionsProvider() : this(null, null, WorkspaceProvider.Settings.DisabledCommunications) {}

        internal PropertySuggestionsProvider(ServiceStudio.Plugins.AI.Common.Engine.Statician.IStatician staticianDefault, RemoteEngine remoteEngineDefault, bool disabledCommunications) 
            : base(staticianDefault, remoteEngineDefault, disabledCommunications, "20cbe921-905c-5ee1-b4d6-5ee43a6de2d1")
        {
            if (disabledCommunications)
            {
                return;
            }
            rulesEngine = new Lazy<RulesEngine>(() => SetupRulesEngine());
        }
        protected override bool TryInitialize()
        {
            if (base.TryInitialize())
            {
                // Reading rulesEngine.Value forces the rules engine to be built once base
                // initialization succeeds; if base initialization fails, no rules engine is
                // created here.
                rulesEngine.Value.MustBeSet();
                return true;
            }
            return false;
        }
        /// <summary>
        /// The rules engine gets the same telemetry and statistics object as the remote engine,
        /// plus a type-compatibility validator.
        /// </summary>
        private RulesEngine SetupRulesEngine() => new(Telemetry, this.statician.Value, new TypeCompatibilityValidator());

        protected override RemoteEngine SetupRemoteEngine() => new(Telemetry, this.statician.Value);

        protected override TelemetryParameters GetOperationalTelemetryParameters() 
            => new PropertiesSmartAssistantOperationalTelemetryParameters(); 
        
        /// <summary>
        /// Accepts only Assign nodes that are loaded, not disabled and have at least one incoming
        /// link; any other object, including null, is rejected.
        /// </summary>
        private static bool IsValidTarget(object target)
        {
            if (!(target is Assign assign))
            {
                return false;
            }
            return assign.IsLoaded && !assign.IsDisabled && !assign.InLinks.IsNullOrEmpty();
        }

        /// <summary>
        /// The local Assign check runs first, so the base class check is reached only for valid
        /// Assign targets.
        /// </summary>
        public override bool AppliesTo(object target) => IsValidTarget(target) && base.AppliesTo(target);
        
        public override async Task<Results<IValueSuggestion<object>>> GetSuggestionsAsync(
            Tuple<AbstractObject, PropertyDescriptor, long> context, 
            Action<string> log = null, 
            IWorkspace workspace = null)
        {
            // A no-op logger replaces a null one so later steps can call log unconditionally.
            log ??= _ => { };
            var isTimeout = false;
            var timeoutActionCts = new CancellationTokenSource();
            // After ProviderUITimeoutMs (default 1500 ms) this task sets the captured isTimeout
            // flag, records the timeout and yields a null result; cancelling timeoutActionCts
            // before the delay ends keeps the continuation from running.
            var timeoutTask = Task.Delay(Settings.Settings.ProviderUITimeoutMs)
                .ContinueWith(
                    _ => {
                        isTimeout = true;
                        statician.Value.RegisterNewCacheRequestTimeout();
                        return Task.FromResult<Results<IValueSuggestion<object>>>(null);
                    },
                    timeoutActionCts.Token
                ).Unwrap();
            // HandlePredictionTaskResult receives the iteration work together with a callback that
            // supplies the remote engine's feature context for troubleshooting.
            var processTask = HandlePredictionTaskResult(
                ()=> 
                    ProcessIteration(context, log, workspace),
                ()=> remoteEngine.Value.GetFeatureContextForTroubleshooting(context)
            );
            // WhenAny picks whichever task finishes first and Unwrap awaits that one, so a slow
            // prediction ends in the timeout task's null result instead of holding the caller past
            // the timeout.
            var finalTask = await Task.WhenAny(processTask, timeoutTask).Unwrap();
            // When processing wins, this stops the pending timer continuation, so a late timer
            // neither sets isTimeout nor records a timeout.
            timeoutActionCts.Cancel();

            if (finalTask == null)  // No suggestions returned in time (timeout or error occurred during inference)
            {
                statician.Value.RegisterNewCacheRequestFailure();
                // Only a real timeout is reported to the remote engine as discarded; a null result
                // from processing alone counts just as a failure.
                if (isTimeout)
                {
                    remoteEngine.Value.ReportEngineDiscardedDueToTimeout();
                }
            }
            else
            {
                statician.Value.RegisterNewCacheRequestCompletion();
                remoteEngine.Value.ReportEnginePresented();
            }
            return Results.AsPluginResults<IValueSuggestion<object>>(finalTask);
        }
        
        // This method caches the future result for the current iteration
        //  => No redundant calls are made to the inference API 
        private Task<Results<IValueSuggestion<object>>> ProcessIteration(Tuple<AbstractObject, PropertyDescriptor, long> context,
            Action<string> log, IWorkspace workspace)
        {
            // Example: calls with iteration numbers 7, 7, 8 start two remote requests, and the
            // second call reuses the task from the first.
            if (context.Item3 != currentIteration)
            {
                currentIterationPayload = remoteEngine.Value.GetSuggestions(context, log, workspace, false);
                currentIteration = context.Item3;
            }
            // Each caller gets its own continuation that runs the rules engine on the shared
            // predictions, so rules are applied again on every call even when the request is
            // reused; predictions.Result rethrows if the request faulted.
            return currentIterationPayload.ContinueWith(predictions => 
                Results.AsPluginResults<IValueSuggestion<object>>(rulesEngine.Value.GetSuggestionsFromPredictions(context, predictions.Result)));
        }
        
        public override Task PrepareSuggestions(Tuple<AbstractObject, PropertyDescriptor, long> context, 
            CancellationToken cancellationToken, Action<string> log = null, IWorkspace workspace = null)
        {
            log ??= _ => { };
            statician.Value.RegisterNewPreviewTrigger();
            // Starts a remote request with the flag set to true and returns at once without
            // awaiting it; this request does not update currentIterationPayload.
            remoteEngine.Value.GetSuggestions(context, log, workspace, true);
            return Task.CompletedTask;
        }
    }
}
