/*
 * Describes where flow elements can live for two flow types. For OnSubmitAction, it maps a
 * compile-time type argument to the child collections that can hold elements of that type, and
 * lists every collection a full tree search walks. For QueueSMSPreparation, it defines the Kind:
 * which parent kinds may hold it, its software unit class, its properties, its tag and display
 * names, how instances are built on load and merge, and its children. It also defines scope cache
 * and scope entry subclasses that defer to their bases, and the flow's own type-to-collection map.
 * All lookups compare types exactly and are lazy iterators, so nothing runs until the result is
 * enumerated. An unmatched type is handed to CheckIfTypeIsInTypesForESpaceElementSelector and
 * yields nothing.
 */
#region Auto generated code


namespace ServiceStudio.Model
{
    using static Nodes;
    using System;
    using BridaNia.ObjectKeys;
    using BridaNia.Internal.Db;
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.CrashAPI;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Model;
    using ServiceStudio.PluginAPI.Commands;
    using BridaNia.Model.Implementation;
    using SS = ServiceStudio.Model.Flows;
    public static partial class Flows
    {
        /// <summary>
        /// The OnSubmitAction flow.
        /// </summary>
        public sealed partial class OnSubmitAction : AbstractContentNodeActionFlow, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
        {
            #region Public Definitions
            /// <summary>
            /// The children collections that can hold elements of the given type
            /// </summary>
            public static global::System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionMetadataForType<Type>() {
#pragma warning disable CS0162 // Unreachable code detected
                // Each branch tests the type argument for exact identity, not assignability, and a
                // match yields its collections and then stops with yield break. For example,
                // CollectionMetadataForType<Model.Nodes.If>() yields only
                // NodesNotShownInESpaceTreeCollectionMetadata and never reaches the AbstractNode
                // entries, even if If derives from AbstractNode.
                if (typeof(Type) == typeof(AbstractNode)) {
                    // A general AbstractNode may be placed in either node collection, so both are
                    // offered: the collection shown in the eSpace tree first, then the one not
                    // shown.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables map only to the local variables collection; no node collection is
                // offered for them.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Destinations are limited to the not-shown node collection, while the download
                // target and input parameter consumer and provider interfaces below get both node
                // collections.
                if (typeof(Type) == typeof(Model.Interfaces.IDestination)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IInputParametersConsumer)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IInputParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only type in this method that maps to the metadata
                // collection.
                if (typeof(Type) == typeof(Model.Interfaces.IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Change tracking, metadata, properties referred by name, writable name,
                // IReferedByName, type hierarchy root and IWatchable each yield three collections.
                // Each adds local variables to the two node collections, so objects with these
                // traits are looked up among nodes and variables alike.
                if (typeof(Type) == typeof(Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IObjectWithMetadata)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeProperty skips the shown-node collection and yields the not-shown
                // nodes followed by local variables.
                if (typeof(Type) == typeof(Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IObjectWithWritableName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IRefreshQueryTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.ITestableObject)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Interfaces.IWatchable)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                // The content node types (abstract content, SMS content, web content, interactive
                // web content) map only to the collection shown in the eSpace tree.
                if (typeof(Type) == typeof(Model.Nodes.AbstractContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.AbstractDataSet)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.AbstractExecuteAction)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.AbstractGoToDestinationNode)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractQuery takes both node collections, while SimpleQuery and AdvancedQuery
                // further down take only the not-shown one. Because matching is exact, asking for
                // one type never picks up another type's entry.
                if (typeof(Type) == typeof(Model.Nodes.AbstractQuery)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.AbstractSMSContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.AbstractWebContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.AbstractWebInteractiveContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The concrete node types from here to the end each map only to the not-shown
                // collection. These are the queries, Assign, Comment, ForEach, If, Switch, the
                // JSON and Excel conversions, Start, End, ErrorHandler and RaiseError. The one
                // exception is QueueBulkSMS.
                if (typeof(Type) == typeof(Model.Nodes.AdvancedQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.Assign)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.Comment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.DataSet)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.End)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.ErrorHandler)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.ExcelToRecordList)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.ForEach)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.If)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.JSONDeserialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.JSONSerialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS maps to the shown collection, unlike QueueInteractiveSMS just
                // below, which maps to the not-shown one.
                if (typeof(Type) == typeof(Model.Nodes.QueueBulkSMS)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.QueueInteractiveSMS)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.RaiseError)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.RecordListToExcel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.SimpleQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.Start)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Nodes.Switch)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                
                // Reached only when no branch matched; the unmatched type is handed to the helper,
                // and the sequence then ends empty. Because the method is an iterator, this call
                // happens only when a caller starts enumerating the result, not when the method is
                // called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
#pragma warning restore CS0162 // Unreachable code detected
            }
            /// <summary>
            /// All children collections, including those not shown in the eSpace tree
            /// </summary>
            public static global::System.Collections.Generic.IEnumerable<CollectionMetadata> FullTreeSearchCollectionMetadata {
                // The yields set the order in which a full search visits the collections: text
                // resources, local variables, the two node collections, then metadata. Text
                // resources appear only here; no branch of CollectionMetadataForType returns them.
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }
            #endregion
        }
    }
}

#endregion


#region Auto generated code


