/*
 * Menu command on an SAP client that adds dynamic login parameters and then asks the user to
 * confirm, reversing the addition on No. IsVisible shows it only while the client lacks those
 * parameters, and InnerExecute checks again, so running it on a client that already has them does
 * nothing.
 */
using ServiceStudio.Plugin.SAP;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.Integration;

[CustomCommand(DisplayName = "Add Dynamic Login", InGroupOrder = 102)]
internal class AddDynamicLoginCommand : CustomClientCommand<AddDynamicLoginCommand, SapClientDescriptor>
{
    protected override bool IsVisible(ICustomCommandTarget target)
    {
        return !SapApiGateway.HasDynamicLoginParameters((ICustomClient)target);
    }

    protected override CustomCommandResult InnerExecute(ICustomClient target, CustomCommandArgs args)
    {
        bool flag = SapApiGateway.HasDynamicLoginParameters(target);
        if (!flag)
        {
            SapApiGateway.AddDynamicLoginParameters(target);
            MessageButton[] buttons = new MessageButton[]
            {
                new MessageButton(MessageButtonResult.Yes, StringLookup.GetString(661)),
                new MessageButton(MessageButtonResult.No, StringLookup.GetString(651))
            };
            // The parameters are added before the question, so a No answer calls
            // RemoveDynamicLoginParameters to restore the previous state; any other answer keeps
            // them.
            bool flag2 = args.Workspace.ShowMessage(StringLookup.GetString(654), StringLookup.GetString(694), DialogMessageType.Question, buttons, null) == MessageButtonResult.No;
            if (flag2)
            {
                SapApiGateway.RemoveDynamicLoginParameters(target);
            }
        }
        return new CustomCommandResult();
    }
}
