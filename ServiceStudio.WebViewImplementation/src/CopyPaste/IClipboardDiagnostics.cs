/*
 * Declares the diagnostics surface for clipboard copy and paste: general logging and anomaly
 * reports, read and write outcomes with payload lengths, cache refresh results, change-detection
 * availability transitions, and counts of cache-guess outcomes. ClipboardChangeTrackerResult
 * supplies the unavailability reasons, ClipboardCacheGuessResult the counted outcomes, and
 * ClipboardOperation fixed names for the string operation arguments.
 */
using System;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.WebViewImplementation.CopyPaste;

internal interface IClipboardDiagnostics
{
    void Log(LogLevel level, string kind, string operation,
             string? description = null, Exception? exception = null,
             bool isThrottled = true);
    void LogAnomaly(string kind, string operation, string description, Exception? exception = null);

    void WriteSucceeded(int textLength, int omlLength);
    void WriteFailed(int textLength, int omlLength, Exception exception);
    void ReadSucceeded(string operation, int length);
    void ReadFailed(string operation, Exception exception);
    void LogClipboardCacheRefreshFailed(Exception exception);

    /// <summary>
    /// Unavailable carries the reason plus whether detection was available before; Recovered
    /// carries the reason that preceded recovery.
    /// </summary>
    void LogChangeDetectionUnavailable(ClipboardChangeTrackerResult reason, bool wasAvailableBefore);
    void LogChangeDetectionRecovered(ClipboardChangeTrackerResult previousReason);
    void LogPasteEnabledFromStaleSnapshot();
    void LogOmlDataPeekedFromStaleSnapshot();
    void LogCacheRefreshed(int textLength, int omlLength);

    /// <summary>
    /// Counts a cache-guess observation.
    /// </summary>
    void CountCacheGuessResult(ClipboardCacheGuessResult result);
}

internal static class ClipboardOperation
{
    public const string Write = "Write";
    public const string Read = "Read";
    public const string RefreshCache = "RefreshCache";
    public const string ChangeDetection = "ChangeDetection";
}
