/*
 * Accumulates counts and latency samples for one reporting window and turns them into telemetry
 * parameters. Event counters are changed only through Interlocked.Increment, while the four
 * latency lists are appended and read under a lock on the instance. CompileCurrentStatistics sorts
 * each list and reports its count, minimum, quartiles and maximum alongside the raw counters.
 */
using System.Collections.Generic;
using System.Threading;

using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugins.AI.Common.Engine.Statician;

internal class Log
{
    private int previewTrigger;
    private int previewAborted;
    private int cacheStarted;
    private int cacheCompleted;
    private int urgentCacheStarted;
    private int cacheTimeout;
    private int cacheFailed;
    private int remoteRequestFail;

    /// <summary>
    /// Each list is touched only inside lock(this), shared by the add methods and
    /// CompileCurrentStatistics.
    /// </summary>
    private readonly List<int> fetchLatencies = new();
    private readonly List<int> modelGetLatencies = new();
    private readonly List<int> prepareCandidatesLatencies = new();
    private readonly List<int> buildSuggestionsLatencies = new();

    internal void PreviewTrigger()
    {
        Interlocked.Increment(ref this.previewTrigger);
    }

    internal void PreviewAborted()
    {
        Interlocked.Increment(ref this.previewAborted);
    }
    internal void CacheStarted()
    {
        Interlocked.Increment(ref this.cacheStarted);
    }
    internal void CacheCompleted()
    {
        Interlocked.Increment(ref this.cacheCompleted);
    }
    internal void CacheFailed()
    {
        Interlocked.Increment(ref this.cacheFailed);
    }
    internal void CacheTimeout()
    {
        Interlocked.Increment(ref this.cacheTimeout);
    }

    internal void UrgentCacheStarted()
    {
        Interlocked.Increment(ref this.urgentCacheStarted);
    }

    internal void AddRequestLatency(int ms)
    {
        // Taking the same monitor as CompileCurrentStatistics keeps an add from running while a
        // list is being sorted.
        lock (this)
        {
            this.fetchLatencies.Add(ms);
        }
    }

    internal void AddModelGetLatency(int ms)
    {
        lock (this)
        {
            modelGetLatencies.Add(ms);
        }
    }

    internal void AddCandidatesPreparationLatency(int ms)
    {
        lock (this)
        {
            prepareCandidatesLatencies.Add(ms);
        }
    }

    internal void AddSuggestionsBuildLatency(int ms)
    {
        lock (this)
        {
            this.buildSuggestionsLatencies.Add(ms);
        }
    }

    internal void RemoteRequestFail()
    {
        Interlocked.Increment(ref this.remoteRequestFail);
    }

    internal TelemetryParameters CompileCurrentStatistics()
    {
        // Zero defaults stay in place for an empty list, so a metric with no samples reports zeros
        // with a count of 0.
        int fetchMin = 0; int fetchpercentile25 = 0; int fetchpercentile50 = 0; int fetchpercentile75 = 0; int fetchMax = 0; int fetches;
        int modelGetMin = 0; int modelGetPercentile25 = 0; int modelGetPercentile50 = 0; int modelGetPercentile75 = 0; int modelGetMax = 0; int modelGets;
        int prepareCandidatesMin = 0; int prepareCandidatesPercentile25 = 0; int prepareCandidatesPercentile50 = 0; int prepareCandidatesPercentile75 = 0; int prepareCandidatesMax = 0; int prepareCandidates;
        int buildSuggestionsMin = 0; int buildSuggestionsPercentile25 = 0; int buildSuggestionsPercentile50 = 0; int buildSuggestionsPercentile75 = 0; int buildSuggestionsMax = 0; int buildSuggestions;

        // All four lists are summarised under one hold of the lock; the counters below are read
        // after it is released.
        lock (this)
        {
            modelGets = GetPercentiles(modelGetLatencies, ref modelGetMin, ref modelGetPercentile25, ref modelGetPercentile50, ref modelGetPercentile75, ref modelGetMax);
            fetches = GetPercentiles(fetchLatencies, ref fetchMin, ref fetchpercentile25, ref fetchpercentile50, ref fetchpercentile75, ref fetchMax);
            prepareCandidates = GetPercentiles(prepareCandidatesLatencies, ref prepareCandidatesMin, ref prepareCandidatesPercentile25, ref prepareCandidatesPercentile50, ref prepareCandidatesPercentile75, ref prepareCandidatesMax);
            buildSuggestions = GetPercentiles(buildSuggestionsLatencies, ref buildSuggestionsMin, ref buildSuggestionsPercentile25, ref buildSuggestionsPercentile50, ref buildSuggestionsPercentile75, ref buildSuggestionsMax);
        }

        var parameters = new TelemetryParameters
        {
            { "previewTrigger", previewTrigger },
            { "previewAborted", previewAborted },
            { "cacheStarted", cacheStarted },
            { "cacheCompleted", cacheCompleted },
            { "timeout", cacheTimeout },
            { "cacheFail", cacheFailed },
            { "urgentCacheStarted", urgentCacheStarted },
            { "remoteFail", remoteRequestFail },

            { "modelGets", modelGets },
            { "modelGet0", modelGetMin },
            { "modelGet25", modelGetPercentile25 },
            { "modelGet50", modelGetPercentile50 },
            { "modelGet75", modelGetPercentile75 },
            { "modelGet100", modelGetMax },

            { "fetches", fetches },
            { "latency0", fetchMin },
            { "latency25", fetchpercentile25 },
            { "latency50", fetchpercentile50 },
            { "latency75", fetchpercentile75 },
            { "latency100", fetchMax },

            { "candidatesPrepares", prepareCandidates },
            { "candidatesPrepare0", prepareCandidatesMin },
            { "candidatesPrepare25", prepareCandidatesPercentile25 },
            { "candidatesPrepare50", prepareCandidatesPercentile50 },
            { "candidatesPrepare75", prepareCandidatesPercentile75 },
            { "candidatesPrepare100", prepareCandidatesMax },

            { "suggestionsBuilds", buildSuggestions },
            { "suggestionsBuild0", buildSuggestionsMin },
            { "suggestionsBuild25", buildSuggestionsPercentile25 },
            { "suggestionsBuild50", buildSuggestionsPercentile50 },
            { "suggestionsBuild75", buildSuggestionsPercentile75 },
            { "suggestionsBuild100", buildSuggestionsMax }
        };
        return parameters;
    }

    private int GetPercentiles(List<int> values, ref int min, ref int percentile25, ref int percentile50, ref int percentile75, ref int max)
    {
        // Sorts the stored list in place, so it stays sorted after the call.
        values.Sort();

        int length = values.Count;
        // An empty list leaves the caller's values untouched.
        if (length > 0)
        {
            min = values[0];
            // Quartiles are picked by index with integer division, without interpolation: for [10,
            // 20, 30, 40, 50] the indices 1, 2 and 3 give 20, 30 and 40, with min 10 and max 50; a
            // single sample fills all five values.
            percentile25 = values[length / 4];
            percentile50 = values[length / 2];
            percentile75 = values[3 * length / 4];
            max = values[length - 1];
        }

        // The sample count is returned so each metric can be reported with how many values it
        // covers.
        return length;
    }
}