namespace ServiceStudio.Model
{
    using static Nodes;
    using System;
    using BridaNia.ObjectKeys;
    using BridaNia.Internal.Db;
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.CrashAPI;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Model;
    using BridaNia.Model.Implementation;
    using SS = ServiceStudio.Model.Flows;
    public static partial class Flows
    {
        /// <summary>
        /// The QueueSMSPreparation flow.
        /// </summary>
        public sealed partial class QueueSMSPreparation : AbstractSMSPreparationFlow
        {
            #region Public Definitions


            /// <summary>
            /// The QueueSMSPreparation flow kind.
            /// </summary>
            public sealed new partial class Kind : AbstractSMSPreparationFlowKind<Flows.QueueSMSPreparation.Kind>
            {
                /// <summary>
                /// Checks if an instance of this kind is allowed in the given parent kind
                /// </summary>
                /// <param name="parentKind">The parent kind</param>
                /// <returns>True if instances are allowed in the parent kind. False otherwise</returns>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Both conditions must hold: the inherited rule from BaseIsAllowedInKind, and
                    // a parent kind that is an AbstractQueueSMSContentNodeKind. A preparation flow
                    // is therefore refused under any other parent kind, even one the base rule
                    // accepts.
                    return BaseIsAllowedInKind(parentKind) && ((object)parentKind is ServiceStudio.Model.Nodes.AbstractQueueSMSContentNodeKind);
                }
                /// <summary>
                /// Returns the Software Unit class for this object.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ServerActionPreparation; } }
                /// <summary>
                /// Yields six descriptor and metadata pairs in a fixed order.
                /// UserReadOnlySessionsInScreens comes from AbstractFlow; the creator, last
                /// modifier, last modified date, last merger and last merged date come from
                /// AbstractActionFlow.
                /// </summary>
                public override global::System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
                        
                    }
                }
                /// <summary>
                /// The tag name of an instance of this kind
                /// </summary>

                public override string TagName { get { return "Flows.QueueSMSPreparation"; } }

                /// <summary>
                /// The display name of an instance of this kind
                /// Used whenever an instance of this kind is presented to the user.
                /// </summary>
                public override string DisplayName { get { return "Preparation"; } }

                /// <summary>
                /// The loader path and the merge path build the same thing: a new
                /// QueueSMSPreparation carrying the given key. Objects created either way therefore
                /// have the same type and are identified by that key.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new Flows.QueueSMSPreparation(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new Flows.QueueSMSPreparation(key);
                }
                /// <summary>
                /// The list of the property metadata of an instance of this kind, including the correctly readable name of the property for the metadata results
                /// </summary>
                public override global::System.Collections.Generic.IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties {
                    // This kind reports no runtime properties. It returns an empty sequence rather
                    // than null, so callers can enumerate the result without a null check.
                    get {
                        
                        return global::System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                /// <summary>
                /// All children collections of an instance of this kind
                /// </summary>
                public override global::System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    // Children are the two node collections and metadata, in that order. The same
                    // three collections, in the same order, are what CollectionMetadataForType
                    // below yields for QueueSMSPreparation.
                    get {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        
                    }
                }
            }



            #endregion
        }
        public sealed partial class QueueSMSPreparation {
            #region Local Scope Entry Subclasses

            /// <summary>
            /// Scope cache for this flow type; it adds nothing beyond the base cache apart from a
            /// typed view of its owner.
            /// </summary>
            private class QueueSMSPreparationScopeCache : AbstractSMSPreparationFlow.AbstractSMSPreparationFlowScopeCache{
                /// <summary>
                /// Casts the base's owner field back to QueueSMSPreparation. The constructor only
                /// accepts a QueueSMSPreparation and passes it to the base, which is the type this
                /// cast expects.
                /// </summary>
                private QueueSMSPreparation Owner { get{return (Flows.QueueSMSPreparation) owner;} }
                public QueueSMSPreparationScopeCache(QueueSMSPreparation owner) : base (owner) { }
                /// <summary>
                /// Adds all the entries that a scope of this type contains
                /// </summary>
                protected override void AddEntries() {
                    // Calls the base so the inherited entries are still added; this flow
                    // contributes no entries of its own.
                    base.AddEntries();
                }
            }

            private partial class QueueSMSPreparationScopeEntry : AbstractSMSPreparationFlow.AbstractSMSPreparationFlowScopeEntry {
                /// <summary>
                /// Casts OwnerObject to this flow type so members of the entry can use it without
                /// repeating the cast.
                /// </summary>
                private QueueSMSPreparation Owner { get{return (Flows.QueueSMSPreparation) OwnerObject;} }
                /// <summary>
                /// All three arguments go unchanged to the base constructor; this subclass adds no
                /// state.
                /// </summary>
                public QueueSMSPreparationScopeEntry(ScopeEntry parent, AbstractObject context, QueueSMSPreparation owner) : base (parent, context, owner) { }
            }
            #endregion
            /// <summary>
            /// The children collections that can hold elements of the given type
            /// </summary>
            public static global::System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionMetadataForType<Type>() {
#pragma warning disable CS0162 // Unreachable code detected
                // Only the exact type QueueSMSPreparation yields collections: both node
                // collections and metadata. Any other type argument, including a base type of this
                // flow, falls through.
                if (typeof(Type) == typeof(QueueSMSPreparation)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                
                // An unmatched type is passed to the helper and the sequence ends empty. As in
                // OnSubmitAction, this runs only once enumeration of the result begins.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
#pragma warning restore CS0162 // Unreachable code detected
            }
        }
    }
}

#endregion
