/*
 * Available, or the reason clipboard change detection is unavailable, as passed to the
 * change-detection diagnostics.
 */
namespace ServiceStudio.WebViewImplementation.CopyPaste;

internal enum ClipboardChangeTrackerResult
{
    Available = 0,
    Unsupported = 1,
    AppKitNotLoaded = 2,
    NoPasteboard = 3,
    NonPositiveChangeCount = 4,
    InteropUnavailable = 5,
    ClipboardAccessDenied = 6,
    SequenceNumberZero = 7,
}
