/*
 * Reads and writes the system clipboard through Avalonia. Every operation is sent to the UI
 * dispatcher, and a window's clipboard is picked there. Text and an application-specific byte
 * format are read as two separate calls, while a write puts both into one transfer item so they
 * replace the clipboard together. If no window exposes a clipboard, the returned task faults with
 * ClipboardUnavailableException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input.Platform;
using Avalonia.Threading;
using DataTransfer = Avalonia.Input.DataTransfer;
using DataTransferItem = Avalonia.Input.DataTransferItem;

namespace ServiceStudio.WebViewImplementation.CopyPaste;

internal sealed class AvaloniaSystemClipboardAccessor : ISystemClipboardAccessor
{
    /// <summary>
    /// OmlDataFormatId is a constant, so using it here is valid even though it is declared below.
    /// </summary>
    private static readonly Avalonia.Input.DataFormat<byte[]> OmlDataFormat = 
        Avalonia.Input.DataFormat.CreateBytesApplicationFormat(OmlDataFormatId);

    private const string OmlDataFormatId = "OmlFormat";

    /// <summary>
    /// True when the caller is already on the UI thread. Blocking there on a task from this class
    /// would deadlock, because the dispatcher work behind that task could never run.
    /// </summary>
    public bool WouldBlockOwnThread => Dispatcher.UIThread.CheckAccess();

    public Task<string> GetTextAsync() => 
        RunOnUIThread(clipboard => clipboard.TryGetTextAsync());

    public Task<byte[]> GetOmlDataAsync() => 
        RunOnUIThread(clipboard => clipboard.TryGetValueAsync(OmlDataFormat));

    public Task SetDataAsync(byte[] omlData, string textData) => RunOnUIThread(clipboard =>
    {
        var item = new DataTransferItem();
        // A null part is left out of the item, so passing only text writes a transfer without the
        // custom format.
        if (textData is not null)
            item.Set(Avalonia.Input.DataFormat.Text, textData);
        if (omlData is not null)
            item.Set(OmlDataFormat, omlData);

        var transfer = new DataTransfer();
        transfer.Add(item);
        return clipboard.SetDataAsync(transfer);
    });

    private static Task<T> RunOnUIThread<T>(Func<IClipboard, Task<T>> operation)
    {
        // The lambda returns the clipboard task itself, so the returned task completes or faults
        // along with the clipboard operation. A ClipboardUnavailableException thrown inside faults
        // the task rather than the caller.
        return Dispatcher.UIThread.InvokeAsync(() =>
        {
            var clipboard = GetSystemClipboard();
            if (clipboard is null)
                throw new ClipboardUnavailableException();

            return operation(clipboard);
        });
    }

    /// <summary>
    /// Non-generic counterpart used for writes, with the same window lookup and
    /// unavailable-clipboard fault.
    /// </summary>
    private static Task RunOnUIThread(Func<IClipboard, Task> operation)
    {
        return Dispatcher.UIThread.InvokeAsync(() =>
        {
            var clipboard = GetSystemClipboard();
            if (clipboard is null)
                throw new ClipboardUnavailableException();

            return operation(clipboard);
        });
    }

    
    private static IClipboard? GetSystemClipboard()
    {
        // No current application or no open windows yields an empty array, which makes the method
        // return null.
        var windows = Application.Current?.GetWindows()?.ToArray() ?? [];

        // Prefer an active window since it holds keyboard focus and owns an up-to-date clipboard handle.
        var activeWindow = windows.FirstOrDefault(window => window.IsActive && window.Clipboard is not null);
        if (activeWindow is not null)
            return activeWindow.Clipboard;

        // Clipboard of any opened window.
        return windows.Select(window => window.Clipboard).FirstOrDefault(clipboard => clipboard is not null);
    }
}
