/*
 * Describes the CreateOrUpdateEntity entity action to the model's kind machinery. Fixed strings
 * give its display, tag and documentation names. The loader path and the merge path both build a
 * new CreateOrUpdateEntity from the given object key. A constant signature element index is also
 * reported.
 */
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
            new public sealed partial class Kind : AbstractCreateEntityKind<Kind> {
                // Names, creation and signature index (CreateOrUpdateEntity.cs holds them beside members of another generator).
                public override string DisplayName { get { return "CreateOrUpdateEntity Entity Action"; } }
                public override string TagName { get { return "EntityActions.CreateOrUpdateEntity"; } }
                public override bool ExcludeFromAutoDoc { get { return true; } }

                /// <summary>
                /// Loading and merging construct the same type from the key, so an object read in
                /// and one produced by a merge share one concrete class; change both methods
                /// together.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new CreateOrUpdateEntity(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new CreateOrUpdateEntity(key);
                }

                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex
                {
                    // The index is a fixed literal cast to LocalKeyValue, the same on every call
                    // and for every instance.
                    get { return (BridaNia.ObjectKeys.LocalKeyValue)287; }
                }

                public override string DocName { get { return "CreateOrUpdateEntity"; } }
            }
        }
    }
}
