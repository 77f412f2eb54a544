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
        /// Class that represents an entity action - in this case, a create or update entity action.
        /// </summary>
        [DebuggerDisplay("EntityAction - \"{Name}\" - {Signature}")]
        public sealed partial class CreateOrUpdateEntity : AbstractCreateEntity, IEntityActionUpdate {
            /// <summary>
            /// Kind for the create-or-update action. It builds on the create kind and always offers
            /// all three parameter groups, whatever element is selected.
            /// </summary>
            new public sealed partial class Kind : AbstractCreateEntityKind<Kind> {
            }
        }
    }
}
