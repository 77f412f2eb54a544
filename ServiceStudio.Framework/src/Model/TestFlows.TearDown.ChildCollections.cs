/*
 * Tells a generic walk over a TearDown object which collection metadata to visit for a requested
 * element type. CollectionsMetadata picks child collections (nodes shown or not shown in the
 * eSpace tree, local variables, or metadata) through an else-if chain, and hands any unlisted type
 * to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. ReferencesMetadata yields an
 * origin and a destination reference collection for the matching type and then calls
 * AbstractObject.CheckIfTypeIsInTypesForReferencesWalk. Both methods are iterators, so no branch
 * and no check runs until the caller enumerates the result. Every branch matches the type exactly,
 * not by inheritance.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Reactive.Disposables;
    using BridaNia.SOAP.Introspection;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.Model.Implementation;
    using BridaNia.Model;
    using BridaNia.Model.Plugins;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using BridaNia.Communication.Rest;
    using System.Net.Http;
    using BridaNia.ServiceStudio;
    using BridaNia.RuntimeCommon;
    using BridaNia.Internal.Db;
    using ServiceStudio.ServerCommunications.API;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.ModelEvents;
    #region Imports
    #endregion
    #pragma warning disable // Disable all warnings

    public static partial class TestFlows {
        public sealed partial class TearDown : AbstractTestFlow {
            #region Constructors
            #endregion
            #region Public Methods
            #region Overridable Methods
            /// <summary>
            /// Method containing code to walk through the collection relationships for the current object.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> CollectionsMetadata<Type>() {
                // The generic parameter named Type is compared by typeof equality, so only an
                // exact type match selects a branch. A subclass such as Nodes.Assign never falls
                // into this AbstractNode branch; it reaches its own branch, which yields only the
                // not-shown node collection. Because the chain uses else if, at most one branch
                // runs per call. Wherever both node collections are yielded, the shown collection
                // comes first, so a walk that stops early sees it before the other.
                if (typeof(Type) == typeof(AbstractNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    // AbstractNode visits both node collections but not local variables, so a
                    // search for AbstractNode never looks at variables.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractVariable)) {
                    // The local variables metadata is read from Flows.AbstractStandaloneActionFlow
                    // rather than from a member of this class, so a change to that field also
                    // changes what this walk visits for AbstractVariable and for every interface
                    // branch below that yields it.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    // IDestination yields only the not-shown node collection, so a search for
                    // IDestination elements never looks among the nodes shown in the tree or among
                    // local variables.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    // IDownloadAndOpenTarget, IInputParametersConsumer and
                    // IInputParametersProvider each yield both node collections and no local
                    // variables. IObjectWithLicensedCache, IRefreshQueryTarget, ITestableObject
                    // and ITypeSuggestionsProvider get the same pair.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // IIntermediateObject is the only type in this method that yields
                    // MetadataCollectionMetadata, and it yields nothing else. Adding the metadata
                    // collection to another type needs its own yield in that type's branch.
                    yield return MetadataCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    // This interface, like the content node types further down, yields only the
                    // shown collection and skips the not-shown one.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    // IObjectWithCalculatedName yields only the not-shown collection, as do
                    // IObjectWithDestinationProperty and IObjectWithWritableLabel below.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    // Types that yield all three collections list them in the same order: shown
                    // nodes, not-shown nodes, then local variables. The same triple appears for
                    // IObjectWithMetadata, IObjectWithPropertiesReferedByName,
                    // IObjectWithWritableName, IReferedByName, ITreeElementWithTypeHierarchyRoot
                    // and IWatchable.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // Adding a collection to a branch changes what the walk yields for that one
                    // type only; because matching is exact, no other branch picks it up.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    // IObjectWithDefaultValue, like AbstractVariable, yields only the local
                    // variables collection, so nodes are never visited when this interface is
                    // requested.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    // IObjectWithMetadata visits nodes and local variables but not
                    // MetadataCollectionMetadata, which only IIntermediateObject yields.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    // IObjectWithTypeProperty pairs the not-shown node collection with local
                    // variables and leaves out the shown collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    // AbstractExecuteAction and AbstractGoToDestinationNode yield only the
                    // not-shown collection, unlike the AbstractDataSet and AbstractQuery branches
                    // around them, which yield both.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    // AdvancedQuery yields just the not-shown collection, whereas a walk asked for
                    // AbstractQuery gets both. The result therefore depends on which of the two
                    // types is passed, not on how they relate.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.End)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.If)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    // QueueBulkSMS yields the shown collection, whereas QueueInteractiveSMS in the
                    // next branch yields the not-shown one, so the two SMS queue types are
                    // searched in different places.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Switch)) {
                    // Switch is the last listed type. A new node type needs a branch added before
                    // the final else, or requests for it fall through to the check below and yield
                    // nothing.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                } else {
                    // Any type not listed yields an empty sequence, and the type is passed to
                    // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector instead. Types
                    // that appear only in ReferencesMetadata, such as AbstractFlow,
                    // EntityAttribute, ISecureResourceConsumer or IDatabaseQueryTarget, land here.
                    // The call happens only when enumeration reaches this point, so a caller that
                    // never enumerates the result never triggers it.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Method containing code to walk through the following collection relationships:
            /// AbstractReference.OriginReferencedObject
            /// AbstractReference.DestinationReferencedObject
            /// It doesn't walk the DestinationReferences_NotUpdated collection.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> ReferencesMetadata<Type>() {
                // Unlike CollectionsMetadata, this body is a run of separate if statements rather
                // than an else-if chain, so every condition is tested in turn. Since typeof(Type)
                // equals exactly one type, at most one pair is yielded, and each matched type
                // yields its origin collection before its destination collection. AbstractNode has
                // no branch here even though CollectionsMetadata has one, so
                // ReferencesMetadata<AbstractNode> yields nothing.
                if (typeof(Type) == typeof(AbstractFlow)) {
                    yield return AbstractFlowOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractFlowDestinationReferencedObjectReferencesCollectionMetadata;
                }
                // AbstractObject matches only when the type argument is AbstractObject itself. It
                // is not a catch-all for other types: an argument with no branch of its own yields
                // no pair.
                if (typeof(Type) == typeof(AbstractObject)) {
                    yield return AbstractObjectOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractObjectDestinationReferencedObjectReferencesCollectionMetadata;
                }
                // AbstractReference also has its own pair, kept separate from the AbstractObject
                // collections above.
                if (typeof(Type) == typeof(AbstractReference)) {
                    yield return AbstractReferenceOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractReferenceDestinationReferencedObjectReferencesCollectionMetadata;
                }
                // AbstractVariable appears in both methods. Here it gets its own origin and
                // destination pair, while CollectionsMetadata gives it the local variables
                // collection.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return AbstractVariableOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractVariableDestinationReferencedObjectReferencesCollectionMetadata;
                }
                // EntityAttribute has a pair here but no branch in CollectionsMetadata, so a
                // collections walk for it falls through to the selector check.
                if (typeof(Type) == typeof(EntityAttribute)) {
                    yield return EntityAttributeOriginReferencedObjectReferencesCollectionMetadata;
                    yield return EntityAttributeDestinationReferencedObjectReferencesCollectionMetadata;
                }
                // TearDown lists its own type, so a references walk requested for TearDown uses
                // the TearDown-specific origin and destination collections rather than those of
                // any other listed type.
                if (typeof(Type) == typeof(TestFlows.TearDown)) {
                    yield return TearDownOriginReferencedObjectReferencesCollectionMetadata;
                    yield return TearDownDestinationReferencedObjectReferencesCollectionMetadata;
                }
                // ICollectionsReferenceConsumer, IDatabaseQueryTarget and, further down,
                // ISecureResourceConsumer appear only in this method; CollectionsMetadata has no
                // branch for them.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICollectionsReferenceConsumer)) {
                    yield return ICollectionsReferenceConsumerOriginReferencedObjectReferencesCollectionMetadata;
                    yield return ICollectionsReferenceConsumerDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDatabaseQueryTarget)) {
                    yield return IDatabaseQueryTargetOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IDatabaseQueryTargetDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return IDestinationOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IDestinationDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return IDownloadAndOpenTargetOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IDownloadAndOpenTargetDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return IInputParametersConsumerOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IInputParametersConsumerDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return IInputParametersProviderOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IInputParametersProviderDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return IIntermediateObjectOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IIntermediateObjectDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return INodeWithFlowInNameUsedInReferenceOriginReferencedObjectReferencesCollectionMetadata;
                    yield return INodeWithFlowInNameUsedInReferenceDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return IObjectWithCalculatedNameOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IObjectWithCalculatedNameDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return IObjectWithChangeTrackingOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IObjectWithChangeTrackingDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return IObjectWithDefaultValueOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IObjectWithDefaultValueDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return IObjectWithDestinationPropertyOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IObjectWithDestinationPropertyDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return IObjectWithLicensedCacheOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IObjectWithLicensedCacheDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return IObjectWithMetadataOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IObjectWithMetadataDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return IObjectWithPropertiesReferedByNameOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IObjectWithPropertiesReferedByNameDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return IObjectWithTypePropertyOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IObjectWithTypePropertyDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return IObjectWithWritableLabelOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IObjectWithWritableLabelDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return IObjectWithWritableNameOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IObjectWithWritableNameDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return IReferedByNameOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IReferedByNameDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return IRefreshQueryTargetOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IRefreshQueryTargetDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISecureResourceConsumer)) {
                    yield return ISecureResourceConsumerOriginReferencedObjectReferencesCollectionMetadata;
                    yield return ISecureResourceConsumerDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return ITestableObjectOriginReferencedObjectReferencesCollectionMetadata;
                    yield return ITestableObjectDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return ITreeElementWithTypeHierarchyRootOriginReferencedObjectReferencesCollectionMetadata;
                    yield return ITreeElementWithTypeHierarchyRootDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return ITypeSuggestionsProviderOriginReferencedObjectReferencesCollectionMetadata;
                    yield return ITypeSuggestionsProviderDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return IWatchableOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IWatchableDestinationReferencedObjectReferencesCollectionMetadata;
                }
                // Each node class here gets its own origin and destination pair, unlike
                // CollectionsMetadata, where node classes share the two node collections. So
                // Nodes.DataSet and Nodes.AbstractDataSet, for example, yield different pairs.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return AbstractContentNodeOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractContentNodeDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return AbstractDataSetOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractDataSetDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return AbstractExecuteActionOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractExecuteActionDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractGoToDestinationNodeOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractGoToDestinationNodeDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return AbstractQueryOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractQueryDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return AbstractSMSContentNodeOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractSMSContentNodeDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return AbstractWebContentNodeOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractWebContentNodeDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractWebInteractiveContentNodeOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNodeDestinationReferencedObjectReferencesCollectionMetadata;
                }
                // Field names follow one pattern: the class name, then
                // OriginReferencedObjectReferencesCollectionMetadata or
                // DestinationReferencedObjectReferencesCollectionMetadata. A new branch follows
                // the same pattern and yields the origin field first.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return AdvancedQueryOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AdvancedQueryDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return AssignOriginReferencedObjectReferencesCollectionMetadata;
                    yield return AssignDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return CommentOriginReferencedObjectReferencesCollectionMetadata;
                    yield return CommentDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return DataSetOriginReferencedObjectReferencesCollectionMetadata;
                    yield return DataSetDestinationReferencedObjectReferencesCollectionMetadata;
                }
                // End and Start each get their own pair here, while in CollectionsMetadata both
                // share the not-shown node collection.
                if (typeof(Type) == typeof(Nodes.End)) {
                    yield return EndOriginReferencedObjectReferencesCollectionMetadata;
                    yield return EndDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return ErrorHandlerOriginReferencedObjectReferencesCollectionMetadata;
                    yield return ErrorHandlerDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return ExcelToRecordListOriginReferencedObjectReferencesCollectionMetadata;
                    yield return ExcelToRecordListDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return ForEachOriginReferencedObjectReferencesCollectionMetadata;
                    yield return ForEachDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.If)) {
                    yield return IfOriginReferencedObjectReferencesCollectionMetadata;
                    yield return IfDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return JSONDeserializeOriginReferencedObjectReferencesCollectionMetadata;
                    yield return JSONDeserializeDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return JSONSerializeOriginReferencedObjectReferencesCollectionMetadata;
                    yield return JSONSerializeDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return QueueBulkSMSOriginReferencedObjectReferencesCollectionMetadata;
                    yield return QueueBulkSMSDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return QueueInteractiveSMSOriginReferencedObjectReferencesCollectionMetadata;
                    yield return QueueInteractiveSMSDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return RaiseErrorOriginReferencedObjectReferencesCollectionMetadata;
                    yield return RaiseErrorDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return RecordListToExcelOriginReferencedObjectReferencesCollectionMetadata;
                    yield return RecordListToExcelDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return SimpleQueryOriginReferencedObjectReferencesCollectionMetadata;
                    yield return SimpleQueryDestinationReferencedObjectReferencesCollectionMetadata;
                }
                if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return StartOriginReferencedObjectReferencesCollectionMetadata;
                    yield return StartDestinationReferencedObjectReferencesCollectionMetadata;
                }
                // Any new type needs an if block placed before the call below, so that its pair is
                // yielded before the check runs.
                if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return SwitchOriginReferencedObjectReferencesCollectionMetadata;
                    yield return SwitchDestinationReferencedObjectReferencesCollectionMetadata;
                }
                // This call runs for every type argument, matched or not, but only once
                // enumeration runs past the last yield. A caller that stops early, for example
                // after the first element, never reaches it. For an unlisted type the sequence is
                // empty and this call is the only effect.
                AbstractObject.CheckIfTypeIsInTypesForReferencesWalk(typeof(Type));
            }
            #endregion
            #endregion
        }
    }
}
