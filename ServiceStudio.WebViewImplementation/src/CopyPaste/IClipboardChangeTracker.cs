namespace ServiceStudio.WebViewImplementation.CopyPaste;

/// <summary>
/// Supplies a cheap token that changes when the system clipboard contents change.
/// </summary>
internal interface IClipboardChangeTracker
{
    /// <summary>
    /// Returns the availability of the clipboard change token.
    /// </summary>
    /// <param name="token">
    /// The cheap system-assigned token identifying the current
    /// clipboard contents, if the result is available.
    /// </param>
    ClipboardChangeTrackerResult GetChangeToken(out long token);

    /// <summary>
    /// Attempts to get the cheap system-assigned token identifying
    /// the current clipboard contents.
    /// </summary>
    bool TryGetChangeToken(out long token) => GetChangeToken(out token) is ClipboardChangeTrackerResult.Available;
}
