/*
 * Menu command, always visible, that opens the ISapClient object editor for an SAP client. It does
 * nothing unless CheckSAPEnabled passes for the workspace. When it passes, it first copies the
 * client's connection settings into a new UIContext and stores it on the command's target
 * descriptor, and only then calls HandleEdit. The descriptor therefore holds the settings of the
 * client being edited when the editor opens.
 */
using ServiceStudio.Plugin.SAP;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model.Integration;

[CustomCommand(DisplayName = "Edit Connection...", InGroupOrder = 101)]
internal class EditConnectionCommand : CustomClientCommand<EditConnectionCommand, SapClientDescriptor>
{
    protected override bool IsVisible(ICustomCommandTarget target)
    {
        return true;
    }

    protected override CustomCommandResult InnerExecute(ICustomClient client, CustomCommandArgs args)
    {
        bool flag = SapApiGateway.CheckSAPEnabled(args.Workspace);
        if (flag)
        {
            // Assigned before HandleEdit, replacing whatever context an earlier edit left on the
            // descriptor.
            base.TargetDescriptor.UiContext = this.CreateUiContext(client);
            ObjectEditor.For<ISapClient>().HandleEdit(args.Workspace, client);
        }
        return new CustomCommandResult();
    }

    private UIContext CreateUiContext(ICustomClient client)
    {
        // Reads each value through a SapClientDescriptor property of the client. The five numeric
        // pool and timing settings are unwrapped with .Value, and the text settings are copied as
        // returned.
        return new UIContext
        {
            ConfigConnection = true,
            AppServerHost = SapClientDescriptor.AppServerHostProperty.GetValue(client),
            AliasUser = SapClientDescriptor.AliasUserProperty.GetValue(client),
            Codepage = SapClientDescriptor.CodepageProperty.GetValue(client),
            IdleCheckTime = SapClientDescriptor.IdleCheckTimeProperty.GetValue(client).Value,
            InstanceNumber = SapClientDescriptor.InstanceNumberProperty.GetValue(client),
            Language = SapClientDescriptor.LanguageProperty.GetValue(client),
            MaxPoolWaitTime = SapClientDescriptor.MaxPoolWaitTimeProperty.GetValue(client).Value,
            Password = SapClientDescriptor.PasswordProperty.GetValue(client),
            PeakLimit = SapClientDescriptor.PeakLimitProperty.GetValue(client).Value,
            PoolIdleTimeout = SapClientDescriptor.PoolIdleTimeoutProperty.GetValue(client).Value,
            PoolSize = SapClientDescriptor.PoolSizeProperty.GetValue(client).Value,
            SAPRouter = SapClientDescriptor.SAPRouterProperty.GetValue(client),
            SapSSOTicket = SapClientDescriptor.SAPSSOTicketProperty.GetValue(client),
            SystemId = SapClientDescriptor.SystemIdProperty.GetValue(client),
            User = SapClientDescriptor.UserProperty.GetValue(client),
            Client = SapClientDescriptor.ClientProperty.GetValue(client)
        };
    }
}
