/*
 * Holds a plugin-defined entity's three child collections and the hooks that tie it to its plugin
 * descriptor, change recording and merging. The CustomProperties, Attributes and StaticRecords
 * fields are swapped only after their private setters register the field change through
 * Operations. The rename, collection-update and icon hooks each call GetCustomObjectDescriptor and
 * fall back to base behaviour when it returns null. Two generic iterators map a child type, by
 * exact type identity, to the collections that may hold it anywhere beneath them or as an
 * immediate element. MergeSequencesOrder reorders the two ordered sequences against the matched
 * foreign entity after the base class has merged its own.
 */
using BridaNia.Model;
using BridaNia.Model.Types;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using System.Collections.Generic;
using ServiceStudio.Common;
using System;
using ServiceStudio.DragDrop;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model.Implementation.Keys;
using System.Runtime.CompilerServices;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using System.Diagnostics;
using BridaNia.Model.Data;
using BridaNia.Model.Logic.Aggregates;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;

namespace ServiceStudio.Model
{
    public partial class CustomEntity : AbstractReferenceableEntity, PluginAPI.Model.Integration.ICustomEntity, Interfaces.ICustomObject
    {
        /// <summary>
        /// Starts from Collections.EmptySequence rather than null. The CustomProperties setter
        /// replaces it after registering the field change; a direct write to the field would not be
        /// registered.
        /// </summary>
        private ISSSequence<CustomProperty> _customProperties = Collections.EmptySequence<CustomProperty>();
        /// <summary>
        /// Same pattern as _customProperties: an empty sequence at construction, swapped through
        /// the Attributes setter. Because it is a sequence, its order is merged in
        /// MergeSequencesOrder.
        /// </summary>
        private ISSSequence<CustomEntityAttribute> _attributes = Collections.EmptySequence<CustomEntityAttribute>();
        /// <summary>
        /// Declared as ISSCollection rather than ISSSequence, so it keeps no element order and
        /// MergeSequencesOrder has nothing to reorder for it.
        /// </summary>
        private ISSCollection<CustomStaticRecord> _staticRecords = Collections.EmptyCollection<CustomStaticRecord>();
        /// <summary>
        /// Reorders CustomProperties to follow the given list. Cast is lazy, so an element that is
        /// not a CustomProperty throws InvalidCastException only when SetOrderTo enumerates it.
        /// </summary>
        public void SetCustomPropertiesOrderTo(IEnumerable<Interfaces.ICustomProperty> orderList)
        {
            // SetOrderTo is called on the instance the property currently returns, which is the
            // one stored in _customProperties. This method only narrows the element type; which
            // elements end up where is decided by SetOrderTo itself.
            CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
        }

        #region IModelObject
        /// <summary>
        /// Explicit interface implementation that forwards to the class's own GetParent.
        /// </summary>
        IModelObject IModelObject.GetParent()
        {
            // Inside an explicit interface implementation, the simple name GetParent binds to the
            // class's own GetParent, not back to IModelObject.GetParent, so the call does not
            // recurse. The result is widened to IModelObject on return.
            return GetParent();
        }
        #endregion

        #region Abstract method implementations

        /// <summary>
        /// Runs the base rename handling first, then lets the plugin's descriptor react to the
        /// rename.
        /// </summary>
        protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            // The base handling runs first, so an exception thrown there stops the plugin from
            // being notified at all.
            base.OnBeforeNameChange(oldName, newName, reason);
            // Renames made by a merge are not reported to the plugin. An entity with no descriptor
            // skips the call, so the descriptor is looked up again instead of being cached.
            if (GetCustomObjectDescriptor() != null && reason != SetReason.Merge)
            {
                // GetCustomObjectDescriptor is called again here, and the object notified is
                // whatever this second call returns. The SetReason is not passed on, so the plugin
                // cannot tell apart the non-merge reasons that reach it.
                GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
            }
        }
        
        /// <summary>
        /// After any collection update, this clears cached self-verification results that may
        /// depend on this entity's contents. What counts as dependent is decided by the plugin's
        /// descriptor flags.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            // The base update runs before the early-return checks, so base handling still happens
            // for objects created in the current command and for entities without a descriptor.
            base.OnAfterCollectionUpdate(collection, reason);
            // Objects created in the current command return early, before any invalidation.
            // Entities without a descriptor also return early, so the descriptor checks below
            // never see null.
            if (CreatedDuringCurrentCommand || GetCustomObjectDescriptor() == null)
            {
                // Returning here skips both invalidation passes below.
                return;
            }

