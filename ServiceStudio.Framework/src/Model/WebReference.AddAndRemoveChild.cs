/*
 * Lets a WebReference model node act as the parent of its external schemas and its metadata items,
 * and maps each child object kind to the collection metadata that holds it. Adds and removes
 * change the collection inside OwnerESpace.DoModelChangeAffectingScopeCaches, then raise a
 * collection update and the matching after-child hook. Child updates pass the details of the
 * original change through to the parent's notification. The metadata collection is created on the
 * first added child.
 */
using System;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using C5;
using BridaNia.Model;
using ServiceStudio.Model;

using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using System.Collections.Generic;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public sealed partial class WebReference : AbstractObject, IObjectWithOriginalName, ITrackableObject, IParent<AbstractMetadata>, IParent<WebReferenceExternalSchema>
    {
        #region IParent<WebReferenceExternalSchema> members

        void IParent<WebReferenceExternalSchema>.RemoveChild(WebReferenceExternalSchema child)
        {
            // External schemas are removed by value with no position lookup, so
            // OnAfterChildRemoved receives -1 as the index.
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(() => ExternalSchemas.Remove(child).AndCheckResult());
            OnCollectionUpdate(ExternalSchemasCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// The original change metadata, its owner and the tracking flag travel into
        /// OnCollectionUpdate, so the parent's notification still describes the child's own change.
        /// </summary>
        void IParent<WebReferenceExternalSchema>.OnChildUpdate(WebReferenceExternalSchema child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ExternalSchemasCollectionMetadata, UpdateReason.ChildUpdated,
                               originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child argument is not used: every external schema belongs to the same collection.
        /// </summary>
        CollectionMetadata IParent<WebReferenceExternalSchema>.GetChildCollectionMetadata(WebReferenceExternalSchema child)
        {
            return ExternalSchemasCollectionMetadata;
        }

        ISSCollection<WebReferenceExternalSchema> IParent<WebReferenceExternalSchema>.GetChildCollection(WebReferenceExternalSchema child)
        {
            return ExternalSchemas;
        }

        #endregion

        #region IParent<AbstractMetadata> members

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            // isLazyLoading is handed to the scope-cache wrapper, so lazy loading goes through the
            // same call as a user edit.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Metadata can still be unset before the first add; Collections.Initialize assigns
                // it, bound to this owner and its collection metadata, inside the model-change
                // scope.
                this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
                this.Metadata.Add(child).AndCheckResult();
            });

            // Here the after-added hook runs before the collection update, while both removals
            // raise the collection update first.
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is read before RemoveAt because afterwards the child can no longer be
            // found; removing the third item passes 2 to OnAfterChildRemoved.
            int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(() => this.Metadata.RemoveAt(indexInParent));
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated,
                               originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child, whatever its subtype, maps to the single metadata collection.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }

        #endregion

        #region IObject members

        /// <summary>
        /// The first four kinds are compared by identity with their singleton Instance. Any other
        /// kind derived from AbstractMetadataKind goes to the metadata collection through one type
        /// test. Anything else falls back to the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractActionSignatureKind<WebReferenceMethod.Kind>.Instance)
            {
                return WebReferenceMethodsCollectionMetadata;
            }
            else if (kind == AbstractReferenceableStructureKind<WebReferenceStructure.Kind>.Instance)
            {
                return WebReferenceStructuresCollectionMetadata;
            }
            else if (kind == AbstractWebReferenceExternalDataKind<WebReferenceImport.Kind>.Instance)
            {
                return ImportsCollectionMetadata;
            }
            else if (kind == AbstractWebReferenceExternalDataKind<WebReferenceExternalSchema.Kind>.Instance)
            {
                return ExternalSchemasCollectionMetadata;
            }
            else if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            else
                return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion
    }
}
