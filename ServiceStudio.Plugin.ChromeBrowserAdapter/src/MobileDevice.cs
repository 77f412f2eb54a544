using BridaNia.Communication.Rest;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Debugger;
using static ServiceStudio.PluginAPI.Debugger.DebuggerAdapter;
using ServiceStudio.PluginAPI.Telemetry;
using SharpAdbClient.Exceptions;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Telemetry = ServiceStudio.PluginAPI.Telemetry.TelemetryParameters;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    /// <summary>
    /// Base for phone targets: subclasses supply device discovery and view attachment, while this
    /// class runs the dialogs, retries and telemetry around them.
    /// </summary>
    public abstract class MobileDevice : ChromeDevToolsProtocolClient, IBrowser, IScriptsExecutor, IProcessHandle
    {
        private const int OpenAppHelpId = 30133;
        protected const string ResourcesFolder = "ChromeBrowserAdapterResources";
        protected static readonly string BasePath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(MobileDevice)).Location);

        private const int AndroidDeviceSettingsHelpId = 30132;
        private const int IosDeviceSettingsHelpId = 30129;
        private const int AndroidConnectionTroubleshootHelpId = 30128;
        private const int IosConnectionTroubleshootHelpId = 30127;

        /// <summary>
        /// Timing pair meant for subclasses' device search: 2 s at 100 ms intervals is about 20
        /// polls.
        /// </summary>
        protected readonly TimeSpan FindDeviceTimeout = TimeSpan.FromSeconds(2);
        protected readonly TimeSpan FindDevicePolling = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Returns true once a device is reachable; called inside a wait dialog, so it must return
        /// rather than block forever.
        /// </summary>
        protected abstract bool FindDevice();
        /// <summary>
        /// Returns true once attached to a view accepted by validUrl. Telemetry goes through
        /// sendTelemetry so the caller can decide which event to send.
        /// </summary>
        protected abstract bool ConnectToView(Func<Uri, bool> validUrl, Action<string, Telemetry> sendTelemetry);

        /// <summary>
        /// There is no desktop window to expose for a phone, so the handle is always zero.
        /// </summary>
        public nint WindowHandle => IntPtr.Zero;
        public int ProcessId { get; }

        public MobileDevice(IRestService restService, ILoggingService loggingService, ITelemetryService telemetryService, int debuggingPort, TimeSpan? timeout)
            : base(restService, loggingService, telemetryService, debuggingPort, timeout)
        {
        }

        public override void EnableDeviceEmulation(bool isMobile, int width = 0, int height = 0, string userAgent = null)
        {
        }

        public string TempDir { get; }

        /// <summary>
        /// Returns Success, UserCanceled or Error. A non-ADB failure from the background search is
        /// rethrown instead of being mapped to a status.
        /// </summary>
        public ConnectionStatus TryAttachToBrowser(Func<Uri, bool> validUrl, CustomEventArgs e)
        {
            // In some situations we might be in the SS thread.
            // We won't block it from processing other events by using WorkspaceExtensions.ShowWaitDialog.

            bool success = false;
            // Repeats until a device is found or the user closes the troubleshooting dialog; there
            // is no retry limit.
            do
            {
                // Search for osrc device
                e.Workspace.ShowWaitDialog("Searching for device", () => success = FindDevice());
                LogMessage("Searching for device");

                // If device was not found show popup and try again later.
                if (success)
                {
                    // success is true here, so continue leaves the loop through its condition.
                    continue;
                }
                SendTelemetryEvent("TryAttachToBrowser.Problem", new Telemetry { { "desc", "device not found" } });

                // Device was not found, try again?
                LogMessage("Setting up connection to " + Name + " device");
                // The dialog returns true unless Try Again was pressed, so closing it any other
                // way cancels the attach.
                if (ShowTroubleShootDialog(e))
                {
                    SendTelemetryEvent("TryAttachToBrowser.Dialog", new Telemetry { { "dialog", "device not found" }, { "choice", "close" } });
                    return ConnectionStatus.UserCanceled;
                }
                SendTelemetryEvent("TryAttachToBrowser.Dialog", new Telemetry { { "dialog", "device not found" }, { "choice", "try again" } });
            } while (!success);


            var tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;

            // Placeholders that are replaced later. closeDialog is assigned by ShowOpenAppDialog,
            // and flushRecentTelemetryEvent by the sendTelemetry callback.
            Action closeDialog = () => { };
            Action flushRecentTelemetryEvent = () => { };

            // In some situations the webviews can take a fraction of a second to load, nothing to worry.
            // Before showing a popup asking for the user to open the app, 
            // we try to connect to a view quickly, and if we succeed we connect to it, no questions asked.
            Func<bool> tryConnectToView = () =>
            {
                // Returning true stops WaitFor, so cancelling the popup also ends the background
                // polling.
                if (token.IsCancellationRequested)
                {
                    LogMessage("While trying to connect to a view the SS popup was closed (operation canceled by the user).");
                    return true;
                }
                // Only the most recent event is kept, as a deferred action. It is sent once, after
                // a connection attempt succeeds, so failed polls add no telemetry noise.
                Action<string, Telemetry> sendTelemetry = (string eventName, Telemetry parameters) => flushRecentTelemetryEvent = () => SendTelemetryEvent(eventName, parameters);
                return ConnectToView(validUrl, sendTelemetry);
            };
            try
            {
                // A short first attempt lets an app that is already open connect without the
                // waiting popup ever appearing.
                if (Extensions.WaitFor(tryConnectToView, TimeSpan.FromMilliseconds(500), TimeSpan.FromSeconds(1)))
                {
                    flushRecentTelemetryEvent();
                    // The app is already opened.
                    LogMessage("Quick search for a webview before showing popup ended with success.");
                    return ConnectionStatus.Success;
                }
            }
            catch (AdbException e1)
            {
                loggingService.LogException(e1, "[Debugger] Connection to view failed: " + e1.Message);
                LogMessage("Connection to view failed: " + e1.Message);
                // ADB failures mean the phone cannot be reached, so this reports Error instead of
                // showing a popup that would never succeed.
                return ConnectionStatus.Error;
            }

            // Written by the background task and read after the modal dialog returns.
            Exception tryConnectToViewTaskException = null;

            // We start a task that periodically will try to search for a webview while the popup is displayed.
            Task tryConnectToViewTask = new Task(() =>
            {
                try
                {
                    // TimeSpan.MaxValue means the search only ends by success, by cancellation
                    // through the token check, or by an exception.
                    Extensions.WaitFor(tryConnectToView, TimeSpan.FromMilliseconds(500), TimeSpan.MaxValue);
                    // Sends the deferred event recorded by the successful attempt. On cancellation
                    // nothing was recorded, so the no-op runs.
                    flushRecentTelemetryEvent();
                }
                catch (Exception e2)
                {
                    tryConnectToViewTaskException = e2;
                }
            }, token);

            // The continuation waits 1 s before closing the popup, then calls closeDialog, which
            // marks the dialog as not cancelled.
            tryConnectToViewTask.ContinueWith(t => Task.Delay(1000).ContinueWith(_ =>
                {
                    closeDialog();
                    LogMessage("Webview was found.");
                }), token);

            // Started only after closeDialog's continuation is wired, so a fast success cannot
            // miss it.
            tryConnectToViewTask.Start();
            LogMessage("Started task that will search in background for a webview.");

            DateTime before = DateTime.UtcNow;
            SendTelemetryEvent("TryAttachToBrowser.Dialog", new Telemetry { { "dialog", "waiting for app" } });
            // This blocks while the dialog is modal. It returns true when the user closed the
            // dialog and false when the found webview closed it.
            if (ShowOpenAppDialog(e, ref closeDialog))
            {
                SendTelemetryEvent("TryAttachToBrowser.Dialog", new Telemetry { { "dialog", "waiting for app" }, { "choice", "cancel" }, { "took", (DateTime.UtcNow - before).TotalMilliseconds } });
                // Cancelling makes the still-running poll return true on its next attempt and
                // stop.
                tokenSource.Cancel();
            }

            if (tryConnectToViewTaskException != null)
            {
                // Something happened in the try connect to a webview and we couldn't handle it like it was an "unreachable" webview. It's Bad News.
                LogMessage("Connection to view failed: " + tryConnectToViewTaskException.Message);
                loggingService.LogException(tryConnectToViewTaskException, "[Debugger] Connection to view failed: " + tryConnectToViewTaskException.Message);

                return tryConnectToViewTaskException switch
                {
                    AdbException _ => ConnectionStatus.Error, // Can't talk to the phone, running in a VM that doesn't support webviews, etc.
                    _ => throw tryConnectToViewTaskException // Something else, we can't handle this.
                };
            }

            try
            {
                // The token is cancelled only after a user close, so an uncancelled token here
                // means the webview was found.
                return token.IsCancellationRequested ? ConnectionStatus.UserCanceled : ConnectionStatus.Success;
            }
            catch (Exception)
            {
                // The user could have closed the webview using the X button so send back "UserCanceled" to the runtime to handle this case
                // It's hard to prevent this since the popup can be closed independently of the runtime debugging cancelling the open operation.
                // If cancel the popup ourselves by an Action then we can't detect if the user closed it or we closed it in another situation.
                return ConnectionStatus.UserCanceled;
            }
        }

        /// <summary>
        /// Resources sit in a fixed folder next to this assembly; for example "x.js" becomes
        /// BasePath/ChromeBrowserAdapterResources/x.js.
        /// </summary>
        protected static string GetResourcePath(string path)
        {
            return Path.Combine(Path.Combine(BasePath, ResourcesFolder), path);
        }

        /// <summary>
        /// Only ConnectionLost and BrowserTimeout have text. Any other id throws, so a new id needs
        /// a case added here.
        /// </summary>
        protected override ErrorMessage GetBrowserMessage(BrowserErrorMessageId msgId)
        {
            switch (msgId)
            {
                case BrowserErrorMessageId.ConnectionLost:
                    return new ErrorMessage()
                    {
                        Id = msgId.ToString(),
                        Detail = $"The connection to the {Name} device was lost. Please start a new debug session.",
                        Description = "To prevent this error, do not close the application being used for debugging."
                    };

                case BrowserErrorMessageId.BrowserTimeout:
                    return new ErrorMessage()
                    {
                        Id = msgId.ToString(),
                        Detail = $"The {Name} device used for client-side debugging is unresponsive.",
                        Description = "If the problem persists, close all applications and try again."
                    };
            }
            throw new InvalidOperationException("Missing case for browser messages.");
        }

        /// <summary>
        /// Returns true when the user closed the dialog. closeDialog is replaced so other threads
        /// can close it and mark it as not cancelled.
        /// </summary>
        private bool ShowOpenAppDialog(CustomEventArgs e, ref Action closeDialog)
        {
            bool userCanceled = false;

            var view = new OpenApp()
            {
                Width = 350,
                Height = 250
            };

            view.OpenHelp += () => e.Workspace.OpenDocumentation(OpenAppHelpId);

            closeDialog = () =>
            {
                userCanceled = false;
                view.Close();
            };

            // Defaults to cancelled before the modal call, so a close through the window's own
            // controls counts as the user cancelling.
            userCanceled = true;

            // Ideally the modal popup should only grab the focus of the inner container that has the logic but not the file menu. 
            // This possibly lead to other bugs (for example when service studio needs to log the user out and a popup is on top).
            e.Workspace.ShowDialog(view, "OpenApp", "Waiting for application");

            return userCanceled;
        }

        private bool ShowTroubleShootDialog(CustomEventArgs e)
        {
            // Starts as cancelled; only Try Again clears it, so the Cancel button and closing the
            // window both cancel.
            bool userCanceled = true;

            bool android = this is AndroidDevice;

            DeviceType deviceType = this is AndroidDevice ? DeviceType.Android : DeviceType.IOS;
            SystemOS systemOS = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? SystemOS.Windows : SystemOS.Mac;

            var view = new TroubleshootDeviceNotFound()
            {
                Width = android || systemOS == SystemOS.Mac ? 670 : 890,
                Height = 385,
                DeviceType = deviceType,
                SystemOS = systemOS
            };

            view.Help += (HelpType helpType) => OnTroubleshootDeviceHelp(helpType, deviceType, e);

            view.TryAgain += () =>
            {
                userCanceled = false;
                view.Close();
            };

            view.Cancel += () => view.Close();

            e.Workspace.ShowDialog(view, "TroubleshootDeviceNotFound", "Setting up connection to your " + (deviceType == DeviceType.Android ? "Android" : "iOS") + " device");

            return userCanceled;
        }

        /// <summary>
        /// Any help type or device type without a case opens nothing.
        /// </summary>
        private void OnTroubleshootDeviceHelp(HelpType helpType, DeviceType deviceType, CustomEventArgs e)
        {
            switch (helpType)
            {
                case HelpType.DeviceSettings:
                    switch (deviceType)
                    {
                        case DeviceType.Android:
                            e.Workspace.OpenDocumentation(AndroidDeviceSettingsHelpId);
                            break;
                        case DeviceType.IOS:
                            e.Workspace.OpenDocumentation(IosDeviceSettingsHelpId);
                            break;
                    }
                    break;
                case HelpType.ConnectionTroubleshoot:
                    switch (deviceType)
                    {
                        case DeviceType.Android:
                            e.Workspace.OpenDocumentation(AndroidConnectionTroubleshootHelpId);
                            break;
                        case DeviceType.IOS:
                            e.Workspace.OpenDocumentation(IosConnectionTroubleshootHelpId);
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
