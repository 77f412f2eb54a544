using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Plugin.FlowsSmartAssistant.Cache;
using ServiceStudio.Plugin.FlowsSmartAssistant.Engine;
using ServiceStudio.Plugin.FlowsSmartAssistant.Utils;
using ServiceStudio.Plugins.AI.Common.Engine;
using Statician = ServiceStudio.Plugins.AI.Common.Engine.Statician;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.AI;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Suggestions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Plugin.FlowsSmartAssistant
{
    public class FlowsSmartAssitantProvider : SmartAssistant<FlowsSmartAssitantProvider>
    {
        /// <summary>
        /// Only AbstractEntity entities are resolved. A node context is resolved through its owning
        /// ESpace, and an ESpace context is used directly. Any other combination returns null.
        /// </summary>
        public override IModelObject GetSingleEntityActionWrapper(IModelObject context, IStructureType entity, string entityAction)
        {
            if (entity is AbstractEntity entityAbstract)
            {
                if (context is AbstractNode abstractNode)
                {
                    return (IModelObject)CrudWrapperFinder.GetSingleEntityActionWrapper(abstractNode.OwnerESpace, entityAbstract, entityAction, false);
                }

                if (context is ESpace ownerESpace)
                {
                    return (IModelObject)CrudWrapperFinder.GetSingleEntityActionWrapper(ownerESpace, entityAbstract, entityAction, false);
                }
            }

            return null;
        }
    }

    // This is the provider that is used by Service Studio to retrieve the next node suggestions
    public partial class NextNodeSuggestionsProvider : SuggestionsProvider<NextNodeSuggestionsProvider, Tuple<AbstractNode, AbstractLink>, ActionSuggestion<AbstractNode>>
    {
        private static readonly PluginAPI.Telemetry.Telemetry Telemetry
            = new PluginAPI.Telemetry.Telemetry(typeof(NextNodeSuggestionsProvider).Assembly);

        private const int CacheFetchDelayMs = 300;
        private const int UITimeoutThresholdMs = 1500;

        private const string FailureMessageTimeout = "timeout";
        private const string FailureMessageError = "error";

        private readonly Lazy<Statician.IStatician> statician;
        private readonly Lazy<RandomSuggestionCache> cache;
        private readonly Lazy<INextNodeEngine> remoteEngine;

        private bool disabled;
        private bool knowsFeatures;
        private bool knowsUnattended;

        /// <summary>
        /// The default constructor takes the disabled state from the workspace communications
        /// setting and builds all dependencies itself.
        /// </summary>
        public NextNodeSuggestionsProvider() : this(null, null, null, WorkspaceProvider.Settings.DisabledCommunications)
        {
        }

        // In constructor so it can be instantiated (for testing)
        internal NextNodeSuggestionsProvider(
            Statician.IStatician staticianDefault,
            INextNodeEngine remoteEngineDefault,
            RandomSuggestionCache cacheDefault,
            bool disabled)
        {
            this.disabled = disabled;
            // When disabled at construction, the lazies stay unassigned and no event handlers are
            // attached. Nothing later can start the engine for this instance.
            if (disabled)
            {
                return;
            }

            // Lazy wrappers delay building the statician, cache and engine until first use.
            // Instances passed in by tests take precedence over the Setup* factories.
            statician = new Lazy<Statician.IStatician>(() =>
                staticianDefault ?? SetupStatician()
            );

            cache = new Lazy<RandomSuggestionCache>(() =>
                cacheDefault ?? SetupCache()
            );

            remoteEngine = new Lazy<INextNodeEngine>(() =>
                remoteEngineDefault ?? SetupRemoteEngine()
            );
            // Two independent events must both fire before the engine is started. See
            // TryKickstartingRemoteEngine.
            WorkspaceProvider.Features.Initialized += StartRemoteEngineAfterFeaturesInitialization;
            WorkspaceProvider.ESpaceLoaded += StartRemoteEngineAfterCheckingUnattendedMode;

            ESpaceInstances.ESpaceUnload += OnESpaceUnload;
        }

        private void OnESpaceUnload(ESpace obj)
        {
            // Cached suggestions belonging to an unloaded ESpace are dropped.
            cache.Value.DiscardESpaceCachedSuggestions(obj);
        }

        // We need the features to have been initialized
        private void StartRemoteEngineAfterFeaturesInitialization()
        {
            knowsFeatures = true;
            // The |= means a disabled state is never cleared. The feature flag and unattended mode
            // can each disable the provider, and neither can re-enable it.
            disabled |= !WorkspaceProvider.Features.IsFeatureEnabled("690c4136-e0cb-5809-85e6-e9a1a29ec223");
            TryKickstartingRemoteEngine();
        }


        // And the workspace needs to be loaded (to know if it's in unattended mode)
        private void StartRemoteEngineAfterCheckingUnattendedMode(BridaNia.Model.IESpace eSpace, IWorkspace workspace)
        {
            knowsUnattended = true;
            // The handler unsubscribes itself, so only the first loaded ESpace decides whether the
            // workspace is unattended.
            WorkspaceProvider.ESpaceLoaded -= StartRemoteEngineAfterCheckingUnattendedMode;
            // An unattended workspace disables suggestions for the rest of this instance's
            // lifetime.
            disabled |= workspace.IsUnattended;

            TryKickstartingRemoteEngine();
        }

        private void TryKickstartingRemoteEngine()
        {
            // We want to ensure that we initialize all engines even if the flow doesn't open.
            // Also, this method gets called by the ESpaceLoaded event handler AND the Features initialized handler, which means we can guarantee that we do an initialize when both settings have been loaded.
            if (knowsUnattended && knowsFeatures && !disabled)
            {
                // MustBeSet forces each Lazy to build its value now rather than on the first
                // suggestion request.
                statician.Value.MustBeSet();
                cache.Value.MustBeSet();
                remoteEngine.Value.MustBeSet();
            }
        }

        // Meant to be called (in the constructor) to set the statician, engine and cache, if not setup from constructor.
        private static Statician.IStatician SetupStatician()
        {
            return new Statician.Statician(Telemetry, "Statician", new Telemetry.FlowsSmartAssistantTelemetryParameters());
        }

        private INextNodeEngine SetupRemoteEngine()
        {
            return new RemoteEngine(Telemetry, statician.Value);
        }

        private static RandomSuggestionCache SetupCache()
        {
            return new RandomSuggestionCache(Telemetry, "Cache", new Telemetry.FlowsSmartAssistantTelemetryParameters());
        }

        private bool HasAvailableEngine()
        {
            // Checked first so that a disabled provider does not touch the engine.
            return !disabled && remoteEngine.Value.IsAvailable;
        }

        public override string Name => "NextNodeSuggestionsProvider";

        // Gets accessed by the commands to revoke credentials.
        internal INextNodeEngine RemoteEngine => remoteEngine.Value;

        // Used by Service Studio to check whether to display a suggestion box
        public override bool AppliesTo(object target)
        {
            // The panel is offered only for action flows, and only while the engine is enabled and
            // reports itself available.
            return target is AbstractActionFlow && HasAvailableEngine();
        }

        private static void NullLogger(string obj)
        {
        }

        // This gets called by Service Studio to retrieve the stored panel
        // It automatically gets called when the panel is about to open and when manually requested (alt + spacebar).
        public override async Task<Results<ActionSuggestion<AbstractNode>>> GetSuggestionsAsync(Tuple<AbstractNode, AbstractLink> context, Action<string> log = null, IWorkspace workspace = null)
        {
            // Disable logging if none is set.
            if (log == null)
            {
                // A no-op logger lets the engine call log unconditionally.
                log = NullLogger;
            }

            // Assume no timeout
            bool isTimeout = false;

            var ctsFallback = new CancellationTokenSource();

            // No matter what - we should add a timeout to our cache, so that if the request to PredictionAPI gets too long, we just do an early return no matter what.
            // That way we get better latency, but we don't lose the quality of those suggestions - they will get cached soon enough, anyways (unless it stalls, so we get an error, in which case, we show nothing)
            //
            // This timeout gets cancelled as soon as the request to predictionAPI is resolved (i.e. before this delay) - saves expensive operations - using a request that will be discarded)
            // FYI, to simulate a delay in the API request, use fiddler to add some latency to the request: https://www.telerik.com/fiddler/add-ons
            Task<Results<ActionSuggestion<AbstractNode>>> timeoutTask = Task.Delay(UITimeoutThresholdMs).ContinueWith(_ =>
            {
                statician.Value.RegisterNewCacheRequestTimeout();

                // set isTimeout to true
                isTimeout = true;
                return Task.FromResult<Results<ActionSuggestion<AbstractNode>>>(null);
            }, ctsFallback.Token).Unwrap();


            // Now, we either return the results from the cache (something that we queried in the past)
            // Or if we still don't have anything (either because we've never queried so early in the flow, because the user has quickly skipped the prediction step)
            // Either way, we query the API, wait for it to finish, and then update the cache accordingly
            //

            var suggestions = await (
                Task.WhenAny(

                    // Main task
                    cache.Value.AddIfMissing(context, () =>
                    {
                        statician.Value.RegisterNewUrgentCacheAccess();
                        return RemoteEngine.GetSuggestions(new NextNodeContext(context.Item1, context.Item2), log, workspace);
                    }),

                    // In case of timeout
                    timeoutTask
                )
            ).Unwrap();

            // Cancelling here, after the race is decided, stops a pending timeout continuation
            // from later registering a timeout or setting isTimeout for a request that already
            // completed. If the timeout already ran, the cancel has no effect.
            ctsFallback.Cancel();

            // If we have a timeout, we want to add a failure to the statician and also give up on those results ASAP - to make sure that we're not slowing down the UI
            // OR suggestions is null because the call to PredictionAPI or the processing of the prediction(or parsing of the file written by the engine) failed, we've given up (so: also report a failure)
            if (suggestions == null)
            {
                statician.Value.RegisterNewCacheRequestFailure();

                if (isTimeout)
                {
                    RemoteEngine.ReportEngineDiscardedDueToTimeout();
                }

                // The message is "timeout" when the race was lost and "error" when the lookup
                // itself produced null.
                RemoteEngine.ReportOpenWithErrorToTelemetry(new NextNodeContext(context.Item1, context.Item2), isTimeout ? FailureMessageTimeout : FailureMessageError);
            }
            else
            {

                // If we don't have a timeout - we've resolved everything and have a result (which is not null). This also gets reported to Statician.
                RemoteEngine.ReportEnginePresented();

                statician.Value.RegisterNewCacheRequestCompletion();
            }

            return suggestions.AsPluginResults();
        }

        // This gets rid of us having to wait the UI_TIMEOUT twice when we make a request for a next node that wasn't pre-read
        public override async Task PrepareSuggestions(Tuple<AbstractNode, AbstractLink> context, CancellationToken cancellationToken, Action<string> log = null, IWorkspace workspace = null)
        {
            // Disable logging if none is set.
            if (log == null)
            {
                log = NullLogger;
            }

            // Every prefetch request is counted, including ones later aborted by the token.
            statician.Value.RegisterNewPreviewTrigger();

            //update the cache only after a while - this isn't super urgent since there is no user waiting for this to resolve, and we get better concurrency if we don't update it all the time
            //this will be cancelled by the cancellation token if the user requests the opening of the panel before this takes place
            await Task.Delay(CacheFetchDelayMs);

            // Errors inside the block are swallowed and reported under the Cache exception type. A
            // failing prefetch therefore never surfaces to the editor.
            Safe.Action(() =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    statician.Value.RegisterNewPreviewAbortion();
                    return;
                }

                // Update cache.
                // This time, we  don't check if this is the same node that the user is in - we just want to store the next things.
                cache.Value.AddIfMissing(context, () =>
                    {
                        statician.Value.RegisterNewCacheRequestStart();
                        return RemoteEngine.GetSuggestions(new NextNodeContext(context.Item1, context.Item2), log, workspace);
                    });

            }).ExecuteWithSilentErrorHandling("NextNodeSuggestionsProvider", ExceptionType.Cache);
        }
    }

    public sealed class NextNodeContext
    {
        // Node that the user is currently editing.
        internal AbstractNode Node { get; }

        // Link that the user wants to create
        internal AbstractLink Link { get; }


        /// <summary>
        /// Link is optional and defaults to null when only the current node is known.
        /// </summary>
        internal NextNodeContext(AbstractNode node, AbstractLink link = null)
        {
            Node = node;
            Link = link;
        }
    }


    /// <summary>
    /// Configuration for all plugin settings accessible by the user.
    /// </summary>
    class Settings : Plugins.AI.Common.Settings.AbstractSettings
    {
        /// <summary>
        /// Single shared instance. The protected constructor keeps other code from creating more.
        /// </summary>
        public static readonly Settings Instance = new Settings();

        public const string ModelVersionInAPIKey = "AI.ModelVersionInAPI";
        public const string CutoffKindsKey = "AI.Cutoff.Kinds";
        public const string CutoffExecuteActionKey = "AI.Cutoff.ExecuteAction";
        public const string CutoffDataSetKey = "AI.Cutoff.DataSet";
        public const string CutoffEntityActionKey = "AI.Cutoff.EntityAction";
        public const string CutoffVariableKey = "AI.Cutoff.Variable";
        public const string CutoffVariableIsInScopeKey = "AI.Cutoff.VariableIsInScope";
        public const string ConfidenceWeightKindKey = "AI.ConfidenceWeight.Kind";
        public const string ConfidenceWeightEntityKey = "AI.ConfidenceWeight.Entity";
        public const string ConfidenceWeightVariableKey = "AI.ConfidenceWeight.Variable";
        public const string ConfidenceWeightVariableIsInScopeKey = "AI.ConfidenceWeight.VariableIsInScope";
        public const string ConfidenceWeightTargetActionKey = "AI.ConfidenceWeight.TargetAction";
        public const string NumberOfSuggestionsNumberOfBaseKindKey = "AI.NumberOfSuggestions.NumberOfBaseKind";
        public const string NumberOfSuggestionsNumberOfAdvancedKey = "AI.NumberOfSuggestions.NumberOfAdvanced";
        public const string NumberOfSuggestionsNumberOfAdvancedPerKindKey = "AI.NumberOfSuggestions.NumberOfAdvancedPerKind";
        public const string FlowSuggestionsGroupedByKindKey = "AI.FlowSuggestions.GroupedByKind";
        public const string SuggestionHighlightsNumberOfHighlightsKey = "AI.SuggestionHighlights.NumberOfHighlights";
        public const string SuggestionHighlightsBaseKindCutoffKey = "AI.SuggestionHighlights.BaseKindCutoff";
        public const string SuggestionHighlightsAdvancedCutoffKey = "AI.SuggestionHighlights.AdvancedCutoff";
        public const string DebugConfidenceInLabelsKey = "AI.Debug.ConfidenceInLabels";
        public const string DebugCustomEndpointKey = "AI.Debug.CustomEndpoint";
        public const string DebugNeverDisableKey = "AI.Debug.NeverDisable";
        public const string DebugCollectBothInferenceAndTrainingObjectsKey = "AI.Debug.ActionFlowsQG.CollectBothInferenceAndTrainingObjects";
        public const string DebugCollectIncompleteAssignmentsKey = "AI.Debug.ActionFlowsQG.CollectIncompleteAssignments";
        /// <summary>
        /// Each property reads the stored setting on every access and falls back to GetDefaultValue
        /// when the setting is not stored.
        /// </summary>
        public static string ModelVersionInAPI => Instance.GetSetting<string>(ModelVersionInAPIKey);
        public static float KindsCutoff => Instance.GetSetting<float>(CutoffKindsKey);
        public static float ExecuteActionCutoff => Instance.GetSetting<float>(CutoffExecuteActionKey);
        public static float DataSetActionCutoff => Instance.GetSetting<float>(CutoffDataSetKey);
        public static float EntityActionCutoff => Instance.GetSetting<float>(CutoffEntityActionKey);
        public static float VariableCutoff => Instance.GetSetting<float>(CutoffVariableKey);
        public static float VariableIsInScopeCutoff => Instance.GetSetting<float>(CutoffVariableIsInScopeKey);
        public static float KindConfidenceWeight => Instance.GetSetting<float>(ConfidenceWeightKindKey);
        public static float EntityConfidenceWeight => Instance.GetSetting<float>(ConfidenceWeightEntityKey);
        public static float TargetActionConfidenceWeight => Instance.GetSetting<float>(ConfidenceWeightTargetActionKey);
        public static float VariableConfidenceWeight => Instance.GetSetting<float>(ConfidenceWeightVariableKey);
        public static float VariableIsInScopeConfidenceWeight => Instance.GetSetting<float>(ConfidenceWeightVariableIsInScopeKey);
        public static int NumberOfBaseKindSuggestions => Instance.GetSetting<int>(NumberOfSuggestionsNumberOfBaseKindKey);
        public static int NumberOfAdvancedSuggestions => Instance.GetSetting<int>(NumberOfSuggestionsNumberOfAdvancedKey);
        public static int NumberOfAdvancedSuggestionsPerKind => Instance.GetSetting<int>(NumberOfSuggestionsNumberOfAdvancedPerKindKey);
        public static bool ShowSuggestionsGroupedByKind => Instance.GetSetting<bool>(FlowSuggestionsGroupedByKindKey);
        public static int NumberOfSuggestionHighlights => Instance.GetSetting<int>(SuggestionHighlightsNumberOfHighlightsKey);
        public static float SuggestionHighlightsBaseKindCutoff => Instance.GetSetting<float>(SuggestionHighlightsBaseKindCutoffKey);
        public static float SuggestionHighlightsAdvancedCutoff => Instance.GetSetting<float>(SuggestionHighlightsAdvancedCutoffKey);
        public static bool Debug_ConfidenceInLabels => Instance.GetSetting<bool>(DebugConfidenceInLabelsKey);
        public static string Debug_CustomEndpoint => Instance.GetSetting<string>(DebugCustomEndpointKey);
        public static bool Debug_NeverDisable => Instance.GetSetting<bool>(DebugNeverDisableKey);
        public static bool Debug_CollectBothInferenceAndTrainingObjects => Instance.GetSetting<bool>(DebugCollectBothInferenceAndTrainingObjectsKey);
        public static bool Debug_CollectIncompleteAssignments => Instance.GetSetting<bool>(DebugCollectIncompleteAssignmentsKey);

        protected override string SettingsFolderName => "FlowsSmartAssistant";
        protected override string SettingsFileName => "ServiceStudio.Plugin.FlowsSmartAssistant.config";

        protected Settings()
        {
        }

        /// <summary>
        /// Defaults are returned as strings and converted to the type requested by GetSetting, so
        /// each string must parse as that type. For example, "0.03" becomes a float and "3" becomes
        /// an int. Unknown keys return null.
        /// </summary>
        protected override string GetDefaultValue(string configKey)
        {
            switch (configKey)
            {
                case ModelVersionInAPIKey:
                    return "20230328";
                case CutoffKindsKey:
                    return "0.03";
                case CutoffExecuteActionKey:
                    return "0.05";
                case CutoffDataSetKey:
                    return "0.05";
                case CutoffEntityActionKey:
                    return "0.05";
                case CutoffVariableKey:
                    return "0.52";
                case CutoffVariableIsInScopeKey:
                    return "0.05";
                case ConfidenceWeightKindKey:
                    return "0.6";
                case ConfidenceWeightEntityKey:
                    return "0.1";
                case ConfidenceWeightTargetActionKey:
                    return "0.3";
                case ConfidenceWeightVariableKey:
                    return "0.3";
                case ConfidenceWeightVariableIsInScopeKey:
                    return "0.3";
                case NumberOfSuggestionsNumberOfBaseKindKey:
                    return "3";
                case NumberOfSuggestionsNumberOfAdvancedKey:
                    return "3";
                case NumberOfSuggestionsNumberOfAdvancedPerKindKey:
                    return "2";
                case FlowSuggestionsGroupedByKindKey:
                    return "true";
                case SuggestionHighlightsNumberOfHighlightsKey:
                    return "1";
                case SuggestionHighlightsBaseKindCutoffKey:
                    return "0.9";
                case SuggestionHighlightsAdvancedCutoffKey:
                    return "0.7";
                case DebugConfidenceInLabelsKey:
                    return "false";
                // With no default, the custom endpoint is unset unless the user configures it.
                case DebugCustomEndpointKey:
                    return null;
                case DebugNeverDisableKey:
                    return "false";
                case DebugCollectBothInferenceAndTrainingObjectsKey:
                    return "false";
                case DebugCollectIncompleteAssignmentsKey:
                    return "true";

                default:
                    return null;
            }
        }
    }
}
