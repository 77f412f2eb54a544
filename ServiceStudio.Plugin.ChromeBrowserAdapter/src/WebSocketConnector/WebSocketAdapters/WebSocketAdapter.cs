/*
 * Event argument types for a WebSocket adapter, carrying a received text message, an error's
 * exception, or a close code and reason. WebSocketConnector reads Message in its handlers, logs
 * errors and treats Closed as a lost connection.
 */
using System;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.WebSocketConnector.WebSocketAdapters
{
    public class MessageEventArgs : EventArgs
    {
        public string Message { get; }

        public MessageEventArgs(string message)
        {
            Message = message;
        }
    }

    public class ErrorEventArgs : EventArgs
    {
        public Exception Exception { get; }

        public ErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }

    public class CloseEventArgs : EventArgs
    {
        public int Code { get; }

        public string Reason { get; }

        public CloseEventArgs(int code, string reason)
        {
            Code = code;
            Reason = reason;
        }
    }
}
