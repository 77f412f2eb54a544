/*
 * Event arguments holding the workspace, a Handled flag, a result that starts empty and whether to
 * open the new object.
 */
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Commands
{
    public class CustomEventArgs
    {
        public bool Handled { get; set; }
        public IWorkspace Workspace { get; private set; }
        public CustomCommandResult Result = new CustomCommandResult();

        public CustomEventArgs(IWorkspace workspace)
        {
            Workspace = workspace;
        }

        public bool OpenNewObject { get; set; }
    }
}
