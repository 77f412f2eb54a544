/*
 * Uses the Win32 clipboard sequence number as the change token. A sequence number of zero yields
 * token 0, and clipboard access is then probed to tell access denied apart from a plain zero. The
 * uint value is widened to long, so every available token is positive.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace ServiceStudio.WebViewImplementation.CopyPaste;

[SupportedOSPlatform("windows")]
internal sealed class WindowsClipboardChangeTracker : IClipboardChangeTracker
{
    [DllImport("user32.dll")]
    private static extern uint GetClipboardSequenceNumber();

    [DllImport("user32.dll", SetLastError = true)]
    private static extern int CountClipboardFormats();

    public ClipboardChangeTrackerResult GetChangeToken(out long token)
    {
        var sequenceNumber = GetClipboardSequenceNumber();
        if (sequenceNumber is 0)
        {
            token = 0;
            return HasClipboardAccess()
                ? ClipboardChangeTrackerResult.SequenceNumberZero
                : ClipboardChangeTrackerResult.ClipboardAccessDenied;
        }

        token = sequenceNumber;
        return ClipboardChangeTrackerResult.Available;
    }

    private static bool HasClipboardAccess()
    {
        Marshal.SetLastSystemError(0);
        // The last error is cleared first, so zero formats count as access denied only when the
        // call set a nonzero error. Zero formats with error 0 just mean an empty clipboard.
        return CountClipboardFormats() != 0 || Marshal.GetLastPInvokeError() is 0;
    }
}
