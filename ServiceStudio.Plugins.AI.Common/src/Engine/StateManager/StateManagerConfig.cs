/*
 * Holds the settings a StateManager reads once at construction: a debug switch, extra telemetry
 * parameters and a nested set of resilience limits. StateManager copies EngineResilienceConfig
 * into its own field and reads every limit from it.
 */
using System;

using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugins.AI.Common.Engine.StateManager;

/// <summary>
/// Immutable settings. A null ResilienceConfig falls back to the defaults on StateManager.
/// </summary>
public sealed class StateManagerConfig
{
    /// <summary>
    /// When true, StateManager drops every state change except to Ready and keeps ServiceEnabled
    /// true.
    /// </summary>
    internal bool DebugNeverDisable { get; }

    /// <summary>
    /// Stays null when not given, and is merged into every state-change telemetry event.
    /// </summary>
    internal TelemetryParameters EngineSpecificTelemetryParameters { get; }

    internal ResilienceConfig EngineResilienceConfig { get; }

    public StateManagerConfig(bool neverDisable = false,
        TelemetryParameters telemetryParameters = null,
        ResilienceConfig resilienceConfig = null)
    {
        this.DebugNeverDisable = neverDisable;
        this.EngineSpecificTelemetryParameters = telemetryParameters;
        this.EngineResilienceConfig = resilienceConfig ?? new();
    }

    public sealed class ResilienceConfig
    {
        /// <summary>
        /// A generic error response marks the service Unavailable once failures go above this. With
        /// 2, the third failure in a row does, or the first before any success.
        /// </summary>
        internal short MaxFailedRequests { get; }

        /// <summary>
        /// With 3, an error after the fourth ping recovery without a real success disables the
        /// service.
        /// </summary>
        internal short MaxSuccessfulPingsAcrossFails { get; }

        internal short MaxInteractionTimeouts { get; }

        internal short InteractionTimeoutsRecoverRate { get; }

        /// <summary>
        /// Starting delay for the check loop's ExponentialBackoff, 3000 ms by default, capped by
        /// the maximum below.
        /// </summary>
        internal int ServiceStateCheckIntervalMs { get; }

        internal int MaximumServiceStateCheckIntervalMs { get; }

        internal TimeSpan BackoffForServiceUnavailable { get; }

        /// <summary>
        /// Values are not checked here. ExponentialBackoff clamps the intervals itself, and the
        /// minutes value is passed to TimeSpan.FromMinutes.
        /// </summary>
        public ResilienceConfig(short maxFailedRequests = StateManager.DefaultMaxFailedRequests,
            short maxSuccessfulPingsAcrossFails = StateManager.DefaultMaxSuccessfulPingsAcrossFails,
            short maxInteractionTimeouts = StateManager.DefaultMaxInteractionTimeouts,
            short interactionTimeoutsRecoverRate = StateManager.DefaultInteractionTimeoutsRecoverRate,
            int serviceStateCheckIntervalMs = StateManager.DefaultServiceStateCheckIntervalMs,
            int maximumServiceStateCheckIntervalMs = StateManager.DefaultMaximumServiceStateCheckIntervalMs,
            double backoffForServiceUnavailableMinutes = StateManager.BackoffForServiceUnavailableMinutes)
        {
            MaxFailedRequests = maxFailedRequests;
            MaxSuccessfulPingsAcrossFails = maxSuccessfulPingsAcrossFails;
            MaxInteractionTimeouts = maxInteractionTimeouts;
            InteractionTimeoutsRecoverRate = interactionTimeoutsRecoverRate;
            ServiceStateCheckIntervalMs = serviceStateCheckIntervalMs;
            MaximumServiceStateCheckIntervalMs = maximumServiceStateCheckIntervalMs;
            // With the default 15 minutes, a 503 keeps the service disabled for that long before
            // checking restarts.
            BackoffForServiceUnavailable = TimeSpan.FromMinutes(backoffForServiceUnavailableMinutes);
        }
    }
}
