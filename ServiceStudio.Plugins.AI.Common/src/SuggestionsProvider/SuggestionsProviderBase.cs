using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Utils;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Concurrency;
using ServiceStudio.Plugins.AI.Common.Engine;
using ServiceStudio.Plugins.AI.Common.Engine.Statician;
using ServiceStudio.Plugins.AI.Common.Telemetry;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugins.AI.Common.SuggestionsProvider;

/// <summary>
/// Base for suggestion providers that turn on only once both the unattended state and the feature
/// toggle are known and neither disables them. TConcreteProviderType names the concrete subclass,
/// so each concrete provider gets its own static telemetry bound to its own assembly.
/// </summary>
public abstract class SuggestionsProviderBase<TConcreteProviderType, TApplicableType, TSuggestionType, TEngineType> : SuggestionsProvider<TConcreteProviderType, TApplicableType, TSuggestionType>
    where TConcreteProviderType : SuggestionsProviderBase<TConcreteProviderType, TApplicableType, TSuggestionType, TEngineType>, new()
    where TSuggestionType : ISuggestion
    where TEngineType : IEngine
{
    /// <summary>
    /// Static per closed generic type, so all instances of one concrete provider share this
    /// telemetry object.
    /// </summary>
    protected static readonly ServiceStudio.PluginAPI.Telemetry.Telemetry Telemetry = new(typeof(TConcreteProviderType).Assembly);
    /// <summary>
    /// These stay null when communications are disabled at construction, so any member that reads
    /// them must run only after the Disabled check.
    /// </summary>
    protected readonly Lazy<IStatician> statician;
    protected readonly Lazy<TEngineType> remoteEngine;

    /// <summary>
    /// Feature is disabled by any means
    /// </summary>
    public bool Disabled
    {
        // Either flag alone disables the provider. Communications can only be switched off after
        // construction, never back on.
        get { return disabledCommunications || disabledFeature; }
    }

    /// <summary>
    /// E.g. "advanced_ml_code_elements". Providers not controlled by a feature toggle should set this to null.
    /// </summary>
    protected readonly string featureToggleKey;

    /// <summary>
    /// E.g. "SuggestionsProviderBase.StringsModel". Used to log events, send telemetry, etc.
    /// </summary>
    protected abstract string TelemetryEventEmitter { get; }

    /// <summary>
    /// E.g. "StringsModelActivation::Operational". Used to log initialization-related telemetry.
    /// </summary>
    protected abstract string OperationalTelemetryEventName { get; }

    /// <summary>
    /// Parameters describing the operational state of the provider, sent with initialization telemetry.
    /// </summary>
    protected abstract TelemetryParameters GetOperationalTelemetryParameters();

    /// <summary>
    /// Provider can be disabled for security reasons.
    /// </summary>
    private bool disabledCommunications;

    /// <summary>
    /// Provider can be disabled using a server-side feature toggle.
    /// </summary>
    private bool disabledFeature;

    /// <summary>
    /// Used to determine whether provider knows about features yet.
    /// </summary>
    private bool knowsFeatures;

    /// <summary>
    /// Used to determine whether provider knows about communication restrictions yet.
    /// </summary>
    private bool knowsUnattended;

    /// <summary>
    /// Let this provider know whether communications are disabled for security reasons.
    /// </summary>
    public SuggestionsProviderBase(IStatician staticianDefault, TEngineType remoteEngineDefault, bool disabledCommunications, string featureToggleKey = null)
    {
        // Assigned before the early return so the flag is kept even when initialization is
        // aborted.
        this.featureToggleKey = featureToggleKey;
        this.disabledCommunications = disabledCommunications;

        // If security disables comms, no further initialization is needed
        if (disabledCommunications)
        {
            // Aborted providers send a single initialization event with enabled=false and never
            // subscribe to workspace events.
            SendInitializationAbortedTelemetry();
            return;
        }

        // Lazy, so a default that is passed in is used as is and the Setup methods run only on
        // first Value access.
        statician = new Lazy<IStatician>(() => staticianDefault ?? SetupStatician());
        remoteEngine = new Lazy<TEngineType>(() => remoteEngineDefault ?? SetupRemoteEngine());

        // Unattended mode is known only once an eSpace loads. Until then TryInitialize cannot
        // succeed.
        WorkspaceProvider.ESpaceLoaded += OnESpaceLoaded;
        // With no toggle key there is nothing to wait for, so the feature check counts as already
        // passed.
        if (!string.IsNullOrEmpty(featureToggleKey))
        {
            WorkspaceProvider.Features.Initialized += OnFeaturesInitialized;
            WorkspaceProvider.Features.ValuesUpdated += OnFeaturesUpdated;
        }
        else
        {
            // No feature is being used, accept that there is no information on features, i.e. the status will not change due to it
            knowsFeatures = true;
        }
    }

    /// <summary>
    /// Runs once features are first known. It also tries to initialize, which succeeds only if the
    /// eSpace has already loaded.
    /// </summary>
    private void OnFeaturesInitialized()
    {
        knowsFeatures = true;
        disabledFeature = !WorkspaceProvider.Features.IsFeatureEnabled(featureToggleKey);
        Safe.Function(TryInitialize).ExecuteWithSilentErrorHandling(GetType().Name);
    }
    /// <summary>
    /// An update only refreshes the toggle state and never re-runs initialization or its telemetry.
    /// </summary>
    private void OnFeaturesUpdated()
    {
        // We should always have knowledge on the features at this point, but lets check it to be safe
        if (knowsFeatures)
            disabledFeature = !WorkspaceProvider.Features.IsFeatureEnabled(featureToggleKey);
    }

    /// <summary>
    /// Unsubscribes after the first eSpace, so unattended status is read from the first workspace
    /// only. The OR means it can disable communications but never re-enable them.
    /// </summary>
    private void OnESpaceLoaded(BridaNia.Model.IESpace eSpace, IWorkspace workspace)
    {
        knowsUnattended = true;
        WorkspaceProvider.ESpaceLoaded -= OnESpaceLoaded;
        disabledCommunications |= workspace.IsUnattended;
        Safe.Function(TryInitialize).ExecuteWithSilentErrorHandling(GetType().Name);
    }

    /// <summary>
    /// Checks if the conditions for the initialization are met
    /// </summary>
    protected virtual bool TryInitialize()
    {
        // Both events call this. Whichever arrives second completes initialization, so completion
        // telemetry is normally sent once.
        if (knowsUnattended && knowsFeatures)
        {
            SendInitializationCompleteTelemetry();

            if (!Disabled)
            {
                // Forces lazy creation of both dependencies here, so setup failures surface during
                // initialization rather than on the first suggestion.
                this.statician.Value.MustBeSet("Statician must be defined");
                this.remoteEngine.Value.MustBeSet("Engine must be defined");

                // Dependency is ready for use
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Override when you have a more suitable POCO for the loaded model you're using
    /// </summary>
    protected virtual IStatician SetupStatician()
    {
        return new Statician(Telemetry, TelemetryEventEmitter, GetOperationalTelemetryParameters());
    }

    /// <summary>
    /// Override if you have a different setup process for the Service Communications Client
    /// </summary>
    protected abstract TEngineType SetupRemoteEngine();

    /// <summary>
    /// Filters the suggestions availability by the input applicable type and based on the engine availability
    /// </summary>
    public override bool AppliesTo(object target)
    {
        // Order matters: Disabled is checked before remoteEngine.Value, which would throw when the
        // constructor aborted early and left remoteEngine null.
        return base.AppliesTo(target) && !Disabled && remoteEngine.Value.IsAvailable;
    }

    /// <summary>
    /// Safely handles the result of 'GetSuggestions' in plugins using a task result for their suggestions
    /// </summary>
    protected Task<Results<TSuggestionType>> HandlePredictionTaskResult(Func<Task<Results<TSuggestionType>>> result, Func<TelemetryParameters> getFunctionalTelemetryParameters)
    {
        // Covers both a synchronous throw from result() and a faulted task. Each path reports
        // telemetry. The synchronous path yields null.
        return Safe.Function(() =>
        {
            return result()
                .WithSilentErrorHandling(GetType().Name, (exc) => SendExceptionErrorTelemetry(exc, getFunctionalTelemetryParameters));
        })
        .OnError(exception =>
        {
            SendExceptionErrorTelemetry(exception, getFunctionalTelemetryParameters);
            return null;
        }).ExecuteWithSilentErrorHandling(GetType().Name);
    }

    /// <summary>
    /// Sends error generating suggestions telemetry, with the exeception message plus the functional telemetry parameters given
    /// </summary>
    protected void SendExceptionErrorTelemetry(Exception exception, Func<TelemetryParameters> getFunctionalTelemetryParameters)
    {
        var exceptionParameter = new TelemetryParameters()
        {
            { "message", exception.GetFlattenedErrorMessage() },
        };

        TelemetryParameters functionalTelemetryParameters = getFunctionalTelemetryParameters();
        // Functional parameters are merged into the exception message parameter, so the event
        // carries both.
        Telemetry.Event(Events.ErrorCreatingSuggestions.ToString(), TelemetryEventEmitter, exceptionParameter.Merge(functionalTelemetryParameters));
    }

    /// <summary>
    /// Sends initialization telemetry with information relating that this operation was aborted
    /// </summary>
    protected void SendInitializationAbortedTelemetry()
    {
        var abortedParameter = new TelemetryParameters()
        {
            { "eventName", OperationalTelemetryEventName},
            { "enabled", false }
        };

        SendInitializationTelemetry(abortedParameter);
    }

    /// <summary>
    /// Sends initialization complete telemetry with all operational data parameters and information relating to the conditional tests while being created (i.e. comms and features).
    /// </summary>
    protected void SendInitializationCompleteTelemetry()
    {
        // Runs on the success path too, so operational parameters describe the state at
        // initialization time.
        var completeOperationalTelemetryParameters = GetOperationalTelemetryParameters();
        var completeConditionParameter = new TelemetryParameters()
        {
            {"enabled", !Disabled },
            {"commsEnabled",  !disabledCommunications},
            {"featureEnabled", !disabledFeature }
        };

        var initParameters = completeOperationalTelemetryParameters.Merge(completeConditionParameter);

        SendInitializationTelemetry(initParameters);
    }

    protected void SendInitializationTelemetry(TelemetryParameters initializationDetails)
    {
        Telemetry.Event(nameof(Events.ProviderInitialized), TelemetryEventEmitter, initializationDetails);
    }
}
