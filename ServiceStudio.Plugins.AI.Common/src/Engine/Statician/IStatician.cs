/*
 * Declares counters and latency recorders for suggestion previews, cache requests, remote requests
 * and the stages of building suggestions.
 */
namespace ServiceStudio.Plugins.AI.Common.Engine.Statician;

public interface IStatician
{
    void RegisterNewPreviewTrigger();
    void RegisterNewPreviewAbortion();
    void RegisterNewCacheRequestStart();
    void RegisterNewCacheRequestCompletion();
    void RegisterNewUrgentCacheAccess();
    /// <summary>
    /// Each latency is passed as whole elapsed milliseconds in an int.
    /// </summary>
    void RegisterNewRequestLatencyValue(int elapsedMilliseconds);
    void RegisterNewModelGetLatencyValue(int elapsedMilliseconds);
    void RegisterNewCandidatesPreparationLatency(int elapsedMilliseconds);
    void RegisterNewSuggestionsBuildLatency(int elapsedMilliseconds);
    void RegisterNewCacheRequestTimeout();
    void RegisterNewCacheRequestFailure();
    void RegisterNewRemoteRequestFail();
}
