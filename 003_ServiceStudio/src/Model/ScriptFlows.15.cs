using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CommandTasks;
using ServiceStudio.Import;
using ServiceStudio.Model.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.ReferenceManagement;
using ServiceStudio.Model.Tool_References;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Utils.UserControls.TextEditor;

namespace ServiceStudio.Model
{
    public static class ScriptFlows
    {
        /// <summary>
        /// Sealed, so no other flow type can derive from this action and share its Kind.
        /// </summary>
        public sealed class UserScriptAction : AbstractScriptActionFlow, IExecuteScriptActionTarget
        {
            /// <summary>
            /// Kind passes itself as the type argument to AbstractScriptActionFlowKind and adds no
            /// members, so everything it supplies comes from that base.
            /// </summary>
            public sealed class Kind : AbstractScriptActionFlowKind<Kind>
            {
            }
        }
    }
}
