/*
 * Wraps ClientWebSocket as a blocking, event-driven text channel. Connect waits for the handshake,
 * raises Opened and starts a background loop that reassembles each message and raises
 * MessageReceived for text. Sends and closes block and report failures through ErrorOccurred. A
 * server close frame or a failure in the loop raises Closed. One CancellationTokenSource is shared
 * by every operation, and cancelling it ends the loop.
 */
using ServiceStudio.PluginAPI;
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.WebSocketConnector.WebSocketAdapters
{
    /// <summary>
    /// .NET implementation of the WebSocket adapter abstraction.
    /// </summary>
    public class WebSocketDotNetAdapter : IDisposable, IWebSocketAdapter
    {
        /// <summary>
        /// Size of the first receive buffer and also the step by which it grows when a message does
        /// not fit.
        /// </summary>
        private const int BufferSize = 4096;

        private readonly ClientWebSocket webSocket;
        private readonly Uri uri;
        /// <summary>
        /// Created once and never replaced, so after a close has cancelled it, later calls on this
        /// instance get an already cancelled token.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Occurs when the WebSocket receives a text message.
        /// </summary>
        public event EventHandler<MessageEventArgs> MessageReceived;

        /// <summary>
        /// Occurs when a WebSocket error happens.
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorOccurred;

        /// <summary>
        /// Occurs when the WebSocket is closed.
        /// </summary>
        public event EventHandler<CloseEventArgs> Closed;

        /// <summary>
        /// Occurs when the WebSocket is opened.
        /// </summary>
        public event EventHandler Opened;

        /// <summary>
        /// Gets the current state of the WebSocket connection.
        /// </summary>
        public WebSocketState State => ConvertWebSocketState(webSocket.State);


        /// <param name="url">URL of the WebSocket server. Cannot be <see langword="null"/>, empty, or a relative URL.</param>
        /// <exception cref="ArgumentNullException"><paramref name="url"/> is <see langword="null"/>.</exception>
        /// <exception cref="UriFormatException"><paramref name="url"/> is empty, a relative URL or invalid.</exception>
        public WebSocketDotNetAdapter(string url)
        {
            webSocket = new ClientWebSocket();
            uri = new Uri(url);

            // With this feature flag on, loopback endpoints skip any configured proxy because
            // Proxy is cleared. Other hosts keep the default proxy settings.
            if (WorkspaceProvider.Features.IsFeatureEnabled("f432087a-7816-5c54-b72e-aa217a8a032c"))
            {
                if (uri.IsLoopback)
                {
                    webSocket.Options.Proxy = null;
                }
            }

            cancellationTokenSource = new CancellationTokenSource();
        }

        /// <inheritdoc/>
        public void Connect()
        {
            Task connectTask;
            try
            {
                // Blocks until the handshake ends. A failed connect surfaces from Wait as an
                // exception and is reported in the catch through ErrorOccurred.
                connectTask = webSocket.ConnectAsync(uri, cancellationTokenSource.Token);
                connectTask.Wait();
                if (connectTask.IsCompleted)
                {
                    Opened?.Invoke(this, EventArgs.Empty);
                    // Started without awaiting, so Connect returns after Opened while receiving
                    // continues in the background.
                    _ = ListenForMessagesAsync();
                }
                else
                {
                    ErrorOccurred?.Invoke(this, new ErrorEventArgs(connectTask.Exception));
                }
            }
            catch (Exception e)
            {
                ErrorOccurred?.Invoke(this, new ErrorEventArgs(e));
            }
        }

        /// <inheritdoc/>
        public void SendMessage(string message)
        {
            try
            {
                // The whole string is sent as one final UTF-8 text frame.
                var messageBuffer = new ArraySegment<byte>(Encoding.UTF8.GetBytes(message));
                webSocket
                    .SendAsync(messageBuffer, WebSocketMessageType.Text, true, cancellationTokenSource.Token)
                    .Wait();
            }
            catch (Exception ex)
            {
                ErrorOccurred?.Invoke(this, new ErrorEventArgs(ex));
            }
        }

        /// <inheritdoc/>
        public void Close()
        {
            CloseAsync().Wait();
        }

        /// <summary>
        /// Close the WebSocket connection asynchronously.
        /// </summary>
        public async Task CloseAsync()
        {
            // Only an open socket is closed; in any other state the call does nothing.
            if (webSocket.State != System.Net.WebSockets.WebSocketState.Open)
            {
                return;
            }

            try
            {
                // Cancelling first stops the listening loop, which checks the token on each pass.
                cancellationTokenSource.Cancel();
                await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing connection",
                                           cancellationTokenSource.Token);
            }
            catch (Exception ex)
            {
                ErrorOccurred?.Invoke(this, new ErrorEventArgs(ex));
            }
        }

        private async Task ListenForMessagesAsync()
        {
            // Runs until the socket leaves Open or the token is cancelled. Binary messages match
            // neither branch below and are dropped.
            while (webSocket.State == System.Net.WebSockets.WebSocketState.Open && !cancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    var (receivedMessage, messageBuffer) = await WaitReceiveMessage();

                    // A server close frame is answered with a normal closure. The token is then
                    // cancelled to end the loop, and Closed reports the server's status code and
                    // description.
                    if (receivedMessage.MessageType == WebSocketMessageType.Close)
                    {
                        await webSocket.CloseAsync(
                            WebSocketCloseStatus.NormalClosure,
                            "Closing connection",
                            cancellationTokenSource.Token);

                        cancellationTokenSource.Cancel();
                        Closed?.Invoke(this, new CloseEventArgs((int)receivedMessage.CloseStatus.Value,
                                                                receivedMessage.CloseStatusDescription));
                    }
                    else if (receivedMessage.MessageType == WebSocketMessageType.Text)
                    {
                        // Reads from index 0 of the underlying array, not from the segment's
                        // offset. The returned segment is only the last chunk, but its Array holds
                        // the whole message and Count is the total length.
                        string message = Encoding.UTF8.GetString(messageBuffer.Array ?? Array.Empty<byte>(), 0,
                                                                 receivedMessage.Count);
                        MessageReceived?.Invoke(this, new MessageEventArgs(message));
                    }
                }
                catch (Exception e)
                {
                    // Receive or decode failures are reported as Closed with code -1.
                    Closed?.Invoke(this, new CloseEventArgs(-1, e.Message));
                }
            }
        }

        private async Task<(WebSocketReceiveResult ReceivedMessage, ArraySegment<byte> MessageBuffer)> WaitReceiveMessage()
        {
            WebSocketReceiveResult receiveResult = null;
            ArraySegment<byte> messageBuffer = default;

            // Chunks of one message are written back to back here. currentMessageChunkOffset
            // counts the filled bytes.
            var buffer = new byte[BufferSize];
            int bufferRemainingSpace = buffer.Length;
            int currentMessageChunkOffset = 0;
            bool isMessageTransmissionComplete = false;
            while (!isMessageTransmissionComplete)
            {
                messageBuffer = new ArraySegment<byte>(buffer,
                                                       currentMessageChunkOffset,
                                                       bufferRemainingSpace);
                receiveResult = await webSocket.ReceiveAsync(messageBuffer,
                                                             cancellationTokenSource.Token);

                isMessageTransmissionComplete = receiveResult.EndOfMessage;
                currentMessageChunkOffset += receiveResult.Count;
                bufferRemainingSpace -= receiveResult.Count;

                // A full buffer for an unfinished message is grown by BufferSize. For example, if
                // each receive fills the free space, a 10000-byte message takes 4096 bytes and the
                // buffer grows to 8192. It then takes 4096 more and grows to 12288, and the last
                // 1808 bytes finish at offset 10000.
                if (!isMessageTransmissionComplete && bufferRemainingSpace == 0)
                {
                    var expandedBuffer = new byte[buffer.Length + BufferSize];
                    Array.Copy(buffer, 0, expandedBuffer, 0, currentMessageChunkOffset);
                    buffer = expandedBuffer;

                    bufferRemainingSpace = buffer.Length - currentMessageChunkOffset;
                }
            }
            // The new result carries the total byte count and the last chunk's type. When no bytes
            // arrived, the last result is kept with its close status.
            if (currentMessageChunkOffset > 0)
            {
                receiveResult = new WebSocketReceiveResult(
                    currentMessageChunkOffset,
                    receiveResult.MessageType,
                    true
                );
            }

            return (receiveResult, messageBuffer);
        }

        public void Dispose()
        {
            webSocket.Dispose();
            cancellationTokenSource.Dispose();
        }


        /// <summary>
        /// Maps each state to the member of the same name. Any other value throws
        /// InvalidOperationException.
        /// </summary>
        private static WebSocketState ConvertWebSocketState(System.Net.WebSockets.WebSocketState state) => state switch
        {
            System.Net.WebSockets.WebSocketState.Open => WebSocketState.Open,
            System.Net.WebSockets.WebSocketState.Connecting => WebSocketState.Connecting,
            System.Net.WebSockets.WebSocketState.Closed => WebSocketState.Closed,
            System.Net.WebSockets.WebSocketState.Aborted => WebSocketState.Aborted,
            System.Net.WebSockets.WebSocketState.CloseReceived => WebSocketState.CloseReceived,
            System.Net.WebSockets.WebSocketState.CloseSent => WebSocketState.CloseSent,
            System.Net.WebSockets.WebSocketState.None => WebSocketState.None,
            _ => throw new InvalidOperationException("Missing case for System.Net.WebSockets.WebSocketState."),
        };
    }
}