            // When the descriptor reports dependent children, every direct child that is an
            // ICustomObject is invalidated, along with each of that child's custom properties.
            // Children of other types and deeper descendants are not touched.
            if (GetCustomObjectDescriptor().GetHasDependentChilds())
            {
                // OfType filters by runtime type, so any direct child implementing ICustomObject
                // is included, whatever its concrete class.
                DirectChildren.OfType<Interfaces.ICustomObject>().Apply(delegate (Interfaces.ICustomObject child)
                {
                    // The child itself is invalidated before its properties. The call goes through
                    // AsAbstractObject because the delegate parameter is typed as the interface.
                    child.AsAbstractObject.InvalidateSelfVerifyCache();
                    // GetCustomProperties yields interface-typed properties, so each one is also
                    // reached through AsAbstractObject. Only the properties this call returns are
                    // visited.
                    child.GetCustomProperties().Apply(delegate (Interfaces.ICustomProperty property)
                    {
                        property.AsAbstractObject.InvalidateSelfVerifyCache();
                    });
                });
            }

            // When the descriptor reports dependent properties, the entity's own custom properties
            // are invalidated too. This check is independent of the children check, so both can
            // run in one update.
            if (GetCustomObjectDescriptor().GetHasDependentProperties())
            {
                // This pass uses the concrete CustomProperties sequence, so each item is a
                // CustomProperty and needs no interface view to be invalidated.
                this.CustomProperties.Apply(delegate (CustomProperty prop)
                {
                    // When both descriptor flags are set, this pass runs after the children pass,
                    // within the same update call.
                    prop.InvalidateSelfVerifyCache();
                });
            }
        }

        /// <summary>
        /// The icon comes from the plugin descriptor when it supplies one.
        /// </summary>
        protected override Icon InnerGetIcon()
        {
            // A missing descriptor and a null icon string both give null here, and both fall back
            // to the base icon.
            string icon = GetCustomObjectDescriptor()?.GetIcon();
            
            // Example: a descriptor whose GetIcon returns a string takes the ToIcon path. An
            // entity whose descriptor returns null, or that has no descriptor, reaches the base
            // call below.
            if (icon != null)
            {
                // ToIcon turns the descriptor's string into the Icon returned to callers, and the
                // base icon is not consulted on this path.
                return icon.ToIcon();
            }
            // The no-descriptor case and the no-icon case share this fallback.
            return base.InnerGetIcon();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Maps a child type to the collections of this entity that may hold it, anywhere beneath
        /// them. The match uses exact type equality, not assignability. A type that is not listed,
        /// including a subclass of a listed type, falls through to the final check and yields
        /// nothing. Each branch stops with yield break, so only the first matching type
        /// contributes.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // The generic parameter is named Type, so inside this method typeof(Type) means the
            // caller's type argument, not System.Type. Example: a call with AbstractAttribute
            // fails this test, passes the next one, yields AttributesCollectionMetadata and stops.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                // Without this yield break, control would fall through the remaining tests. Every
                // one of them fails for a type already matched, so control would reach the final
                // CheckIfTypeIsInTypesForESpaceElementSelector call. Every branch ends this way
                // for that reason.
                yield break;
            }
            if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractEntityIndex))
            {
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield break;
            }
            // Index attributes map to the indices collection, not to the Attributes collection,
            // even though the type name mentions attributes.
            if (typeof(Type) == typeof(AbstractEntityIndexAttribute))
            {
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            // Variables map to the actions collection alone. No view-data or attribute collection
            // is searched for them.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            // Attribute references, attribute sorts, AddSource operations, data sources, filters
            // and join conditions all map to view data alone, so a search for them never enters
            // the Attributes collection.
            if (typeof(Type) == typeof(AttributeReference))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AttributeSort))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(CustomEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            // CustomProperty instances can sit in CustomProperties directly and also beneath
            // Attributes. The direct variant lists only CustomProperties.
            if (typeof(Type) == typeof(CustomProperty))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(DataSetOperations.AddSource))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(DataSource))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(EntityIdentifierType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Filter))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IAction))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.ICustomObject))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDataSourceAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDestination))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                // Download targets and input-parameter providers have the same two-entry list in
                // both variants, with view data searched before entity actions.
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteScriptActionTarget))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            // IInputOrOutputParameter, IInputParameter, IParameter and the two Variables parameter
            // classes all resolve to entity actions only. IInputParameter and IParameter here are
            // the ServiceStudio.Model.Interfaces types picked by the using aliases at the top of
            // the file.
            if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParameter))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            // IIntermediateObject can be found beneath every collection of this entity. In the
            // direct variant only Metadata and CustomProperties hold it.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                // Compared with GetAllCollectionsMetadata, only TextResourcesCollectionMetadata is
                // missing, so a search for intermediate objects never enters text resources.
                // Metadata and CustomProperties come first, matching the two entries of the direct
                // variant.
                yield return AbstractReferenceableEntity.MetadataCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            // Objects with a calculated name are listed only in this indirect variant. The direct
            // variant has no branch for them.
            if (typeof(Type) == typeof(IObjectWithCalculatedName))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            // The order of the yielded collections differs from the other branches. Callers that
            // depend on order see it exactly as listed.
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                // EntityActions is the one entry added compared with the direct variant. It comes
                // last, so the first three entries match that variant.
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            // Default-value and type-property objects may also sit beneath entity actions, while
            // as immediate elements they are held only by Attributes.
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithLicensedCache))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            // Same eight collections in the same order as the direct variant. Metadata and
            // TextResources are the two collections not searched.
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            // The direct list followed by EntityActions.
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            // The direct list followed by EntityActions, so the first four entries keep their
            // order.
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IParameter))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            // Identical to the direct variant. Named objects are not searched for in the indices
            // or sample-record collections.
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            // The direct list followed by EntityActions. ViewData and IdentifierType are not
            // searched for referenceable elements.
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IRefreshQueryTarget))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            // Table operations appear only in this variant and map to view data.
            if (typeof(Type) == typeof(ITableOperation))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITestableObject))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            // Type-hierarchy roots and watchables add EntityActions after ViewData, compared with
            // the direct variant.
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITypeSuggestionsProvider))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(JoinCondition))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            // The seven Nodes types map to view data alone in both variants.
            if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractDataSet))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractQuery))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            // Reached only for types not listed above. The check is called for its side effect,
            // and the enumeration is then empty.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            // Because this is an iterator, neither the type tests nor the check above run when the
            // method is called. They run once enumeration starts, so a caller that never
            // enumerates never triggers the check.
            yield break;
        }

        /// <summary>
        /// Same dispatch as GetCollectionsThatMayHaveChildrenOfType, but limited to collections
        /// that hold the type as an immediate element. Its lists are therefore subsets of the
        /// indirect ones. Some types, such as AbstractEntityIndexAttribute, AttributeReference,
        /// Filter and the parameter types, appear only in the indirect variant, so here they reach
        /// the final check and yield nothing. When adding a child kind, update both methods so this
        /// subset relation still holds.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // These branches hold the same type-to-collection table as GetCollectionsForType, with
            // the same collections in the same order, so when one changes the other should be
            // checked. Example: for IWatchable this yields ViewData only, while the indirect
            // variant yields ViewData and then EntityActions.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                // As in the indirect variant, this yield break keeps a matched type from reaching
                // the final check.
                yield break;
            }
            if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractEntityIndex))
            {
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(CustomEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            // Unlike the indirect variant, Attributes is not listed here, because CustomProperty
            // is only an immediate element of CustomProperties.
            if (typeof(Type) == typeof(CustomProperty))
            {
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(EntityIdentifierType))
            {
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IAction))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.ICustomObject))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDataSourceAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDestination))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecuteScriptActionTarget))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                // Metadata is reachable through no other type in this method. These two entries
                // are the first two of the indirect list, in the same order.
                yield return AbstractReferenceableEntity.MetadataCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            // The indirect variant appends EntityActions to these three.
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            // Only Attributes holds these as immediate elements. The indirect variant adds
            // EntityActions.
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithLicensedCache))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield break;
            }
            // As with IObjectWithDefaultValue, only Attributes holds this as an immediate element.
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield return AbstractEntity.EntityActionsCollectionMetadata;
                yield return AbstractEntity.IdentifierTypeCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                // These five are searched for referenceable elements held directly. Entity actions
                // are added only by the indirect variant.
                yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
                yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IRefreshQueryTarget))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITestableObject))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                // ViewData only, while the indirect variant adds EntityActions, as it also does
                // for IWatchable below.
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITypeSuggestionsProvider))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractDataSet))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractQuery))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
            {
                yield return AbstractEntity.ViewDataCollectionMetadata;
                yield break;
            }
            // Types not listed above end here and produce an empty sequence after the check.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            // Every listed branch yields at least one collection, so an empty result from this
            // method means the type was not listed.
            yield break;
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// The setter is private, so the sequence instance is replaced only from inside this class.
        /// Element changes go through the sequence itself.
        /// </summary>
        public ISSSequence<CustomProperty> CustomProperties
        {
            get
            {
                // Returns the stored instance itself, so changes made through it act on the
                // entity's own sequence.
                return _customProperties;
            }
            private set
            {
                // Assigning the same reference records nothing. The field change is registered
                // before the new value is stored, so the operation can capture the old value for
                // undo. Swapping these two lines would lose it. The other two setters follow the
                // same rule.
                if (_customProperties != value)
                {
                            // != on these interface-typed fields compares references, so a
                            // different sequence with equal contents still counts as a replacement
                            // and is registered.
                            Operations.CreateChangeField(this, _customPropertiesGetter,
                                        _customPropertiesSetter);
                    this._customProperties = value;
                }
            }
        }

        /// <summary>
        /// Attributes is an ordered sequence, so its order takes part in merging along with
        /// CustomProperties.
        /// </summary>
        public ISSSequence<CustomEntityAttribute> Attributes
        {
            get
            {
                return _attributes;
            }
            private set
            {
                // A null value differs from the empty starting sequence, so assigning null is
                // registered like any other replacement. MergeSequencesOrder later skips a null
                // Attributes.
                if (_attributes != value)
                {
                            Operations.CreateChangeField(this, _attributesGetter,
                                        _attributesSetter);
                    this._attributes = value;
                }
            }
        }

        /// <summary>
        /// StaticRecords is unordered, which is why MergeSequencesOrder does not include it.
        /// </summary>
        public ISSCollection<CustomStaticRecord> StaticRecords
        {
            get
            {
                return _staticRecords;
            }
            private set
            {
                if (_staticRecords != value)
                {
                            // This field holds an unordered collection, yet its replacement is
                            // registered the same way as the two sequences.
                            Operations.CreateChangeField(this, _staticRecordsGetter,
                                        _staticRecordsSetter);
                    this._staticRecords = value;
                }
            }
        }

        #endregion

        #region Merge

        /// <summary>
        /// The base class merges its own sequences first, and then this class merges the two
        /// sequences it declares.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            // Base sequences are merged before these two, so any notifications the base raises
            // come before those for CustomProperties or Attributes.
            base.MergeSequencesOrder();

            // Assumes the matched foreign object is also a CustomEntity. The cast throws
            // InvalidCastException if it is not.
            CustomEntity match = (CustomEntity)Match.ForeignObject;

            // A property the match marks as skipped keeps its local order, and a null sequence is
            // left alone. The same rule applies to Attributes below.
            if (!Match.SkipProperty(CollectionIndex.CustomProperties) && (CustomProperties != null))
            {
                // MergeOrderWith returns true only when the local order actually changed. A
                // ChildMoved update is raised only then, so unchanged sequences cause no
                // notifications.
                if (CustomProperties.MergeOrderWith(match.CustomProperties))
                {
                    // Example: if the local order is A, B and the foreign order is B, A, and
                    // MergeOrderWith reports a change, one ChildMoved update is raised for the
                    // whole collection, not one per moved item.
                    OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }
            // StaticRecords is an ISSCollection rather than a sequence, so it has no order to
            // merge and is left out here.
            if (!Match.SkipProperty(CollectionIndex.Attributes) && (Attributes != null))
            {
                // This step is independent of the CustomProperties step, so a skip or a null
                // sequence on that side does not stop Attributes from merging.
                if (Attributes.MergeOrderWith(match.Attributes))
                {
                    // The Attributes update comes after any CustomProperties update, so listeners
                    // see the two in that order.
                    OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }
        }
        #endregion

    }
}
