using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    public static partial class EntityActions {
        /// <summary>
        /// Class that represents an entity action - in this case, a DeleteAll entity action.
        /// </summary>
        [DebuggerDisplay("EntityAction - \"{Name}\" - {Signature}")]
        public sealed partial class DeleteAllEntity : AbstractEntityAction, IEntityAction {
            /// <summary>
            /// Kind for the delete-all action. Like the other kinds, it always exposes inputs,
            /// outputs and metadata, independent of the element type.
            /// </summary>
            new public sealed partial class Kind : AbstractEntityActionKind<Kind> {
            }
        }
    }
}
