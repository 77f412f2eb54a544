using ServiceStudio.Plugin.ChromeBrowserAdapter.Requests;
using ServiceStudio.Plugin.ChromeBrowserAdapter.WebSocketConnector.WebSocketAdapters;
using ServiceStudio.PluginAPI.Debugger;
using System;
using System.Threading;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.WebSocketConnector
{
    /// <summary>
    /// Wraps one WebSocket at a time. Connect replaces any earlier socket, and SendCommand works on
    /// whichever socket is current when it is called.
    /// </summary>
    internal class WebSocketConnector : IWebSocketConnector
    {
        private IRemoteDebugProtocolClient remoteDebugProtocolClient;
        private IWebSocketAdapter webSocket;
        private Action<string> log;
        private Action<string> sendTelemetryEvent;
        private TimeSpan timeout;
        private GetCommandResult getCommandResult;
        public event Action<string> EventReceived;
        public event Action<BrowserErrorMessageId> ConnectionLost;

        /// <summary>
        /// False when no socket exists, including after CloseSocket.
        /// </summary>
        public bool IsConnected => webSocket?.State == WebSocketState.Open;

        public WebSocketConnector(IRemoteDebugProtocolClient remoteDebugProtocolClient, Action<string> log, Action<string> sendTelemetryEvent, GetCommandResult getCommandResult, TimeSpan timeout)
        {
            this.remoteDebugProtocolClient = remoteDebugProtocolClient;
            this.log = log;
            this.timeout = timeout;
            this.sendTelemetryEvent = sendTelemetryEvent;
            this.getCommandResult = getCommandResult;
        }

        /// <summary>
        /// Returns the matching result text, or an empty string when not awaiting, on timeout, or
        /// when the socket closes first.
        /// </summary>
        public string SendCommand(ChromeCommand cmd, bool awaitResult, string json)
        {
            string message = string.Empty;
            // A local copy keeps the handlers attached and detached on the same socket even if
            // Connect swaps webSocket during the call.
            IWebSocketAdapter socket = webSocket;
            var waitEvent = new ManualResetEvent(initialState: false);

            EventHandler<MessageEventArgs> onReceive = null;
            // note that we even added the event-handlers for not-awaiting the command, because it will crash anyway if the websocket closed
            if (awaitResult)
            {
                onReceive = (object o, MessageEventArgs e) =>
                {
                    var result = getCommandResult(e.Message, out string resultMessage);
                    log($"WebSocket message received: {resultMessage}");

                    // Replies to other commands share this socket, so only the reply whose id
                    // matches the command completes the wait.
                    if (result.Id == cmd.Id)
                    {
                        message = resultMessage;
                        socket.MessageReceived -= onReceive;
                        waitEvent.Set();
                    }
                };
            }

            EventHandler<CloseEventArgs> onClosed = (object o, CloseEventArgs e) =>
            {
                log($"WebSocket was closed while waiting for result of command with Id #{cmd.Id}");
                // Releases the waiter right away instead of letting it run to the full timeout
                // after a disconnect.
                waitEvent.Set();
            };

            EventHandler<ErrorEventArgs> onError = (object o, ErrorEventArgs e) =>
            {
                log($"WebSocket error: {e}");
            };

            try
            {
                socket.MessageReceived += onReceive;
                socket.Closed += onClosed;
                socket.ErrorOccurred += onError;

                log($"{nameof(WebSocketState)} current status before sending the command: {socket.State}");
                log($"WebSocket sending the following command: {json}");

                socket.SendMessage(json);

                if (awaitResult)
                {
                    // A timeout is reported as BrowserTimeout through ConnectionLost, but the call
                    // still returns normally.
                    bool didTimeout = !waitEvent.WaitOne(timeout);
                    if (didTimeout)
                    {
                        log($"Timed out while waiting for result of command with Id #{cmd.Id}");
                        sendTelemetryEvent("timeout connecting to browser");

                        ConnectionLost?.Invoke(BrowserErrorMessageId.BrowserTimeout);
                    }
                }
                return message;
            }
            finally
            {
                // Handlers are always removed, even if the send throws, so they do not pile up on
                // a reused socket.
                socket.MessageReceived -= onReceive;
                socket.Closed -= onClosed;
                socket.ErrorOccurred -= onError;
            }
        }

        /// <summary>
        /// Returns true only if the socket ends up Open. An error raised during setup is passed out
        /// through exception.
        /// </summary>
        public bool Connect(string sessionWsEndpoint, out Exception exception)
        {
            exception = null;
            Exception exceptionLocal = null;
            // The host name localhost is replaced with the IPv4 loopback address before
            // connecting.
            sessionWsEndpoint = sessionWsEndpoint.Replace("ws://localhost", "ws://127.0.0.1");

            CloseSocket();

            var waitEvent = new ManualResetEvent(false);
            var socket = new WebSocketDotNetAdapter(sessionWsEndpoint);

            socket.Opened += (object sender, EventArgs e) =>
            {
                waitEvent.Set();
            };

            socket.MessageReceived += (object sender, MessageEventArgs args) =>
            {
                if (args.Message != null)
                {
                    EventReceived?.Invoke(args.Message);
                }
            };

            // Errors are recorded only while connecting; after the socket is established this flag
            // is no longer read.
            socket.ErrorOccurred += (object sender, ErrorEventArgs args) =>
            {
                // We don´t set the wait event here because the WebSocket is probably in a state of Connecting,
                // and it will soon be closed, so the "Closed" hander will be called where we signal the event.
                exceptionLocal = args.Exception;
                log($"WebSocket Error while setting up the connection, the exception was: {args.Exception}");

                // We don't listen to the event of ErrorOccured after the connection is established
                // as this isn't necessarily a reliable signal that our WebSocket is disconnected
                // We found out the hard way that the above assumption is false in the CI server
                // so we moved the listen of the error event only in the connection establishment part.
            };

            // This handler stays attached for the socket's lifetime, so every later close is
            // reported as a lost connection.
            socket.Closed += (object sender, CloseEventArgs args) =>
            {
                log("WebSocket Closed");
                waitEvent.Set();
                sendTelemetryEvent("browser connection closed");
                ConnectionLost?.Invoke(BrowserErrorMessageId.ConnectionLost);
            };

            socket.Connect();
            // Waits up to timeout for the socket to open or close; the return value is ignored and
            // the socket state is checked instead.
            waitEvent.WaitOne(timeout);

            if (socket.State == WebSocketState.Connecting)
            {
                log("WebSocket Connecting");
                // A socket still connecting after the timeout is closed, which leaves the
                // connection state not Open.
                socket.Close();
            }

            // The socket is stored before the commands below run, because the client sends them
            // through this connector.
            webSocket = socket;
            remoteDebugProtocolClient.EnablePage();

            // Warning: waiting for the result of this command could hang the phone or browser, so be careful to properly implement this only for Android
            // iOS devices needs this to properly show an object in the console because the same object is re-created in the watching window
            // so we could reset the watch variable in this case to overcome that limitation. Android works as it is.

            ChromeCommandResult result = remoteDebugProtocolClient.SendCommand<ChromeCommandResult>("Page.addScriptToEvaluateOnNewDocument", new() { { "source", "1==1" } }, true);
            // A null result means no reply arrived, so the connection is dropped instead of kept
            // half-working.
            if (result == null)
            {
                log("WebSocket will be closed");
                socket.Close();
            }

            if (exceptionLocal != null)
            {
                exception = exceptionLocal;
            }

            bool connected = socket.State == WebSocketState.Open;
            log($"WebSocketState current status: {socket.State}");
            return connected;
        }

        public void CloseSocket()
        {
            webSocket?.Close();
            webSocket = null;
        }

        /// <summary>
        /// Parses a raw message into a result with an id, and gives back the text returned to the
        /// caller.
        /// </summary>
        public delegate ChromeCommandResult GetCommandResult(string msg, out string innerMsg);
    }
}
