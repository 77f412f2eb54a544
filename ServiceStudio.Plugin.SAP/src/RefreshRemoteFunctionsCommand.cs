/*
 * Menu command that reloads an SAP client's remote functions and rebuilds its actions. It packs
 * the client and arguments into a RefreshContext and, when SAP is enabled, passes the context's
 * Refresh to ShowWaitDialog. Refresh fills two new dictionaries through LoadClientFunctions and
 * then hands both to RefreshActions, so loading must finish before the actions are updated.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Plugin.SAP;
using ServiceStudio.Plugin.SAP.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.Integration;

[CustomCommand(DisplayName = "Refresh Remote Functions", InGroupOrder = 100)]
internal class RefreshRemoteFunctionsCommand : CustomClientCommand<RefreshRemoteFunctionsCommand, SapClientDescriptor>
{
    protected override CustomCommandResult InnerExecute(ICustomClient target, CustomCommandArgs args)
    {
        RefreshContext context = new RefreshContext();
        context.Client = target;
        context.Args = args;
        try
        {
            bool flag = SapApiGateway.CheckSAPEnabled(context.Args.Workspace);
            if (flag)
            {
                context.Args.Workspace.ShowWaitDialog(StringLookup.GetString(746), context.Refresh);
            }
        }
        catch (Exception ex)
        {
            context.Args.Workspace.ShowMessage(StringLookup.GetString(523), StringLookup.GetString(557) + ex.Message, DialogMessageType.Error, null);
        }
        return new CustomCommandResult();
    }

    /// <summary>
    /// Carries the client and arguments, so Refresh can be passed to ShowWaitDialog as a delegate
    /// with no parameters.
    /// </summary>
    private sealed class RefreshContext
    {
        internal void Refresh()
        {
            // Created fresh on every refresh, so nothing from an earlier run carries over. The
            // function map and the structure-field cache are filled by the load step and then read
            // by RefreshActions.
            Dictionary<string, BapiFunction> remoteFunctions = new Dictionary<string, BapiFunction>();
            Dictionary<string, List<BapiStructureField>> cachedStructures = new Dictionary<string, List<BapiStructureField>>();
            SapApiGateway.LoadClientFunctions(this.Client, this.Args.Workspace, remoteFunctions, cachedStructures);
            SapApiGateway.RefreshActions(this.Client, remoteFunctions, cachedStructures);
        }

        public ICustomClient Client;

        public CustomCommandArgs Args;
    }
}
