/*
 * Counts clipboard reads, writes, cache-guess results and logged anomalies, and turns each report
 * into throttled telemetry. Every report goes through Log, which first raises a per-kind
 * occurrence count. The first occurrence of a kind is also written to the general logger.
 * Throttled reports reach telemetry only on the first occurrence and on each later multiple of the
 * reporting interval. Unthrottled reports are sent every time. Each telemetry entry carries the
 * shared counters as context, read when its parameter callback runs.
 */
using ServiceStudio.Common.Observability;
using System;
using System.Collections.Concurrent;
using System.Threading;
using ServiceStudio.CopyPaste;
using ServiceStudio.Telemetry.Data;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.WebViewImplementation.CopyPaste;

internal sealed class ClipboardDiagnostics : IClipboardDiagnostics
{
    /// <summary>
    /// Throttled kinds reach telemetry on occurrence 1, then 100, 200 and so on; occurrences 2 to
    /// 99 are dropped.
    /// </summary>
    private const int TelemetryReportingInterval = 100;

    private readonly ILogger logger;
    private readonly ClipboardImplementation implementation;

    /// <summary>
    /// Raised by both ReadSucceeded and LogCacheRefreshed. It is never reset and only goes out as
    /// context in other telemetry entries.
    /// </summary>
    private int successfulReads;
    private int successfulWrites;
    /// <summary>
    /// Holds one occurrence count per kind, shared across log levels and across throttled and
    /// unthrottled calls.
    /// </summary>
    private readonly ConcurrentDictionary<string, int> reportCounts = new();
    /// <summary>
    /// Kept for every implementation, but only reported when the implementation is SystemTracked.
    /// </summary>
    private readonly ConcurrentDictionary<ClipboardCacheGuessResult, int> cacheGuessResultCounts = new();

    public ClipboardDiagnostics(ILogger logger, ClipboardImplementation implementation)
    {
        this.logger = logger;
        this.implementation = implementation;
    }

    public static ClipboardDiagnostics Create(ClipboardImplementation implementation) =>
        new(new Logger("cfc3aae3-3559-58ac-b4fa-686033503be7", Runtime.Instance), implementation);

    public void WriteSucceeded(int textLength, int omlLength)
    {
        Interlocked.Increment(ref successfulWrites);
    }

    public void WriteFailed(int textLength, int omlLength, Exception? exception)
    {
        LogAnomaly("WriteFailed", "Write", $"text: {textLength}, oml: {omlLength}", exception);
    }

    public void ReadSucceeded(string operation, int length)
    {
        Interlocked.Increment(ref successfulReads);
    }

    public void ReadFailed(string operation, Exception exception)
    {
        LogAnomaly("ReadFailed", operation, null, exception);
    }

    public void LogClipboardCacheRefreshFailed(Exception exception)
    {
        LogAnomaly("CacheRefreshFailed", "Read", "The background clipboard refresh failed. The next read fetches directly", exception);
    }

    public void LogChangeDetectionUnavailable(ClipboardChangeTrackerResult reason, bool wasAvailableBefore)
    {
        Log(
            LogLevel.Error,
            "ClipboardChangeDetectionUnavailable",
            "ChangeDetection",
            $"Clipboard change detection unavailable (reason: {reason}, available before: {wasAvailableBefore}). Skipping cache and fetching directly from system",
            isThrottled: false);
    }

    public void LogChangeDetectionRecovered(ClipboardChangeTrackerResult previousReason)
    {
        Log(LogLevel.Information, "ClipboardChangeDetectionRecovered", "ChangeDetection", $"previous reason: {previousReason}", isThrottled: false);
    }

    public void LogPasteEnabledFromStaleSnapshot()
    {
        Log(LogLevel.Information, "PasteEnabledFromStaleSnapshot", "Read");
    }

    public void LogOmlDataPeekedFromStaleSnapshot()
    {
        Log(LogLevel.Information, "OmlDataPeekedFromStaleSnapshot", "Read");
    }

    public void LogCacheRefreshed(int textLength, int omlLength)
    {
        Interlocked.Increment(ref successfulReads);
        // Unthrottled, so every refresh is sent. The CacheRefreshed occurrence count still grows
        // and is reported with each entry.
        Log(LogLevel.Information, "CacheRefreshed", "RefreshCache", $"text: {textLength}, oml: {omlLength}", isThrottled: false);
    }

    public void CountCacheGuessResult(ClipboardCacheGuessResult result)
    {
        // AddOrUpdate stores 1 for a new result, or atomically adds one to the stored count.
        cacheGuessResultCounts.AddOrUpdate(result, 1, (_, count) => count + 1);
    }

    /// <summary>
    /// An exception raises the level from Error to Critical; otherwise both go through the same
    /// throttling.
    /// </summary>
    public void LogAnomaly(string kind, string operation, string? description, Exception? exception = null)
    {
        // Kind also keys the occurrence count, so Error and Critical reports of one kind share the
        // same throttling counter.
        Log(
            exception is null ? LogLevel.Error : LogLevel.Critical,
            kind,
            operation,
            description,
            exception);
    }

    public void Log(LogLevel level, string kind, string operation, string? description = null, Exception? exception = null, bool isThrottled = true)
    {
        // Counting happens before the throttle check, so dropped reports still raise the number
        // shown in the next summary entry.
        var occurrences = CountOccurrence(kind);
        var isFirstOccurrence = occurrences == 1;
        var isSummaryReport = occurrences % TelemetryReportingInterval == 0;

        if (isFirstOccurrence)
        {
            // Falls back to the operation name when the description is empty. An exception is
            // appended after a newline.
            var generalLogDescription = StringUtils.IsEmpty(description) ? operation : description;
            Providers.Instance?.GetGeneralLogger()?.LogOperation(
                $"Clipboard: {kind} ({operation}, {implementation})",
                exception is null ? generalLogDescription : $"{generalLogDescription}{Environment.NewLine}{exception}");
        }

        // Example: the 1st report passes as first occurrence, the 2nd to 99th return here, and the
        // 100th passes as a summary.
        if (isThrottled && !isFirstOccurrence && !isSummaryReport)
        {
            return;
        }

        if (exception is null)
        {
            // The parameters are built in a callback, so the counters are read when the logger
            // invokes it.
            logger.Log(level, $"Clipboard: {kind}", () => GetParameters(kind, operation, description, occurrences));
        }
        else
        {
            logger.Log(level, $"Clipboard: {kind}", exception, () => GetParameters(kind, operation, description, occurrences));
        }
    }

    private int CountOccurrence(string kind) =>
        reportCounts.AddOrUpdate(kind, 1, (_, count) => count + 1);

    private TelemetryParameters GetParameters(string kind, string operation, string? description, int occurrences)
    {
        var parameters = new TelemetryParameters
        {
            { "Kind", kind },
            { "Operation", operation },
            { "Implementation", implementation.ToString() },
            { "Description", description ?? string.Empty },
            { "Occurrences", occurrences },
            { "SuccessfulReads", successfulReads },
            { "SuccessfulWrites", successfulWrites },
        };

        if (implementation is ClipboardImplementation.SystemTracked)
        {
            // Every enum value is listed, so results never counted report 0 through
            // GetValueOrDefault, under keys such as the value name followed by "Guesses".
            foreach (var guessResult in Enum.GetValues<ClipboardCacheGuessResult>())
            {
                parameters.Add(
                    $"{guessResult}Guesses",
                    cacheGuessResultCounts.GetValueOrDefault(guessResult));
            }
        }

        return parameters;
    }
}
