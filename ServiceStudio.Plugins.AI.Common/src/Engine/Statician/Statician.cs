/*
 * Records runtime events and latencies into a Log and sends them as one telemetry event about five
 * minutes after the first record of a window. Every Register method goes through CacheLog, which
 * arms the send timer once per window; SendMetrics swaps in a fresh Log, compiles the old one and
 * sends it, so nothing is sent while nothing is recorded.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugins.AI.Common.Engine.Statician;

public class Statician : IStatician
{
    /// <summary>
    /// 0 while no send is scheduled, 1 once the first record of a window has armed the timer.
    /// </summary>
    private int timerSet;
    private Log log;

    private const string StatsEventName = "RemoteModelStats";

    private readonly ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry;
    private readonly string eventEmitterNameForTelemetry;
    private readonly TelemetryParameters engineSpecificTelemetryParameters;

    private Log CacheLog
    {
        get
        {
            // Only the caller that flips the flag from 0 to 1 schedules the send, so concurrent
            // records arm a single timer.
            if (Interlocked.Exchange(ref this.timerSet, 1) == 0)
            {
                // SendMetrics runs as the delay's continuation and ignores the task it receives.
                _ = Task.Delay(TimeSpan.FromMinutes(5)).ContinueWith(this.SendMetrics);
            }

            return this.log;
        }
    }

    public Statician(ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry, string eventEmitterNameForTelemetry, TelemetryParameters engineSpecificTelemetryParameters = null)
    {
        this.telemetry = telemetry;
        this.eventEmitterNameForTelemetry = eventEmitterNameForTelemetry;
        this.engineSpecificTelemetryParameters = engineSpecificTelemetryParameters;
        this.log = new Log();
        this.timerSet = 0;
    }

    public void RegisterNewPreviewTrigger()
    {
        CacheLog.PreviewTrigger();
    }

    public void RegisterNewPreviewAbortion()
    {
        CacheLog.PreviewAborted();
    }

    public void RegisterNewCacheRequestStart()
    {
        CacheLog.CacheStarted();
    }

    public void RegisterNewCacheRequestCompletion()
    {
        CacheLog.CacheCompleted();
    }

    public void RegisterNewUrgentCacheAccess()
    {
        this.CacheLog.UrgentCacheStarted();
    }

    public void RegisterNewRequestLatencyValue(int milliseconds)
    {
        this.CacheLog.AddRequestLatency(milliseconds);
    }

    public void RegisterNewModelGetLatencyValue(int milliseconds)
    {
        this.CacheLog.AddModelGetLatency(milliseconds);
    }

    public void RegisterNewCandidatesPreparationLatency(int milliseconds)
    {
        this.CacheLog.AddCandidatesPreparationLatency(milliseconds);
    }

    public void RegisterNewSuggestionsBuildLatency(int milliseconds)
    {
        this.CacheLog.AddSuggestionsBuildLatency(milliseconds);
    }

    public void RegisterNewCacheRequestTimeout()
    {
        this.CacheLog.CacheTimeout();
    }

    public void RegisterNewCacheRequestFailure()
    {
        this.CacheLog.CacheFailed();
    }

    public void RegisterNewRemoteRequestFail()
    {
        this.CacheLog.RemoteRequestFail();
    }

    private void SendMetrics(Task previous)
    {
        Log newLog = new();

        // Clearing the flag before the swap lets the next record after this point arm the timer
        // for the new window.
        Interlocked.Exchange(ref this.timerSet, 0);

        // New records go to the fresh Log while the old one is compiled and sent.
        var oldLog = Interlocked.Exchange(ref this.log, newLog);
        var runtimeParameters = oldLog.CompileCurrentStatistics();

        this.telemetry.Event(StatsEventName, eventEmitterNameForTelemetry, TelemetryParameters.Merge(this.engineSpecificTelemetryParameters, runtimeParameters));
    }

}
