using System;
using System.Threading.Tasks;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.Notifications;
using ServiceStudio.Presenter.NotificationsService.Sound;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.View.Notifications;

namespace ServiceStudio.Mcp.Host
{
    //Bridges the Configure AI Agent dialog events to the MCP server host.
    public static class ConfigureAiAgentProvider
    {
        internal const string DialogId = "ConfigureAiAgentDialogId";
        internal const string DialogTitle = "MCP Server";

        // Telemetry event names for the Configure AI Agent dialog. Every in-page
        // action emits one event.
        internal const string TelemetryOpen = "ConfigureAIAgent.Open";
        internal const string TelemetryCopyUrl = "ConfigureAIAgent.CopyUrl";
        internal const string TelemetryStartServer = "ConfigureAIAgent.StartServer";
        internal const string TelemetryStopServer = "ConfigureAIAgent.StopServer";
        internal const string TelemetryAutoStartEnabled = "ConfigureAIAgent.AutoStartEnabled";
        internal const string TelemetryAutoStartDisabled = "ConfigureAIAgent.AutoStartDisabled";
        internal const string TelemetryDone = "ConfigureAIAgent.Done";
        internal const string TelemetrySetUpAgent = "ConfigureAIAgent.SetUpAgent";
        internal const string TelemetryAutoMergeAndPublishAllowed = "ConfigureAIAgent.AutoMergeAndPublishAllowed";
        internal const string TelemetryAutoMergeAndPublishBlocked = "ConfigureAIAgent.AutoMergeAndPublishBlocked";

        // Help-link source strings, one per link so help-telemetry attributes each click to
        // the button it came from.
        internal const string HelpSource = "MCP Server Configuration Help Button";
        internal const string SetUpAgentHelpSource = "MCP Server Configuration Set Up Your Agent Link";
        internal const string SetUpAgentUrl = "https://help.vendor.example/redirect?g=9fefed39-c894-483b-b625-0c88caf81f51";
        internal const string AutoStartEnabledNotificationTitle = "Auto-start on";
        internal const string AutoStartDisabledNotificationTitle = "Auto-start off";
        internal const string AutoStartToggledNotificationMessage = "Saved. No Apply needed.";
        internal const string AutoMergeAndPublishWarningTitle = "Automatically merge and publish";
        internal const string AutoMergeAndPublishWarningMessage = "Manual work in an open module can be overwritten without a compare and merge.";
        internal const string ServerStartedNotificationTitle = "MCP server started";
        internal const string ServerStoppedNotificationTitle = "MCP server stopped";
        internal const string ServerStoppedNotificationMessage = "Connected agents lost access.";

        internal static string ServerStartedNotificationMessage(string port)
            => "Listening on 127.0.0.1:" + port;

        public static void Show(ITopLevelPresenter presenter)
        {
            //Focus an already-open dialog rather than stacking a duplicate.
            if (ServiceStudio.View.ViewImplementationProvider.Instance.TryActivateDialog(DialogId))
                return;

            var (dialog, view, dialogContent) = presenter.CreateDialog<IConfigureAiAgentView>(DialogId, DialogTitle);
            view.Type = DialogType.ConfigureAiAgent;

            ApplyPropsToView(presenter, dialogContent, dialog);
            dialog.Display();
            SSTelemetry.SystemEvent.Generic(TelemetryOpen);
        }

        // Lazily host the transport using Studio's own communications provider.
        private static McpServerHost EnsureHost(ITopLevelPresenter presenter)
            => McpServerHost.CreateAndAttach(presenter.ServerCommunicationsProvider);

