/*
 * Maps a compile-time type argument to the collection metadata values that this system client
 * action reports for it. GetCollectionsMetadata is a lazy iterator: it compares the type argument
 * for exact equality against a fixed list of model base classes, interfaces and node classes. On a
 * match it yields static metadata values read from AbstractFlow,
 * Flows.AbstractStandaloneActionFlow and Flows.AbstractSystemAction, then stops. A type argument
 * that matches no branch reaches a final call to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and if that call returns the
 * sequence is empty. No state is kept between calls.
 */
#pragma warning disable 1591 // Ignore "Missing XML Comment" warning



#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Logic;
using Flows = ServiceStudio.Model.Flows;
using Variables = ServiceStudio.Model.Variables;
using Nodes = ServiceStudio.Model.Nodes;
#endregion

namespace ServiceStudio.Model {
    public static partial class SystemClientActions {
        public sealed partial class OnApplicationReady : NRFlows.AbstractSystemClientAction, ISystemEvent {
            /// <summary>
            /// The generic parameter is named Type, so inside this method plain Type means the type
            /// argument and not System.Type; typeof(Type) gives the argument's runtime type.
            /// Because the body uses yield, nothing in it runs when the method is called. The
            /// checks, the reads of the static metadata properties and the final fallback call all
            /// happen on the first MoveNext, so a caller that never enumerates the result never
            /// reaches the fallback.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadata<Type>() {
                // Matching is exact type equality, not assignability. A class deriving from
                // AbstractNamedRecord, or implementing one of the interfaces below, matches only
                // if that exact type is itself named in a branch; otherwise it falls through to
                // the fallback at the end. The first equal branch wins, so reordering branches
                // cannot change any result as long as no type is tested twice.
                if (typeof(Type) == typeof(AbstractNamedRecord)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    // yield break ends enumeration after this single entry. Without it, control
                    // would continue through the remaining checks. Since no later branch tests
                    // this type, it would then reach the fallback call at the end for a type that
                    // was in fact handled.
                    yield break;
                }
                // AbstractNode yields two entries in order: the nodes shown in the eSpace tree,
                // then the nodes not shown. A consumer that reads only the first entry covers only
                // the shown-node collection.
                if (typeof(Type) == typeof(AbstractNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractRecord, like the other record, structure and type bases in this run and
                // IDataSource and IRecordType further down, maps only to the Structures collection
                // of Flows.AbstractSystemAction.
                if (typeof(Type) == typeof(AbstractRecord)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSerializableType)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractStructure)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractType)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractURLSerializableType)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // AbstractVariable yields three entries in order: local variables from
                // Flows.AbstractStandaloneActionFlow, then input parameters and then output
                // parameters from Flows.AbstractSystemAction. For example, collecting
                // GetCollectionsMetadata<AbstractVariable>() into a list gives a count of 3, with
                // LocalVariablesCollectionMetadata at index 0.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IDataSource)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IDestination yields only the not-shown node collection, while
                // IDownloadAndOpenTarget just below yields both node collections. The two node
                // collections are listed per type, so one type's set cannot be inferred from
                // another's.
                if (typeof(Type) == typeof(Interfaces.IDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter yields input then output parameters. This is the union
                // of what IInputParameter (input only) and Variables.AbstractOutputParameter
                // (output only) yield. The same pair, in the same order, comes back for IParameter
                // and IReferenceableElement.
                if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter)) {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParameter)) {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only case that yields
                // AbstractFlow.MetadataCollectionMetadata, and it yields nothing else.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                // INodeWithFlowInNameUsedInReference yields only the shown-node collection, unlike
                // most node-related interfaces here, which also yield the not-shown one.
                if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithChangeTracking yields all six entries in a fixed order: shown nodes,
                // not-shown nodes, local variables, input parameters, output parameters,
                // structures. The same six, in the same order, come back for IObjectWithMetadata,
                // IObjectWithWritableName and IReferedByName.
                if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IObjectWithDefaultValue yields the same three variable collections as
                // AbstractVariable, in the same order, and no node or structure collections.
                if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue)) {
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IObjectWithPropertiesReferedByName yields the first five of those six entries
                // and omits Structures. ITreeElementWithTypeHierarchyRoot and IWatchable yield the
                // same five in the same order.
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeProperty yields four entries. It leaves out both the shown-node
                // collection and Structures, so it starts with the not-shown node collection,
                // followed by local variables, input parameters and output parameters.
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IParameter)) {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRecordType)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferenceableElement)) {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IRefreshQueryTarget, like ITestableObject, ITypeSuggestionsProvider,
                // IObjectWithLicensedCache and the input-parameter consumer and provider
                // interfaces, yields both node collections and no variable or structure
                // collections.
                if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITestableObject)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWatchable)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // The node classes from the Nodes alias split across the two node collections.
                // AbstractContentNode, the SMS and web content node bases and QueueBulkSMS yield
                // only the shown collection. AbstractDataSet and AbstractQuery yield both, and
                // every other node class below yields only the not-shown collection.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // For example, GetCollectionsMetadata<Nodes.AdvancedQuery>() yields the single
                // not-shown entry even though Nodes.AbstractQuery yields both. Equality is tested
                // against the exact type argument, so the AbstractQuery branch never matches an
                // AdvancedQuery argument.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS yields the shown-node collection, while QueueInteractiveSMS just
                // below yields the not-shown one. Each therefore needs its own branch.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JavascriptNode is reached through the NRNodes prefix, not the Nodes alias used
                // by the other node branches, but it is handled the same way and yields only the
                // not-shown collection.
                if (typeof(Type) == typeof(NRNodes.JavascriptNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The two parameter base classes from the Variables alias each yield a single
                // collection: input parameters for AbstractInputParameter and output parameters
                // for AbstractOutputParameter.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, because every matching branch ends with
                // yield break. If this call returns normally, the iterator finishes having yielded
                // nothing, so an unlisted type argument produces an empty sequence. Anything this
                // call throws surfaces during enumeration, not at the call to
                // GetCollectionsMetadata.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
