/*
 * Drives a browser over the Chrome DevTools Protocol. Each operation builds a numbered command,
 * serializes it to JSON and passes it to a WebSocket connector, which can wait for the matching
 * reply that GetCommandResult parses. Incoming protocol events arrive in OnEventReceived, which
 * records the paused call frame and raises Paused, Resumed, Navigated, ConnectionLost and the
 * private PageLoaded event. Evaluate runs script globally, or on the paused frame while one is
 * held. The constructor picks a free local debugging port, and Disconnect detaches subscribers
 * before disabling the debugger and closing the socket.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using ServiceStudio.Plugin.ChromeBrowserAdapter.Requests;
using ServiceStudio.Plugin.ChromeBrowserAdapter.WebSocketConnector;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Debugger;
using static ServiceStudio.PluginAPI.Debugger.DebuggerAdapter;
using ServiceStudio.PluginAPI.Telemetry;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using ServiceStudio.PluginAPI;
using System.Runtime.InteropServices;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    /// <summary>
    /// Base protocol client; subclasses must override Name, because logging and telemetry read it
    /// whenever a logging or telemetry service is present.
    /// </summary>
    public class ChromeDevToolsProtocolClient : IRemoteDebugProtocolClient
    {
        /// <summary>
        /// Used for the connector when no timeout is given, and always for the session-listing HTTP
        /// request.
        /// </summary>
        private static readonly TimeSpan DefaultChromeTimeout = TimeSpan.FromSeconds(10);

        public virtual string Name => throw new InvalidOperationException("Name property should be implemented on sub-classes.");

        /// <summary>
        /// GetCommand takes the current value and then increments it, so the first command gets id
        /// 0, the next 1, and so on.
        /// </summary>
        private int commandId = 0;
        /// <summary>
        /// Starting point for the port search when the constructor receives 0.
        /// </summary>
        const int DefaultDebuggingPort = 9222;
        /// <summary>
        /// Appended to the caller's base URI in GetAvailableSessions to request the list of
        /// debuggable targets.
        /// </summary>
        protected const string DebuggingSessionsPostfix = "/json";
        protected const string RemoteDebuggingUri = "http://127.0.0.1:";


        /// <summary>
        /// Raised on Page.loadEventFired; NavigateTo subscribes to it to learn when a navigation
        /// has finished.
        /// </summary>
        private event Action PageLoaded;

        public event Action Paused;
        public event Action Resumed;

        public event Action<ServiceStudio.PluginAPI.Debugger.DebuggerAdapter.ErrorMessage> ConnectionLost;

        public event Action<Uri> Navigated;

        /// <summary>
        /// SendCommand checks this and sends nothing while the socket is down.
        /// </summary>
        public bool IsConnected => webSocketConnector.IsConnected;
        protected readonly IRestService restService;
        protected readonly TimeSpan Timeout;
        /// <summary>
        /// Can differ from the port that was requested, because the constructor moves it to the
        /// first free port.
        /// </summary>
        protected int DebuggingPort;
        protected readonly ILoggingService loggingService;
        private readonly ITelemetryService telemetryService;
        private readonly IWebSocketConnector webSocketConnector = null;
        /// <summary>
        /// Rebuilt on each access, so it always carries the current Name.
        /// </summary>
        protected virtual TelemetryParameters TelemetryContextParameters => new TelemetryParameters()
        {
            {"protocol", this.Name }
        };
        /// <summary>
        /// Top call frame from the last Debugger.paused event. Continue clears it, and Evaluate
        /// uses it to choose between global and frame evaluation.
        /// </summary>
        private ServiceStudio.Plugin.ChromeBrowserAdapter.Requests.CallFrame currentFrame;
        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        public virtual string GetParentFolder()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Leaves the services and the connector unset; only the other constructor wires up the
        /// connector.
        /// </summary>
        public ChromeDevToolsProtocolClient() { }

        public ChromeDevToolsProtocolClient(IRestService restService,
            ILoggingService loggingService = null,
            ITelemetryService telemetryService = null,
            int debuggingPort = 0,
            TimeSpan? timeout = null )
        {
            this.restService = restService;
            this.loggingService = loggingService;
            this.telemetryService = telemetryService;
            // Boot telemetry goes out before the connector exists, and when a telemetry service is
            // present it reads the virtual Name before any subclass constructor body has run.
            SendTelemetryEvent("Boot");
            Timeout = timeout ?? DefaultChromeTimeout;
            // The connector calls back into this instance to log, to send telemetry and to parse
            // replies through GetCommandResult.
            this.webSocketConnector = new WebSocketConnector.WebSocketConnector(this, LogMessage, eventData => { SendTelemetryEvent(eventData); }, GetCommandResult, this.Timeout);
            // Connection loss reported by the connector arrives as a message id and is turned into
            // a user-facing ErrorMessage before it is raised.
            this.webSocketConnector.ConnectionLost += id => this.ConnectionLost?.Invoke(GetBrowserMessage(id));
            this.webSocketConnector.EventReceived += OnEventReceived;
            if (debuggingPort == 0)
            {
                DebuggingPort = ChromeDevToolsProtocolClient.DefaultDebuggingPort;
            }
            else
            {
                DebuggingPort = debuggingPort;
            }
            // Moves to the first port not in use, for example 9222 busy and 9223 free gives 9223.
            DebuggingPort = GetFreeNetworkPort(DebuggingPort);
        }

        /// <summary>
        /// Lists the targets at the given base URI. On HTTP failures it returns an empty list and
        /// passes the error out; any other error is rethrown.
        /// </summary>
        internal IEnumerable<RemoteSessionsResponse> GetAvailableSessions(string remoteDebuggingUri ,out Exception exception)
        {
            try
            {
                exception = null;
                var parameters = new HttpRequestParameters(new Uri(remoteDebuggingUri + DebuggingSessionsPostfix), null, null, TimeSpan.FromMilliseconds(Convert.ToInt32(DefaultChromeTimeout.TotalMilliseconds)), true, true, false);
                var sessions = restService.Get<IEnumerable<RemoteSessionsResponse>>(parameters);
                // The first session is marked focused before filtering, so if that session has no
                // DevtoolsFrontendUrl, no returned session is focused.
                if (sessions.Any())
                {
                    sessions.First().IsFocused = true;
                }
                return sessions.Where(r => r.DevtoolsFrontendUrl != null);
            }
            catch (Exception ex)
            {
                exception = ex;
                // Empty result only when an HTTP request exception appears among the inner
                // exceptions; other failures propagate.
                if (ex.GetInnerExceptions().Any(e => e.IsHttpRequestException()))
                {
                    return Enumerable.Empty<RemoteSessionsResponse>();
                }

                throw;
            }
        }

        private string SendCommand(ChromeCommand cmd, bool awaitResult)
        {
            var serializedCommand = Serialize(cmd);
            // The empty string makes the generic SendCommand return default(T), so callers cannot
            // tell a disconnected socket from an empty reply.
            if (IsConnected == false)
            {
                LogMessage($"Command not sent because WebSocket is not connected. Command: {serializedCommand}");
                return string.Empty;
            }

            return this.webSocketConnector.SendCommand(cmd, awaitResult, serializedCommand);
        }

        public T SendCommand<T>(string method, Dictionary<string, object> @params = null, bool awaitResult = true)
        {
            var cmd = GetCommand(method, @params);
            var responseMessage = SendCommand(cmd, awaitResult);
            // With awaitResult false, or with an empty reply, no deserialization happens and
            // default(T) is returned.
            if (awaitResult && !string.IsNullOrEmpty(responseMessage))
            {
                return Deserialize<T>(responseMessage);
            }

            return default;
        }

        /// <summary>
        /// Fire-and-forget variant that logs first; the parameters join as "[key, value]" pairs, so
        /// {"url","x"} logs as "[url, x]".
        /// </summary>
        private void SendCommand(string method, Dictionary<string, object> @params = null)
        {
            var formatedParams = @params != null ? string.Join(",", @params) : "";
            LogMessage($"Send command: {method}, with params: {formatedParams}");
            // The type argument is irrelevant, because without awaiting nothing is deserialized.
            SendCommand<int>(method, @params, awaitResult: false);
        }

        /// <summary>
        /// Always uses global Runtime.evaluate without waiting, even while paused on a frame.
        /// </summary>
        public void Execute(string expression)
        {
            Evaluate<object>(expression, awaitResult: false);
        }

        public T Evaluate<T>(string expression)
        {
            if (currentFrame == null)
            {
                return Evaluate<T>(expression, awaitResult: true);
            }
            return this.EvaluateOnCurrentContext<T>(expression);
        }

        /// <summary>
        /// returnByValue asks for the value itself rather than an object reference, and
        /// awaitPromise false returns promises unresolved.
        /// </summary>
        private T Evaluate<T>(string expression, bool awaitResult = true)
        {
            var result = SendCommand<EvalCommand<T>>("Runtime.evaluate", new Dictionary<string, object>()
            {
                {"expression", expression },
                {"objectGroup", "console" },
                {"includeCommandLineAPI", true },
                {"doNotPauseOnExceptions", true },
                {"returnByValue", true },
                {"awaitPromise", false },

            }, awaitResult);

            return ProcessEvalResult(awaitResult, result, expression);
        }

        /// <summary>
        /// Requires currentFrame to be set, which only happens after Debugger.paused.
        /// </summary>
        private T EvaluateOnCurrentContext<T>(string expression, bool awaitResult = true)
        {
            var result = SendCommand<EvalCommand<T>>("Debugger.evaluateOnCallFrame", new Dictionary<string, object>()
            {
                {"callFrameId", currentFrame.CallFrameId },
                {"expression", expression },
                {"objectGroup", "console" },
                {"includeCommandLineAPI", true },
                {"doNotPauseOnExceptions", true },
                {"returnByValue", true },
            }, awaitResult);

            return ProcessEvalResult(awaitResult, result, expression);
        }

        /// <summary>
        /// Returns the value unless the remote result has subtype "error"; in that case it logs the
        /// error description together with the script and returns default(T), as it also does when
        /// not awaiting or when any level of the result is null.
        /// </summary>
        private T ProcessEvalResult<T>(bool awaitResult, EvalCommand<T> commandResult, string expression)
        {
            if (awaitResult && commandResult != null && commandResult.Result != null && commandResult.Result.Result != null)
            {
                if (commandResult.Result.Result.SubType != "error")
                {
                    return commandResult.Result.Result.Value;
                }

                LogMessage($"Received exception:\"{Environment.NewLine}{commandResult.Result?.Result?.Description}\"{Environment.NewLine}While executing script: {Environment.NewLine}{expression}");
            }

            return default;
        }

        /// <summary>
        /// Subscribes to PageLoaded before sending Page.navigate so that a fast load event is not
        /// missed. The cache is disabled for the navigation and re-enabled on load. The returned
        /// task completes only when Page.loadEventFired arrives; there is no timeout here.
        /// </summary>
        public virtual Task NavigateTo(Uri url)
        {
            var task = new TaskCompletionSource<bool>();

            void OnLoaded()
            {
                // Unsubscribing first keeps later load events from calling SetResult again, which
                // would throw on an already completed TaskCompletionSource.
                PageLoaded -= OnLoaded;
                SetCacheDisabled(false);
                task.SetResult(true);
            }

            PageLoaded += OnLoaded;

            ((IRemoteDebugProtocolClient)this).EnablePage();
            EnableNetwork();

            SetCacheDisabled(true);
            SendCommand("Page.navigate", new Dictionary<string, object> { { "url", url.AbsoluteUri } });

            return task.Task;
        }

        private void EnableNetwork()
        {
            SendCommand("Network.enable");
        }

        private void SetCacheDisabled(bool cacheDisabled)
        {
            SendCommand("Network.setCacheDisabled", new Dictionary<string, object> { { "cacheDisabled", cacheDisabled } });
        }

        private void OverrideUserAgent(string userAgent)
        {
            SendCommand("Network.setUserAgentOverride", new Dictionary<string, object> { { "userAgent", userAgent } });
        }

        /// <summary>
        /// Each of these commands waits for its reply before the next is sent, so breakpoints and
        /// debugger statements are turned on only after the debugger is enabled.
        /// </summary>
        public void EnableDebugger()
        {
            SendCommand<object>("Debugger.enable");
            SendCommand<object>("Debugger.setBreakpointsActive", new Dictionary<string, object> { { "active", true } });
            SendCommand<object>("Debugger.setPauseOnDebuggerStatements", new Dictionary<string, object> { { "enabled", true } });
        }

        private void DisableDebugger()
        {
            SendCommand<object>("Debugger.disable");
        }

        public void Continue()
        {
            SendCommand<object>("Debugger.resume");
            // Clearing the frame makes later Evaluate calls fall back to global Runtime.evaluate.
            currentFrame = null;
        }

        /// <summary>
        /// Width and height default to 0 and are passed through unchanged; the user agent is
        /// overridden only when one is supplied.
        /// </summary>
        public virtual void EnableDeviceEmulation(bool isMobile, int width = 0, int height = 0, string userAgent = null)
        {
            SetDeviceMetricsOverride(width, height, isMobile);
            SetTouchEmulationEnabled(isMobile);
            if (userAgent != null)
            {
                OverrideUserAgent(userAgent);
            }
        }

        private void SetDeviceMetricsOverride(int width, int height, bool isMobile)
        {
            SendCommand("Emulation.setDeviceMetricsOverride", new Dictionary<string, object>
            {
                {"width",  width},
                {"height", height},
                {"deviceScaleFactor", 0},
                {"mobile", isMobile},
                {"fitWindow", false },
                {"screenWidth", width },
                {"screenHeight", height },
            });
        }

        private void SetTouchEmulationEnabled(bool enabled)
        {
            SendCommand("Emulation.setTouchEmulationEnabled", new Dictionary<string, object>
            {
                {"enabled", enabled},
            });
        }
        /// <summary>
        /// Explicit interface implementation; NavigateTo reaches it through a cast.
        /// </summary>
        void IRemoteDebugProtocolClient.EnablePage() => SendCommand("Page.enable");

        protected virtual bool Connect(string sessionWSEndpoint, out Exception exception)
        {
            return this.webSocketConnector.Connect(sessionWSEndpoint, out exception);
        }

        /// <summary>
        /// Deserializes the message once to read the method name, then again into the type specific
        /// to that event.
        /// </summary>
        protected virtual void OnEventReceived(string message)
        {
            LogMessage($"WebSocket received the following message: {message}");
            switch (Deserialize<ChromeEvent>(message).Method)
            {
                case "Debugger.paused":
                    {
                        var pausedEvent = Deserialize<DebuggerPausedEvent>(message);
                        // Keeps only the top frame; First() throws if the event carries no call
                        // frames.
                        currentFrame = pausedEvent.Params.CallFrames.First();
                        Paused?.Invoke(); break;
                    }

                case "Debugger.resumed": Resumed?.Invoke(); break;

                case "Page.frameNavigated":
                    {
                        var navigatedEvent = Deserialize<FrameNavigatedEvent>(message);
                        // Only the top-level frame, one with no ParentId, raises Navigated; the
                        // URL is null when it does not parse as absolute.
                        if (navigatedEvent?.Params.Frame != null && string.IsNullOrEmpty(navigatedEvent.Params.Frame.ParentId))
                        {
                            Uri.TryCreate(navigatedEvent.Params.Frame.Url, UriKind.Absolute, out var parsedUrl);
                            Navigated?.Invoke(parsedUrl);
                        }
                        break;
                    }
                case "Page.loadEventFired":
                    {
                        PageLoaded?.Invoke();
                        break;
                    }
                case "Inspector.detached":
                    {
                        var detachedEvent = Deserialize<InspectorDetachedEvent>(message);

                        switch (detachedEvent.Params.Reason)
                        {
                            // Opening DevTools in the browser takes over the session, so the
                            // socket is closed and subscribers get BrowserConnectionLost.
                            case "replaced_with_devtools":
                                {
                                    CloseSocket();
                                    SendTelemetryEvent("devtools opened caused detach");
                                    ConnectionLost?.Invoke(GetBrowserMessage(BrowserErrorMessageId.BrowserConnectionLost));
                                    break;
                                }

                            // Target closure, like any reason not listed, raises nothing here.
                            case "target_closed":
                                {
                                    break;
                                }
                        }
                        break;
                    }
            }
        }
        protected static string Serialize<T>(T obj) => JsonConvert.SerializeObject(obj);

        protected static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        private void CloseSocket()
        {
            this.webSocketConnector.CloseSocket();
        }

        /// <summary>
        /// Subscribers are cleared before closing, so the socket shutdown does not reach callers as
        /// ConnectionLost, and pending NavigateTo tasks are no longer completed.
        /// </summary>
        public virtual void Disconnect()
        {
            LogMessage($"Stopping {Name} debug session");
            ConnectionLost = null;
            Paused = null;
            Navigated = null;
            PageLoaded = null;
            DisableDebugger();
            CloseSocket();
        }

        /// <summary>
        /// Maps each known id to a detail and a hint; an id without a case throws.
        /// </summary>
        protected virtual ErrorMessage GetBrowserMessage(BrowserErrorMessageId msgId)
        {
            var errorMessage = new ErrorMessage();
            switch (msgId)
            {
                case BrowserErrorMessageId.BrowserConnectionLost:
                {
                    errorMessage.Id = BrowserErrorMessageId.BrowserConnectionLost.ToString();
                    errorMessage.Detail = "The connection to the browser was lost.";
                    errorMessage.Description = "To prevent this error, do not open the Developer Tools in the browser while debugging.";
                    break;
                }
                case BrowserErrorMessageId.BrowserIsUnresponsive:
                {
                    errorMessage.Id = BrowserErrorMessageId.BrowserIsUnresponsive.ToString();
                    errorMessage.Detail = "The browser used for client-side debugging is unresponsive.";
                    errorMessage.Description = GetDescriptionMessageByOperatingSystem();
                    break;
                }
                case BrowserErrorMessageId.BrowserClosed:
                {
                    errorMessage.Id = BrowserErrorMessageId.BrowserClosed.ToString();
                    errorMessage.Detail = "The connection to the browser was lost.";
                    errorMessage.Description = "To prevent this error, do not close the browser being used for debugging";
                    break;
                }
                default:
                    throw new InvalidOperationException("Missing case for browser messages.");
            }

            return errorMessage;
        }

        /// <summary>
        /// On macOS the hint names the ⌘+Q shortcut, because closing windows there may not end the
        /// browser process.
        /// </summary>
        private static string GetDescriptionMessageByOperatingSystem() =>
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX)
                ? "If the problem persists, quit all browser instances (⌘+Q) and try again."
                : "If the problem persists, close all browser instances and try again.";

        /// <summary>
        /// Snapshot of the ports held by TCP listeners, UDP listeners and the local ends of active
        /// TCP connections, then a scan upward from basePort to 65535. For example, with basePort
        /// 9222 and both 9222 and 9223 taken, it returns 9224. If no port is free, it throws.
        /// </summary>
        protected static int GetFreeNetworkPort(int basePort = 1024)
        {
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            var knownPorts = new HashSet<int>();

            foreach (var tcpListener in ipGlobalProperties.GetActiveTcpListeners())
            {
                knownPorts.Add(tcpListener.Port);
            }
            foreach (var udpListener in ipGlobalProperties.GetActiveUdpListeners())
            {
                knownPorts.Add(udpListener.Port);
            }
            foreach (var conn in ipGlobalProperties.GetActiveTcpConnections())
            {
                knownPorts.Add(conn.LocalEndPoint.Port);
            }
            for (int i = basePort; i <= ushort.MaxValue; ++i)
            {
                if (!knownPorts.Contains(i))
                {
                    return i;
                }
            }
            throw new System.Net.NetworkInformation.NetworkInformationException();
        }

        internal virtual ChromeCommand GetCommand(string method, Dictionary<string, object> @params)
        {
            return new ChromeCommand(commandId++, method) { Params = @params };
        }

        /// <summary>
        /// The base version hands the message back unchanged as innerMsg; the method is virtual so
        /// subclasses can unwrap replies.
        /// </summary>
        internal virtual ChromeCommandResult GetCommandResult(string msg, out string innerMsg) 
        {
            innerMsg = msg;
            return Deserialize<ChromeCommandResult>(msg);
        }

        /// <summary>
        /// Tags every line with Name, which is read only when a logging service exists.
        /// </summary>
        protected void LogMessage(string message)
        {
            loggingService?.LogMessage($"[{Name}] {message}");
        }

        /// <summary>
        /// Name is evaluated only when a telemetry service is present.
        /// </summary>
        protected void SendTelemetryEvent(string eventName, TelemetryParameters parameters = null)
        {
            this.telemetryService?.SendTelemetry(eventName, this.Name, parameters);
        }
    }
}
