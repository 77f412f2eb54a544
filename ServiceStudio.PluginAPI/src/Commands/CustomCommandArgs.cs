/*
 * Carries the workspace a command runs in; it is set in the constructor and read-only afterwards.
 */
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Commands
{
    public class CustomCommandArgs
    {
        public CustomCommandArgs(IWorkspace workspace)
        {
            Workspace = workspace;
        }

        public IWorkspace Workspace { get; private set; }
    }
}