        // Wires every dialog-JS event to the host and pushes the initial server state (port +
        // running) into the page.
        internal static void ApplyPropsToView(ITopLevelPresenter presenter, IConfigureAiAgentView view, IDialogPresenter dialog)
        {
            view.CopyUrlClicked += OnCopyUrl;
            view.StartServerClicked += (port) => OnStartServer(presenter, view, port);
            view.StopServerClicked += () => OnStopServer(presenter, view);
            view.DoneClicked += () => OnDoneClicked(dialog);
            view.HelpClicked += () => OnHelpClicked(presenter);
            view.SetUpAgentClicked += () => OnSetUpAgentClicked(presenter);
            view.AutoStartToggled += (enabled) => OnAutoStartToggled(presenter, enabled);
            view.AutoMergeAndPublishSelected += (allowed) => OnWritePermissionSelected(presenter, allowed);
            // Read and write timeouts share the same validation and differ only in which setting
            // the callback writes.
            view.ReadTimeoutChanged += (seconds) => OnTimeoutChanged(seconds, value => Settings.Instance.McpOmlToolReadTimeoutInSeconds = value);
            view.WriteTimeoutChanged += (seconds) => OnTimeoutChanged(seconds, value => Settings.Instance.McpOmlToolWriteTimeoutInSeconds = value);

            view.Load();

            view.UrlTemplate = McpServerHost.UrlTemplate;
            view.MinPort = McpServerHost.MinConfigurablePort.ToString();
            view.MaxPort = McpServerHost.MaxConfigurablePort.ToString();
            // Must match the lower bound enforced in OnTimeoutChanged.
            view.MinTimeout = 1.ToString();
            view.ReadTimeout = Settings.Instance.McpOmlToolReadTimeoutInSeconds.ToString();
            view.WriteTimeout = Settings.Instance.McpOmlToolWriteTimeoutInSeconds.ToString();

            var (isRunning, port) = GetServerState();
            view.Port = port;
            view.ConfiguredPort = McpServerHost.ConfiguredPort.ToString();
            view.IsRunning = isRunning;
            view.AutoStartEnabled = Settings.Instance.McpAutoStartEnabled;
            view.AutoMergeAndPublishAllowed = Settings.Instance.McpAutoMergeAndPublishAllowed;
        }

        // Auto-start is only saved as a setting; it does not restart the transport. The
        // notification confirms the save.
        private static void OnAutoStartToggled(ITopLevelPresenter presenter, bool enabled)
        {
            Settings.Instance.McpAutoStartEnabled = enabled;
            SSTelemetry.SystemEvent.Generic(enabled ? TelemetryAutoStartEnabled : TelemetryAutoStartDisabled);
            Notify(
                presenter,
                enabled ? AutoStartEnabledNotificationTitle : AutoStartDisabledNotificationTitle,
                AutoStartToggledNotificationMessage,
                enabled
                    ? "ServiceStudio.WebViewImplementation.Framework/Framework/Icons/Tick.png"
                    : "ServiceStudio.WebViewImplementation.Framework/Framework/Icons/Info.png"
            );
        }

        // Shows a notification owned by and displayed in the presenter's window.
        private static void Notify(ITopLevelPresenter presenter, string title, string message, string icon)
        {
            NotificationsManager.Instance.Notify(
                new Notification
                {
                    OwnerId = presenter.Id,
                    DisplayInOwnerId = presenter.Id,
                    Title = title,
                    Message = message,
                    Icon = icon,
                    Duration = NotificationDuration.Default,
                }
            );
        }

        // Granting this permission warns the user that manual work in an open module can be
        // overwritten without a compare and merge. Turning it off shows no warning.
        private static void OnWritePermissionSelected(ITopLevelPresenter presenter, bool allowed)
        {
            // The setting is saved and logged before the warning, so a failure while notifying
            // does not undo the save.
            Settings.Instance.McpAutoMergeAndPublishAllowed = allowed;
            SSTelemetry.SystemEvent.Generic(allowed ? TelemetryAutoMergeAndPublishAllowed : TelemetryAutoMergeAndPublishBlocked);
            if (!allowed)
                return;

            Notify(presenter, AutoMergeAndPublishWarningTitle, AutoMergeAndPublishWarningMessage,
                "ServiceStudio.Presenter/Images/Error.png");
        }

        // A non-numeric or non-positive entry is just not persisted.
        private static void OnTimeoutChanged(string seconds, Action<int> save)
        {
            // Timeouts below 1 second are rejected, which matches MinTimeout on the view. Input
            // like "0", "-5" or "abc" leaves the saved value unchanged.
            if (int.TryParse(seconds, out int value) && value >= 1)
                save(value);
        }

        private static void OnCopyUrl(string url)
        {
            // The URL is copied exactly as the page sends it and is not rebuilt from the host
            // state.
            Runtime.Instance.CopyToClipboard(null, url, null);
            SSTelemetry.SystemEvent.Generic(TelemetryCopyUrl);
        }

        private static void OnStartServer(ITopLevelPresenter presenter, IConfigureAiAgentView view, string port)
        {
            // The port comes from the page as text. Range checking against MinPort and MaxPort is
            // left to the page and the host.
            if (!int.TryParse(port, out int portNumber))
            {
                //A non-integer port is recorded as a failure and the start is skipped.
                McpTelemetry.LogFailure(TelemetryStartServer, nameof(ConfigureAiAgentProvider),
                    new FormatException("MCP server start requested with a non-integer port."));
                return;
            }

            // The host is only created on the first start request. Stop below never creates one
            // and does nothing when there is no host.
            RunAndRefresh(EnsureHost(presenter).RequestStartAsync(portNumber),
                TelemetryStartServer, presenter, view, isStarting: true);
        }

