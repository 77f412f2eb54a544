/*
 * Makes a WaitForMessage node the parent of its metadata and permission children through explicit
 * implementations of two IParent interfaces. Metadata children can be added and removed: each edit
 * runs inside the owning eSpace's DoModelChangeAffectingScopeCaches wrapper, and the node then
 * raises OnCollectionUpdate with a create or delete reason and calls the matching OnAfter hook.
 * For both child types, OnChildUpdate reports a child's change as a ChildUpdated update of the
 * owning collection. The two lookup methods return one fixed collection or its metadata, whichever
 * child is passed.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model.Implementation;
    using BridaNia.MetaModel;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Undo;
    using BridaNia.RuntimeCommon;

    public static partial class Nodes
    {
        public sealed partial class WaitForMessage : IParent<AbstractMetadata>, IParent<Permission>
        {
            void IParent<Permission>.OnChildUpdate(Permission child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The original change metadata and its owner are passed through unchanged, so the
                // collection update carries where the change started and not just the collection
                // it belongs to.
                OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking); 
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Permission>.GetChildCollectionMetadata(Permission child)
            {
                return PermissionsCollectionMetadata;
            }

            ISSCollection<Permission> IParent<Permission>.GetChildCollection(Permission child)
            {
                return Permissions;
            }

            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // isLazyLoading goes to the wrapper, and the re-initialization and the add both
                // run inside it as one model change.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => { 
                    // The result of Collections.Initialize is assigned back to Metadata before
                    // Add, so the child goes into the sequence Initialize returns and not
                    // necessarily the one held before this call.
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata); 
                    Metadata.Add(child).AndCheckResult(); 
                });

                OnAfterChildAdded(child);

                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is read before removal because OnAfterChildRemoved receives the
                // child's former position, which the sequence can no longer report once the child
                // is gone.
                var indexInParent = Metadata.IndexOf(child).AndCheckResult();
                // Removal always passes false for the lazy-loading flag, unlike AddChild, which
                // forwards its argument.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Metadata.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);

                // The order is the reverse of AddChild: here the collection update is raised first
                // and the after-hook runs last.
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking); 
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }
        }
    }
}
