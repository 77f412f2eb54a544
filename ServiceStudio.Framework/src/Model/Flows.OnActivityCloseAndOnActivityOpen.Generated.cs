/*
 * Holds the generated model metadata for two process callback flows, OnActivityClose and
 * OnActivityOpen. For OnActivityClose, a requested element type is mapped by exact type comparison
 * to the child collections (nodes shown in the eSpace tree, nodes not shown, metadata, local
 * variables) in which elements of that type can live. OnActivityOpen gets a nested Kind that
 * states its tag and display names, documentation flags, a signature index, the property
 * descriptors it exposes and its child collections. Two private scope classes bind the inherited
 * scope machinery to an OnActivityOpen owner by narrowing the Owner property, and add no entries
 * of their own.
 */
using System.Diagnostics;
using System.Collections.Generic;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Linq;
using System.Collections;
using System;
using System.Linq.Expressions;
using BridaNia.Model.Implementation;
using Flows=ServiceStudio.Model.Flows;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable InconsistentNaming
// ReSharper disable UnusedType.Global
namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnActivityClose: Flows.AbstractProcessCallback {
            
            /// <summary>
            /// An iterator that yields the child collection metadata able to hold elements of the
            /// requested type, tested against each known type in turn. The body runs only when the
            /// result is enumerated, and the first matching branch ends the chain. Matching is by
            /// exact type identity, so a subclass or interface that is not listed here falls to the
            /// final else. For example, GetChildrenCollectionsOfType&lt;Nodes.If&gt;() yields one
            /// item, the not-shown nodes collection, while
            /// GetChildrenCollectionsOfType&lt;AbstractNode&gt;() yields two.
            /// </summary>
            public System.Collections.Generic.IEnumerable<CollectionMetadata> GetChildrenCollectionsOfType<Type>() {
                // Inside this method the generic parameter named Type hides System.Type, so
                // typeof(Type) is the caller's type argument and never System.Type itself.
                if (typeof(Type) == typeof(AbstractNode)) {
                    // Where both node collections match, the shown collection always comes first,
                    // so callers enumerate shown nodes before the rest.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable)) {
                    // Variables are found only in the local variables collection and never among
                    // the nodes.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // This is the one branch that yields the metadata collection. No other type
                    // asked for here reaches it, even though Kind.Children of OnActivityOpen does
                    // list it.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    // Interfaces that both nodes and variables can carry yield all three
                    // collections, in the order shown nodes, not-shown nodes, local variables.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    // Default values belong to variables only, so no node collection is yielded
                    // for this interface.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    // Typed objects are looked up among the not-shown nodes and the local
                    // variables, but not among the shown nodes.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    // Content nodes and their web and SMS variants are looked up only among the
                    // nodes shown in the eSpace tree.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    // Abstract data sets and queries can sit in either node collection, while the
                    // concrete DataSet and SimpleQuery branches further down yield only the
                    // not-shown collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    // Each concrete flow node type from here to Switch yields a single collection:
                    // the not-shown nodes. QueueBulkSMS is the only exception and yields the shown
                    // collection.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    // QueueBulkSMS is the one concrete node type that is listed among the shown
                    // nodes, while QueueInteractiveSMS below is listed among the not-shown ones.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else {
                    // No collection is yielded for an unlisted type. This call runs only when the
                    // enumeration reaches this branch, because the iterator body is deferred.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
        
        public sealed partial class OnActivityOpen: Flows.AbstractProcessCallback {
            
            public sealed partial class Kind: Flows.AbstractProcessCallbackKind<Kind> {
                /// <summary>
                /// The fixed tag string for this kind. Changing it changes the name under which the
                /// kind is identified.
                /// </summary>
                public override string TagName {
                    // ReSharper disable once ArrangeMissingParentheses  // Due to backwards compatibility
                    get {
                        return "Flows.OnActivityOpen";
                    }
                }
                
                /// <summary>
                /// The human-readable name of the kind, with spaces, as opposed to the compact
                /// DocName below.
                /// </summary>
                public override string DisplayName {
                    // ReSharper disable once ArrangeMissingParentheses  // Due to backwards compatibility
                    get {
                        return "On Activity Open";
                    }
                }
                
                /// <summary>
                /// Set to true even though DocName and DocSummary are also provided.
                /// </summary>
                public override bool ExcludeFromAutoDoc {
                    get {
                        return true;
                    }
                }
                
                /// <summary>
                /// A fixed constant cast to the key type. It must stay unchanged so that lookups
                /// made with this kind's signature index keep resolving to the same value.
                /// </summary>
                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex {
                    get {
                        return (BridaNia.ObjectKeys.LocalKeyValue)310;
                    }
                }
                
                /// <summary>
                /// Marks OnActivityOpen as a software unit kind.
                /// </summary>
                public override bool IsSoftwareUnit {
                    get {
                        return true;
                    }
                }
                
                /// <summary>
                /// The documentation name is the tag name without the Flows prefix.
                /// </summary>
                public override string DocName {
                    // ReSharper disable once ArrangeMissingParentheses  // Due to backwards compatibility
                    get {
                        return "OnActivityOpen";
                    }
                }
                
                public override bool DocSummary {
                    get {
                        return true;
                    }
                }
                
                /// <summary>
                /// Yields six descriptor and metadata pairs, in a fixed order: first the read-only
                /// sessions property from AbstractFlow, then the created-by and the last-modified
                /// and last-merged author and date properties from AbstractActionFlow. Each
                /// descriptor is cast up to PropertyDescriptor so that every pair has the same
                /// generic type.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> Properties {
                    // ReSharper disable once ArrangeMissingParentheses  // Due to backwards compatibility
                    get {
                        // The one property taken from AbstractFlow. All the others come from
                        // AbstractActionFlow.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                    }
                }
                
                /// <summary>
                /// Each typeof comparison compares a type with itself and is therefore always true.
                /// As a result, every enumeration yields the same four collections in the same
                /// order: shown nodes, not-shown nodes, metadata, local variables.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    get {
                        if (typeof(AbstractNode) == typeof(AbstractNode)) {
                            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        }
                        if (typeof(AbstractMetadata) == typeof(AbstractMetadata)) {
                            // Metadata is listed as a child collection here. In OnActivityClose's
                            // lookup, only IIntermediateObject maps to this collection.
                            yield return AbstractFlow.MetadataCollectionMetadata;
                        }
                        if (typeof(AbstractVariable) == typeof(AbstractVariable)) {
                            yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        }
                    }
                }
            }
            
            /// <summary>
            /// Scope cache for an OnActivityOpen. It takes over the base cache's behaviour and only
            /// narrows the owner's type.
            /// </summary>
            private class OnActivityOpenScopeCache: Flows.AbstractProcessCallback.AbstractProcessCallbackScopeCache {
                /// <summary>
                /// The parameter type ensures that only an OnActivityOpen can be handed to the base
                /// as the owner.
                /// </summary>
                public OnActivityOpenScopeCache(Flows.OnActivityOpen owner) : 
                        base(owner) {
                }
                
                /// <summary>
                /// Hides the inherited Owner with new, so the typed owner is seen only through this
                /// class. Code holding the base type still gets the base property. The cast reads
                /// the base field owner and relies on the constructor having passed an
                /// OnActivityOpen.
                /// </summary>
                private new Flows.OnActivityOpen Owner {
                    get {
                        return (Flows.OnActivityOpen)owner;
                    }
                }
                
                /// <summary>
                /// Only delegates to the base, so the scope contains exactly the entries that the
                /// base callback cache adds.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            
            /// <summary>
            /// Scope entry for an OnActivityOpen. It is chained to a parent entry and evaluated in
            /// a context object, and all three arguments go straight to the base constructor.
            /// </summary>
            private class OnActivityOpenScopeEntry: Flows.AbstractProcessCallback.AbstractProcessCallbackScopeEntry {
                public OnActivityOpenScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Flows.OnActivityOpen owner) : 
                        base(parent, context, owner) {
                }
                
                /// <summary>
                /// Same narrowing as in the cache, but here the cast reads OwnerObject, the owner
                /// that the base entry exposes.
                /// </summary>
                private new Flows.OnActivityOpen Owner {
                    get {
                        return (Flows.OnActivityOpen)OwnerObject;
                    }
                }
            }
        }
    }
}