        private static void OnStopServer(ITopLevelPresenter presenter, IConfigureAiAgentView view)
        {
            McpServerHost host = McpServerHost.Current;
            // Without a running host there is nothing to stop, so no telemetry event or
            // notification is produced.
            if (host == null)
                return;

            RunAndRefresh(host.RequestStopAsync(), TelemetryStopServer, presenter, view, isStarting: false);
        }

        private static void OnDoneClicked(IDialogPresenter dialog)
        {
            // The dialog is closed before the event is logged, so a telemetry failure cannot keep
            // it open.
            dialog.Close();
            SSTelemetry.SystemEvent.Generic(TelemetryDone);
        }

        private static void OnHelpClicked(ITopLevelPresenter presenter)
        {
            HelpCommands.ShowHelpTopic(presenter, 30803, HelpSource);
        }

        // Same help gateway the Help button uses; SetUpAgentHelpSource attributes the open to
        // this link instead of the Help button.
        private static void OnSetUpAgentClicked(ITopLevelPresenter presenter)
        {
            SSTelemetry.SystemEvent.Generic(TelemetrySetUpAgent);
            HelpCommands.ShowHelpTopic(presenter, SetUpAgentUrl, SetUpAgentHelpSource);
        }

        // Runs a transport operation off the JS thread and re-reads the authoritative state on
        // the presenter's own thread, so the view updates stay on their rightful thread.
        // Pass isStarting for a start/stop and only push a toast when the transition succeeded.
        // No failure toast: the server-state area goes back to "stopped" and the telemetry
        // failure event is the only breadcrumb.
        private static void RunAndRefresh(System.Threading.Tasks.Task task, string telemetryLabel,
            ITopLevelPresenter presenter, IConfigureAiAgentView view, bool isStarting)
        {
            // The continuation runs on the default scheduler, never on the JS thread. It runs
            // whether the task faulted or not, so the view is always refreshed after a start or
            // stop attempt.
            task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                    McpTelemetry.LogFailure(telemetryLabel, nameof(ConfigureAiAgentProvider), t.Exception!.GetBaseException());

                // View updates and notifications must run on the presenter's thread. This call
                // blocks the pool thread until they finish and is not retried if it fails.
                presenter.ExecuteInContext(() =>
                {
                    RefreshServerState(view);
                    NotifyServerStateChanged(presenter, isStarting);
                }, executeSynchronously: true, executeWhenTopLevelIsIdle: false);
            }, System.Threading.Tasks.TaskScheduler.Default);

            // The event is logged as soon as the request is issued, before the task completes, so
            // it records the attempt and not the result.
            SSTelemetry.SystemEvent.Generic(telemetryLabel);
        }

        // Success toasts for start/stop, keyed on the actual transport state rather than just the
        // task succeeding.
        private static void NotifyServerStateChanged(ITopLevelPresenter presenter, bool isStarting)
        {
            var (isRunning, port) = GetServerState();
            NotifyServerStateChanged(presenter, isStarting, isRunning, port);
        }

        internal static void NotifyServerStateChanged(ITopLevelPresenter presenter, bool isStarting, bool isRunning, string port)
        {
            // A start that left the server stopped, or a stop that left it running, shows no
            // notification. For example, isStarting true with isRunning false returns here.
            if (isStarting != isRunning)
                return; //Operation did not take effect.

            if (isRunning)
                Notify(presenter, ServerStartedNotificationTitle, ServerStartedNotificationMessage(port), "ServiceStudio.WebViewImplementation.Framework/Framework/Icons/Tick.png");
            else
                Notify(presenter, ServerStoppedNotificationTitle, ServerStoppedNotificationMessage, "ServiceStudio.WebViewImplementation.Framework/Framework/Icons/Info.png");
        }

        private static void RefreshServerState(IConfigureAiAgentView view)
        {
            var (isRunning, port) = GetServerState();
            view.SetServerState(isRunning, port, McpServerHost.ConfiguredPort.ToString());
        }

        private static (bool isRunning, string port) GetServerState()
        {
            McpServerHost host = McpServerHost.Current;
            // A missing host counts as not running, so the dialog shows the stopped state before
            // any server has been created.
            bool isRunning = host?.IsRunning == true;
            //The port the server is actually bound to, falling back to the configured one.
            string port = (isRunning ? host!.BoundPort : McpServerHost.ConfiguredPort).ToString();
            return (isRunning, port);
        }
    }
}
