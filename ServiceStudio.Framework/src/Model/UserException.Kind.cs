/*
 * Lists the child collections that the nested Kind type of UserException reports.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Internal.Db;
    using BridaNia.Model;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;

    public sealed partial class UserException
    {
        public sealed partial class Kind
        {
            /// <summary>
            /// Yields exactly one entry, MetadataCollectionMetadata, so metadata is the only child
            /// collection that the kind lists.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children { get { yield return MetadataCollectionMetadata; } }
        }
    }
}
