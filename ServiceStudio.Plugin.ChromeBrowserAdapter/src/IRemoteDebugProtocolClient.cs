/*
 * Contract for sending protocol commands by method name with optional params and a result typed as
 * T, and for signalling a lost connection with an error message.
 */
using ServiceStudio.PluginAPI.Debugger;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    internal interface IRemoteDebugProtocolClient
    {
        event Action<DebuggerAdapter.ErrorMessage> ConnectionLost;

        T SendCommand<T>(string method, Dictionary<string, object> @params = null, bool awaitResult = true);
        void EnablePage();
    }
}
