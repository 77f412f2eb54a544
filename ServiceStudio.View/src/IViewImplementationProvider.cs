/*
 * Contract for the platform layer behind the views. It raises application-level events for about,
 * preferences, quit, shutdown and exit. It creates aggregator windows, dialog windows, popups,
 * views and view-bound lists, and wraps the clipboard, file and folder dialogs, focus and screen
 * queries. It gathers crash and feedback data and has Start, RunApplication and Stop to drive the
 * application. IsMock reports whether the provider is a mock.
 */
using ServiceStudio.CopyPaste;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using System.Security.Principal;
using ServiceStudio.Model;
using Avalonia.Controls;

namespace ServiceStudio.View
{
    public interface IViewImplementationProvider
    {
        bool IsMock { get; }

        event Action AboutRequested;
        event Action PreferencesRequested;
        event Action QuitApplicationRequested;
        /// <summary>
        /// Shutdown has separate requested and cancelled events, so a request alone does not mean
        /// the shutdown went ahead.
        /// </summary>
        event Action ShutdownRequested;
        event Action ShutdownCancelled;

        event Action Exit;

        AppliedTheme AppliedTheme { get; }
        IAggregatorWindowView LastActivatedWindow { get; }

        /// <summary>
        /// Windows that can be considered as activated after LastActivatedWindow, because they are waiting for them to be closed.
        /// E.g: Windows D, C and B want to be activated after A, because this one is waiting for them to be closed
        /// E.g: A &lt; B &lt; C &lt; D
        /// </summary>
        List<IAggregatorWindowView> LastActivatedWindows { get; }

        DragInfo ObjectBeingDragged { get; }

        /// <summary>
        /// Builds a top-level aggregator window from a UserSettings window state.
        /// </summary>
        IAggregatorWindowView CreateAggregatorWindow(ServiceStudio.UserSettings.WindowState windowState);

        /// <summary>
        /// Wraps a ViewHost in a dialog window for the given top-level view. The title and the
        /// telemetry window id are passed with it.
        /// </summary>
        IDialogWindowView CreateDialogWindowView(ITopLevelView topLevelView, ViewHost viewHost, string windowTitle, string telemetryWindowId);

        (IDialogWindowView view, IDialogView innerView, InnerViewInterfaceType innerViewAsInterface) CreateDialogWindowView<InnerViewInterfaceType>(ITopLevelView topLevelView, 
                                                                                                                                                          string windowTitle,
                                                                                                                                                          string? dialogWindowId = null)
                                                                                                                                                          where InnerViewInterfaceType : IWebView;

        /// <summary>
        /// Async counterpart of the generic dialog factory. It returns the same view, inner view
        /// and typed inner view, but its optional argument is a telemetry label fallback rather
        /// than a dialog window id.
        /// </summary>
        System.Threading.Tasks.Task<(IDialogWindowView view, IDialogView innerView, InnerViewInterfaceType innerViewAsInterface)> CreateDialogWindowViewAsync<InnerViewInterfaceType>(ITopLevelView topLevelView,
                                                                                                                                                                                               string windowTitle,
                                                                                                                                                                                               string? telemetryLabelFallback = null)
                                                                                                                                                                                               where InnerViewInterfaceType : IWebView;

        (IGuidedTourDialogWindowView view, IDialogView innerView, IGuidedTourView innerViewAsInterface) CreateGuidedTourDialogWindowView(ITopLevelView topLevelView, string windowTitle);

        /// <summary>
        /// Type here is the name of a generic parameter, not System.Type. IViewBoundList uses the
        /// same name.
        /// </summary>
        IViewBoundList<Type> CreateListBindableToView<Type>();

        ViewInterfaceType CreateView<ViewInterfaceType>() where ViewInterfaceType : IWebView;

        IClipboard ClipboardManager { get; }
        ClipboardImplementation ClipboardImplementation { get; }

        bool CurrentThreadIsUIThread();

        void DeleteSubmitFeedbackViewFiles();

        /// <summary>
        /// Returns the operation's own result, typed by ReturnType, and takes the top-level view
        /// the operation is tied to.
        /// </summary>
        ReturnType DoSlowOperation<ReturnType>(ITopLevelView topLevelView, Func<ReturnType> operation);

        void ExitApplication(int exitCode);

        IntPtr GetActiveWindow();

        /// <summary>
        /// Each feedback entry pairs a string with a byte array. DeleteSubmitFeedbackViewFiles
        /// removes the view files.
        /// </summary>
        IEnumerable<Pair<string, byte[]>> GetSubmitFeedbackDumpFiles();

        IEnumerable<Pair<string, byte[]>> GetSubmitFeedbackViewFiles();

        /// <summary>
        /// isShuttingDown defaults to false and lets callers flag exceptions seen during shutdown.
        /// </summary>
        CrashExperience GetViewCrashExperience(Exception e, bool isShuttingDown = false);

        ExceptionType GetViewExceptionType(Exception e);
        IEnumerable<Pair<SystemProperties, string>> GetViewSpecificSystemProperties();

        /// <summary>
        /// There are two overloads. One hosts a ViewHost and the other an inner web view with
        /// optional telemetry area and label. Both place the popup at int left and top coordinates
        /// and take an optional close callback.
        /// </summary>
        IPopup OpenPopup(ViewHost viewHost, IView targetView, int left, int top, Action onClose = null);
        IPopup OpenPopup(IWebView innerView, IView targetView, int left, int top, Action onClose = null, string telemetryArea = null, string telemetryLabel = null);

        void RunApplication(IApplication app);

        void SetFocusOnServiceStudio();

        void SetFocusOnWindow(IProcessHandle processHandle);

        void ShowNativeErrorMessageWindow(string title, string message);

        /// <summary>
        /// The file dialogs take filters as pairs of a string and a string array, plus a top-level
        /// view. The single-file forms return a string and the multiple form returns a string
        /// array.
        /// </summary>
        string ShowOpenFileDialog(string title, string initialFolder, string initialFilename, Pair<string, string[]>[] filters, ITopLevelView topLevelView);

        string[] ShowOpenMultipleFileDialog(string title, string initialFolder, string initialFilename, Pair<string, string[]>[] filters, ITopLevelView topLevelView);

        string ShowSaveFileDialog(string title, string initialFolder, string initialFilename, Pair<string, string[]>[] filters, ITopLevelView topLevelView);

        string ShowSelectFolderDialog(string title, string initialFolder, ITopLevelView topLevelView);

        void Start();

        void Stop();

        void ShowTelemetryWatcher();

        /// <summary>
        /// The bool result reports whether a dialog with that id was activated.
        /// </summary>
        bool TryActivateDialog(string id);
        
        Screens GetScreens();
    }
}
