/*
 * Contract for a socket to a debug session endpoint. Connect reports failure through its bool
 * result and its out exception, and incoming messages arrive as raw strings.
 */
using ServiceStudio.Plugin.ChromeBrowserAdapter.Requests;
using ServiceStudio.PluginAPI.Debugger;
using System;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.WebSocketConnector
{
    internal interface IWebSocketConnector
    {
        event Action<string> EventReceived;
        event Action<BrowserErrorMessageId> ConnectionLost;

        bool IsConnected { get; }

        bool Connect(string sessionWsEndpoint, out Exception exception);

        string SendCommand(ChromeCommand cmd, bool awaitResult, string json);
        void CloseSocket();
    }
}
