/*
 * Serves clipboard reads synchronously from an in-memory cache of the last known text and OML
 * bytes. Writes and refreshes run asynchronously on the UI thread against the clipboard of the
 * first open window. The cache is refreshed when any window activates and when ClipboardUpdated
 * fires. A feature flag picks between two paths. The newer path fills the cache before writing and
 * counts pending writes, so refreshes leave the cache alone until writes finish. The legacy path
 * fills the cache after the write task ends and refreshes unconditionally. Both paths report
 * outcomes to diagnostics.
 */
using ServiceStudio.CrashAPI;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using Window = Avalonia.Controls.Window;

namespace ServiceStudio.WebViewImplementation.CopyPaste;

internal sealed class LegacyClipboard : ServiceStudio.View.IClipboard
{
    private const string OmlDataFormatId = "OmlFormat";
    /// <summary>
    /// OML bytes travel under a custom application format id, so only readers asking for this
    /// format get them back.
    /// </summary>
    private static readonly DataFormat<byte[]> OmlDataFormat = DataFormat.CreateBytesApplicationFormat(OmlDataFormatId);

    private readonly IClipboardDiagnostics diagnostics;

    /// <title>Methods</title>
    /// <summary>
    /// Instantiates a new clipboard.
    /// </summary>
    /// <param name="diagnostics">
    /// Diagnostics that receive the clipboard reports.
    /// </param>
    public LegacyClipboard(IClipboardDiagnostics diagnostics)
    {
        this.diagnostics = diagnostics;

        // The class handler fires for every opened window. Detaching before attaching keeps one
        // Activated subscription per window even if the event repeats.
        Window.WindowOpenedEvent.AddClassHandler(
            typeof(Window),
            (sender, _) =>
            {
                var window = (Window)sender!;

                window.Activated -= Window_Activated;
                window.Activated += Window_Activated;
            });
        // Refreshes are dispatched to the UI thread, like every other clipboard access in this
        // class.
        AbstractViewAdapter.ClipboardUpdated += () =>
                    ExecuteClipboardAsyncActionInUIThread(RefreshCache);
    }

    /// <summary>
    /// A write sets one of these two caches and clears the other. A refresh can set both.
    /// </summary>
    private string? textCache = default;
    private byte[]? omlDataCache = default;
    /// <summary>
    /// Counts newer-path writes that have started but not finished. While it is nonzero, refreshes
    /// keep the cached values.
    /// </summary>
    private int pendingWrites;

    /// <title>Methods</title>
    /// <summary>
    /// Copies to the clipboard a given OML and text data.
    /// </summary>
    /// <param name="omlData">
    /// New OML data to be copied to the clipboard.
    /// </param>
    /// /// <param name="textData">
    /// New text data to be copied to the clipboard.
    /// </param>
    /// /// <param name="htmlData">
    /// New HTML data (markup) to be copied to the clipboard.
    /// </param>
    [DebuggerNonUserCode]
    public void CopyToClipboard(byte[]? omlData, string? textData, string? htmlData)
    {
        // In both paths, when text and OML are both given, the text is written first and the OML
        // second.
        if (FeaturesProvider.Values.FixEnsureClipboardCacheSync)
        {
            InnerCopyToClipboard(omlData, textData);
        }
        else
        {
            LegacyCopyToClipboard(omlData, textData);
        }
    }

    private void InnerCopyToClipboard(byte[]? omlData, string? textData)
    {
        if (!StringUtils.IsEmpty(textData))
        {
            // Example: "a\nb" becomes "a\r\nb" where Environment.NewLine is "\r\n".
            textData = textData.Replace("\n", Environment.NewLine);

            // The counter and cache are set synchronously before dispatch. A read right after the
            // copy returns the new text, and a refresh already in flight will not replace it.
            Interlocked.Increment(ref pendingWrites);
            textCache = textData;
            omlDataCache = null;

            // StartWrite turns a missing clipboard or a thrown exception into a faulted task. The
            // continuation therefore still runs in those cases and always decrements the counter.
            ExecuteClipboardAsyncActionInUIThread(() => StartWrite(() => GetSystemClipboard()?.SetTextAsync(textData))
                .ContinueWith(FutureAction, TaskContinuationOptions.ExecuteSynchronously));

            void FutureAction(Task t)
            {
                Interlocked.Decrement(ref pendingWrites);
                ReportWrite(t, textData.Length, 0);

                // After a failed write the cache holds text the system never got, so the system
                // clipboard is re-read.
                if (t.IsFaulted)
                {
                    RefreshCache();
                }
            }
        }

        if (omlData is not null && omlData.Length > 0)
        {

            var data = new DataTransfer();
            var item = new DataTransferItem();
            item.Set(OmlDataFormat, omlData);
            data.Add(item);


            Interlocked.Increment(ref pendingWrites);
            textCache = null;
            // When both formats are passed this block runs second, so OML wins. Example:
            // CopyToClipboard(bytes, "x", null) leaves textCache null and omlDataCache set to
            // bytes, with pendingWrites at 2 until both writes finish.
            omlDataCache = omlData;

            ExecuteClipboardAsyncActionInUIThread(() =>
                StartWrite(() => GetSystemClipboard()?.SetDataAsync(data))
                    .ContinueWith(FutureAction, TaskContinuationOptions.ExecuteSynchronously));

            void FutureAction(Task t)
            {
                Interlocked.Decrement(ref pendingWrites);
                ReportWrite(t, 0, omlData.Length);

                if (t.IsFaulted)
                {
                    RefreshCache();
                }
            }
        }
    }

