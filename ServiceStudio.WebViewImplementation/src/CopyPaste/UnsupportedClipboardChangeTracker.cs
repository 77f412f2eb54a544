/*
 * Change tracker for unsupported platforms: always reports Unsupported, with token 0.
 */
namespace ServiceStudio.WebViewImplementation.CopyPaste;

internal sealed class UnsupportedClipboardChangeTracker : IClipboardChangeTracker
{
    public ClipboardChangeTrackerResult GetChangeToken(out long token)
    {
        token = 0;
        return ClipboardChangeTrackerResult.Unsupported;
    }
}
