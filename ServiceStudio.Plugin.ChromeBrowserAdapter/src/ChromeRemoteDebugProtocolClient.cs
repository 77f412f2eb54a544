/*
 * Drives a Chrome page over the DevTools remote debugging protocol. It reads the session list from
 * the local HTTP /json endpoint, opens a WebSocket to one session, and sends JSON commands whose
 * numeric ids are matched against the replies. Every incoming message also goes to
 * OnEventReceived. That method records the paused call frame and raises the Paused, Resumed,
 * Navigated, page-load and ConnectionLost events. UseNewWebSocketsLibrary chooses which of two
 * socket libraries, fields, connect routines and send routines are used, so connecting and sending
 * always follow the same choice. Connect must succeed before commands do anything, because
 * SendCommand returns an empty string while the socket is not open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WS4NET = WebSocket4Net;
using WSSHARP = WebSocketSharp;
using ServiceStudio.Plugin.ChromeBrowserAdapter.Requests;
using ServiceStudio.PluginAPI;
using System.IO;
using ServiceStudio.PluginAPI.Debugger.DebuggerAdapter;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    /// <summary>Store client information</summary>
    public class ChromeRemoteDebugProtocolClient : CustomClientDescriptor<ChromeRemoteDebugProtocolClient>
    {
        /// <summary>
        /// Longest wait, both for a socket to open and for each awaited command reply; it falls
        /// back to DefaultChromeTimeout when the constructor gets null.
        /// </summary>
        protected readonly TimeSpan timeout;
        /// <summary>
        /// Wrapped by the constructor so that every message is prefixed with the client's Name.
        /// </summary>
        protected Action<string> log;
        /// <summary>
        /// Resolved in the constructor from the argument, the workspace setting or the default,
        /// then moved up to the first port not in use.
        /// </summary>
        protected int debuggingPort;
        /// <summary>
        /// Post-incremented in GetCommand, so each command gets its own id, starting at 0; the send
        /// routines use that id to pick the matching reply out of the socket's message stream.
        /// </summary>
        private int commandId;
        private const string DebuggingPortSettingName = "DebuggingPort";

        /// <summary>
        /// Also used as the HTTP timeout in GetAvailableSessions, whatever timeout the constructor
        /// was given.
        /// </summary>
        private static readonly TimeSpan DefaultChromeTimeout = TimeSpan.FromSeconds(10);
        private const int DefaultDebuggingPort = 9222;

        protected static readonly Guid ChromeBrowserGuid = new Guid("{06A15A2D-D512-4540-ADE9-700701B5A183}");
        protected const string DebuggingSessionsPostfix = "/json";
        /// <summary>
        /// Base address that callers complete with a port; GetAvailableSessions appends
        /// DebuggingSessionsPostfix to the result.
        /// </summary>
        protected const string RemoteDebuggingUri = "http://127.0.0.1:";
        /// <summary>
        /// Innermost frame from the last Debugger.paused event. Continue clears it. While it is
        /// set, Evaluate runs expressions in that frame instead of the global context.
        /// </summary>
        private CallFrame currentFrame;
        /// <summary>
        /// Only one of the two socket fields is used for a given UseNewWebSocketsLibrary value;
        /// CloseSocket closes and nulls both.
        /// </summary>
        private WS4NET.WebSocket webSocket4Net;
        private WSSHARP.WebSocket webSocketSharp;

        public event Action Paused;
        public event Action Resumed;
        public event Action<ErrorMessage> ConnectionLost;
        public event Action<Uri> Navigated;
        /// <summary>
        /// Private event raised on Page.loadEventFired; NavigateTo attaches a handler that removes
        /// itself after running once.
        /// </summary>
        private event Action PageLoaded;
        /// <summary>
        /// True selects WebSocketSharp. A subclass that overrides this to return false switches
        /// connect, send and IsConnected over to WebSocket4Net.
        /// </summary>
        protected virtual bool UseNewWebSocketsLibrary
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The null-conditional comparison makes this false when the selected socket was never
        /// created or was cleared by CloseSocket.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                if (UseNewWebSocketsLibrary)
                {
                    return webSocketSharp?.ReadyState == WSSHARP.WebSocketState.Open;
                }
                else
                {
                    return webSocket4Net?.State == WS4NET.WebSocketState.Open;
                }
            }
        }

        /// <summary>
        /// Subclasses must override this, since it feeds both the log prefix and every telemetry
        /// event.
        /// </summary>
        public virtual string Name => throw new InvalidOperationException("Name property should be implemented on sub-classes.");

        protected static readonly ServiceStudio.PluginAPI.Telemetry.Telemetry Telemetry =
            new ServiceStudio.PluginAPI.Telemetry.Telemetry(typeof(ChromeRemoteDebugProtocolClient).Assembly);

        /// <summary>
        /// Tags telemetry with the client's Name under the "protocol" key.
        /// </summary>
        protected virtual TelemetryParameters TelemetryContextParameters =>
        new TelemetryParameters
        {
            { "protocol", Name },
        };

        public ChromeRemoteDebugProtocolClient() { }
        //
        // Summary:
        //     Constructor for the ChromeRemoteDebugProtocolClient
        //
        // Parameters:
        //   log:
        //     Used to output log messages
        //   debuggingPort:
        //     Used to setup the Chrome debugging port
        //   timeout:
        //     The maximum amount of time to wait for commands to finish.
        public ChromeRemoteDebugProtocolClient(Action<string> log = default(Action<string>), int debuggingPort = default(int),
            TimeSpan? timeout = default(TimeSpan?))
        {
            SendTelemetryEvent("Boot");
            this.timeout = timeout ?? DefaultChromeTimeout;
            // A no-op delegate replaces a null logger, so later log calls never need a null check.
            this.log = log ?? ((_) => { });
            // The delegate is copied out first. If the wrapping lambda read this.log instead, it
            // would call itself without end.
            Action<string> auxLog = this.log;
            
            this.log = message => auxLog($"[{Name}] {message}");

            // Port precedence: a nonzero argument wins, then the workspace setting if it parses as
            // an integer, then 9222. For example, argument 0 with setting "9333" gives 9333, and
            // argument 0 with an unparsable setting gives 9222.
            if (debuggingPort == 0 && Int32.TryParse(WorkspaceProvider.Settings.GetSetting(ChromeBrowserGuid, DebuggingPortSettingName), out int port))
            {
                this.debuggingPort = port;
                this.log($"Using custom debugging port: {this.debuggingPort}");
            }
            else if (debuggingPort == 0)
            {
                this.debuggingPort = DefaultDebuggingPort;
            }
            else
            {
                this.debuggingPort = debuggingPort;
            }

            // The chosen port is only a starting point. If 9222 is taken and 9223 is free, the
            // client ends up with 9223.
            this.debuggingPort = GetFreeNetworkPort(this.debuggingPort);
        }

        #region REST API

        internal static IEnumerable<RemoteSessionsResponse> GetAvailableSessions(string remoteDebuggingUri)
        {
            try
            {
                HttpWebRequest myHttpWebRequest = WebRequest.CreateHttp($"{remoteDebuggingUri}{DebuggingSessionsPostfix}");
                myHttpWebRequest.Timeout = (int)DefaultChromeTimeout.TotalMilliseconds;
                using (WebResponse myHttpWebResponse = myHttpWebRequest.GetResponse())
                using (StreamReader myStreamReader = new StreamReader(myHttpWebResponse.GetResponseStream()))
                {
                    var result = Deserialize<IEnumerable<RemoteSessionsResponse>>(myStreamReader.ReadToEnd());
                    if (result.Any())
                    {
                        // Only the first deserialized entry is marked focused, and that happens
                        // before filtering. If that entry has no DevTools frontend URL, the
                        // returned sequence contains no focused session.
                        result.First().IsFocused = true; // assume first session is the last focused
                    }
                    // Drops entries that cannot be debugged through a frontend, such as those
                    // without a DevtoolsFrontendUrl.
                    return result.Where(r => r.DevtoolsFrontendUrl != null);
                }
            }
            catch (Exception ex)
            {
                // Network failures (refused connection, timeout, HTTP error) become an empty list;
                // any other exception is rethrown unchanged.
                if (ex is WebException)
                {
                    return Enumerable.Empty<RemoteSessionsResponse>();
                }
                else
                {
                    throw;
                }

            }
        }

        #endregion


        #region Commands

        /// <summary>
        /// Serializes first so that a command dropped for lack of a connection can still be logged
        /// in full.
        /// </summary>
        private string SendCommand(ChromeCommand cmd, bool awaitResult)
        {
            string json = Serialize(cmd);

            if (!IsConnected)
            {
                log($"Command not sent because WebSocket is not connected. Command: {json}");
                // The empty string is the "no reply" marker. SendCommand<T> turns it into
                // default(T).
                return string.Empty;
            }

            if (UseNewWebSocketsLibrary)
            {
                return SendCommandSharp(cmd, awaitResult, json);
            }
            else
            {
                return SendCommand4Net(cmd, awaitResult, json);
            }
        }

        /// <summary>
        /// Builds a command with a fresh id and sends it. When awaited, the raw reply is
        /// deserialized into T. The result is default(T) when the command is not awaited, not sent,
        /// or timed out.
        /// </summary>
        private T SendCommand<T>(string method, Dictionary<string, object> @params = null, bool awaitResult = true)
        {
            ChromeCommand cmd = GetCommand(method, @params);

            var result = SendCommand(cmd, awaitResult);
            
            if (awaitResult && !string.IsNullOrEmpty(result))
            {
                return Deserialize<T>(result);
            }

            return default(T);
        }

        private void SendCommand(string method, Dictionary<string, object> @params = null)
        {
            var parameters = @params != null ? string.Join(",", @params) : "";

            log($"Send command: {method}, with params: {parameters}");
            
            // The type argument has no effect here, because awaitResult is false and nothing is
            // deserialized.
            SendCommand<int>(method, @params, awaitResult: false);
        }

        /// <summary>
        /// Always targets the global context and never waits for the reply, even while the debugger
        /// is paused.
        /// </summary>
        public void Execute(string expression)
        {
            Evaluate<object>(expression, awaitResult: false);
        }

        /// <summary>
        /// While paused, the expression runs in the paused frame, so its local variables are
        /// visible; otherwise it runs globally.
        /// </summary>
        public T Evaluate<T>(string expression)
        {
            if (currentFrame != null)
            {
                return EvaluateOnCurrentContext<T>(expression, awaitResult: true);
            }
            
            return Evaluate<T>(expression, awaitResult: true);
        }

        /// <summary>
        /// With returnByValue, Chrome sends the result as a JSON value, which lets Value
        /// deserialize straight into T. With awaitPromise false, a promise comes back unresolved.
        /// </summary>
        private T Evaluate<T>(string expression, bool awaitResult = true)
        {
            EvalCommand<T> commandResult = SendCommand<EvalCommand<T>>("Runtime.evaluate",
                                                                       new Dictionary<string, object>
                                                                       {
                                                                            { "expression", expression },
                                                                            { "objectGroup", "console" },
                                                                            { "includeCommandLineAPI", true },
                                                                            { "doNotPauseOnExceptions", true },
                                                                            { "returnByValue", true },
                                                                            { "awaitPromise", false },
                                                                       }, awaitResult);
            return ProcessEvalResult<T>(awaitResult, commandResult, expression);
        }


        /// <summary>
        /// Callers must have checked currentFrame for null first; Evaluate does this before
        /// calling.
        /// </summary>
        private T EvaluateOnCurrentContext<T>(string expression, bool awaitResult = true)
        {
            EvalCommand<T> commandResult = SendCommand<EvalCommand<T>>("Debugger.evaluateOnCallFrame",
                                                                       new Dictionary<string, object>
                                                                       {
                                                                            { "callFrameId", currentFrame.CallFrameId },
                                                                            { "expression", expression },
                                                                            { "objectGroup", "console" },
                                                                            { "includeCommandLineAPI", true },
                                                                            { "doNotPauseOnExceptions", true },
                                                                            { "returnByValue", true },
                                                                       }, awaitResult);
            return ProcessEvalResult<T>(awaitResult, commandResult, expression);
        }

        /// <summary>
        /// Returns default(T) when the call was not awaited, when any level of the reply is
        /// missing, or when the result has subtype "error". In the error case the description is
        /// logged, so callers cannot tell a script error apart from a genuine default value.
        /// </summary>
        private T ProcessEvalResult<T>(bool awaitResult, EvalCommand<T> commandResult, string expression)
        {
            if (awaitResult && commandResult != null && commandResult.Result != null && commandResult.Result.Result != null)
            {
                if (commandResult.Result.Result.SubType != "error")
                {
                    return commandResult.Result.Result.Value;
                }
                else
                {
                    log($"Received exception:\"{Environment.NewLine}" +
                        $"{commandResult.Result?.Result?.Description}\"" +
                        $"{Environment.NewLine}While executing script: {Environment.NewLine}{expression}");
                }   
            }

            return default(T);
        }

        /// <summary>
        /// The returned task completes on the first page-load event received after subscribing.
        /// Caching stays disabled from just before the navigate command until that load, so the
        /// page is fetched fresh.
        /// </summary>
        public virtual Task NavigateTo(Uri url)
        {
            var task = new TaskCompletionSource<bool>();

            // Declared first so that the lambda can refer to itself when it unsubscribes.
            Action onLoaded = null;
            onLoaded = () =>
            {
                // Unsubscribing before anything else keeps later load events from calling
                // SetResult on the already completed task a second time.
                PageLoaded -= onLoaded;
                SetCacheDisabled(false);
                task.SetResult(true);
            };

            // Subscribing before Page.navigate is sent means a load event that arrives quickly
            // cannot be missed.
            PageLoaded += onLoaded;

            // Page.enable makes Chrome emit page events such as loadEventFired and frameNavigated,
            // and Network.enable comes before the cache setting.
            EnablePage();
            EnableNetwork();
            SetCacheDisabled(true);

            // AbsoluteUri requires an absolute Uri, so a relative url throws here.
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
        /// Each step waits for its reply, so a silent browser can block each one for up to the
        /// timeout. Breakpoints are activated and debugger statements made to pause only after the
        /// domain is enabled.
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

        /// <summary>
        /// The frame is cleared after resuming, so any later Evaluate runs in the global context.
        /// </summary>
        public void Continue()
        {
            SendCommand<object>("Debugger.resume");

            currentFrame = null;
        }

        /// <summary>
        /// Width and height default to 0. With isMobile false the metrics override still goes out,
        /// just with a non-mobile flag. Touch emulation follows isMobile.
        /// </summary>
        public virtual void EnableDeviceEmulation(bool isMobile, int width = 0, int height = 0, string userAgent = null)
        {
            SetDeviceMetricsOverride(width, height, isMobile);
            SetTouchEmulationEnabled(isMobile);

            // A null userAgent leaves the browser's current user agent as it is.
            if (userAgent != null)
            {
                OverrideUserAgent(userAgent);
            }
        }

        private void SetDeviceMetricsOverride(int width, int height, bool isMobile)
        {
            // The screen size is set equal to the viewport size, and deviceScaleFactor 0 asks for
            // no scale override.
            SendCommand("Emulation.setDeviceMetricsOverride", new Dictionary<string, object>
            {
                { "width", width }, { "height", height }, { "deviceScaleFactor", 0 },
                { "mobile", isMobile }, { "fitWindow", false },
                { "screenWidth", width }, { "screenHeight", height }
            });
        }

        private void SetTouchEmulationEnabled(bool enabled)
        {
            SendCommand("Emulation.setTouchEmulationEnabled", new Dictionary<string, object> { { "enabled", enabled } });
        }

        private void EnablePage()
        {
            SendCommand("Page.enable");
        }

        #endregion Commands

        #region WS API 

        /// <summary>
        /// Opens a WebSocket to a session's debugger URL and returns whether it ended up open and
        /// answering commands.
        /// </summary>
        protected virtual bool Connect(string sessionWSEndpoint)
        {
            if(UseNewWebSocketsLibrary)
            {
                return InnerConnectSharp(sessionWSEndpoint);
            }
            else
            {
                return InnerConnect4Net(sessionWSEndpoint);
            }
        }


        #endregion WS API

        #region Event Handling

        /// <summary>
        /// Receives every socket message, command replies included. Replies have no Method, so a
        /// null Method falls through to the default branch.
        /// </summary>
        protected virtual void OnEventReceived(string message)
        {
            log($"WebSocket received the following message: {message}");

            // try if it is an event
            var commandResult = Deserialize<ChromeEvent>(message);

            switch (commandResult.Method)
            {
                case "Debugger.paused":
                    {
                        var @event = Deserialize<DebuggerPausedEvent>(message);
                        // Only the innermost frame of the paused stack is kept; evaluation uses
                        // that frame.
                        currentFrame = @event.Params.CallFrames.First();
                        Paused?.Invoke();
                        break;
                    }
                case "Debugger.resumed":
                    Resumed?.Invoke();
                    break;
                case "Page.frameNavigated":
                    var fne = Deserialize<FrameNavigatedEvent>(message);
                    // Only the top-level frame, the one with no ParentId, raises Navigated; iframe
                    // navigations are ignored.
                    if (fne != null
                        && fne.Params.Frame != null
                        && string.IsNullOrEmpty(fne.Params.Frame.ParentId))
                    {
                        // If the frame URL is not a valid absolute URI, TryCreate sets url to null
                        // and Navigated still fires, with null.
                        Uri.TryCreate(fne.Params.Frame.Url, UriKind.Absolute, out Uri url);
                        Navigated?.Invoke(url);
                    }
                    break;
                case "Page.loadEventFired":
                    PageLoaded?.Invoke();
                    break;
                case "Inspector.detached":
                    var ide = Deserialize<InspectorDetachedEvent>(message);
                    switch (ide.Params.Reason)
                    {
                        // Opening DevTools on the debugged tab takes over its debugging
                        // connection. The socket is closed, and subscribers get the DevToolsOpened
                        // message.
                        case "replaced_with_devtools":
                            CloseSocket();
                            Action<ErrorMessage> handler = ConnectionLost;
                            SendTelemetryEvent("devtools opened caused detach");
                            handler?.Invoke(GetBrowserMessage(BrowserErrorMessageId.DevToolsOpened));
                            break;

                        // not exposed on the UI, since it's not a problem for the user.
                        case "target_closed":
                        // A target_closed detach and any unknown reason are ignored here.
                        default:
                            break;
                    }

                    break;
                
                default:
                    break;
            }
        }

        #endregion Event Handling

        #region Serialization

        /// <summary>
        /// Uses Json.NET's default settings, so property names follow the attributes or names on
        /// the request and response types.
        /// </summary>
        protected static string Serialize<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        protected static T Deserialize<T>(string json)
        {

            return JsonConvert.DeserializeObject<T>(json);
        }

        #endregion Serialization

        #region Session Management

        /// <summary>
        /// Closes and nulls both sockets, whichever library is in use, so IsConnected is false
        /// afterwards.
        /// </summary>
        private void CloseSocket()
        {
            webSocketSharp?.Close();
            webSocketSharp = null;
            webSocket4Net?.Close();
            webSocket4Net = null;
        }

        /// <summary>
        /// Subscribers are removed before the debugger is disabled and the socket closed. As a
        /// result, the Closed handler's ConnectionLost call reaches no one. Resumed is left
        /// subscribed.
        /// </summary>
        public virtual void Disconnect()
        {
            log("Stopping Chrome debug session");

            ConnectionLost = default(Action<ErrorMessage>);
            Paused = default(Action);
            Navigated = default(Action<Uri>);
            PageLoaded = default(Action);

            // This call is still awaited, so it can wait up to the timeout before the socket is
            // closed.
            DisableDebugger();

            CloseSocket();
        }

        /// <summary>
        /// Each image resource is resolved from the runtime type's namespace, so a subclass in
        /// another namespace loads its own images. An id with no case here throws.
        /// </summary>
        protected virtual ErrorMessage GetBrowserMessage(BrowserErrorMessageId msgId)
        {
            switch (msgId)
            {
                case BrowserErrorMessageId.DevToolsOpened:
                    var devToolsOpenedMsg = new ErrorMessage();
                    devToolsOpenedMsg.Id = BrowserErrorMessageId.DevToolsOpened.ToString();
                    devToolsOpenedMsg.Detail = "The connection to the browser was lost.";
                    devToolsOpenedMsg.Description = "To prevent this error, do not open the Developer Tools in the browser while debugging.";
                    devToolsOpenedMsg.ResourceFile = new ResourceFile(this.GetType().Namespace, "Images", "dev_tools_opened.png");
                    return devToolsOpenedMsg;
                case BrowserErrorMessageId.BrowserIsUnresponsive:
                    var browserNotRespondingMsg = new ErrorMessage();
                    browserNotRespondingMsg.Id = BrowserErrorMessageId.BrowserIsUnresponsive.ToString();
                    browserNotRespondingMsg.Detail = "The browser used for client-side debugging is unresponsive.";
                    browserNotRespondingMsg.Description = GetDescriptionMessageByOperatingSystem();
                    browserNotRespondingMsg.ResourceFile = new ResourceFile(this.GetType().Namespace, "Images", "browser_not_responding.png");
                    return browserNotRespondingMsg;
                case BrowserErrorMessageId.BrowserClosed:
                    var browserClosedMsg = new ErrorMessage();
                    browserClosedMsg.Id = BrowserErrorMessageId.BrowserClosed.ToString();
                    browserClosedMsg.Detail = "The connection to the browser was lost.";
                    browserClosedMsg.Description = "To prevent this error, do not close the browser being used for debugging";
                    browserClosedMsg.ResourceFile = new ResourceFile(this.GetType().Namespace, "Images", "browser_connection_lost.png");
                    return browserClosedMsg;
                default:
                    throw new InvalidOperationException("Missing case for browser messages.");
            }
        }

        private static string GetDescriptionMessageByOperatingSystem()
        {
            // Only the restart hint varies by platform; macOS users get the quit shortcut.
            return System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX) ? "If the problem persists, quit all Chrome browser instances (⌘+Q) and try again."
                   : "If the problem persists, close all Chrome browser instances and try again.";
        }

        /// <summary>
        /// Returns next port in the range that is not being listened by a service. See NetworkInformation.GetActiveTcpListeners() for details. 
        /// Based on http://stackoverflow.com/questions/570098/in-c-how-to-check-if-a-tcp-port-is-available
        /// </summary>
        /// <returns>A port that is not being used starting at the basePort</returns>
        protected int GetFreeNetworkPort(int basePort = 1024/*starting point for user ports: http://en.wikipedia.org/wiki/List_of_TCP_and_UDP_port_numbers */)
        {
            // The in-use set combines TCP listeners, UDP listeners and the local ports of active
            // TCP connections. A port counts as taken if it appears in any of them.
            log($"GetFreeNetworkPort: Getting IP global properties");
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            //Used to store all ports in use
            var portsInUse = new HashSet<int> { };

            //Get endpoints stats: TCP - ipv4 and ipv6
            log($"GetFreeNetworkPort: Getting Active TCP listeners");
            foreach (var ep in properties.GetActiveTcpListeners())
            {
                portsInUse.Add(ep.Port);
            }
            //Get endpoints stats: UDP - ipv4 and ipv6
            log($"GetFreeNetworkPort: Getting Active UDP listeners");
            foreach (var ep in properties.GetActiveUdpListeners())
            {
                portsInUse.Add(ep.Port);
            }
            //Get active connections
            log($"GetFreeNetworkPort: Getting Active TCP connections");
            foreach (var conn in properties.GetActiveTcpConnections())
            {
                portsInUse.Add(conn.LocalEndPoint.Port);
            }

            log($"GetFreeNetworkPort: Checking ports not in use");
            // Scans upward from basePort through 65535. If 9222 and 9223 are in the set, 9224 is
            // returned. The port is only known to be free at the moment of the check.
            for (int port = basePort; port < 65536; port++)
            {
                if (!portsInUse.Contains(port))
                    return port;
            }
            log($"GetFreeNetworkPort: Unsuccessful operation");
            // Reached only when every port from basePort to 65535 is taken.
            throw new NetworkInformationException();
        }

        #endregion Session Management

        #region Telemetry

        /// <summary>
        /// Sends a telemetry event, including the client name. 
        /// </summary>
        /// <param name="eventName">The name of the event.</param>
        /// <param name="parameters">Event parameters.</param>
        protected void SendTelemetryEvent(string eventName, TelemetryParameters parameters = null)
        {
            // The client's Name is passed along with the event, so events from different
            // subclasses can be told apart.
            Telemetry.Event(eventName, Name, parameters);
        }

        #endregion Telemetry

        #region Debugging message generation

        /// <summary>
        /// Virtual so that subclasses can build a different command shape. The id comes from the
        /// shared counter either way.
        /// </summary>
        internal virtual ChromeCommand GetCommand(string method, Dictionary<string, object> @params)
        {
            var cmd = new ChromeCommand(commandId++, method)
            {
                Params = @params,
            };
            return cmd;
        }

        /// <summary>
        /// innerMsg lets an override unwrap an enveloped reply and return the payload. The base
        /// version returns the message unchanged.
        /// </summary>
        internal virtual ChromeCommandResult GetCommandResult(string msg, out string innerMsg)
        {
            innerMsg = msg;
            return Deserialize<ChromeCommandResult>(msg);
        }
        #endregion Debugging message generation

        #region 4Net API
        
        /// <summary>
        /// Attaches temporary handlers for this command only, sends the JSON, and for awaited
        /// commands blocks until the reply with the same id arrives, the socket closes, or the
        /// timeout expires.
        /// </summary>
        private string SendCommand4Net(ChromeCommand cmd, bool awaitResult, string json)
        {
            string message = string.Empty;

            // A local copy of the socket keeps subscribe and unsubscribe on the same object even
            // if CloseSocket nulls the field during the wait.
            var sock = webSocket4Net;
            var waitEvent = new ManualResetEvent(false);

            EventHandler<WS4NET.MessageReceivedEventArgs> onReceive = null;
            
            // Fire-and-forget commands get no receive handler. Adding or removing a null handler
            // has no effect.
            if (awaitResult)
            {
                onReceive = (o, e) =>
                {
                    var res = GetCommandResult(e.Message, out var innerMessage);
                    log($"WebSocket message received: {innerMessage}");
                    // Replies to other commands and events are skipped here; the connection's own
                    // handler still passes them to OnEventReceived.
                    if (res.Id == cmd.Id)
                    {
                        message = innerMessage;
                        sock.MessageReceived -= onReceive;
                        waitEvent.Set();
                    }
                };
            }

            // Wakes the waiter when the socket closes. The message stays empty, so the caller sees
            // no result instead of waiting out the full timeout.
            EventHandler onClose = (o, e) =>
            {
                log($"WebSocket was closed while waiting for result of command with Id #{cmd.Id}");
                waitEvent.Set();
            };

            EventHandler<SuperSocket.ClientEngine.ErrorEventArgs> onError = (o, e) => log($"WebSocket error: {e}");

            try
            {
                sock.MessageReceived += onReceive;
                sock.Closed += onClose;
                sock.Error += onError;

                log($"WebSocketState current status before sending the command: {sock.State}");

                // send it
                log($"WebSocket sending the following command: {json}");
                sock.Send(json);

                // On timeout, subscribers are told the browser is unresponsive, and the empty
                // message is returned.
                if (awaitResult && !waitEvent.WaitOne(timeout))
                {
                    log($"Timed out while waiting for result of command with Id #{cmd.Id}");
                    SendTelemetryEvent("timeout connecting to browser");
                    ConnectionLost?.Invoke(GetBrowserMessage(BrowserErrorMessageId.BrowserIsUnresponsive));
                }

                return message;
            }
            finally
            {
                // Runs even if Send throws, so no per-command handler is left on the socket.
                sock.MessageReceived -= onReceive;
                sock.Closed -= onClose;
                sock.Error -= onError;
            }
        }


        private bool InnerConnect4Net(string sessionWSEndpoint)
        {
            string address = sessionWSEndpoint.Replace("ws://localhost", "ws://127.0.0.1");

            // Drops any earlier connection so that at most one socket is alive.
            CloseSocket();

            var waitEvent = new ManualResetEvent(false);
            var webSocket = new WS4NET.WebSocket(address);

            webSocket.EnableAutoSendPing = false;
            webSocket.Opened += (sender, e) => waitEvent.Set();

            // This long-lived handler sends every non-null message to OnEventReceived for the
            // socket's whole lifetime.
            webSocket.MessageReceived += (o, e) =>
            {
                if (e.Message != null)
                {
                    OnEventReceived(e.Message);
                }
            };

            webSocket.Error += (o, e) => log($"WebSocket Error while setting up the connection, the exception was: {e.Exception}");

            // A close sets the wait event so that a failed open does not wait the full timeout. It
            // also reports the browser as closed to subscribers.
            webSocket.Closed += (o, e) =>
            {
                log($"WebSocket Closed");

                waitEvent.Set();
                SendTelemetryEvent("browser connection closed");

                ConnectionLost?.Invoke(GetBrowserMessage(BrowserErrorMessageId.BrowserClosed));
            };

            webSocket.Open();
            // The wait's outcome is not checked; the socket state checked next decides what
            // happens.
            waitEvent.WaitOne(timeout);

            // A socket still connecting after the timeout is closed, and the method then reports
            // failure.
            if (webSocket.State == WS4NET.WebSocketState.Connecting)
            {
                log($"WebSocket Connecting");
                webSocket.Close();
            }

            // The field has to be set before EnablePage, because SendCommand finds the socket
            // through this field via IsConnected.
            webSocket4Net = webSocket;

            EnablePage();

            // Probe command: registering a trivial script must get a reply. A null result means
            // the socket was not open or the reply timed out, and the socket is then closed.
            var scriptResult = SendCommand<ChromeCommandResult>("Page.addScriptToEvaluateOnNewDocument",
                new Dictionary<string, object>
                {
                    { "source", "1==1" },
                });

            if (scriptResult == null)
            {
                log($"WebSocket will be closed");
                webSocket.Close();
            }

            log($"WebSocketState current status: {webSocket.State}");

            // Success means the socket is still open after the probe.
            return webSocket.State == WS4NET.WebSocketState.Open;
        }
        #endregion 4Net API

        #region WebSocketSharp API
        /// <summary>
        /// Works the same way as SendCommand4Net, using WebSocketSharp's OnMessage, OnClose and
        /// OnError events.
        /// </summary>
        private string SendCommandSharp(ChromeCommand cmd, bool awaitResult, string json)
        {
            string message = string.Empty;

            // A local copy of the socket keeps unsubscribe on the same object even if CloseSocket
            // nulls the field.
            var sock = webSocketSharp;
            var waitEvent = new ManualResetEvent(false);

            EventHandler<WSSHARP.MessageEventArgs> onReceive = null;

            if (awaitResult)
            {
                onReceive = (o, e) =>
                {
                    // Every reply is parsed, but only the one whose id matches this command
                    // releases the waiter.
                    var res = GetCommandResult(e.Data, out var innerMessage);
                    log($"WebSocket message received: {innerMessage}");
                    if (res.Id == cmd.Id)
                    {
                        message = innerMessage;
                        sock.OnMessage -= onReceive;
                        waitEvent.Set();
                    }
                };
            }

            EventHandler<WSSHARP.CloseEventArgs> onClose = (o, e) =>
            {
                log($"WebSocket was closed while waiting for result of command with Id #{cmd.Id}");
                waitEvent.Set();
            };

            EventHandler<WSSHARP.ErrorEventArgs> onError = (o, e) => log($"WebSocket error: {e}");

            try
            {
                sock.OnMessage += onReceive;
                sock.OnClose += onClose;
                sock.OnError += onError;

                log($"WebSocketState current status before sending the command: {sock.ReadyState}");

                // send it
                log($"WebSocket sending the following command: {json}");
                sock.Send(json);

                // When the reply times out, subscribers get the BrowserIsUnresponsive message and
                // the caller gets an empty string.
                if (awaitResult && !waitEvent.WaitOne(timeout))
                {
                    log($"Timed out while waiting for result of command with Id #{cmd.Id}");
                    SendTelemetryEvent("timeout connecting to browser");
                    ConnectionLost?.Invoke(GetBrowserMessage(BrowserErrorMessageId.BrowserIsUnresponsive));
                }

                return message;
            }
            finally
            {
                sock.OnMessage -= onReceive;
                sock.OnClose -= onClose;
                sock.OnError -= onError;
            }
        }

        /// <summary>
        /// Same steps as InnerConnect4Net: rewrite localhost, close any old socket, connect, wait,
        /// probe with a command, and report whether the socket is open.
        /// </summary>
        private bool InnerConnectSharp(string sessionWSEndpoint)
        {
            string address = sessionWSEndpoint.Replace("ws://localhost", "ws://127.0.0.1");

            CloseSocket();

            var waitEvent = new ManualResetEvent(false);
            var webSocket = new WSSHARP.WebSocket(address);

            webSocket.OnOpen += (sender, e) => waitEvent.Set();

            // This long-lived handler sends every non-null message to OnEventReceived, including
            // replies that SendCommandSharp also watches for.
            webSocket.OnMessage += (object sender, WSSHARP.MessageEventArgs args) =>
            {
                if (args.Data != null)
                {
                    OnEventReceived(args.Data);
                }
            };

            webSocket.OnError += (object sender, WSSHARP.ErrorEventArgs args) => log($"WebSocket Error while setting up the connection, the exception was: {args.Exception}");

            // A close sets the wait event and reports BrowserClosed to whoever is still
            // subscribed.
            webSocket.OnClose += (object sender, WSSHARP.CloseEventArgs args) =>
            {
                log($"WebSocket Closed");

                waitEvent.Set();
                SendTelemetryEvent("browser connection closed");

                ConnectionLost?.Invoke(GetBrowserMessage(BrowserErrorMessageId.BrowserClosed));
            };

            webSocket.Connect();
            // The wait's outcome is not checked; ReadyState is checked afterwards.
            waitEvent.WaitOne(timeout);

            if (webSocket.ReadyState == WSSHARP.WebSocketState.Connecting)
            {
                log($"WebSocket Connecting");
                webSocket.Close();
            }

            // Stored before the probe, because SendCommand reaches the socket only through this
            // field.
            webSocketSharp = webSocket;

            EnablePage();

            // A null reply means the session did not answer in time or the socket is not open, so
            // the socket is closed and the method returns false.
            var scriptResult = SendCommand<ChromeCommandResult>("Page.addScriptToEvaluateOnNewDocument",
                new Dictionary<string, object>
                {
                    { "source", "1==1" },
                });

            if (scriptResult == null)
            {
                log($"WebSocket will be closed");
                webSocket.Close();
            }

            log($"WebSocketState current status: {webSocket.ReadyState}");

            return webSocket.ReadyState == WSSHARP.WebSocketState.Open;
        }
        #endregion WebSocketSharp API
    }
}
