/*
 * Defines a hidden client command that, once the user confirms, asks the client's REST descriptor
 * to rebuild its structures inside a wait dialog and then reports how many structures the client
 * holds.
 */
using ServiceStudio.Plugin.REST;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using System.Linq;

namespace ServiceStudio.Plugin.REST.Commands
{
    [CustomCommand(DisplayName = "Refresh Structures")]
    class RebuildStructures : CustomClientCommand<RebuildStructures, RestClientDescriptor>
    {
        protected override bool IsVisible(ICustomCommandTarget target)
        {
            // The command is never shown for any target, whatever its state.
            return false;
        }

        protected override CustomCommandResult InnerExecute(ICustomClient target, CustomCommandArgs args)
        {
            if (args.Workspace.ShowConfirmation("Refresh Structures", "This will rebuild all the structures based on the examples.\nAny Modifications you've done will be lost.\nProceed?"))
            {
                args.Workspace.ShowWaitDialog("Refreshing structures...", () =>
                {
                    ((RestClientDescriptor)target.GetCustomObjectDescriptor()).RebuildStructures(target, args.Workspace.RestService);
                });
                // The count is taken after ShowWaitDialog has returned, from the client's
                // structures at that point.
                args.Workspace.ShowMessage("Refresh Structures", target.Structures.Count().ToString() + " structures have been refreshed!");
            }

            // The same empty result is returned whether the user confirmed or declined.
            return new CustomCommandResult();
        }
    }
}
