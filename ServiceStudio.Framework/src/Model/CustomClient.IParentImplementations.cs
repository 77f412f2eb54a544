/*
 * Keeps the parent side of CustomClient's child collections for six kinds of child: custom
 * actions, custom callback flows, custom structures, custom entities, extended properties and
 * metadata entries. Each add and remove changes its collection inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches, then runs hooks outside that wrapper. Adds call
 * OnAfterChildAdded before OnCollectionUpdate, while removes call OnCollectionUpdate before
 * OnAfterChildRemoved. Child updates only forward the original change details to
 * OnCollectionUpdate and then call OnAfterChildUpdated. GetChildCollectionMetadataForKind maps an
 * object kind to the collection metadata that holds it, deferring to the base class for any kind
 * not listed.
 */
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public partial class CustomClient :
        AbstractObject,
        ICommandTarget,
        IImportTarget,
        IPasteTarget,
        IDropTarget,
        ICustomClient,
        IParent<CustomAction>,
        IParent<Flows.CustomCallbackFlow>,
        IParent<CustomStructure>,
        IParent<CustomEntity>,
        IParent<ExtendedProperty>,
        IParent<AbstractMetadata>
    {
        #region IParent<CustomAction>
        /// <summary>
        /// The result of Initialize is assigned back to CustomActions before Add, so Add runs on
        /// whatever collection Initialize returns for this owner and metadata. The isLazyLoading
        /// flag goes only to the change wrapper; the collection logic is the same either way.
        /// </summary>
        void IParent<CustomAction>.AddChild(CustomAction child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                CustomActions = CustomActions.Initialize(this, CustomActionsCollectionMetadata);
                CustomActions.Add(child).AndCheckResult();
            });

            // Both hooks run after the wrapper has returned, so they see the collection with the
            // child already in it; the child hook fires before the collection notification.
            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomActionsCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<CustomAction>.RemoveChild(CustomAction child)
        {
            // The action is removed by reference, so no position is looked up and
            // OnAfterChildRemoved receives -1 as the index.
            var indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(() =>
            {
                CustomActions.Remove(child).AndCheckResult();
            });

            // Removal notifies in the reverse order of AddChild: the collection update comes
            // first, then the per-child hook.
            OnCollectionUpdate(CustomActionsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// An update from a child is reported as a change to the whole actions collection, passing
        /// on the metadata and owner of the change and the change-tracking flag unchanged.
        /// </summary>
        void IParent<CustomAction>.OnChildUpdate(CustomAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CustomActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child argument is not read: every action maps to the same collection metadata.
        /// </summary>
        CollectionMetadata IParent<CustomAction>.GetChildCollectionMetadata(CustomAction child)
        {
            return CustomActionsCollectionMetadata;
        }

        /// <summary>
        /// Returns the current CustomActions value with no Initialize call, unlike AddChild.
        /// </summary>
        ISSCollection<CustomAction> IParent<CustomAction>.GetChildCollection(CustomAction child)
        {
            return CustomActions;
        }
        #endregion

        #region IParent<CustomCallbackFlow>
        /// <summary>
        /// Same sequence as for custom actions: initialize and add inside the scope-cache wrapper,
        /// then the child hook, then the collection notification.
        /// </summary>
        void IParent<Flows.CustomCallbackFlow>.AddChild(Flows.CustomCallbackFlow child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                CustomCallbackFlows = CustomCallbackFlows.Initialize(this, CustomCallbackFlowsCollectionMetadata);
                CustomCallbackFlows.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomCallbackFlowsCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<Flows.CustomCallbackFlow>.RemoveChild(Flows.CustomCallbackFlow child)
        {
            // Removal is by reference, so the removed hook receives -1 rather than a position.
            var indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(() =>
            {
                CustomCallbackFlows.Remove(child).AndCheckResult();
            });

            OnCollectionUpdate(CustomCallbackFlowsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a callback flow's change to the collection notification before the per-child
        /// hook.
        /// </summary>
        void IParent<Flows.CustomCallbackFlow>.OnChildUpdate(Flows.CustomCallbackFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CustomCallbackFlowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<Flows.CustomCallbackFlow>.GetChildCollectionMetadata(Flows.CustomCallbackFlow child)
        {
            return CustomCallbackFlowsCollectionMetadata;
        }

        ISSCollection<Flows.CustomCallbackFlow> IParent<Flows.CustomCallbackFlow>.GetChildCollection(Flows.CustomCallbackFlow child)
        {
            return CustomCallbackFlows;
        }
        #endregion

        #region IParent<CustomStructure>
        /// <summary>
        /// Same add sequence as the other kinds, with one extra step when a feature flag is on.
        /// </summary>
        void IParent<CustomStructure>.AddChild(CustomStructure child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                CustomStructures = CustomStructures.Initialize(this, CustomStructuresCollectionMetadata);
                // Only while SetModelFieldIsLoadedOnAdd is enabled, adding a structure sets
                // _customStructuresIsLoaded to true before Add runs. With the flag off, this
                // method leaves that field as it was.
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                    _customStructuresIsLoaded = true;
                CustomStructures.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomStructuresCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<CustomStructure>.RemoveChild(CustomStructure child)
        {
            // Removed by reference, so OnAfterChildRemoved gets -1 as the index.
            var indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(() =>
            {
                CustomStructures.Remove(child).AndCheckResult();
            });

            OnCollectionUpdate(CustomStructuresCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Reports a structure's change as an update to the structures collection, then runs the
        /// per-child hook.
        /// </summary>
        void IParent<CustomStructure>.OnChildUpdate(CustomStructure child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CustomStructuresCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<CustomStructure>.GetChildCollectionMetadata(CustomStructure child)
        {
            return CustomStructuresCollectionMetadata;
        }

        ISSCollection<CustomStructure> IParent<CustomStructure>.GetChildCollection(CustomStructure child)
        {
            return CustomStructures;
        }
        #endregion

        #region IParent<CustomEntity>
        /// <summary>
        /// Same add sequence as for structures, including the feature-flag step for the entities
        /// loaded field.
        /// </summary>
        void IParent<CustomEntity>.AddChild(CustomEntity child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                CustomEntities = CustomEntities.Initialize(this, CustomEntitiesCollectionMetadata);
                // With SetModelFieldIsLoadedOnAdd on, _customEntitiesIsLoaded is set to true
                // before the entity is added.
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                    _customEntitiesIsLoaded = true;
                CustomEntities.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomEntitiesCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<CustomEntity>.RemoveChild(CustomEntity child)
        {
            // Removed by reference, so the removed hook receives -1.
            var indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(() =>
            {
                CustomEntities.Remove(child).AndCheckResult();
            });

            OnCollectionUpdate(CustomEntitiesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Reports an entity's change as an update to the entities collection, then runs the
        /// per-child hook.
        /// </summary>
        void IParent<CustomEntity>.OnChildUpdate(CustomEntity child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CustomEntitiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<CustomEntity>.GetChildCollectionMetadata(CustomEntity child)
        {
            return CustomEntitiesCollectionMetadata;
        }

        ISSCollection<CustomEntity> IParent<CustomEntity>.GetChildCollection(CustomEntity child)
        {
            return CustomEntities;
        }
        #endregion

        #region IParent<ExtendedProperty>
        /// <summary>
        /// Same add sequence as the other kinds, with the result of Initialize stored back into
        /// ExtendedProperties before Add.
        /// </summary>
        void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                this.ExtendedProperties = ExtendedProperties.Initialize(this, ExtendedPropertiesCollectionMetadata);
                this.ExtendedProperties.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
        {
            // Unlike the four kinds above, the position is found before the change wrapper runs,
            // and the removal goes by that index. For example, a property at position 2 is removed
            // with RemoveAt(2), and OnAfterChildRemoved then receives 2. The IndexOf result is
            // passed through AndCheckResult before it is used.
            var indexInParent = this.ExtendedProperties.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(() =>
            {
                this.ExtendedProperties.RemoveAt(indexInParent);
            });

            // The collection notification comes before the per-child hook, matching the other
            // remove methods.
            OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Reports an extended property's change as an update to the extended properties
        /// collection, then runs the per-child hook.
        /// </summary>
        void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
        {
            return ExtendedPropertiesCollectionMetadata;
        }

        ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
        {
            return this.ExtendedProperties;
        }
        #endregion

        #region IParent<AbstractMetadata>
        /// <summary>
        /// Adds a metadata entry the same way: initialize and store the collection, add inside the
        /// wrapper, then the child hook and the collection notification.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                this.Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                this.Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // As for extended properties, the index is taken before the wrapper so RemoveAt and
            // OnAfterChildRemoved use the same position.
            var indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(() =>
            {
                this.Metadata.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Reports a metadata entry's change as an update to the metadata collection, then runs the
        /// per-child hook.
        /// </summary>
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
            return this.Metadata;
        }
        #endregion

        /// <summary>
        /// Cases are tried in order and the first match wins. CustomProperty and ExtendedProperty
        /// kinds match only by equality with their Instance values. The other cases are type tests,
        /// so any kind object of those types matches; for example, any AbstractMetadataKind that
        /// reaches the last case returns MetadataCollectionMetadata.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {

            switch(kind)
            {
                case var _ when kind == CustomProperty.Kind.Instance:
                    return CustomPropertiesCollectionMetadata;
                case var _ when kind is CustomAction.Kind:
                    return CustomActionsCollectionMetadata;
                case var _ when kind is Flows.CustomCallbackFlow.Kind:
                    return CustomCallbackFlowsCollectionMetadata;
                case var _ when kind is CustomStructure.Kind:
                    return CustomStructuresCollectionMetadata;
                case var _ when kind is CustomEntity.Kind:
                    return CustomEntitiesCollectionMetadata;
                case var _ when kind == ExtendedProperty.Kind.Instance:
                    return ExtendedPropertiesCollectionMetadata;
                case var _ when kind is AbstractMetadataKind:
                    return MetadataCollectionMetadata;
            }

            // Any kind that matches none of the cases is resolved by the base class.
            return base.GetChildCollectionMetadataForKind(kind);
        }
    }
}
