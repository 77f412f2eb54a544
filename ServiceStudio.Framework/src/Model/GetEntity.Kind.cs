using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model {
    public static partial class EntityActions {
        /// <summary>
        /// Class that represents an entity action - in this case, a get entity action.
        /// </summary>
        [DebuggerDisplay("EntityAction - \"{Name}\" - {Signature}")]
        public sealed partial class GetEntity : AbstractEntityAction, IExecuteScriptActionTarget {
            /// <summary>
            /// Kind for the get action. It offers the same three groups as create and update,
            /// always in the order inputs, outputs, metadata.
            /// </summary>
            new public sealed partial class Kind : AbstractEntityActionKind<Kind> {
            }
        }
    }
}