    private void LegacyCopyToClipboard(byte[]? omlData, string? textData)
    {
        if (!StringUtils.IsEmpty(textData))
        {
            textData = textData.Replace("\n", Environment.NewLine);

            // When no clipboard exists the ?. yields null, no continuation is attached, and the
            // cache is neither updated nor reported. Otherwise the cache is set after the write
            // whatever its outcome.
            ExecuteClipboardAsyncActionInUIThread(() => GetSystemClipboard()?.SetTextAsync(textData).ContinueWith(TextFutureAction));

            bool TextFutureAction(Task t)
            {
                ReportWrite(t, textData.Length, 0);

                textCache = textData;
                omlDataCache = null;
                return true;
            }
        }

        // A null or empty OML array writes nothing.
        if (omlData is not { Length: > 0 })
        {
            return;
        }

        var data = new DataTransfer();
        var item = new DataTransferItem();
        item.Set(OmlDataFormat, omlData);
        data.Add(item);

        ExecuteClipboardAsyncActionInUIThread(() => GetSystemClipboard()?.SetDataAsync(data).ContinueWith(OmlFutureAction));

        bool OmlFutureAction(Task t)
        {
            ReportWrite(t, 0, omlData.Length);

            omlDataCache = omlData;
            textCache = null;
            return true;
        }
    }

    /// <title>Methods</title>
    /// <summary>
    /// Gets the OML data that was cached.
    /// </summary>
    /// <returns>
    /// Cached OML data.
    /// </returns>
    public byte[]? GetClipboardOmlData()
    {
        // Never touches the system clipboard, so the result can lag behind it until the next
        // refresh.
        return omlDataCache;
    }

    /// <title>Methods</title>
    /// <summary>
    /// Gets the text data that was cached.
    /// </summary>
    /// <returns>
    /// Cached text data.
    /// </returns>
    public string? GetClipboardTextData()
    {
        return textCache;
    }

    /// <title>Methods</title>
    /// <summary>
    /// Checks if there is text data cached.
    /// </summary>
    /// <returns>
    /// Whether the clipboard cache has text data.
    /// </returns>
    public bool HasClipboardTextData()
    {
        return !string.IsNullOrEmpty(GetClipboardTextData());
    }

    /// <title>Methods</title>
    /// <summary>
    /// Peeks the OML data that was cached.
    /// </summary>
    /// <returns>
    /// Cached OML data.
    /// </returns>
    public byte[]? PeekClipboardOmlData()
    {
        // Reads exactly what GetClipboardOmlData returns.
        return GetClipboardOmlData();
    }

    [DebuggerNonUserCode]
    private Task<byte[]?>? InnerGetClipboardOmlData(Action onReadFailed) => ExecuteClipboardAction(onReadFailed, async () =>
    {
        // The data object is disposed when this lambda ends, after the OML value has been read
        // from it.
        using var data = await GetSystemClipboard()?.TryGetDataAsync();

        if (data is null)
        {
            return null;
        }

        return await data.TryGetValueAsync(OmlDataFormat);
    });

    [DebuggerNonUserCode]
    private Task<string?>? InnerGetClipboardTextData(Action onReadFailed) => ExecuteClipboardAction(onReadFailed, () => GetSystemClipboard()?.TryGetTextAsync())?
        .ContinueWith(
            t => !StringUtils.IsEmpty(t.Result) ? NormalizeText(t.Result) : default,
            TaskContinuationOptions.OnlyOnRanToCompletion);

    /// <summary>
    /// Tabs become four spaces: "a\tb" turns into "a    b".
    /// </summary>
    private static string NormalizeText(string s) =>
        s.NormalizeNewLines().Replace("\t", "    ");

