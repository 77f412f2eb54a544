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

namespace ServiceStudio.Model {
    public static partial class EntityActions {
        /// <summary>
        /// Class that represents an entity action - in this case, a create entity action.
        /// </summary>
        [DebuggerDisplay("EntityAction - \"{Name}\" - {Signature}")]
        public sealed partial class CreateEntity : AbstractCreateEntity, IEntityAction {
            /// <summary>
            /// Kind for the create action. Its sequence always yields inputs, outputs and metadata,
            /// in that order, with no dependence on the picked element type.
            /// </summary>
            new public sealed partial class Kind : AbstractCreateEntityKind<Kind> {
            }

        } // Class CreateEntity

    } // Class EntityActions
}
