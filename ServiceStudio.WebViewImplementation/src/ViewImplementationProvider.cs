/*
 * Hosts the desktop side of the application on Avalonia: it starts and stops the UI, creates
 * windows, dialogs, popups and web views on the UI thread, and shows native file and folder
 * pickers. Start blocks until RunApplication's initialization, run at or after Avalonia startup,
 * moves the shared state machine to Started; Stop tears that down and closes every window. Web
 * view exceptions are tagged with a marker so GetViewExceptionType and GetViewCrashExperience can
 * classify them later. When telemetry is enabled, a watchdog is set up that probes the UI thread
 * and each contextual dispatcher and reports hangs, recoveries and memory leaks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using ContextualDispatcher;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Presenter.OperatingSystemServices;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.ProcessWatcher.DTOs;
using ServiceStudio.ProcessWatcher.ProcessAnalyser;
using ServiceStudio.ProcessWatcher.Types;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Telemetry.Events;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.ContextualDispatcher;
using ServiceStudio.WebViewImplementation.Framework;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using WebViewControl;
using Window = Avalonia.Controls.Window;
using WindowState = ServiceStudio.UserSettings.WindowState;
using ContextualDispatcherEvents = ContextualDispatcher.Events;
using ContextualDispatcherFactory = ContextualDispatcher.Factory;
using Dispatcher = Avalonia.Threading.Dispatcher;
using CoreViewImplementationProvider = ServiceStudio.View.ViewImplementationProvider;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Bridges the application and view abstractions to Avalonia; most calls marshal their work
    /// onto the Avalonia UI thread and block the caller until it returns.
    /// </summary>
    public class ViewImplementationProvider : IApplication, IViewImplementationProvider
    {
        /// <summary>
        /// Aggregator windows in most-recently-activated order: activation moves a window to index
        /// 0 and closing removes it, so the first entry is the window that was focused last.
        /// </summary>
        public List<IAggregatorWindowView> LastActivatedWindows { get; } = new();

        /// <summary>
        /// Installs global hooks, so constructing more than one instance replaces the hooks set by
        /// the previous one.
        /// </summary>
        public ViewImplementationProvider()
        {
            Command.CheckExecutingInUIThread = () => Dispatcher.UIThread.CheckAccess();
            // Undo rollbacks run under a very slow operation, with the "Canceling..." title, only
            // when the feature flag is on and the aggregator is a presenter that asks for it;
            // otherwise the rollback runs inline at once.
            Command.RollbackWrapper = (aggregator, rollbackAction) =>
            {
                if (FeaturesProvider.Values.WrapEditCommandsInDelayedVerySlowOperations
                    && aggregator is IAggregatorPresenter aggregatorPresenter
                    && aggregatorPresenter.ShouldWrapUndoOperationInVerySlowOperation())
                {
                    RuntimeImplementation.DoVerySlowOperation(aggregatorPresenter, ProgressRollbackTitle, rollbackAction,
                        VerySlowOperationId.Undo);
                    return;
                }

                rollbackAction();
            };

            WebView.Settings.OsrEnabled = false;

            // One "tooltips" dispatcher is created here and shared by every tooltip the factory
            // below produces; each tooltip is bound to that dispatcher's current frame.
            var dispatcher = ContextualDispatcherFactory.CreateDispatcher("tooltips", DispatcherProps.Instance);
            Framework.Tooltip.TooltipServiceProvider.SetInstance(() =>
            {
                var tooltip = new TooltipView
                {
                    AdjustSizeToContent = SizeToContent.WidthAndHeight
                };
                tooltip.SetContextualDispatcher(dispatcher, dispatcher.CurrentFrameId);
                return tooltip;
            });
        }

        #region IApplication
        public void RunApplication(IApplication app)
        {
            // Start sets HasStarted before raising Starting, so this guard only lets through calls
            // made after Start has begun.
            if (!CoreViewImplementationProvider.HasStarted) return;
            
            // Lazy, so the "app" dispatcher and its frame id are created only when the first event
            // or exception is posted to it, and then reused.
            var appContextualDispatcher = new Lazy<IContextualDispatcher>(() =>
                ContextualDispatcherFactory.CreateDispatcher("app", DispatcherProps.Instance));

            var appContextualDispatcherFrameId = new Lazy<Guid>(() => appContextualDispatcher.Value.CurrentFrameId);
            IWindowsEventsServices windowsEventsServices = new WindowsEventsServices();
            var classicDesktopStyleApp = ((App)app).GetApplicationLifetime();

            // Initialization order matters: the theme and watchdog come first, then exception
            // handlers, trackers and the window-closed handler; setting Started last releases the
            // thread blocked in Start only once everything is wired.
            Action initializeApplication = () =>
            {
                NativeThemeProvider.Initialize();
                TrySetupWatchDog();
                ContextualDispatcherEvents.UnhandledException += CoreViewImplementationProvider.TriggerUnhandledExceptionEventHandler;
                Dispatcher.UIThread.AddUnhandledExceptionHandler(CoreViewImplementationProvider.TriggerUnhandledExceptionEventHandler);
                
                // Every web view created from now on gets this handler; marking the exception
                // handled stops the web view from propagating it, and it is reported through the
                // app dispatcher instead.
                WebView.GlobalWebViewInitialized += (webView) => webView.UnhandledAsyncException += (args) => {
                    args.Handled = true;
                    
                    // make WebView exceptions more specific so we can capture them in Crash API
                    var exceptionToThrow = args.Exception;
                    // Remembered separately because exceptionToThrow may be swapped for a wrapper
                    // below, and the delayed-report branch still needs to know the original type.
                    var isRenderProcessKilledException = false;
                    if (args.Exception is RenderProcessKilledException renderProcessKilledException) {
                        isRenderProcessKilledException = true;
                        if (renderProcessKilledException.IsWebViewDisposing)
                        {
                            // Provides a more specific exception than RenderProcessKilledException to identify teardown failure
                            // in case of RenderProcessKilledException in teardown
                            exceptionToThrow = new RenderProcessKilledWhileDisposingException(renderProcessKilledException);
                        }
                        exceptionToThrow.AddExtraInfo("IsWebViewDisposing", renderProcessKilledException.IsWebViewDisposing);
                    }

                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        exceptionToThrow.AddExtraInfo("IsAfterWindowsWakeUp", windowsEventsServices.DidWindowsRecentlyWakeUp());
                    }

                    // The marker key in Exception.Data is what GetViewExceptionType and
                    // GetViewCrashExperience look for to tell web view failures from other view
                    // errors.
                    exceptionToThrow.AddExtraInfo(WebViewExceptionMarker, WebViewExceptionMarker);
                    // On Windows, for RenderProcessKilledException, we want
                    // to wait for the status code retrieval to be in the context
                    // of the exception. If we let it continue, the status
                    // code retrieval will override the message.
                    if (isRenderProcessKilledException &&
                        RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                        // Waits 5000 ms on a thread-pool continuation, not on the UI thread,
                        // before reporting; if the runtime is shutting down by then, the report is
                        // dropped.
                        Task.Delay(5000)
                            .ContinueWith(_ =>
                                {
                                    // Avoid leaking exceptions due to killing process while waiting for the exit code
                                    if (Runtime.Instance.IsShuttingDown)
                                    {
                                        return;
                                    }

                                    appContextualDispatcher.Value.Post(() => CoreViewImplementationProvider.TriggerUnhandledExceptionEventHandler(exceptionToThrow), appContextualDispatcherFrameId.Value);
                                } 
                            );
                    } else {
                        appContextualDispatcher.Value.Post(() => CoreViewImplementationProvider.TriggerUnhandledExceptionEventHandler(exceptionToThrow), appContextualDispatcherFrameId.Value);
                    }
                };

                // Telemetry tracking starts only when telemetry is enabled, while user event
                // tracking below always starts.
                if (SSTelemetry.Instance.TelemetryProvider.IsTelemetryEnabled) {
                    TelemetryTracker.StartTracking();
                }
                
                UserEventTracker.StartTracking();

                // Replaces the empty default so Stop can dispose this class handler; the handler
                // reacts to every Avalonia window closing.
                handlers = new[]
                {
                    Window.WindowClosedEvent.AddClassHandler<Window>(OnWindowClosed)
                };

                ClipboardProvider.Initialize();

                appStartStateMachine.SetState(AppStartStatus.Started);
            };

            // If Avalonia has already started, initialization runs synchronously on the UI thread
            // now; otherwise it waits for the lifetime's Startup event.
            if (((App)app).HasStarted)
                Dispatcher.UIThread.ExecuteInUIThread(initializeApplication);
            else
                classicDesktopStyleApp.Startup += (_, _) => initializeApplication();
            // Desktop lifetime exit routes through Stop, which ends by raising Exit once.
            classicDesktopStyleApp.Exit += (_, _) => Stop();

            // About and Preferences requests are posted to the app dispatcher's current frame
            // rather than handled on the thread raising them.
            app.AboutRequested += () => appContextualDispatcher.Value.Post(AboutRequested, appContextualDispatcherFrameId.Value);
            app.PreferencesRequested += () => appContextualDispatcher.Value.Post(PreferencesRequested, appContextualDispatcherFrameId.Value);
            app.ShutdownRequested += () => ShutdownRequested?.Invoke();
            ((App)app).QuitApplicationRequested += () =>
            {
                // While a native file or folder picker is open, a quit request is turned into
                // ShutdownCancelled instead of being forwarded.
                if (IsSystemDialogOpened)
                {
                    ShutdownCancelled?.Invoke();
                    return;
                }
                // The post to the app dispatcher runs inside WatchDog.SkipHangDetection, keyed by
                // the current task id.
                WatchDog.SkipHangDetection(Task.CurrentId, () =>
                    appContextualDispatcher.Value.Post(QuitApplicationRequested,
                        appContextualDispatcherFrameId.Value));
            };
        }

        public event Action? Exit;
        /// <summary>
        /// Number of native pickers currently open; changed only with Interlocked in
        /// AsyncExecuteFileSystemAction, and read through IsSystemDialogOpened.
        /// </summary>
        private int systemDialogCount;
        /// <summary>
        /// Progress title shown while an undo rollback runs as a very slow operation.
        /// </summary>
        private const string ProgressRollbackTitle = "Canceling...";
        /// <summary>
        /// Signals between Start, which waits for Started, and RunApplication's initialization,
        /// which sets it.
        /// </summary>
        private readonly StateMachine<AppStartStatus> appStartStateMachine = new();
        /// <summary>
        /// Starts empty so that Stop before initialization has nothing to dispose.
        /// </summary>
        private IDisposable[] handlers = Array.Empty<IDisposable>();
        private static readonly Logger ContextualDispatcherLogger = new("bf44cced-9b2e-5163-80be-668f044f05b7", 
                                                                        Runtime.Instance, 
                                                                        null);

        /// <summary>
        /// Identity handed to the watchdog for hang probes; equality and hash use Id and TaskId
        /// only, so a freshly built element with the same values matches a subscribed one, which is
        /// how UnsubscribeHangProbe finds its target.
        /// </summary>
        private class SynchronizableElement : ISynchronizableElement
        {
            public virtual string Id { get; init; }
            public virtual int TaskId { get; init; }
            public override bool Equals(object? obj) =>
                obj is SynchronizableElement other && Equals(other);

            public override int GetHashCode() => HashCode.Combine(Id, TaskId);

            /// <summary>
            /// Compares through the interface properties, so a derived element's live Id and TaskId
            /// take part in the comparison.
            /// </summary>
            private bool Equals(ISynchronizableElement other) =>
                Id == other.Id && TaskId == other.TaskId;
        }

        /// <summary>
        /// Reads Id and TaskId from the dispatcher each time they are accessed rather than copying
        /// them, so the identity follows the dispatcher's current task.
        /// </summary>
        private class ContextualDispatcherSynchronizableElement : SynchronizableElement
        {
            private readonly IContextualDispatcher dispatcher;

            public ContextualDispatcherSynchronizableElement(IContextualDispatcher dispatcher)
            {
                this.dispatcher = dispatcher;
            }

            public override string Id => dispatcher.Id;

            /// <summary>
            /// 0 stands for a dispatcher that has no task.
            /// </summary>
            public override int TaskId => dispatcher.DispatcherTask?.Id ?? 0;
        }


        /// <summary>
        /// Throws if already started; blocks the calling thread until RunApplication's
        /// initialization reaches Started, so it must not be waiting on the thread that would
        /// perform that initialization.
        /// </summary>
        public void Start()
        {
            CoreViewImplementationProvider.HasStarted.MustBeFalse("Already started");

            appStartStateMachine.SetState(AppStartStatus.Starting);

            CoreViewImplementationProvider.HasStarted = true;

            // HasStarted is set before this event, because RunApplication returns at once while
            // the flag is false.
            CoreViewImplementationProvider.RaiseStarting();

            appStartStateMachine.WaitFor(AppStartStatus.Started);
        }

        /// <summary>
        /// Clears HasStarted first so later CreateView calls start the application again, then
        /// tears down watchdog, feedback files and window handlers before closing windows.
        /// </summary>
        public void Stop()
        {
            CoreViewImplementationProvider.HasStarted = false;
            TryTeardownWatchDog();
            DeleteSubmitFeedbackViewFiles();
            handlers?.Apply(h => h.Dispose());

            // Queued on the UI thread without waiting; windows are copied with ToArray before
            // closing so closing them does not alter the sequence being enumerated, and Exit is
            // raised only after all close calls.
            Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
            {
                if (Avalonia.Application.Current is {} app)
                {
                    app.GetApplicationLifetime()!.Windows.ToArray().Apply(w => w.Close());
                }

                RaiseExit();
            });
        }

        /// <summary>
        /// Returns the first selected path, or null when the picker is cancelled or returns
        /// nothing.
        /// </summary>
        public string? ShowOpenFileDialog(
            string title,
            string? initialFolder,
            string? initialFilename,
            Pair<string, string[]>[] filters,
            ITopLevelView topLevelView
        )
        {
            var filePath = ShowFileDialog(title, initialFolder, filters, topLevelView);
            return !filePath.IsNullOrEmpty() ? filePath[0] : null;
        }

        /// <summary>
        /// Returns every selected path, or null on cancel; an empty result is also mapped to null.
        /// </summary>
        public string[]? ShowOpenMultipleFileDialog(
            string title,
            string? initialFolder,
            string? initialFilename,
            Pair<string, string[]>[] filters,
            ITopLevelView topLevelView
        )
        {
            var filePaths = ShowFileDialog(title, initialFolder, filters, topLevelView, allowMultipleSelection: true);
            return !filePaths.IsNullOrEmpty() ? filePaths : null;
        }

        /// <summary>
        /// Unlike the open dialogs, a cancelled save returns string.Empty, not null.
        /// </summary>
        public string? ShowSaveFileDialog(
            string title,
            string? initialFolder,
            string? initialFilename,
            Pair<string, string[]>[] filters,
            ITopLevelView topLevelView
        )
        {
            // The caller blocks on .Result until the picker closes; the wait happens inside
            // WatchDog.SkipHangDetection for the current task id.
            return WatchDog.SkipHangDetection(Task.CurrentId, () =>
            {
                var file = Dispatcher.UIThread.ExecuteInUIThread(() =>
                {
                    var topLevel = TopLevel.GetTopLevel((Control)topLevelView);
                    var suggestedStartLocation = GetSuggestedFileSystemDialogStartLocation(topLevel, initialFolder);
                    // Running the picker through AsyncExecuteFileSystemAction keeps
                    // IsSystemDialogOpened true while it is shown, so quit requests are cancelled
                    // meanwhile.
                    return AsyncExecuteFileSystemAction(() =>
                    {
                        var storageProvider = GetStorageProvider(topLevel!);
                        var fileTypeOptions = new FilePickerSaveOptions
                        {
                            Title = title,
                            SuggestedFileName = initialFilename,
                            SuggestedStartLocation = suggestedStartLocation,
                            FileTypeChoices = filters.Select(f => new FilePickerFileType(f.First)
                            {
                                Patterns = f.Second
                            }).ToArray()
                        };

                        return storageProvider.SaveFilePickerAsync(fileTypeOptions);
                    });
                }).Result;

                return file is not null ? file.Path.LocalPath : string.Empty;
            });
        }

        /// <summary>
        /// Returns the local path of the first chosen folder, or string.Empty when nothing is
        /// chosen.
        /// </summary>
        public string? ShowSelectFolderDialog(
            string title,
            string? initialFolder,
            ITopLevelView topLevelView
        )
        {
            return WatchDog.SkipHangDetection(Task.CurrentId, () =>
            {
                var folder = Dispatcher.UIThread.ExecuteInUIThread(() =>
                {
                    var topLevel = TopLevel.GetTopLevel((Control)topLevelView);
                    var suggestedStartLocation = GetSuggestedFileSystemDialogStartLocation(topLevel, initialFolder);
                    return AsyncExecuteFileSystemAction(() =>
                    {
                        var storageProvider = GetStorageProvider(topLevel!);
                        var folderPickerOptions = new FolderPickerOpenOptions
                        {
                            Title = title,
                            SuggestedStartLocation = suggestedStartLocation
                        };
                        return storageProvider.OpenFolderPickerAsync(folderPickerOptions);
                    });
                }).Result;

                return !folder.IsNullOrEmpty() ? folder.First().Path.LocalPath : string.Empty;
            });
        }

        [Obsolete("Do not use this method. We don't want new use cases for this until Avalonia team fixes the issue with the Flyout control.")]
        public IPopup OpenPopup(ViewHost viewHost, IView targetView, int left, int top, Action? onClose = null)
        {
            // Throws unless the target view is an IExtendedWebView, because the popup is anchored
            // to that concrete type.
            targetView.MustBe<IExtendedWebView>();

            return Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                var popup = new Popup(viewHost, (IExtendedWebView)targetView, onClose);
                // Opened at left and top in the target view's coordinates, with no telemetry area
                // or label.
                popup.Open(left, top, null, null);

                return popup;
            });
        }

        [Obsolete("Do not use this method. We don't want new use cases for this until Avalonia team fixes the issue with the Flyout control.")]
        public IPopup OpenPopup(
            IWebView innerView,
            IView targetView,
            int left,
            int top,
            Action? onClose = null,
            string? telemetryArea = null,
            string? telemetryLabel = null
        )
        {
            // Both views must be IExtendedWebView: the inner view supplies the content and the
            // target view anchors it.
            innerView.MustBe<IExtendedWebView>();
            targetView.MustBe<IExtendedWebView>();

            return Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                var popup = new Popup((IExtendedWebView)innerView, (IExtendedWebView)targetView, onClose);
                popup.Open(left, top, telemetryArea, telemetryLabel);

                return popup;
            });
        }

        /// <summary>
        /// Creating a view starts the application first when needed, so this call can block until
        /// initialization finishes.
        /// </summary>
        public ViewInterfaceType CreateView<ViewInterfaceType>() where ViewInterfaceType : IWebView
        {
            if (!CoreViewImplementationProvider.HasStarted) Start();

            return Dispatcher.UIThread.ExecuteInUIThread(ViewRegistry.New<ViewInterfaceType>);
        }

        /// <summary>
        /// Runs the operation synchronously on the calling thread; no progress UI is shown.
        /// </summary>
        public ReturnType DoSlowOperation<ReturnType>(ITopLevelView aggregatorView, Func<ReturnType> operation )
        {
            return operation();
        }

        public nint GetActiveWindow()
        {
            // Only Windows reports a foreground window handle; every other platform gets 0.
            return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? Win32.GetForegroundWindow() : 0;
        }

        /// <summary>
        /// Windows needs a non-zero window handle and macOS a positive process id; a null handle, a
        /// missing value or any other platform leaves focus unchanged.
        /// </summary>
        public void SetFocusOnWindow(IProcessHandle processHandle)
        {
            if (processHandle != null)
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    if (processHandle.WindowHandle != IntPtr.Zero)
                    {
                        Win32.SetForegroundWindow(processHandle.WindowHandle);
                    }
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    if (processHandle.ProcessId > 0)
                    {
                        MacOS.SetFrontmostProcess(processHandle.ProcessId);
                    }
                }
            }
        }

        public void SetFocusOnServiceStudio()
        {
            // Focuses the most recently activated aggregator window, falling back to the
            // lifetime's main window when none has been activated; queued on the UI thread without
            // waiting.
            Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
            {
                ((Avalonia.Input.InputElement?)(AggregatorWindow)LastActivatedWindow ?? ((App)Avalonia.Application.Current!).GetApplicationLifetime()!.MainWindow!).Focus();
            });
        }

        public void ShowNativeErrorMessageWindow(string title, string message) =>
            NativeMessageWindowProvider.Instance.ShowErrorMessage(title, message);

        /// <summary>
        /// Reports at most three resolutions plus the screen count; e.g. a 1920x1080 primary with
        /// 2560x1440 and 1280x1024 secondaries yields "1920x1080", "2560x1440", "1280x1024" and
        /// "3", while a single screen yields null for second and third.
        /// </summary>
        public IEnumerable<Pair<SystemProperties, string>> GetViewSpecificSystemProperties()
        {
            var screens = GetScreens();
            var resStudioScreenCount =
                new Pair<SystemProperties, string>(SystemProperties.NumberOfScreens,
                    screens.ScreenCount.ToString());
            var resStudioPrimaryScreenResolution =
                new Pair<SystemProperties, string>(SystemProperties.PrimaryScreenResolution,
                    $"{screens.Primary.Bounds.Size.Width}x{screens.Primary.Bounds.Size.Height}");
            // Non-primary screens keep the order in which Screens lists them; screens beyond the
            // second non-primary one are not reported.
            var screenResolutions = screens.All.Where(s => !s.IsPrimary).ToArray();
            var secondaryScreenResolution = screenResolutions.ElementAtOrDefault(0);
            var resStudioSecondaryScreenResolution =
                new Pair<SystemProperties, string?>(SystemProperties.SecondScreenResolution,
                    secondaryScreenResolution is not null
                        ? $"{secondaryScreenResolution.Bounds.Size.Width}x{secondaryScreenResolution.Bounds.Size.Height}"
                        : null);
            var tertiaryScreenResolution = screenResolutions.ElementAtOrDefault(1);
            var resStudioTertiaryScreenResolution =
                new Pair<SystemProperties, string?>(SystemProperties.ThirdScreenResolution,
                    tertiaryScreenResolution is not null
                        ? $"{tertiaryScreenResolution.Bounds.Size.Width}x{tertiaryScreenResolution.Bounds.Size.Height}"
                        : null);
            return new List<Pair<SystemProperties, string>>
            {
                resStudioPrimaryScreenResolution,
                resStudioSecondaryScreenResolution,
                resStudioTertiaryScreenResolution,
                resStudioScreenCount
            };
        }

        /// <summary>
        /// With a running Avalonia application, shutdown goes through the desktop lifetime on the
        /// UI thread so its Exit handlers, and thus Stop, run; without one the process exits
        /// immediately.
        /// </summary>
        public void ExitApplication(int exitCode)
        {
            if (Avalonia.Application.Current != null)
            {
                Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
                {
                    ((App)Avalonia.Application.Current).GetApplicationLifetime()!.Shutdown(exitCode);
                });
            }
            else
            {
                Environment.Exit(exitCode);
            }
        }

        public bool IsMock => false;

        public AppliedTheme AppliedTheme => NativeThemeProvider.Theme == ThemeName.Dark ? AppliedTheme.Dark : AppliedTheme.Light;

        /// <summary>
        /// The head of LastActivatedWindows, or null when no aggregator window has been activated
        /// or all have closed.
        /// </summary>
        public IAggregatorWindowView? LastActivatedWindow => LastActivatedWindows.FirstOrDefault();

        public IEnumerable<Pair<string, byte[]>> GetSubmitFeedbackViewFiles() => Enumerable.Empty<Pair<string, byte[]>>();

        public IEnumerable<Pair<string, byte[]>> GetSubmitFeedbackDumpFiles() => Enumerable.Empty<Pair<string, byte[]>>();

        public void DeleteSubmitFeedbackViewFiles()
        {
        }

        /// <summary>
        /// Activation and close handlers are attached here and removed in OnAggregatorWindowClosed,
        /// which keeps LastActivatedWindows in step with the open windows.
        /// </summary>
        public IAggregatorWindowView CreateAggregatorWindow(WindowState windowState)
        {
            return Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                var window = new AggregatorWindow(windowState);
                window.Activated += this.OnAggregatorWindowActivated;
                window.Closed += this.OnAggregatorWindowClosed;

                return window;
            });
        }

        public IDialogWindowView CreateDialogWindowView(ITopLevelView? topLevelView, ViewHost viewHost, string? windowTitle, string? telemetryWindowId)
        {
            // A non-null top-level view must be an AbstractExtendedTopLevelView, because the
            // dialog window is created with that type as its owner.
            topLevelView?.MustBe<AbstractExtendedTopLevelView>();

            WindowState? windowState = null;
            // Resizable hosts share one WindowState per host type, looked up by full type name in
            // the settings and added on first use, so size and position carry over between dialogs
            // of the same kind.
            if (viewHost.IsResizable())
            {
                var viewKey = viewHost.GetType().FullName!;
                if (!Settings.Instance.DialogWindowStates.TryGetValue(viewKey, out windowState))
                {
                    windowState = new WindowState();
                    Settings.Instance.DialogWindowStates.Add(viewKey, windowState);
                }
            }

            // Performance measurements for the current activity stop before the dialog opens, and
            // the activity is passed on to the dialog window.
            var tracer = Providers.Instance.GetTracer();
            var currentActivity = tracer.CurrentActivity;
            tracer.StopPerformanceMeasurements(currentActivity);

            var dialogWindow = Dispatcher.UIThread.ExecuteInUIThread(() =>
                new DialogWindow((AbstractExtendedTopLevelView?)topLevelView, viewHost, windowTitle, telemetryWindowId, windowState, currentActivity));

            // Escape closes the dialog by calling Close synchronously on the UI thread.
            viewHost.SetupEscapeKeyboardAction(() =>
            {
                Dispatcher.UIThread.ExecuteInUIThread(dialogWindow.Close);
            });

            return dialogWindow;
        }

        public (IDialogWindowView, IDialogView, InnerViewInterfaceType) CreateDialogWindowView<InnerViewInterfaceType>(
            ITopLevelView? topLevelView,
            string windowTitle,
            string? telemetryWindowId = null)
            where InnerViewInterfaceType : IWebView
        {
            // Shared setup creates the dialog view and its inner view and resolves configuration
            // and saved window state.
            var (dialogView, innerView, dialogConfiguration, windowState) = SetupDialogWindowView<InnerViewInterfaceType>(topLevelView);

            var tracer = Providers.Instance.GetTracer();
            var currentActivity = tracer.CurrentActivity;

            // A missing configuration is treated as pausing the parent, so measurements stop
            // unless the configuration explicitly says it does not pause.
            if ((dialogConfiguration?.PausesParentViewExecution).GetValueOrDefault(true))
            {
                tracer.StopPerformanceMeasurements(currentActivity);
            }
            
            // The telemetry id falls back to the dialog view's inner view id when none is given.
            var dialogWindow = Dispatcher.UIThread.ExecuteInUIThread(() =>
                new DialogWindow((IExtendedWebView)dialogView, (AbstractExtendedTopLevelView?)topLevelView, windowTitle, telemetryWindowId ?? dialogView.InnerViewId, dialogConfiguration, windowState, currentActivity));

            dialogView.SetupEscapeKeyboardAction(() =>
            {
                Dispatcher.UIThread.ExecuteInUIThread(dialogWindow.Close);
            });

            return (dialogWindow, dialogView, innerView);
        }

        /// <summary>
        /// Same steps as the synchronous overload, but the window is created through an awaited
        /// UI-thread call at Normal priority.
        /// </summary>
        public async Task<(IDialogWindowView, IDialogView, InnerViewInterfaceType)>
            CreateDialogWindowViewAsync<InnerViewInterfaceType>(
                ITopLevelView? topLevelView,
                string windowTitle,
                string? telemetryWindowId = null)
            where InnerViewInterfaceType : IWebView
        {
            var (dialogView, innerView, dialogConfiguration, windowState) = SetupDialogWindowView<InnerViewInterfaceType>(topLevelView);

            var tracer = Providers.Instance.GetTracer();
            var currentActivity = tracer.CurrentActivity;

            if ((dialogConfiguration?.PausesParentViewExecution).GetValueOrDefault(true))
            {
                tracer.StopPerformanceMeasurements(currentActivity);
            }
            
            var dialogWindow = await Dispatcher.UIThread.ExecuteInUIThreadAsync( () =>
                    new DialogWindow((IExtendedWebView)dialogView, (AbstractExtendedTopLevelView?)topLevelView, windowTitle, telemetryWindowId ?? dialogView.InnerViewId, dialogConfiguration, windowState, currentActivity), DispatcherPriority.Normal);

            dialogView.SetupEscapeKeyboardAction(() =>
            {
                Dispatcher.UIThread.ExecuteInUIThread(dialogWindow.Close);
            });

            return (dialogWindow, dialogView, innerView);
        }

        /// <summary>
        /// Guided tour dialogs take their configuration from the registry but get no saved window
        /// state, and performance measurements are left running.
        /// </summary>
        public (IGuidedTourDialogWindowView, IDialogView, IGuidedTourView) CreateGuidedTourDialogWindowView(
            ITopLevelView? topLevelView,
            string windowTitle)
        {
            topLevelView?.MustBe<AbstractExtendedTopLevelView>();

            var dialogView = CreateView<IDialogView>();
            var innerView = dialogView.CreateInnerView<IGuidedTourView>();

            var dialogConfiguration = ViewRegistry.GetDialogConfigurationFor<IGuidedTourView>();

            var dialogWindow = Dispatcher.UIThread.ExecuteInUIThread(() =>
                new GuidedTourDialogWindow((IExtendedWebView)dialogView, (AbstractExtendedTopLevelView?)topLevelView, windowTitle, dialogConfiguration));

            dialogView.SetupEscapeKeyboardAction(() =>
            {
                Dispatcher.UIThread.ExecuteInUIThread(dialogWindow.Close);
            });

            return (dialogWindow, dialogView, innerView);
        }

        public IViewBoundList<T> CreateListBindableToView<T>()
        {
            return new ViewBoundList<T>();
        }

        /// <summary>
        /// Exception types recognized as web view failures; matching elsewhere is by exact type, so
        /// subclasses of these types are not counted.
        /// </summary>
        static readonly Type[] WebViewExceptions = new[]
        {
            typeof(RenderProcessCrashedException),
            typeof(RenderProcessKilledException),
            typeof(RenderProcessKilledWhileDisposingException),
            typeof(RenderProcessOutOfMemoryException),
        };

        /// <summary>
        /// Marked exception of a listed type gives WebViewException, marked exception of any other
        /// type gives WebViewNativeAPIException, and anything unmarked gives ViewDotNetException.
        /// </summary>
        public ExceptionType GetViewExceptionType(Exception e)
        {
            if (e.Data.Contains(WebViewExceptionMarker))
            {
                var exceptionType = e.GetType();
                if (!WebViewExceptions.Any(wve => exceptionType == wve))
                {
                    return ExceptionType.WebViewNativeAPIException;
                }

                return ExceptionType.WebViewException;
            }

            return ExceptionType.ViewDotNetException;
        }

        /// <summary>
        /// Checked in order: a marked, unlisted exception gets no crash experience; a listed
        /// RenderProcessKilledException during shutdown gets none; any other unlisted exception
        /// crashes the whole app; remaining listed exceptions crash only the view.
        /// </summary>
        public CrashExperience GetViewCrashExperience(Exception e, bool isShuttingDown)
        {
            var exceptionType = e.GetType();
            var knownWebViewException = WebViewExceptions.Any(wve => exceptionType == wve);
            if (!knownWebViewException && e.Data.Contains(WebViewExceptionMarker))
            {
                return CrashExperience.NoCrashExperience;
            }

            if (knownWebViewException && isShuttingDown && e is RenderProcessKilledException)
            {
                return CrashExperience.NoCrashExperience;
            }

            if (!knownWebViewException)
            {
                return CrashExperience.FullAppCrash;
            }

            return CrashExperience.ViewCrash;
        }

        public DragInfo ObjectBeingDragged => DragDropManager.ObjectBeingDragged;

        public IClipboard ClipboardManager => ClipboardProvider.Instance;

        public ClipboardImplementation ClipboardImplementation => ClipboardProvider.Implementation;

        /// <summary>
        /// Invokes the subscribers once and then clears the event, so a second call does nothing.
        /// </summary>
        private void RaiseExit()
        {
            if (Exit != null)
            {
                Exit();
                Exit = null;
            }
        }

        public event Action? AboutRequested;
        public event Action? PreferencesRequested;
        public event Action? QuitApplicationRequested;
        public event Action? ShutdownRequested;
        public event Action? ShutdownCancelled;

        public bool CurrentThreadIsUIThread()
        {
            return Dispatcher.UIThread.CheckAccess();
        }

        /// <summary>
        /// Uses the first window returned by the application to read screen information; virtual so
        /// it can be overridden.
        /// </summary>
        public virtual Screens GetScreens()
        {
            var appMainWindow = ((App)Avalonia.Application.Current!).GetWindows().First();
            return appMainWindow.Screens;
        }

        /// <summary>
        /// Detaches both handlers so the closed window is not kept alive by this provider and drops
        /// it from the activation list.
        /// </summary>
        private void OnAggregatorWindowClosed(object? sender, EventArgs e)
        {
            if (sender is not AggregatorWindow aggregatorWindow) return;

            aggregatorWindow.Activated -= this.OnAggregatorWindowActivated;
            aggregatorWindow.Closed -= this.OnAggregatorWindowClosed;
            this.LastActivatedWindows.Remove(aggregatorWindow);
        }

        /// <summary>
        /// Moves the window to the front, e.g. [A, B] becomes [B, A] when B is activated; removing
        /// first prevents duplicate entries.
        /// </summary>
        private void OnAggregatorWindowActivated(object? sender, EventArgs e)
        {
            if (sender is not AggregatorWindow aggregatorWindow) return;

            this.LastActivatedWindows.Remove(aggregatorWindow);
            this.LastActivatedWindows.Insert(0, aggregatorWindow);
        }

        /// <summary>
        /// True while at least one native picker started through AsyncExecuteFileSystemAction has
        /// not finished.
        /// </summary>
        protected bool IsSystemDialogOpened => systemDialogCount > 0;
        
        /// <summary>
        /// Shared by the open-file dialogs; returns local paths of the selected files, or null when
        /// the picker returns nothing.
        /// </summary>
        private string[]? ShowFileDialog(string title, string? initialFolder,
            Pair<string, string[]>[] filters, ITopLevelView? topLevelView, bool allowMultipleSelection = false)
        {
            return WatchDog.SkipHangDetection(Task.CurrentId, () =>
            {
                var files = Dispatcher.UIThread.ExecuteInUIThread(() =>
                {
                    // The view is cast to Control to find its top level, so it must be an Avalonia
                    // control.
                    var topLevel = TopLevel.GetTopLevel((Control)topLevelView!);
                    var suggestedStartLocation = GetSuggestedFileSystemDialogStartLocation(topLevel, initialFolder);
                    return AsyncExecuteFileSystemAction(() =>
                    {
                        var storageProvider = GetStorageProvider(topLevel!);
                        var filePickerOptions = new FilePickerOpenOptions
                        {
                            Title = title,
                            AllowMultiple = allowMultipleSelection,
                            SuggestedStartLocation = suggestedStartLocation,
                            FileTypeFilter = filters.Select(f => new FilePickerFileType(f.First)
                            {
                                Patterns = f.Second
                            }).ToArray()
                        };

                        return storageProvider.OpenFilePickerAsync(filePickerOptions);
                    });
                }).Result;

                return !files.IsNullOrEmpty() ? files.Select(x => x.Path.LocalPath).ToArray() : null;
            });
        }

        /// <summary>
        /// When every remaining window is a popup window, those popups are closed too; for instance
        /// two popups left alone after the last normal window closes are both closed. With no
        /// windows left, nothing happens.
        /// </summary>
        private void OnWindowClosed(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            var windows = Avalonia.Application.Current!.GetWindows();
            var popupWindows = windows.OfType<PopupWindow>().ToArray();
            if (windows.Count() == popupWindows.Length)
            {
                popupWindows.Apply(w => w.Close());
            }
        }

        /// <summary>
        /// Virtual so the storage provider used for pickers and start locations can be replaced.
        /// </summary>
        public virtual IStorageProvider GetStorageProvider(TopLevel topLevel) => topLevel.StorageProvider;

        private (IDialogView, InnerViewInterfaceType, IDialogConfiguration, WindowState?) SetupDialogWindowView<InnerViewInterfaceType>(
            ITopLevelView? topLevelView)
            where InnerViewInterfaceType : IWebView
        {
            // The top-level view must be of the extended type when given, since DialogWindow
            // receives it cast to that type.
            topLevelView?.MustBe<AbstractExtendedTopLevelView>();

            var dialogView = CreateView<IDialogView>();
            var innerView = dialogView.CreateInnerView<InnerViewInterfaceType>();

            var dialogConfiguration = ViewRegistry.GetDialogConfigurationFor<InnerViewInterfaceType>();

            WindowState? windowState = null;
            // Resizable dialogs reuse one WindowState per inner view type, keyed by full type name
            // and added to the settings on first use.
            if (dialogConfiguration.IsResizable())
            {
                var viewKey = typeof(InnerViewInterfaceType).FullName!;
                if (!Settings.Instance.DialogWindowStates.TryGetValue(viewKey, out windowState))
                {
                    windowState = new WindowState();
                    Settings.Instance.DialogWindowStates.Add(viewKey, windowState);
                }
            }

            return (dialogView, innerView, dialogConfiguration, windowState);
        }

        public void ShowTelemetryWatcher()
        {
            Dispatcher.UIThread.ExecuteInUIThread(TelemetryTracker.ShowTelemetryWindow);
        }

        /// <summary>
        /// Activates the first open dialog window whose Id matches; returns false when none
        /// matches.
        /// </summary>
        public bool TryActivateDialog(string id)
        {
            return Dispatcher.UIThread.ExecuteInUIThread(() =>
            {
                var shouldActivate = ((App)Avalonia.Application.Current!).GetWindows()
                    .OfType<DialogWindow>()
                    .FirstOrDefault(dialog => dialog.Id == id);
                shouldActivate?.Activate();
                return shouldActivate is not null;
            });
        }

        /// <summary>
        /// Used both as the Exception.Data key and its value to tag exceptions raised by web views.
        /// </summary>
        const string WebViewExceptionMarker = "WebViewException";

        /// <summary>
        /// Registers the loaded module with the watchdog under its key, with a callback that
        /// reports whether it is still loaded.
        /// </summary>
        private static void OnESpaceLoad(ESpace eSpace)
        {
            WatchDog.LoadElement(new LoadableElement(eSpace.Key, () => eSpace.IsLoaded));
        }

        private static void OnESpaceUnload()
        {
            WatchDog.UnloadElement();
        }
        
        /// <summary>
        /// The watchdog runs only with telemetry enabled, the feature provider initialized, and
        /// outside unit tests; the same check gates teardown.
        /// </summary>
        private bool ShouldRunWatchDog()
        {
            return SSTelemetry.Instance.TelemetryProvider.IsTelemetryEnabled &&
                   FeaturesProvider.IsInitialized &&
                   !Runtime.Instance.RunningUnitTests;
        }

        /// <summary>
        /// Starts the watchdog and connects its hang, recovery, leak and exception events to
        /// telemetry and logging; returns early when the watchdog must not run.
        /// </summary>
        private void TrySetupWatchDog()
        {
            if (!ShouldRunWatchDog())
            {
                return;
            }
            
            WatchDog.Start();
            ESpaceInstances.ESpaceLoad += OnESpaceLoad;
            ESpaceInstances.ESpaceUnload += _ => OnESpaceUnload();
            
            // Captured by both the Hanged and Resurrected handlers: a hang starts a "Hang"
            // activity and the next resurrection stops it, so a second hang before recovery
            // replaces the tracked activity.
            Activity? hangActivity = null;

            WatchDog.Hanged += (hangId, key, stacks, isSnapshot) =>
            {
                hangActivity = Providers.Instance.GetTracer().StartActivity("Hang");
                var threads = stacks
                    .Select(info => new Telemetry.Events.ThreadInfo()
                    {
                        Id = info.Id,
                        WaitingFor = info.WaitingFor, 
                        Stack = info.Stack
                    })
                    .ToArray();
                
                SSTelemetry.Hang.Hanged(hangId, key, threads, Runtime.Instance.IsProcessRunningElevated, isSnapshot);
            };
            WatchDog.Resurrected += hangId =>
            {
                SSTelemetry.Hang.Resurrected(hangId);

                hangActivity?.Stop();
            };
            WatchDog.MemoryLeaked += (leakedObjectsCount, leakedObjects, failureMessage) =>
            {
                var eventName = @"MemoryLeaks";
                var leakedParameters = new Telemetry.Data.TelemetryParameters
                {
                    { "LeakedObjectsCount", leakedObjectsCount },
                    { "LeakedObjects", leakedObjects },
                    { "Error", failureMessage }
                };

                SSTelemetry.Statistics.Generic(
                    eventName,
                    leakedParameters,
                    null,
                    null);
            };
            WatchDog.ExceptionTriggered += e =>
            {
                Providers.Instance.GetGeneralLogger().LogException(e, null);
            };
            
            // The UI thread probe posts an empty action at Background priority; its task completes
            // only once the UI thread has worked through higher-priority work. TaskId -1
            // identifies the UI thread element.
            WatchDog.SubscribeHangProbe(new SynchronizableElement { Id = "uithread", TaskId = -1 }, () => 
                Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Background).GetTask()
            );
            // Only dispatchers created after this point get probes; each probe posts an empty
            // action to the dispatcher's current frame.
            ContextualDispatcherEvents.ContextualDispatcherCreated += cd =>
            {
                WatchDog.SubscribeHangProbe(new ContextualDispatcherSynchronizableElement(cd), () => cd.Post(() => { }, cd.CurrentFrameId));
            };
            ContextualDispatcherEvents.ContextualDispatcherDisposed += cd =>         
            {
                // A new element with the dispatcher's current Id and TaskId equals the one
                // subscribed earlier, which lets the watchdog find and remove it.
                WatchDog.UnsubscribeHangProbe(new ContextualDispatcherSynchronizableElement(cd));
            };

            ServiceStudio.ProcessWatcher.ProcessAnalyser.ProcessAnalyser.ErrorOccurred += LogError;
        }
        
        /// <summary>
        /// Checks the run conditions again at stop time rather than remembering whether the
        /// watchdog was started.
        /// </summary>
        private void TryTeardownWatchDog()
        {
            if (ShouldRunWatchDog())
            {
                WatchDog.Stop();
            }
        }
        
        /// <summary>
        /// Errors from the process analyser are logged as exceptions with the message when an
        /// exception is given, otherwise as an error-level message.
        /// </summary>
        private void LogError(string message, Exception? exception)
        {
            if (exception != null)
            {
                Providers.Instance.GetGeneralLogger().LogException(exception, message);
            }
            else
            {
                Providers.Instance.GetGeneralLogger().Log(LogLevel.Error, message);
            }
        }
        
        /// <summary>
        /// Only absolute URIs are used; null, empty or relative folders give no start location, and
        /// the folder lookup is waited on synchronously.
        /// </summary>
        private IStorageFolder? GetSuggestedFileSystemDialogStartLocation(TopLevel? topLevel, string? initialFolder)
        {
            if (!Uri.TryCreate(initialFolder, UriKind.Absolute, out var resolution))
            {
                return null;
            }

            var storageProvider = GetStorageProvider(topLevel!);
            
            var suggestedStartLocation = storageProvider.TryGetFolderFromPathAsync(resolution).Result;

            return suggestedStartLocation;
        }

        /// <summary>
        /// The counter is raised before the action starts and lowered in finally, so it drops back
        /// even if the picker throws or is cancelled; Interlocked keeps updates atomic across
        /// threads.
        /// </summary>
        private async Task<T> AsyncExecuteFileSystemAction<T>(Func<Task<T>> action)
        {
            Interlocked.Increment(ref systemDialogCount);
            try
            {
                return await action();
            }
            finally
            {
                Interlocked.Decrement(ref systemDialogCount);
            }
        }

        /// <summary>
        /// Start sets Starting and waits for Started, which RunApplication's initialization sets.
        /// </summary>
        private enum AppStartStatus
        {
            NotStarted,
            Starting,
            Started
        }
        #endregion
    }
}
