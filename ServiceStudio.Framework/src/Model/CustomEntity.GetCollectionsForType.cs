/*
 * Maps requested element types to the child collections a CustomEntity holds, so that callers can
 * search only the collections that can contain that type. The nested Kind adds one kind
 * conversion. GetCollectionsForType picks the collections for one generic type argument.
 * GetAllCollectionsMetadata lists every collection for the whole entity, and GetChildrenAndFolder
 * walks the direct children and then the folder. All four methods are lazy iterators, so none of
 * their bodies runs until the result is enumerated.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Model
{
    public partial class CustomEntity : AbstractReferenceableEntity, ICustomEntity, Interfaces.ICustomObject
    {
        public partial class Kind : AbstractReferenceableEntityKind<CustomEntity.Kind>, ICustomObjectKind {

            /// <summary>
            /// Yields exactly one conversion, so a caller that enumerates this sees a single entry,
            /// built when it asks for it; a fresh instance is created on each enumeration.
            /// </summary>
            public override IEnumerable<ServiceStudio.Import.IKindConversion> GetKindConversions()
            {
                // The conversion receives this kind as its source and ReferenceObjectKind as its
                // target kind.
                yield return new Concrete_FromCustomEntityToReferenceEntityConversion(this, ReferenceObjectKind);
            }

        }

        /// <summary>
        /// Compares the type argument for exact equality against each listed type and stops at the
        /// first match, yielding one or more collection metadata objects in a fixed order. Because
        /// the test is equality and not assignability, a subclass or implementer that is not itself
        /// listed falls through to the final branch and yields nothing. For example,
        /// GetCollectionsForType&lt;IReferedByName&gt;() yields five entries, in order: view data,
        /// entity actions, identifier type, attributes, static records. The generic parameter is
        /// named Type, so inside this method typeof(Type) means the argument and not System.Type.
        /// </summary>
        IEnumerable<CollectionMetadata> GetCollectionsForType<Type>()
        {
            // Each comparison is made against a type known at compile time, so at most one branch
            // can match for a given argument and branch order never changes the result.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityIndex))
            {
                yield return EntityIndicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(CustomEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(CustomProperty))
            {
                yield return CustomPropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(EntityIdentifierType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IAction))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.ICustomObject))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDataSourceAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDestination))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                // Types that can appear in more than one collection yield several entries; a
                // caller that takes only the first entry would miss the later collections.
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExecuteScriptActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                // IIntermediateObject is the only branch here that yields
                // MetadataCollectionMetadata, so the metadata collection is searched only when
                // this exact type is requested.
                yield return MetadataCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                // Interface branches such as this one list several collections because elements of
                // that interface can live in each of them.
                yield return ViewDataCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithLicensedCache))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                // IObjectWithMetadata yields eight of the ten collections that
                // GetAllCollectionsMetadata lists. Only text resources and the metadata collection
                // are left out.
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ViewDataCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IRefreshQueryTarget))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITestableObject))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWatchable))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractQuery))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else
            {
                // An unmatched type yields an empty sequence; this call is reached only then, and
                // only once the caller starts enumerating, because the method is an iterator.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

        }

        /// <summary>
        /// Lists the ten collection metadata objects of the entity in a fixed order. Since this
        /// method is static it does not depend on any instance, and every call returns the same
        /// set.
        /// </summary>
        private static IEnumerable<CollectionMetadata> GetAllCollectionsMetadata()
        {
            // Text resources appear only here; no branch of GetCollectionsForType yields them, so
            // type-based lookups never reach this collection.
            yield return TextResourcesCollectionMetadata;
            yield return CustomPropertiesCollectionMetadata;
            yield return AttributesCollectionMetadata;
            yield return StaticRecordsCollectionMetadata;
            yield return EntityIndicesCollectionMetadata;
            yield return SampleRecordCollectionMetadata;
            yield return MetadataCollectionMetadata;
            yield return ViewDataCollectionMetadata;
            yield return EntityActionsCollectionMetadata;
            yield return IdentifierTypeCollectionMetadata;
        }

        /// <summary>
        /// Yields the elements returned by jqy() first and the folder last, so the folder, when
        /// set, is always the final item of the sequence.
        /// </summary>
        IEnumerable<AbstractObject> GetChildrenAndFolder()
        {
            // Each element is passed through one at a time, so jqy() is enumerated lazily
            // alongside this iterator and is not copied first.
            foreach (AbstractObject child in jqy())
            {
                yield return child;
            }
            // The folder is optional; when _folder is null the sequence holds only the children,
            // and an entity with no children and no folder yields an empty sequence.
            if (_folder != null)
            {
                yield return _folder;
            }
        }
    }

}
