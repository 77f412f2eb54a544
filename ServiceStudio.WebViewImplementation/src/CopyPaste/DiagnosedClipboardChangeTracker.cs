/*
 * Wraps another change tracker and returns its results unchanged, turning availability changes
 * into diagnostics reports. The isUnavailable flag is swapped with Interlocked.Exchange, so only
 * the call that actually flips the state logs. The first failure logs an outage with its reason
 * and whether detection ever worked. The first success after an outage logs a recovery. Repeated
 * failures or successes log nothing more.
 */
using System.Threading;

namespace ServiceStudio.WebViewImplementation.CopyPaste;

internal sealed class DiagnosedClipboardChangeTracker : IClipboardChangeTracker
{
    private readonly IClipboardChangeTracker inner;
    private readonly IClipboardDiagnostics diagnostics;

    // 0 when change detection is available; 1 when in an outage.
    private int isUnavailable;

    // The latest reason change detection is unavailable.
    private int outageReason;

    // Whether change detection was ever available in this process.
    private bool wasAvailable;

    public DiagnosedClipboardChangeTracker(IClipboardChangeTracker inner, IClipboardDiagnostics diagnostics)
    {
        this.inner = inner;
        this.diagnostics = diagnostics;
    }

    public ClipboardChangeTrackerResult GetChangeToken(out long token)
    {
        var result = inner.GetChangeToken(out token);
        if (result is ClipboardChangeTrackerResult.Available)
        {
            RecordAvailable();
        }
        else
        {
            RecordUnavailable(result);
        }
        return result;
    }

    private void RecordAvailable()
    {
        Volatile.Write(ref wasAvailable, true);
        if (Interlocked.Exchange(ref isUnavailable, 0) == 1)
        {
            // Reports the most recent outage reason, which can differ from the reason logged when
            // the outage began.
            diagnostics.LogChangeDetectionRecovered((ClipboardChangeTrackerResult)Volatile.Read(in outageReason));
        }
    }

    private void RecordUnavailable(ClipboardChangeTrackerResult reason)
    {
        // Written on every failure, not only the first, so a later recovery report names the
        // latest reason.
        Volatile.Write(ref outageReason, (int)reason);
        if (Interlocked.Exchange(ref isUnavailable, 1) == 0)
        {
            diagnostics.LogChangeDetectionUnavailable(reason, Volatile.Read(in wasAvailable));
        }
    }
}
