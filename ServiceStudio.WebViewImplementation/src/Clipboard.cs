/*
 * Keeps a local copy of the system clipboard's plain text and OML bytes so reads return at once
 * without waiting on the asynchronous Avalonia clipboard. Writes go to the system clipboard on the
 * UI thread, and when each write task finishes, the written value is cached and the other kind of
 * cache is cleared. The caches are reloaded from the system clipboard each time any window is
 * activated and each time the view adapter layer raises its clipboard-updated event. All system
 * clipboard access goes through the first open window's clipboard, and failures are logged and
 * turned into null results instead of being thrown.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Threading;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class Clipboard: ServiceStudio.View.IClipboard
    {
        /// <summary>
        /// Referencing this field creates the single instance, whose constructor registers the
        /// window and adapter handlers.
        /// </summary>
        public static ServiceStudio.View.IClipboard Instance = new Clipboard();
        /// <summary>
        /// Custom clipboard format name under which OML bytes are both written and read back.
        /// </summary>
        const string OmlDataFormat = "OML Format";

        /// <summary>
        /// Last known clipboard text, or null when the latest write or refresh held OML data or no
        /// text.
        /// </summary>
        private string textCache;
        private byte[] omlDataCache;

        private Clipboard()
        {
            // The class handler runs for every window opened afterwards; removing before adding
            // keeps a window that opens again from getting the handler twice.
            Window.WindowOpenedEvent.AddClassHandler<Window>(
                (sender, args) =>
                {
                    var currentWindow = (Window)sender;
                    currentWindow.Activated -= OnWindowActivated;
                    currentWindow.Activated += OnWindowActivated;
                }
            );

            AbstractViewAdapter.ClipboardUpdated += () =>
            {
                ExecuteClipboardAsyncActionInUIThread(RefreshCache);
            };
        }

        /// <summary>
        /// Accessing Instance forces the static initializer to run, so the handlers exist before
        /// any window opens.
        /// </summary>
        public static void Initialize()
        {
            Instance.MustBeSet();
        }

        public void CopyToClipboard(byte[] omlData, string textData, string htmlData)
        {
            if (!StringUtils.IsEmpty(textData))
            {
                // Converts bare line feeds to the platform newline, so "a\nb" becomes "a\r\nb" on
                // Windows.
                textData = textData.Replace("\n", Environment.NewLine);
                ExecuteClipboardAsyncActionInUIThread(
                    () =>
                        GetSystemClipboard()
                            ?.SetTextAsync(textData)
                            .ContinueWith(
                                _ =>
                                {
                                    this.textCache = textData;
                                    this.omlDataCache = null;
                                    return true;
                                }
                            )
                );
            }

            if (omlData != null && omlData.Length > 0)
            {
                // OML bytes go in a data object under the custom format so that other clipboard
                // formats are left alone.
                var dataObj = new DataObject();
                dataObj.Set(OmlDataFormat, omlData);
                ExecuteClipboardAsyncActionInUIThread(
                    () =>
                    {
                        var clipboard = GetSystemClipboard();
                        if (clipboard == null)
                        {
                            return;
                        }

                        var setDataTask = clipboard.SetDataObjectAsync(dataObj);
                        setDataTask.ContinueWith(
                            _ =>
                            {
                                this.omlDataCache = omlData;
                                this.textCache = null;
                                return true;
                            }
                        );
                    }
                );
            }
        }

        /// <summary>
        /// Returns the cache only, so a change made outside the app is seen only after the next
        /// window activation or clipboard-updated event.
        /// </summary>
        public byte[] GetClipboardOmlData()
        {
            return this.omlDataCache;
        }

        /// <summary>
        /// The cached value is only read, never consumed, so peeking is the same as reading it.
        /// </summary>
        public byte[] PeekClipboardOmlData() => GetClipboardOmlData();

        public string GetClipboardTextData()
        {
            return this.textCache;
        }

        public bool HasClipboardTextData()
        {
            var storedClipboardText = this.GetClipboardTextData();
            // Both null and empty text count as no text.
            return !string.IsNullOrEmpty(storedClipboardText);
        }

        private Task<object> InnerGetClipboardOmlData()
        {
            return ExecuteClipboardAction<object>(() => GetSystemClipboard()?.GetDataAsync(OmlDataFormat));
        }

        private Task<string> InnerGetClipboardTextData()
        {
            // The continuation runs only when the read completed, and it maps empty text to null
            // and other text through NormalizeText.
            return ExecuteClipboardAction<string>(() => GetSystemClipboard()?.GetTextAsync())
                  ?.ContinueWith(
                        t =>
                        {
                            if (!StringUtils.IsEmpty(t.Result))
                            {
                                return NormalizeText(t.Result);
                            }

                            return null;
                        },
                        TaskContinuationOptions.OnlyOnRanToCompletion
                    );
        }

        private static string NormalizeText(string s)
        {
            // Tabs become four spaces, so "a\tb" is returned as "a    b".
            return s.NormalizeNewLines().Replace("\t", "    ");
        }

        private static Task<T> ExecuteClipboardAction<T>(Func<Task<T>> func)
        {
            // A null task, meaning there is no clipboard, passes through as null; a faulted task
            // yields default(T), which is null for the string and object uses here.
            return func.Invoke()
                   ?.ContinueWith(
                       t =>
                       {
                           if (t.IsFaulted)
                           {
                               // This particular COMException returns the default without being
                               // logged; every other fault is logged first.
                               if (t.Exception?.InnerException is COMException &&
                                   t.Exception?.InnerException.Message == "GetBytes failed")
                               {
                                   return default(T);
                               }

                               Providers.Instance.GetGeneralLogger().LogException(t.Exception);
                               return default(T);
                           }

                           return t.Result;
                       }
                   );
        }

        /// <summary>
        /// The try block covers only the synchronous part of the action; faults inside the tasks it
        /// starts are handled by their own continuations.
        /// </summary>
        private static void ExecuteClipboardAsyncActionInUIThread(Action action)
        {
            // avoid blocking app on asynchronous Clipboard operation
            Dispatcher.UIThread.AsyncExecuteInUIThread(
                () =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        Providers.Instance.GetGeneralLogger().LogException(ex);
                    }
                }
            );
        }

        private void OnWindowActivated(object? sender, EventArgs e)
        {
            this.RefreshCache();
        }

        private void RefreshCache()
        {
            // Text and OML reads run independently, so each cache is replaced by whatever its own
            // read returns.
            this.InnerGetClipboardTextData()
                ?.ContinueWith(
                    t =>
                    {
                        return this.textCache = t.Result;
                    }
                );

            this.InnerGetClipboardOmlData()
                ?.ContinueWith(
                    t =>
                    {
                        // Anything that is not a byte array, including a null read, clears the OML
                        // cache.
                        return this.omlDataCache = t.Result as byte[];
                    }
                );
        }

        private static Avalonia.Input.Platform.IClipboard? GetSystemClipboard()
        {
            // Returns null when there is no application or no open window.
            return Application.Current?.GetWindows()?.FirstOrDefault()?.Clipboard;
        }
    }
}