    [DebuggerNonUserCode]
    private Task<T?>? ExecuteClipboardAction<T>(Action onReadFailed, Func<Task<T?>?> func)
    {
        // A null task means no window clipboard was found. It is logged as ReadUnavailable without
        // calling onReadFailed, and the null result makes ReportRefresh skip reporting.
        var task = func();
        if (task is null)
        {
            diagnostics.LogAnomaly("ReadUnavailable", "RefreshCache", "No window with an available clipboard");
            return null;
        }

        return task.ContinueWith(
            t =>
            {
                if (t.IsFaulted)
                {
                    var exception = t.Exception;

                    // This specific COMException is logged as its own kind, without the exception
                    // and without the general logger.
                    if (exception?.InnerException is COMException { Message: "GetBytes failed" })
                    {
                        diagnostics.LogAnomaly("GetBytesFailed", "RefreshCache", "GetBytes failed. The clipboard read was ignored");
                        // Marks the refresh as failed, so the newer path keeps the cache and
                        // ReportRefresh logs no success.
                        onReadFailed();
                        return default;
                    }

                    Providers.Instance.GetGeneralLogger().LogException(t.Exception);
                    // Flattening reports the first inner exception instead of the
                    // AggregateException wrapper.
                    diagnostics.LogClipboardCacheRefreshFailed(t.Exception.Flatten().InnerException!);
                    onReadFailed();
                    return default;
                }

                return t.Result;
            });
    }

    private static Task StartWrite(Func<Task?> write)
    {
        try
        {
            // Callers always receive a task. A null write becomes a faulted
            // InvalidOperationException, and a synchronous throw becomes a faulted task.
            return write() ?? Task.FromException(new InvalidOperationException("No window with an available clipboard"));
        }
        catch (Exception e)
        {
            return Task.FromException(e);
        }
    }

    private void ReportWrite(Task write, int textLength, int omlLength)
    {
        // A canceled write is neither faulted nor completed successfully, so it reports nothing.
        if (write.IsFaulted)
        {
            diagnostics.WriteFailed(textLength, omlLength, write.Exception?.Flatten().InnerException);
        }
        else if (write.IsCompletedSuccessfully)
        {
            diagnostics.WriteSucceeded(textLength, omlLength);
        }
    }

    private void ReportRefresh(Task<string?>? textRefresh, Task<byte[]?>? omlRefresh, Func<bool> hasReadFailed)
    {
        // When either read could not start, the refresh is not reported.
        if (textRefresh is null || omlRefresh is null)
        {
            return;
        }

        _ = Task.WhenAll(textRefresh, omlRefresh)
            .ContinueWith(
                t =>
                {
                    // A refresh counts as done only when both reads completed and neither flagged
                    // a failure. A null result counts as length 0.
                    if (t.IsCompletedSuccessfully && !hasReadFailed())
                    {
                        diagnostics.LogCacheRefreshed(textRefresh.Result?.Length ?? 0, omlRefresh.Result?.Length ?? 0);
                    }
                },
                TaskScheduler.Default);
    }

    [DebuggerNonUserCode]
    private static void ExecuteClipboardAsyncActionInUIThread(Action action) => Dispatcher.UIThread
        .AsyncExecuteInUIThread(() =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // Exceptions from the action are logged and not rethrown, so a failing clipboard
                // call does not escape the dispatcher.
                Providers.Instance.GetGeneralLogger().LogException(e);
            }
        });

    private void RefreshCache()
    {
        if (FeaturesProvider.Values.FixEnsureClipboardCacheSync)
        {
            InnerRefreshCache();
        }
        else
        {
            LegacyRefreshCache();
        }
    }

    private void InnerRefreshCache()
    {
        var hasReadFailed = false;

        void SetFailed() => hasReadFailed = true;

        // While a write is pending or a read has failed, the current cache is kept and returned.
        // Otherwise the read result, which may be null, replaces it.
        var textRefresh = InnerGetClipboardTextData(SetFailed)?.ContinueWith(
            t => pendingWrites != 0 || hasReadFailed ? textCache : textCache = t.Result,
            TaskContinuationOptions.ExecuteSynchronously);
        var omlRefresh = InnerGetClipboardOmlData(SetFailed)?.ContinueWith(
            t => pendingWrites != 0 || hasReadFailed ? omlDataCache : omlDataCache = t.Result,
            TaskContinuationOptions.ExecuteSynchronously);

        ReportRefresh(textRefresh, omlRefresh, () => hasReadFailed);
    }

    private void LegacyRefreshCache()
    {
        var hasReadFailed = false;

        void SetFailed() => hasReadFailed = true;

        // The legacy path stores the result unconditionally. A failed read maps to default and
        // clears that cache.
        var textRefresh = InnerGetClipboardTextData(SetFailed)?.ContinueWith(t => textCache = t.Result);
        var omlRefresh = InnerGetClipboardOmlData(SetFailed)?.ContinueWith(t => omlDataCache = t.Result);

        ReportRefresh(textRefresh, omlRefresh, () => hasReadFailed);
    }

    private void Window_Activated(object? sender, EventArgs e) => RefreshCache();

    /// <summary>
    /// Uses only the first window returned. When no window is open this yields null, which callers
    /// treat as an unavailable clipboard.
    /// </summary>
    private static Avalonia.Input.Platform.IClipboard? GetSystemClipboard() => ApplicationExtensions.GetWindows(Application.Current).FirstOrDefault()?.Clipboard;
}
