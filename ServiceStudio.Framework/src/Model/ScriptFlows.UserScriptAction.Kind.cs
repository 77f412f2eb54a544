using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        /// <summary>
        /// Sealed, so no other flow type can derive from this action and share its Kind.
        /// </summary>
        public sealed partial class UserScriptAction : AbstractScriptActionFlow, IExecuteScriptActionTarget
        {
            /// <summary>
            /// Kind passes itself as the type argument to AbstractScriptActionFlowKind and adds no
            /// members, so everything it supplies comes from that base.
            /// </summary>
            public sealed partial class Kind : AbstractScriptActionFlowKind<Kind>
            {
            }
        }
    }
}
