using System;
using System.Net.WebSockets;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.WebSocketConnector.WebSocketAdapters
{
    /// <summary>
    /// Minimal abstraction over a WebSocket connection supporting text communication, 
    /// allowing for multiple WebSocket implementations.
    /// </summary>
    public interface IWebSocketAdapter
    {
        /// <summary>
        /// Gets the current state of the WebSocket connection.
        /// </summary>
        WebSocketState State { get; }

        /// <summary>
        /// Occurs when the WebSocket receives a text message.
        /// </summary>
        event EventHandler<MessageEventArgs> MessageReceived;

        /// <summary>
        /// Occurs when a WebSocket error happens.
        /// </summary>
        event EventHandler<ErrorEventArgs> ErrorOccurred;

        /// <summary>
        /// Occurs when the WebSocket is closed.
        /// </summary>
        event EventHandler<CloseEventArgs> Closed;

        /// <summary>
        /// Occurs when the WebSocket is opened.
        /// </summary>
        event EventHandler Opened;

        /// <summary>
        /// Open a WebSocket connection.
        /// </summary>
        void Connect();

        /// <summary>
        /// Send a text message.
        /// </summary>
        /// <param name="message">Text message to send.</param>
        void SendMessage(string message);

        /// <summary>
        /// Close the WebSocket connection.
        /// </summary>
        void Close();
    }
    /// <summary>
    /// An agnostic enum for Sockets.
    /// </summary>
    public enum WebSocketState
    {
        // Maps to None in .NET
        None,

        // Maps to Connecting in .NET
        Connecting,

        // Maps to Open in .NET
        Open,

        // Maps to CloseSent in .NET
        CloseSent,

        //Maps to CloseReceived in .NET
        CloseReceived,

        // Maps to Closed in .NET
        Closed,

        // Maps to Aborted in .NET
        Aborted,
    }
}
