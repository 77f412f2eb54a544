/*
 * Debugger client that is IDisposable and can start an event handler client for an aggregator id
 * and stop it.
 */
using System;
using BridaNia.DebuggerClient;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IServiceStudioDebuggerClient : IDebuggerClient, IDisposable
    {
        void StartEventHandlerClient(string aggregatorId);
        void StopEventHandlerClient();
    }
}
