/*
 * Detects one iOS device through an external ios_webkit_debug_proxy process, connects to the
 * single app webview session whose URL the caller accepts, and navigates it for debugging.
 * FindDevice starts or reuses the proxy, waits for its output and its HTTP device list, and
 * ConnectToView then picks a session on the debugging port. Once a Target.targetCreated event
 * supplies a page target id, GetCommand wraps outgoing commands in Target.sendMessageToTarget and
 * GetCommandResult and OnEventReceived unwrap the replies. NavigateTo either uses the base
 * Page.navigate path or sets location.href through Runtime.evaluate, also switching mid-attach
 * when Page.navigate is reported as not found. The proxy process, its output and the ports are
 * static and shared by all instances, while target and navigation state belongs to each instance
 * and is cleared on Connect and Disconnect.
 */
using BridaNia.Communication.Rest;
using ServiceStudio.Plugin.ChromeBrowserAdapter.iOS;
using ServiceStudio.Plugin.ChromeBrowserAdapter.Requests;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Telemetry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using static System.Runtime.InteropServices.RuntimeInformation;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    public class IosDevice : MobileDevice
    {
        /// <summary>
        /// Resolves the proxy executable: the bundled .exe on Windows, or the bundled Mac binary
        /// only on macOS with the feature flag on. Any other case throws NotSupportedException when
        /// FindDevice needs to start a proxy.
        /// </summary>
        protected virtual string iOSProxyProcessName
        {
            get
            {
                if (IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                {
                    return GetResourcePath("iOS_WebKit_Debug_Proxy/ios_webkit_debug_proxy.exe");
                }
                if (WorkspaceProvider.Features.IsFeatureEnabled("40ad0088-7eea-5657-9051-d99bd133295a") && IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
                {
                    return GetResourcePath("iOS_WebKit_Debug_Proxy_for_mac/ios_webkit_debug_proxy");
                }
                throw new NotSupportedException("Debugging using iOS");
            }
        }
        public override string Name => "iOS";

        /// <summary>
        /// Looks up a running proxy only while the static field is null; FindProxy may return null,
        /// so the lookup repeats on every access until a process is found or FindDevice starts one.
        /// </summary>
        private Process Proxy
        {
            get
            {
                if (proxy == null)
                {
                    proxy = FindProxy();
                    LogMessage("iOS proxy was found, the process id is: " + proxy?.Id);
                }
                return proxy;
            }
        }

        /// <summary>
        /// Used by GetCommand, which polls every 10 ms for up to 100 ms for a page target id before
        /// each command.
        /// </summary>
        protected readonly TimeSpan TargetCommunicationTimeout = TimeSpan.FromMilliseconds(100);
        protected readonly TimeSpan TargetCommunicationPolling = TimeSpan.FromMilliseconds(10);

        /// <summary>
        /// Every instance shares lastDebuggingPort: the first records the DebuggingPort set by the
        /// base constructor, and later instances overwrite theirs with it, so an already running
        /// proxy configured for that port stays usable.
        /// </summary>
        public IosDevice(IRestService restService, ILoggingService loggingService = null, ITelemetryService telemetryService = null, int debuggingPort = 0, Nullable<TimeSpan> timeout = null) : base(restService, loggingService, telemetryService, debuggingPort, timeout)
        {
            if (lastDebuggingPort == 0)
            {
                lastDebuggingPort = DebuggingPort;
            }
            else
            {
                DebuggingPort = lastDebuggingPort;
            }
        }

        private const string CouldNotConnectToWebViewErrorMessage = "[Debugger] Could not connect to a webview";
        /// <summary>
        /// {0} is the devices list port and {1} the debugging port, given as a one-port range;
        /// devices port 9221 and debugging port 9222 yield "-c null:9221,:9222-9222".
        /// </summary>
        private const string ProxyArgs = " --no-frontend --no-buffer -c null:{0},:{1}-{1}";
        private const int DefaultDevicesListPort = 9221;
        private static int lastDebuggingPort = 0;
        /// <summary>
        /// Collects all proxy standard output, concatenated without separators; FindDevice searches
        /// it for "listing" and "connected", and it is emptied whenever the proxy is killed or not
        /// found.
        /// </summary>
        private static string proxyLog = string.Empty;
        private static int devicesListPort = 0;
        /// <summary>
        /// False after the first FindDevice call, so each retry restarts the proxy to get fresh
        /// output.
        /// </summary>
        private bool initialTry = true;
        private static Process proxy = null;
        private string usedScheme = null;
        private bool targetCommunicationScheme = false;
        private string pageTargetId = null;
        /// <summary>
        /// These labels are recorded in attach telemetry to show which navigation path was used.
        /// </summary>
        private const string NavigateStrategyPageNavigate = "page.navigate";
        private const string NavigateStrategyRuntimeEvaluate = "runtime.evaluate";
        private static bool IsIOS26AttachFixEnabled => ServiceStudio.PluginAPI.WorkspaceProvider.Features.IsFeatureEnabled("e71d76d8-c464-50eb-99ef-cff31f4c8f3a");
        private bool hasFrameTargets = false;
        private Uri pendingNavigateUrl = null;
        private bool runtimeEvaluateFallbackTriggered;
        private string navigateStrategyUsed = null;
        private DateTime? attachStartedUtc = null;
        private TaskCompletionSource<bool> navigationWaitTask = null;

        /// <summary>
        /// Returns true only when the proxy reports readiness, its /json list holds exactly one
        /// device, and its output mentions "connected", each step bounded by FindDeviceTimeout.
        /// </summary>
        protected override bool FindDevice()
        {
            // At an additional attempt ensures the proxy output is verified for device detection
            if (!initialTry)
            {
                KillProxy();
            }
            initialTry = false;

            if (devicesListPort == 0)
            {
                // Picks the devices list port once, from the default 9221, if no earlier instance
                // chose one.
                devicesListPort = ChromeDevToolsProtocolClient.GetFreeNetworkPort(DefaultDevicesListPort);
            }

            if (Proxy == null)
            {
                // Run iOS proxy command
                string proxyExe = iOSProxyProcessName;

                // Defensive double check in case some other port was choosen meanwhile
                devicesListPort = ChromeDevToolsProtocolClient.GetFreeNetworkPort(DefaultDevicesListPort);
                // Both ports sharing a value would make the proxy's two listeners clash, so a new
                // port is requested starting above the debugging port.
                if (devicesListPort == DebuggingPort)
                {
                    // Demand at least one port above debugging port
                    devicesListPort = ChromeDevToolsProtocolClient.GetFreeNetworkPort(DebuggingPort + 1);
                }

                string args = string.Format(ProxyArgs, devicesListPort, DebuggingPort);
                LogMessage("Proxy args: " + args);

                proxy = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = proxyExe,
                        Arguments = args,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardOutput = true
                    }
                };

                // Runs on the output reader thread for each line; e.Data can be null at end of
                // stream, which concatenation turns into nothing added.
                proxy.OutputDataReceived += (s, e) =>
                {
                    proxyLog += e.Data;
                    LogMessage("Proxy output: " + e.Data);
                };

                proxy.Start();
                // Without this call OutputDataReceived never fires, and it works only because
                // RedirectStandardOutput is true.
                proxy.BeginOutputReadLine();
                LogMessage("iOS proxy started, the process id is: " + proxy?.Id);
                // Records the port the proxy was launched with so instances created later reuse
                // it.
                lastDebuggingPort = DebuggingPort;
            }

            // Readiness is judged by "listing" anywhere in the accumulated output, compared
            // case-insensitively.
            bool deviceFound = Extensions.WaitFor(() => proxyLog.ToLowerInvariant().Contains("listing"), FindDevicePolling, FindDeviceTimeout);
            if (!deviceFound)
            {
                SendTelemetryEvent("FindDevice.Problem",
                                   new TelemetryParameters
                                   {
                                       { "desc", "proxy didn't start" }, {
                                       "exited", proxy.HasExited }, {
                                       "proxyOutput", proxyLog.Substring(0, Math.Min(proxyLog.Length, 500))}
                                   });
            }

            // Polls the proxy's /json endpoint until one device is listed; zero or several
            // devices, or an exception, make that poll return false and repeat, sending telemetry
            // on each such poll.
            return deviceFound && Extensions.WaitFor(() =>
            {
                try
                {
                    HttpRequestParameters parameters = new HttpRequestParameters(new Uri($"http://localhost:{devicesListPort}/json"));
                    LogMessage($"Searching devices in port {devicesListPort}");
                    List<Device> devices = restService.Get<List<Device>>(parameters);
                    if (devices.Count > 1)
                    {
                        SendTelemetryEvent("FindDevice.TODO",
                                           new TelemetryParameters
                                           {
                                               { "trigger", "too many devices" },
                                               { "count", devices.Count },
                                               { "devices", devices.Select(d => d.DeviceName).ToArray() }
                                           });
                        LogMessage("Multiple devices connected: " + string.Join(", ", devices.Select(d => d.DeviceName)) + ".");
                    }
                    else if (devices.Count == 0)
                    {
                        SendTelemetryEvent("FindDevice.TODO",
                                           new TelemetryParameters
                                           {
                                               { "trigger", "no devices" }
                                           });
                        LogMessage("No devices connected.");
                    }
                    else
                    {
                        LogMessage("One device connected: " + devices.First().DeviceName);
                        // This nested wait can itself take a full FindDeviceTimeout inside one
                        // outer poll.
                        return Extensions.WaitFor(() => proxyLog.ToLowerInvariant().Contains("connected"), FindDevicePolling, FindDeviceTimeout);
                    }
                }
                catch (Exception ex)
                {
                    SendTelemetryEvent("FindDevice.Problem",
                                       new TelemetryParameters
                                       {
                                           { "desc", "proxy not responding" }, {
                                           "exceptionMsg", ex.Message }, {
                                           "proxyOutput", proxyLog.Substring(0, Math.Min(proxyLog.Length, 500))}
                                       });
                }

                return false;

            }, FindDevicePolling, FindDeviceTimeout);
        }

        /// <summary>
        /// Accepts only the case of exactly one session, and only if its URL is non-empty and
        /// passes validUrl; on success its scheme is remembered for NavigateTo. Any exception from
        /// listing or connecting is logged once at the end before returning false.
        /// </summary>
        protected override bool ConnectToView(Func<Uri, bool> validUrl, Action<string, TelemetryParameters> sendTelemetry)
        {
            string remoteDebuggingUri = RemoteDebuggingUri + DebuggingPort;
            Exception exception = null;

            IEnumerable<ServiceStudio.Plugin.ChromeBrowserAdapter.Requests.RemoteSessionsResponse> availableSessions = GetAvailableSessions(remoteDebuggingUri, out exception);
            if (availableSessions.Count() > 1)
            {
                // Multiple apps found, couldn't define which one the user wants to debug
                sendTelemetry("ConnectToView.TODO",
                              new TelemetryParameters
                              {
                                  { "trigger", "multiple apps" },
                                  { "count", availableSessions.Count() }
                              });
                LogMessage("Multiple Apps found while trying to connect to a webview: " + string.Join(", ", availableSessions.Select(s => s.Url)) + ".");
            }
            else if (availableSessions.Count() == 1)
            {
                // One sessionToUse found, connect to it
                ServiceStudio.Plugin.ChromeBrowserAdapter.Requests.RemoteSessionsResponse sessionToUse =
                    availableSessions.FirstOrDefault(s => !string.IsNullOrEmpty(s.Url) && validUrl(new Uri(s.Url)));

                if (sessionToUse != null)
                {
                    LogMessage("Using App with url: " + sessionToUse.Url);
                    if (Connect(sessionToUse.WebSocketDebuggerUrl, out exception))
                    {
                        // NavigateTo rewrites later URLs to this scheme so navigation stays within
                        // the webview's own scheme.
                        usedScheme = new Uri(sessionToUse.Url).Scheme;
                        return true;
                    }
                }
                else
                {
                    sendTelemetry("ConnectToView.TODO",
                                  new TelemetryParameters
                                  {
                                      { "trigger", "not expected app" }
                                  });
                    LogMessage("The App found (" + availableSessions.First().Url + ") while trying to connect to a webview is not the same as the user is trying to debug.");
                }
            }
            else
            {
                LogMessage("No Apps found while trying to connect to a webview.");
            }

            if (exception != null)
            {
                loggingService.LogException(exception, CouldNotConnectToWebViewErrorMessage);
            }

            return false;
        }

        /// <summary>
        /// SingleOrDefault throws when more than one process matches, which lands in the catch and
        /// returns null like the not-found case.
        /// </summary>
        private Process FindProxy()
        {
            try
            {
                // There should always be only one iOS Webkit process associated
                Process proxySingleOrDefault = Process.GetProcesses().SingleOrDefault(p => p.ProcessName.Contains("ios_webkit_debug_proxy"));

                if (proxySingleOrDefault != null) return proxySingleOrDefault;
                LogMessage("No proxy was found");
            }
            catch (Exception ex)
            {
                LogMessage("Exception while finding proxy:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }

            // Clearing the output here keeps stale text from an earlier proxy from being read as
            // readiness.
            proxyLog = string.Empty;
            return null;
        }

        /// <summary>
        /// Going through Proxy may first look up an already running process to kill. Failures such
        /// as an already exited process are swallowed, and the static state is reset either way so
        /// the next FindDevice launches a new proxy.
        /// </summary>
        private void KillProxy()
        {
            try
            {
                LogMessage("Killing proxy.");
                Proxy?.Kill();
                proxy?.WaitForExit();
            }
            catch
            {
            }

            proxy = null;
            proxyLog = String.Empty;
        }

        public virtual string GetHelpUrl(ICustomObject obj)
        {
            return "30130";
        }

        public override async System.Threading.Tasks.Task NavigateTo(Uri url)
        {
            if (!string.IsNullOrEmpty(usedScheme))
            {
                url = new UriBuilder(url) { Scheme = usedScheme, Port = -1 }.Uri;
            }
            LogMessage("Using scheme inside webview: " + url.Scheme);

            // Kept for the length of the call so a Page.navigate "not found" error can resend this
            // URL through Runtime.evaluate; the finally block clears it.
            pendingNavigateUrl = url;
            runtimeEvaluateFallbackTriggered = false;
            attachStartedUtc = DateTime.UtcNow;
            // Runtime.evaluate is chosen up front only if the flag is on and a frame target was
            // already seen on this connection.
            bool useRuntimeEvaluate = IsIOS26AttachFixEnabled && hasFrameTargets;
            navigateStrategyUsed = useRuntimeEvaluate ? NavigateStrategyRuntimeEvaluate : NavigateStrategyPageNavigate;

            SendTelemetryEvent("Debugger.AttachStarted",
                               new TelemetryParameters
                               {
                                   { "iOS26AttachFixEnabled", IsIOS26AttachFixEnabled },
                                   { "navigateStrategyChosen", navigateStrategyUsed }
                               });

            try
            {
                if (useRuntimeEvaluate)
                {
                    // Completes when a Page.loadEventFired or Page.frameNavigated event arrives;
                    // ClearTargetState cancels it instead, which reaches the catch, sends failure
                    // telemetry and rethrows.
                    await NavigateViaRuntimeEvaluate(url).ConfigureAwait(false);
                }
                else
                {
                    await base.NavigateTo(url).ConfigureAwait(false);
                }
                SendAttachCompletedTelemetry(true);
            }
            catch (Exception)
            {
                SendAttachCompletedTelemetry(false);
                throw;
            }
            finally
            {
                pendingNavigateUrl = null;
            }
        }

        /// <summary>
        /// When a page target id is known, the serialized command becomes the "message" parameter
        /// of Target.sendMessageToTarget, reusing the inner command id. The decision is stored in
        /// targetCommunicationScheme, which GetCommandResult reads for the next reply.
        /// </summary>
        internal override ChromeCommand GetCommand(string method, Dictionary<string, object> @params)
        {
            ChromeCommand command = base.GetCommand(method, @params);
            // Each command can block up to 100 ms when no page target exists.
            targetCommunicationScheme = Extensions.WaitFor(() => !string.IsNullOrEmpty(pageTargetId), TargetCommunicationPolling, TargetCommunicationTimeout);
            if (targetCommunicationScheme)
            {
                ChromeCommand outerCommand = new ChromeCommand(command.Id, "Target.sendMessageToTarget");
                outerCommand.Params = new Dictionary<string, object>();
                outerCommand.Params.Add("message", ChromeDevToolsProtocolClient.Serialize(command));
                outerCommand.Params.Add("targetId", pageTargetId);
                return outerCommand;
            }
            return command;
        }

        /// <summary>
        /// A wrapped reply carries the inner message in Params.Message; otherwise it is the direct
        /// reply to sendMessageToTarget, and if that has no result yet it is returned with Id -1
        /// and passed back unchanged in newMsg.
        /// </summary>
        internal override ChromeCommandResult GetCommandResult(string msg, out string newMsg)
        {
            string message = msg;
            if (targetCommunicationScheme)
            {
                TargetGenericMsg outerMsg = ChromeDevToolsProtocolClient.Deserialize<TargetGenericMsg>(msg);
                if (outerMsg.Params != null)
                {
                    message = outerMsg.Params.Message;
                }
                else
                {
                    EvalCommand<object> targetEval = ChromeDevToolsProtocolClient.Deserialize<EvalCommand<object>>(msg);
                    if (targetEval.Result == null || targetEval.Result.Result == null)
                    {
                        // not finished, queue the message
                        newMsg = msg;
                        return new ChromeCommandResult
                        {
                            Id = -1
                        };
                    }
                }
            }

            // Every reply is checked, because the Page.navigate "not found" error arrives as a
            // command result.
            if (IsIOS26AttachFixEnabled)
            {
                TryHandlePageNavigateNotFound(message);
            }

            return base.GetCommandResult(message, out newMsg);
        }

        /// <summary>
        /// The base handler runs first, then the method picks a handler; Target events wrapping an
        /// inner message re-enter this method with that message, so wrapped Page events still reach
        /// CompleteNavigationWait.
        /// </summary>
        protected override void OnEventReceived(string message)
        {
            base.OnEventReceived(message);

            string method = ChromeDevToolsProtocolClient.Deserialize<ChromeEvent>(message).Method;
            switch (method)
            {
                case "Target.targetCreated":
                    HandleTargetCreated(message);
                    break;
                case "Target.targetDestroyed":
                    HandleTargetDestroyed(message);
                    break;
                case "Page.loadEventFired":
                case "Page.frameNavigated":
                    CompleteNavigationWait();
                    break;
                default:
                    if (method != null && method.StartsWith("Target."))
                    {
                        TargetGenericMsg targetMsg = ChromeDevToolsProtocolClient.Deserialize<TargetGenericMsg>(message);
                        if (targetMsg?.Params != null)
                        {
                            if (IsIOS26AttachFixEnabled)
                            {
                                TryHandlePageNavigateNotFound(targetMsg.Params.Message);
                            }
                            if (targetMsg.Params.Message != null)
                            {
                                OnEventReceived(targetMsg.Params.Message);
                            }
                        }
                        else
                        {
                            // A Target event with no parameters has nothing to unwrap and is only
                            // reported.
                            SendTelemetryEvent("Debugger.UnhandledTargetEvent", new TelemetryParameters
                            {
                                { "method", method }
                            });
                        }
                    }
                    break;
            }
        }

        public override void Disconnect()
        {
            base.Disconnect();
            ClearTargetState();
        }

        protected override bool Connect(string sessionWSEndpoint, out Exception exception)
        {
            ClearTargetState();
            return base.Connect(sessionWSEndpoint, out exception);
        }

        /// <summary>
        /// With the flag off, every created target becomes the page target, the latest one winning.
        /// With it on, only "page" types do, and a "frame" type only sets hasFrameTargets, which
        /// steers the next NavigateTo to Runtime.evaluate.
        /// </summary>
        private void HandleTargetCreated(string message)
        {
            TargetInfo targetInfo = ChromeDevToolsProtocolClient.Deserialize<TargetCreatedEvent>(message)?.Params?.TargetInfo;
            if (targetInfo == null || string.IsNullOrEmpty(targetInfo.TargetId))
            {
                return;
            }

            if (IsTargetType(targetInfo.Type, "page") || !IsIOS26AttachFixEnabled)
            {
                pageTargetId = targetInfo.TargetId;
            }
            else if (IsTargetType(targetInfo.Type, "frame"))
            {
                hasFrameTargets = true;
            }

            LogMessage("Target created: id=" + targetInfo.TargetId + " type=" + targetInfo.Type);
        }

        private void HandleTargetDestroyed(string message)
        {
            // With the flag off, destroyed targets are ignored and pageTargetId keeps its last
            // value.
            if (!IsIOS26AttachFixEnabled) return;

            TargetDestroyedEvent targetDestroyed = ChromeDevToolsProtocolClient.Deserialize<TargetDestroyedEvent>(message);
            string targetId = targetDestroyed?.Params?.TargetId;
            if (string.IsNullOrEmpty(targetId)) return;

            LogMessage("Target destroyed: id=" + targetId);
            if (pageTargetId == targetId)
            {
                pageTargetId = null;
            }
        }

        private static bool IsTargetType(string type, string expectedType)
        {
            return string.Equals(type, expectedType, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Called before each Connect and after each Disconnect; cancelling the pending wait ends
        /// an awaiting NavigateTo with cancellation rather than leaving it hanging.
        /// </summary>
        private void ClearTargetState()
        {
            pageTargetId = null;
            hasFrameTargets = false;
            targetCommunicationScheme = false;
            pendingNavigateUrl = null;
            runtimeEvaluateFallbackTriggered = false;
            navigateStrategyUsed = null;
            attachStartedUtc = null;
            navigationWaitTask?.TrySetCanceled();
            navigationWaitTask = null;
        }

        /// <summary>
        /// Page events are enabled so the load event arrives, and the wait source is created before
        /// sending the evaluate so even an immediate event finds it. RunContinuationsAsynchronously
        /// keeps NavigateTo's continuation off the thread that calls TrySetResult in event
        /// handling.
        /// </summary>
        private Task NavigateViaRuntimeEvaluate(Uri url)
        {
            ((IRemoteDebugProtocolClient)this).EnablePage();
            // Disable the network cache so the page content is downloaded again on this attach
            SendCommand<object>("Network.enable");
            SendCommand<object>("Network.setCacheDisabled", new Dictionary<string, object>
            {
                { "cacheDisabled", true }
            });
            navigationWaitTask = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            SendRuntimeEvaluateNavigate(url);
            return navigationWaitTask.Task;
        }

        private void SendRuntimeEvaluateNavigate(Uri url)
        {
            string expression = "location.href = " + ChromeDevToolsProtocolClient.Serialize(url.AbsoluteUri);
            LogMessage("[iOS navigate] Sending Runtime.evaluate location.href on page target");
            SendCommand<object>("Runtime.evaluate", new Dictionary<string, object>
            {
                { "expression", expression },
                { "returnByValue", true }
            });
        }

        private void CompleteNavigationWait()
        {
            // Events with no pending wait are ignored, which covers the Page.navigate path and the
            // second of the two events for one load.
            if (navigationWaitTask == null || navigationWaitTask.Task.IsCompleted)
            {
                return;
            }
            // Re-enable the cache now that this navigation has loaded, so subsequent
            // page/resource requests can be served from cache rather than re-downloaded.
            SendCommand<object>("Network.setCacheDisabled", new Dictionary<string, object>
            {
                { "cacheDisabled", false }
            });
            navigationWaitTask.TrySetResult(true);
            navigationWaitTask = null;
        }

        private void TryHandlePageNavigateNotFound(string innerMessage)
        {
            // Switches strategy at most once per NavigateTo and only while a navigation is
            // pending.
            if (string.IsNullOrEmpty(innerMessage) || runtimeEvaluateFallbackTriggered || pendingNavigateUrl == null)
            {
                return;
            }
            try
            {
                ChromeCommandErrorResult error = ChromeDevToolsProtocolClient.Deserialize<ChromeCommandErrorResult>(innerMessage);
                // Acts only on JSON-RPC error code -32601, "method not found", whose message names
                // Page.navigate; any other reply is left alone.
                if (error?.Error == null || error.Error.Code != -32601
                    || string.IsNullOrEmpty(error.Error.Message)
                    || error.Error.Message.IndexOf("Page.navigate", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    return;
                }
                // Marking the switch stops repeats, and the updated strategy is what the
                // completion telemetry reports.
                runtimeEvaluateFallbackTriggered = true;
                navigateStrategyUsed = NavigateStrategyRuntimeEvaluate;
                SendRuntimeEvaluateNavigate(pendingNavigateUrl);
            }
            catch
            {
                // ignore non-error command results
            }
        }

        private void SendAttachCompletedTelemetry(bool success)
        {
            // Duration comes from the NavigateTo start time and is null if ClearTargetState reset
            // it meanwhile; the cast truncates, so 1234.9 ms is reported as 1234.
            long? durationMs = attachStartedUtc.HasValue
                ? (long?)(DateTime.UtcNow - attachStartedUtc.Value).TotalMilliseconds
                : (long?)null;

            SendTelemetryEvent("Debugger.AttachCompleted", new TelemetryParameters
            {
                { "success", success },
                { "durationMs", durationMs },
                { "navigateStrategyUsed", navigateStrategyUsed }
            });
        }
    }
}
