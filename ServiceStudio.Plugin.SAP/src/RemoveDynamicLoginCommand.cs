/*
 * Menu command that removes a client's dynamic login parameters and then asks the user to confirm,
 * adding them back on No. IsVisible shows it only while the parameters exist, and InnerExecute
 * checks again, so running it on a client without them does nothing.
 */
using ServiceStudio.Plugin.SAP;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.Integration;

[CustomCommand(DisplayName = "Remove Dynamic Login", InGroupOrder = 102)]
internal class RemoveDynamicLoginCommand : CustomClientCommand<RemoveDynamicLoginCommand, SapClientDescriptor>
{
    protected override bool IsVisible(ICustomCommandTarget target)
    {
        return SapApiGateway.HasDynamicLoginParameters((ICustomClient)target);
    }

    protected override CustomCommandResult InnerExecute(ICustomClient target, CustomCommandArgs args)
    {
        bool flag = SapApiGateway.HasDynamicLoginParameters(target);
        if (flag)
        {
            SapApiGateway.RemoveDynamicLoginParameters(target);
            MessageButton[] buttons = new MessageButton[]
            {
                new MessageButton(MessageButtonResult.Yes, StringLookup.GetString(577)),
                new MessageButton(MessageButtonResult.No, StringLookup.GetString(583))
            };
            // Removal happens before the question, so a No answer calls AddDynamicLoginParameters
            // to restore them; any other answer leaves them removed.
            bool flag2 = args.Workspace.ShowMessage(StringLookup.GetString(634), StringLookup.GetString(612), DialogMessageType.Question, buttons, null) == MessageButtonResult.No;
            if (flag2)
            {
                SapApiGateway.AddDynamicLoginParameters(target);
            }
        }
        return new CustomCommandResult();
    }
}
