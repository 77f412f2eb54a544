using System.Threading.Tasks;

namespace ServiceStudio.WebViewImplementation.CopyPaste;

/// <summary>
/// Abstraction over the OS system clipboard.
/// </summary>
internal interface ISystemClipboardAccessor
{
    /// <summary>
    /// Asynchronously retrieves the text content from the system clipboard.
    /// </summary>
    /// <returns>
    /// A task that resolves to the clipboard text, or null if the clipboard is empty
    /// or does not contain text.
    /// </returns>
    Task<string?> GetTextAsync();

    /// <summary>
    /// Asynchronously retrieves the OML data from the system clipboard.
    /// </summary>
    /// <returns>
    /// A task that resolves to the OML data bytes, or null if the clipboard is empty
    /// or does not contain OML data.
    /// </returns>
    Task<byte[]?> GetOmlDataAsync();

    /// <summary>
    /// Asynchronously writes both OML and text data to the system clipboard.
    /// </summary>
    /// <param name="omlData">The OML data bytes to write.</param>
    /// <param name="textData">The text data to write (may be null or empty).</param>
    /// <returns>A task that completes when the write is finished.</returns>
    Task SetDataAsync(byte[] omlData, string? textData);

    /// <summary>
    /// True when awaiting the clipboard calls from the current thread would block that thread.
    /// </summary>
    bool WouldBlockOwnThread { get; }
}
