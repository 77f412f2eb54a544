/*
 * Keeps an in-memory snapshot of clipboard text and custom bytes, tagged with the change tracker's
 * token, so most reads avoid touching the system clipboard. A snapshot counts as current only
 * while its token equals the tracker's present token. Writes update the cache at once and refresh
 * it after the write succeeds. Window activation and peeks start background refreshes, while the
 * Get methods wait for a pending refresh or do a direct read, each bounded by the access timeout.
 * Peeks answered from a stale snapshot record guesses, which are later scored against the
 * refreshed data for diagnostics.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Buffers;
using System.Diagnostics;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WebViewImplementation.CopyPaste;

internal sealed class CachedClipboardWithSystemChangeTracker : IClipboard
{
    /// <summary>
    /// Bounds every blocking wait on the clipboard, and is also the delay before a still-running
    /// write is logged.
    /// </summary>
    private static readonly TimeSpan DefaultClipboardAccessTimeout = TimeSpan.FromMilliseconds(500);
    /// <summary>
    /// Without a change token, background refreshes are throttled to one per this interval unless
    /// the change is known to have happened.
    /// </summary>
    private static readonly TimeSpan DefaultNoTokenRefreshInterval = TimeSpan.FromSeconds(3);

    private readonly ISystemClipboardAccessor accessor;
    private readonly IClipboardChangeTracker changeTracker;
    private readonly IClipboardDiagnostics diagnostics;
    private readonly TimeSpan clipboardAccessTimeout;
    private readonly TimeSpan noTokenRefreshInterval;
    /// <summary>
    /// Always replaced with a new immutable snapshot and never mutated, using Volatile and
    /// Interlocked, so any thread sees a complete snapshot.
    /// </summary>
    private ClipboardCache cache = ClipboardCache.Empty;

    /// <summary>
    /// The single in-flight background refresh, swapped with CompareExchange so concurrent callers
    /// cannot start two.
    /// </summary>
    private PendingClipboardCacheRefresh? pendingCacheRefresh;
    /// <summary>
    /// Stopwatch timestamp of the last token-less read; zero means none yet.
    /// </summary>
    private long lastReadWithoutTokenTimestamp;

    public CachedClipboardWithSystemChangeTracker(
        ISystemClipboardAccessor accessor,
        IClipboardChangeTracker changeTracker,
        IClipboardDiagnostics diagnostics,
        TimeSpan? clipboardAccessTimeout = null,
        TimeSpan? noTokenRefreshInterval = null)
    {
        this.accessor = accessor;
        this.changeTracker = changeTracker;
        this.diagnostics = diagnostics;
        this.clipboardAccessTimeout = clipboardAccessTimeout ?? DefaultClipboardAccessTimeout;
        this.noTokenRefreshInterval = noTokenRefreshInterval ?? DefaultNoTokenRefreshInterval;
    }

    public void CopyToClipboard(byte[] omlData, string textData, string htmlData)
    {
        // Empty text and an empty byte array both count as absent. For example, "a\nb" becomes
        // "a", Environment.NewLine, "b".
        var normalizedText = StringUtils.IsEmpty(textData) ? null : textData.Replace("\n", Environment.NewLine);
        var normalizedOmlData = omlData is { Length: > 0 } ? omlData : null;
        if (normalizedText is null && normalizedOmlData is null)
        {
            diagnostics.LogAnomaly("SkippedNothingToCopy", "Write", null, null);
            return;
        }

        var textLength = normalizedText?.Length ?? 0;
        var omlLength = normalizedOmlData?.Length ?? 0;

        Task write;
        try
        {
            // Only starts the write; a synchronous throw is logged and leaves the cache unchanged.
            write = this.accessor.SetDataAsync(normalizedOmlData, normalizedText);
        }
        catch (Exception exception)
        {
            this.diagnostics.WriteFailed(textLength, omlLength, exception);
            return;
        }

        // The same normalization that reads apply, so the cached value matches what a later
        // refresh would store.
        var cachedText = normalizedText is null ? null : NormalizeText(normalizedText);
        var cachedOml = normalizedOmlData;
        // The cache is set before the write finishes so a paste right after copying sees the new
        // content. If the write moves the token on, this snapshot stops being current and the
        // refresh after the write replaces it.
        var cachedClipboard = this.changeTracker.TryGetChangeToken(out var token)
            ? new ClipboardCache(cachedText, cachedOml, token)
            : ClipboardCache.Fallback(cachedText, cachedOml);
        Volatile.Write(ref cache, cachedClipboard);

        write.ContinueWith(
            t => OnWriteSettled(t, textLength, omlLength),
            CancellationToken.None,
            TaskContinuationOptions.ExecuteSynchronously,
            TaskScheduler.Default);

        // Only logs a slow write; it does not cancel or wait for it.
        Task.Delay(clipboardAccessTimeout).ContinueWith(_ =>
        {
            if (!write.IsCompleted)
                this.diagnostics.LogAnomaly("WriteStillPending", "Write",
                    $"text: {textLength}, oml: {omlLength}, still pending after {clipboardAccessTimeout.TotalMilliseconds}ms");
        }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
    }

    private void OnWriteSettled(Task write, int textLength, int omlLength)
    {
        // A failed write means the optimistic snapshot does not reflect the clipboard, so the
        // cache is cleared.
        if (write.IsFaulted)
        {
            Invalidate();
            diagnostics.WriteFailed(textLength, omlLength, Unwrap(write.Exception));
            return;
        }

        diagnostics.WriteSucceeded(textLength, omlLength);
        // isKnownChange lets this refresh run even when the token-less throttle would otherwise
        // skip it.
        RefreshCache(isKnownChange: true);
    }

    public void OnWindowActivated()
    {
        if (changeTracker.TryGetChangeToken(out var token)
            && Volatile.Read(ref cache) is { } cachedClipboard
            && cachedClipboard.IsFreshAt(token))
            return;

        RefreshCache();
    }

    /// <summary>
    /// Starts at most one background read of both formats, skipping it when a matching refresh is
    /// already pending or a token-less read happened recently. The cache is updated only if nothing
    /// replaced it during the read.
    /// </summary>
    private void RefreshCache(bool isKnownChange = false)
    {
        var hasToken = changeTracker.TryGetChangeToken(out var token);

        var pending = Volatile.Read(ref pendingCacheRefresh);
        if (!hasToken && pending?.IsPending == true)
            return;
        if (hasToken && pending?.IsPendingFor(token) == true)
            return;
        if (!hasToken && !isKnownChange && WasReadWithoutTokenRecently())
            return;

        // Captured so the final CompareExchange does not overwrite a snapshot written meanwhile,
        // such as one from a copy.
        var cacheBeforeRefresh = Volatile.Read(ref cache);

        // Completed on every path, including failures, so threads waiting in
        // TryWaitForPendingRefresh are always released.
        var cacheUpdate = new TaskCompletionSource();
        var refresh = new PendingClipboardCacheRefresh(token, cacheUpdate.Task);
        // If another caller replaced the pending refresh first, this one backs off.
        if (Interlocked.CompareExchange(ref pendingCacheRefresh, refresh, pending) != pending)
            return;

        Task<string> textRead;
        Task<byte[]> omlRead;
        try
        {
            textRead = accessor.GetTextAsync();
            omlRead = accessor.GetOmlDataAsync();
        }
        catch (Exception exception)
        {
            diagnostics.LogClipboardCacheRefreshFailed(exception);
            cacheUpdate.SetResult();
            return;
        }

        Task[] reads = [textRead, omlRead];
        Task.WhenAll(reads).ContinueWith((Task t) =>
        {
            try
            {
                // A fault or cancellation of either read is logged and leaves the cache as it was.
                if (t.Status != TaskStatus.RanToCompletion)
                {
                    this.diagnostics.LogClipboardCacheRefreshFailed(Unwrap(t.Exception));
                    return;
                }

                string newCachedText = NormalizeTextOrNull(textRead.Result);
                byte[] newCachedOml = NormalizeOmlOrNull(omlRead.Result);
                ClipboardCache newCachedClipboard = hasToken
                    ? new ClipboardCache(newCachedText, newCachedOml, token)
                    : ClipboardCache.Fallback(newCachedText, newCachedOml);
                CountCacheGuessResults(refresh, hasToken, token, newCachedText, newCachedOml);
                
                this.diagnostics.LogCacheRefreshed(newCachedText?.Length ?? 0, newCachedOml?.Length ?? 0);
                if (!hasToken)
                    RecordReadWithoutToken();
                Interlocked.CompareExchange(ref this.cache, newCachedClipboard, cacheBeforeRefresh);
            }
            finally
            {
                cacheUpdate.SetResult();
            }
        }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
    }

    private void CountCacheGuessResults(
        PendingClipboardCacheRefresh refresh, 
        bool hasToken, 
        long token,
        string text,
        byte[] omlData)
    {
        // Only guesses recorded against this particular refresh are scored.
        if (!refresh.TakeGuesses(out var textGuessMade, out var omlGuessMade, out var guessedOml))
            return;

        // Verified only if the token is unchanged since the refresh began, meaning the read
        // content belongs to the state that token describes.
        var cacheIsVerified = hasToken && changeTracker.TryGetChangeToken(out var now) && now == token;
        if (textGuessMade)
            diagnostics.CountCacheGuessResult(GetCacheGuessResult(hasToken, cacheIsVerified, !StringUtils.IsEmpty(text)));
        if (omlGuessMade)
            diagnostics.CountCacheGuessResult(
                GetCacheGuessResult(hasToken, cacheIsVerified, IsSameOmlData(guessedOml, omlData)));
    }

    /// <summary>
    /// For example, with a token but a different token after the read, the result is Unverifiable
    /// whatever the match. Without a token, only agreement or disagreement is reported.
    /// </summary>
    private static ClipboardCacheGuessResult GetCacheGuessResult(bool hasToken, bool isVerified, bool doesGuessMatchRead)
    {
        if (!hasToken)
            return doesGuessMatchRead
                ? ClipboardCacheGuessResult.NoTokenAgreed
                : ClipboardCacheGuessResult.NoTokenDisagreed;

        if (!isVerified)
            return ClipboardCacheGuessResult.Unverifiable;

        return doesGuessMatchRead
            ? ClipboardCacheGuessResult.VerifiedCorrect
            : ClipboardCacheGuessResult.VerifiedWrong;
    }
    
    /// <summary>
    /// Two nulls count as equal; a null and a non-null array do not.
    /// </summary>
    private static bool IsSameOmlData(byte[]? guessed, byte[]? read) => guessed is not null 
        ? read is not null && guessed.AsSpan().SequenceEqual(read) 
        : read is null;
    

    /// <summary>
    /// May block the caller up to the access timeout; see ReadCache.
    /// </summary>
    public string GetClipboardTextData() => ReadCache(out _).Text;

    public byte[] GetClipboardOmlData() => ReadCache(out _).OmlData;

    /// <summary>
    /// Never blocks. From a stale snapshot it answers true so paste stays enabled, and records that
    /// guess for later scoring.
    /// </summary>
    public bool HasClipboardTextData()
    {
        var cached = PeekCache(out var snapshotIsCurrent, out var pending);
        if (snapshotIsCurrent)
            return !StringUtils.IsEmpty(cached.Text);

        diagnostics.LogPasteEnabledFromStaleSnapshot();
        pending?.RecordTextGuess();
        return true;
    }

    /// <summary>
    /// Returns whatever is cached, even when stale. It records the stale bytes as a guess to
    /// compare with the refresh result.
    /// </summary>
    public byte[] PeekClipboardOmlData()
    {
        var cached = PeekCache(out var snapshotIsCurrent, out var pending);
        if (!snapshotIsCurrent)
        {
            diagnostics.LogOmlDataPeekedFromStaleSnapshot();
            pending?.RecordOmlDataGuess(cached.OmlData);
        }

        return cached.OmlData;
    }

    /// <summary>
    /// Starts a refresh when the snapshot is not current, then reads the cache again. The refresh's
    /// continuation runs synchronously if both reads had already finished, so the cache may already
    /// be fresh here.
    /// </summary>
    private ClipboardCache PeekCache(out bool snapshotIsCurrent, out PendingClipboardCacheRefresh? pendingRefresh)
    {
        var hasToken = changeTracker.TryGetChangeToken(out var token);

        var cached = Volatile.Read(ref cache);
        if (hasToken && cached?.IsFreshAt(token) == true)
        {
            snapshotIsCurrent = true;
            pendingRefresh = null;
            return cached;
        }

        RefreshCache();

        pendingRefresh = Volatile.Read(ref pendingCacheRefresh);

        cached = Volatile.Read(ref cache);
        snapshotIsCurrent = hasToken && cached.IsFreshAt(token);
        return cached;
    }

    /// <summary>
    /// Order of attempts: current cache, then waiting for a pending refresh for this token, then a
    /// direct blocking read. The fallback is Empty when a token proves the cache stale, or the old
    /// snapshot when there is no token to judge by.
    /// </summary>
    private ClipboardCache ReadCache(out bool clipboardWasRead)
    {
        var hasToken = changeTracker.TryGetChangeToken(out var token);

        var cached = Volatile.Read(ref cache);
        if (hasToken && cached.IsFreshAt(token))
        {
            clipboardWasRead = true;
            return cached;
        }

        var pendingRefreshFailed = false;
        if (hasToken && TryWaitForPendingRefresh(token, out cached, out pendingRefreshFailed))
        {
            clipboardWasRead = true;
            return cached;
        } 

        if (pendingRefreshFailed)
        {
            // If the refresh request failed and timed out,
            // we do not want to perform a direct read that may meanwhile timeout again
            clipboardWasRead = false;
            return ClipboardCache.Empty;
        }
        
        if (TryFetch(out var text, out var oml))
        {
            var fetched = hasToken
                ? new ClipboardCache(text, oml, token)
                : ClipboardCache.Fallback(text, oml);
            Volatile.Write(ref cache, fetched);
            if (!hasToken)
                RecordReadWithoutToken();
            diagnostics.ReadSucceeded("Read", (text?.Length ?? 0) + (oml?.Length ?? 0));
            clipboardWasRead = true;
            return fetched;
        }

        clipboardWasRead = false;
        return hasToken ? ClipboardCache.Empty : cached;
    }

    /// <summary>
    /// Refuses to wait on the UI thread because the refresh runs there. It returns true only if the
    /// refreshed cache is current for the token; a refresh that completed without updating it leads
    /// to a direct read instead.
    /// </summary>
    private bool TryWaitForPendingRefresh(long token, out ClipboardCache snapshot, out bool failed)
    {
        snapshot = null!;
        failed = false;
        var pending = Volatile.Read(ref pendingCacheRefresh);
        if (pending?.IsPendingFor(token) != true || accessor.WouldBlockOwnThread)
            return false;

        if (!TryWait(pending.CacheUpdate, out var failure))
        {
            if (failure is null)
                diagnostics.LogAnomaly("ReadTimedOut", "Read", $"timed out after {clipboardAccessTimeout.TotalMilliseconds}ms");
            else
                diagnostics.ReadFailed("Read", failure);

            failed = true;
            return false;
        }

        snapshot = Volatile.Read(ref cache);
        return snapshot.IsFreshAt(token);
    }

    private bool WasReadWithoutTokenRecently()
    {
        var timestamp = Volatile.Read(ref lastReadWithoutTokenTimestamp);
        return timestamp != 0 && Stopwatch.GetElapsedTime(timestamp) < noTokenRefreshInterval;
    }

    private void RecordReadWithoutToken()
    {
        Volatile.Write(ref lastReadWithoutTokenTimestamp, Stopwatch.GetTimestamp());
    }

    /// <summary>
    /// Blocks the calling thread up to the timeout while both reads run together. A timed-out read
    /// is left running.
    /// </summary>
    private bool TryFetch(out string? text, out byte[]? omlData)
    {
        text = null;
        omlData = null;

        if (accessor.WouldBlockOwnThread)
        {
            diagnostics.LogAnomaly(
                "ReadSkippedOnOwnThread", "Read", "Waiting on the clipboard thread would deadlock. Skipping the read");
            return false;
        }

        Task<string> textRead;
        Task<byte[]> omlRead;
        try
        {
            textRead = accessor.GetTextAsync();
            omlRead = accessor.GetOmlDataAsync();
        }
        catch (Exception exception)
        {
            diagnostics.ReadFailed("Read", exception);
            return false;
        }

        Task[] reads = [textRead, omlRead];
        if (!TryWait(Task.WhenAll(reads), out var failure))
        {
            if (failure is null)
                diagnostics.LogAnomaly("ReadTimedOut", "Read", $"timed out after {clipboardAccessTimeout.TotalMilliseconds}ms");
            else if (failure is ClipboardUnavailableException)
                diagnostics.LogAnomaly("ReadUnavailable", "Read", "No window with an available clipboard");
            else
                diagnostics.ReadFailed("Read", failure);

            return false;
        }

        text = NormalizeTextOrNull(textRead.Result);
        omlData = NormalizeOmlOrNull(omlRead.Result);

        return true;
    }

    /// <summary>
    /// Returns false with a null failure on timeout. A faulted task throws an AggregateException,
    /// which is unwrapped so callers can tell a timeout from a fault.
    /// </summary>
    private bool TryWait(Task task, out Exception? failure)
    {
        failure = null;
        try
        {
            return task.Wait(clipboardAccessTimeout);
        }
        catch (AggregateException aggregateException)
        {
            failure = Unwrap(aggregateException);
            return false;
        }
        catch (Exception exception)
        {
            failure = exception;
            return false;
        }
    }

    private void Invalidate()
    {
        Volatile.Write(ref cache, ClipboardCache.Empty);
    }

    /// <summary>
    /// Falls back to the aggregate itself when flattening leaves no inner exception.
    /// </summary>
    private static Exception? Unwrap(AggregateException? aggregateException) =>
        aggregateException is null
            ? null
            : aggregateException.Flatten().InnerException ?? aggregateException;

    /// <summary>
    /// Tabs become four spaces, for example "a\tb" becomes "a    b".
    /// </summary>
    private static string NormalizeText(string text) =>
        StringUtils.NormalizeNewLines(text).Replace("\t", "    ");

    private static string? NormalizeTextOrNull(string? text) =>
        StringUtils.IsEmpty(text) ? null : NormalizeText(text);

    private static byte[]? NormalizeOmlOrNull(byte[]? oml) => oml is { Length: > 0 } ? oml : null;
}

/// <summary>
/// Immutable snapshot of clipboard text and custom bytes together with the change token it was read
/// at.
/// </summary>
internal sealed class ClipboardCache
{
    public static readonly ClipboardCache Empty = new(null, null, NoToken);

    /// <summary>
    /// Sentinel meaning no token; Empty and Fallback snapshots carry it and so are never current.
    /// </summary>
    private const long NoToken = long.MinValue;

    public ClipboardCache(string? text, byte[]? omlData, long token)
    {
        Text = text;
        OmlData = omlData;
        Token = token;
    }
    
    public string? Text { get; }

    public byte[]? OmlData { get; }

    private long Token { get; }

    public static ClipboardCache Fallback(string? text, byte[]? omlData) => new(text, omlData, NoToken);

    /// <summary>
    /// With Token 5, IsFreshAt(5) is true and IsFreshAt(6) is false. A NoToken snapshot is false
    /// even when asked with long.MinValue.
    /// </summary>
    public bool IsFreshAt(long token) => Token != NoToken && Token == token;
}
