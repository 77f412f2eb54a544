/*
 * Runs one action against a debugger connection's client adapter, its server commands provider, or
 * both, and logs which target was chosen before running it.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Presenter.Debugger;

internal static class DebuggerAdapterExtensions
{
    public static void InvokeOnAdapter(this DebuggerConnection connection, bool toClient, Action<IDebuggerAdapter> action)
    {
        // A false flag selects only the server side; the Both case is reachable only through
        // InvokeOnBothAdapters.
        InvokeOn(connection, toClient ? Adapter.Client : Adapter.Server, action);
    }

    public static void InvokeOnBothAdapters(this DebuggerConnection connection, Action<IDebuggerAdapter> action)
    {
        InvokeOn(connection, Adapter.Both, action);
    }

    static void InvokeOn(this DebuggerConnection connection, Adapter adapter, Action<IDebuggerAdapter> action)
    {
        // The log text is a looked-up format string filled with the enum member name (Client,
        // Server or Both).
        var message = StringResources.LookupString(247985).F(adapter.ToString());
        DebuggerManager.LogOperation(message);

        var toServer = adapter == Adapter.Server || adapter == Adapter.Both;
        // For Both, the client adapter runs first and then the server. A missing client adapter is
        // skipped silently, while the server call still happens.
        if (adapter == Adapter.Client || adapter == Adapter.Both)
        {
            var clientAdapter = connection.DebuggerAdapter;
            if (clientAdapter != null)
                action(clientAdapter);
        }

        if (toServer)
            action(connection.CommandsProvider);
    }

    enum Adapter
    {
        Client = 0,
        Server = 1,
        Both = 2,
    }
}
