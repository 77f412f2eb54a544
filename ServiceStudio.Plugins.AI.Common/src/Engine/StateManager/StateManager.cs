/*
 * Tracks whether a remote service can be used by combining an enabled flag with a Ready or
 * Unavailable state that is persisted in workspace settings. Construction restores the stored
 * state and pings the state endpoint in the background; a failed ping starts a polling loop that
 * pings again with exponential backoff until one succeeds or the loop is cancelled. Callers report
 * real request outcomes and UI suggestion timeouts, which move shared counters and can disable the
 * service, mark it unavailable, or restart polling. Every actual state change is stored, raises
 * StateChanged and sends a telemetry event with the counters.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Framework.Concurrency;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugins.AI.Common.Engine.StateManager;

public class StateManager : IStateManager
{
    internal const short DefaultMaxFailedRequests = 2;
    internal const short DefaultMaxSuccessfulPingsAcrossFails = 3;
    internal const short DefaultMaxInteractionTimeouts = 2;
    internal const short DefaultInteractionTimeoutsRecoverRate = 10;

    internal const int DefaultServiceStateCheckIntervalMs = 3000;
    internal const int DefaultMaximumServiceStateCheckIntervalMs = 120000;
    internal const double BackoffForServiceUnavailableMinutes = 15;

    private State state;
    private readonly StateManagerConfig config;
    private readonly StateManagerConfig.ResilienceConfig resilienceConfig;

    private readonly string serviceStateEndpoint;
    private readonly string settingsBagGuidString;
    private readonly string engineEventEmitterNameForTelemetry;

    private bool serviceEnabled;

    /// <summary>
    /// Starts at the configured maximum, is reset to 0 by a successful response and grows with each
    /// reported failure.
    /// </summary>
    protected short failedRequests;
    /// <summary>
    /// Counts polling loops that ended in a successful ping since the last real successful
    /// response; past the configured maximum, the next error response disables the service.
    /// </summary>
    protected short successfulPingsAcrossFails;
    protected short interactionTimeouts;
    /// <summary>
    /// Counts successes since the last forgiven timeout; see ReportUISuggestionSuccess.
    /// </summary>
    protected short interactionRecoveryCounter;

    /// <summary>
    /// Belongs to the polling loop currently running; each new loop cancels and replaces it, and
    /// cancelling it stops that loop.
    /// </summary>
    private CancellationTokenSource serviceStateCheckCts;

    private const string SettingLastKnownStateKey = "LastKnownState";

    private readonly HttpClient httpClient;

    public State ServiceState
    {
        get => this.state;
        set
        {
            // With DebugNeverDisable set, any change away from Ready is dropped, so the state can
            // only move to Ready.
            if (this.config.DebugNeverDisable && value != State.Ready)
                return;

            // Assigning the current state again is silent: nothing is stored, no event is raised
            // and no telemetry is sent.
            if (this.state != value)
            {
                this.state = value;

                this.SettingLastKnownState = this.state;

                this.StateChanged?.Invoke();
                this.SendStateChangeTelemetry();
            }
        }
    }

    public event Action StateChanged;

    public bool ServiceEnabled
    {
        get => this.serviceEnabled;
        // DebugNeverDisable forces the flag to stay true.
        set => this.serviceEnabled = value || this.config.DebugNeverDisable;
    }

    public bool IsAvailable => ServiceEnabled && ServiceState == State.Ready;

    private State SettingLastKnownState
    {
        get
        {
            // The settings bag id is parsed on every access, so a string that is not a GUID throws
            // here.
            var guid = Guid.Parse(this.settingsBagGuidString);

            var state = WorkspaceProvider.Settings.GetSetting(guid, StateManager.SettingLastKnownStateKey);

            // A missing or unparsable stored value falls back to Unavailable.
            return state != null && Enum.TryParse(state, out State stateValue)
                ? stateValue
                : State.Unavailable;
        }
        set
        {
            var guid = Guid.Parse(this.settingsBagGuidString);

            WorkspaceProvider.Settings.SetSetting(guid, StateManager.SettingLastKnownStateKey, Enum.GetName(typeof(State), value));
        }
    }

    internal StateManager(HttpClient httpClient, ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry, StateManagerConfig config, string serviceStateEndpoint, string settingsBagGuidString, string engineEventEmitterNameForTelemetry)
    {
        this.httpClient = httpClient;
        this.telemetry = telemetry;

        this.config = config ?? new StateManagerConfig();
        this.resilienceConfig = this.config.EngineResilienceConfig;

        this.serviceStateEndpoint = serviceStateEndpoint;
        this.settingsBagGuidString = settingsBagGuidString;
        this.engineEventEmitterNameForTelemetry = engineEventEmitterNameForTelemetry;
        this.serviceEnabled = true;

        this.interactionTimeouts = 0;
        this.successfulPingsAcrossFails = 0;
        this.interactionRecoveryCounter = 0;

        this.serviceStateCheckCts = new();

        // Writing the field directly restores the stored state without re-saving it, raising
        // StateChanged or sending telemetry.
        this.state = this.SettingLastKnownState;

        // Starting at the maximum means one ordinary error response before any success crosses the
        // limit: with a maximum of 2, the count goes to 3 and the state becomes Unavailable.
        this.failedRequests = this.resilienceConfig.MaxFailedRequests;

        // The first ping runs on the task runner with errors silenced, so the constructor returns
        // before the state is confirmed.
        TaskRunnerProvider.Instance.Run(() => this.Start()).WithSilentErrorHandling(nameof(StateManager));
    }

    private async Task Start()
    {
        if (await this.Ping())
        {
            this.ServiceState = State.Ready;
        }
        else
        {
            this.ServiceState = State.Unavailable;
            // Polling runs detached so Start finishes right after marking the service unavailable.
            this.DoServiceStateCheck().FireAndForgetIgnoringResultAndErrors();
        }
    }

    private async Task DoServiceStateCheck()
    {
        // Cancelling the previous loop first keeps at most one loop polling; the loop then reads
        // only its own captured source, not the field, which later calls may replace.
        this.serviceStateCheckCts.Cancel();
        this.serviceStateCheckCts = new();
        var scopedServiceStateCheckCts = this.serviceStateCheckCts;

        var backoff = new ExponentialBackoff(this.resilienceConfig.ServiceStateCheckIntervalMs, this.resilienceConfig.MaximumServiceStateCheckIntervalMs, scopedServiceStateCheckCts.Token);

        while (!scopedServiceStateCheckCts.IsCancellationRequested)
        {
            var pingSucceeded = await this.Ping(scopedServiceStateCheckCts.Token);

            // Checked again after the ping so a loop cancelled meanwhile does not overwrite a
            // state set by another report.
            if (scopedServiceStateCheckCts.IsCancellationRequested)
                break;

            if (pingSucceeded)
            {
                this.ServiceState = State.Ready;
                // Counts this recovery so repeated fail-then-recover cycles can eventually disable
                // the service.
                this.successfulPingsAcrossFails++;
                break;
            }

            this.ServiceState = State.Unavailable;
            // Waits grow from the configured interval to the configured maximum between
            // unsuccessful pings.
            await backoff.Delay();
        }
    }

    private async Task<bool> Ping(CancellationToken cancellationToken = default)
    {
        try
        {
            using HttpResponseMessage response = await this.httpClient.GetAsync(serviceStateEndpoint, cancellationToken);

            // A 503 from the ping goes through ReportErrorResponse, which disables the service,
            // cancels the current loop (ending it at the next check) and schedules a delayed
            // restart.
            if (response.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                this.ReportErrorResponse(response.StatusCode);
                return false;
            }

            return response.IsSuccessStatusCode;
        }
        catch
        {
            // Any exception, including cancellation of the loop's token, counts as a failed ping.
            return false;
        }
    }

    public void ReportSuccessfulResponse()
    {
        // A real success stops any polling, re-enables the service, sets Ready and clears the
        // failure and recovery counts.
        this.serviceStateCheckCts.Cancel();

        this.ServiceEnabled = true;
        this.ServiceState = State.Ready;

        this.failedRequests = 0;
        this.successfulPingsAcrossFails = 0;
    }

    public void ReportErrorResponse(HttpStatusCode statusCode)
    {
        // Once recoveries exceed the configured maximum, any error code disables the service and
        // stops polling without scheduling a retry.
        if (this.successfulPingsAcrossFails > this.resilienceConfig.MaxSuccessfulPingsAcrossFails)
        {
            this.ServiceEnabled = false;
            this.ServiceState = State.Unavailable;
            this.serviceStateCheckCts.Cancel();
            return;
        }

        switch (statusCode)
        {
            // Gone disables the service and stops polling; no retry is scheduled from this branch.
            case HttpStatusCode.Gone:
                this.ServiceEnabled = false;
                this.ServiceState = State.Unavailable;
                this.serviceStateCheckCts.Cancel();
                break;
            case HttpStatusCode.ServiceUnavailable:
                this.ServiceEnabled = false;
                this.ServiceState = State.Unavailable;
                this.serviceStateCheckCts.Cancel();
                // After the configured backoff the service is re-enabled and a new polling loop
                // starts, which sets the state again from its pings.
                _ = Task.Delay(this.resilienceConfig.BackoffForServiceUnavailable).ContinueWith(_ =>
                {
                    this.ServiceEnabled = true;
                    this.DoServiceStateCheck().FireAndForgetIgnoringResultAndErrors();
                });
                break;
            default:
                // Other codes count a failure; the state turns Unavailable only past the limit,
                // but polling starts either way.
                this.failedRequests++;
                if (failedRequests > this.resilienceConfig.MaxFailedRequests)
                {
                    this.ServiceState = State.Unavailable;
                }
                this.DoServiceStateCheck().FireAndForgetIgnoringResultAndErrors();
                break;
        }
    }

    public void ReportRequestFailure()
    {
        // Counts the failure without comparing it to the limit; only polling can change the state
        // from here.
        this.failedRequests++;
        DoServiceStateCheck().FireAndForgetIgnoringResultAndErrors();
    }

    public void ReportUISuggestionTimeout()
    {
        // Post-increment compares the old count: with a maximum of 2, timeouts one and two pass
        // and the third (old value 2) marks the service unavailable and stops polling, leaving
        // ServiceEnabled unchanged.
        if (this.interactionTimeouts++ >= resilienceConfig.MaxInteractionTimeouts)
        {
            this.serviceStateCheckCts.Cancel();
            this.ServiceState = State.Unavailable;
        }
    }

    public void ReportUISuggestionSuccess()
    {
        if (this.interactionTimeouts > 0)
        {
            // Post-increment again: with a rate of 10, the counter runs 0 to 10 and the eleventh
            // success since the last reset forgives one timeout.
            if (this.interactionRecoveryCounter++ >= resilienceConfig.InteractionTimeoutsRecoverRate)
            {
                this.interactionRecoveryCounter = 0;
                this.interactionTimeouts--;
            }
        }
    }

    private void SendStateChangeTelemetry()
    {
        // Merges the engine-specific parameters with a snapshot of the flag, state, counters and
        // limits taken at the moment of the change, so branches that disable the service before
        // changing the state report enabled as false.
        this.telemetry.Event(
            StateChangeEventName,
            this.engineEventEmitterNameForTelemetry,
            TelemetryParameters.Merge(
                this.config.EngineSpecificTelemetryParameters,
                new TelemetryParameters
                {
                    {"enabled", serviceEnabled },
                    {"state", this.state.ToString() },
                    {"failedRequests", this.failedRequests },
                    {"successfulPingsAcrossFails", this.successfulPingsAcrossFails },
                    {"interactionTimeouts", this.interactionTimeouts },
                    {"interactionRecoveryCounter", this.interactionRecoveryCounter },
                    {"maxFailedRequests", this.resilienceConfig.MaxFailedRequests },
                    {"maxSuccessfulPingsAcrossFails", this.resilienceConfig.MaxSuccessfulPingsAcrossFails },
                    {"maxInteractionTimeouts", this.resilienceConfig.MaxInteractionTimeouts },
                    {"interactionTimeoutsRecoverRate", this.resilienceConfig.InteractionTimeoutsRecoverRate },
                }));
    }

    private const string StateChangeEventName = "RemoteEngineStateChange";

    private readonly ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry;
}
