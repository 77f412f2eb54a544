using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model {
    public static partial class EntityActions {
        /// <summary>
        /// Class that represents an entity action - in this case, a create or update all entity action.
        /// </summary>
        [DebuggerDisplay("EntityAction - \"{Name}\" - {Signature}")]
        public sealed partial class CreateOrUpdateAllEntity : AbstractCreateEntity, IEntityActionUpdate {
            /// <summary>
            /// Kind for the create-or-update-all action. It derives from the create kind, yet it
            /// exposes its collection list explicitly rather than relying on the base.
            /// </summary>
            new public sealed partial class Kind : AbstractCreateEntityKind<Kind> {
            }
        }
    }
}
