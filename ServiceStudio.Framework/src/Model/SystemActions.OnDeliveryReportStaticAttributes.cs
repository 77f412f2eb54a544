/*
 * Maps a requested element type to the static collection descriptors that can hold elements of
 * that type on an OnDeliveryReport action, so a caller can find which collections to search for,
 * say, every variable or every node. It draws on descriptors owned by AbstractFlow,
 * Flows.AbstractSystemAction and Flows.AbstractStandaloneActionFlow and shares no instance state,
 * so it can be called without an OnDeliveryReport object. Lookup is by exact type match, and each
 * answer lists the matching collections in a fixed order. When no listed type matches, control
 * passes to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector with the requested type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.UserSettings;
namespace ServiceStudio.Model {
	public static partial class SystemActions {
		public sealed partial class OnDeliveryReport: Flows.AbstractSystemServerAction {
            /// <summary>
            /// The generic parameter is named Type, so inside the body typeof(Type) gives the
            /// caller's type argument, not System.Type, even though System is imported. There is no
            /// constraint, so any type argument compiles. As an iterator, nothing in the body runs
            /// until the result is enumerated, and it runs again on each new enumeration. Each
            /// branch compares with == against one System.Type, so only the exact type matches: a
            /// subtype or implementer of a listed type that is not itself listed falls through to
            /// the final check. Every branch ends in yield break, so at most one list is produced
            /// and the order of the checks does not change the result.
            /// </summary>
            public static IEnumerable<CollectionMetadata> StaticAttributesCollectionMetadata<Type>() {
                // Record and type-like abstractions such as AbstractNamedRecord, AbstractRecord,
                // AbstractStructure and AbstractType only ever yield the structures collection,
                // because on this action only that collection holds them.
                if (typeof(Type) == typeof(AbstractNamedRecord)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                // Where a type can appear among nodes both shown and not shown in the eSpace tree,
                // both node collections are yielded, always with the shown one first.
                if (typeof(Type) == typeof(AbstractNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractRecord)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractSerializableType)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractStructure)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractType)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractURLSerializableType)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                // For AbstractVariable the result is three descriptors in this order: local
                // variables, then input parameters, then output parameters. Local variables come
                // from Flows.AbstractStandaloneActionFlow while the parameter lists come from
                // Flows.AbstractSystemAction.
                if (typeof(Type) == typeof(AbstractVariable)) { yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IDataSource)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                // IDestination yields only the collection of nodes not shown in the tree, unlike
                // IDownloadAndOpenTarget just below, which yields both node collections.
                if (typeof(Type) == typeof(IDestination)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // IInputOrOutputParameter and IParameter give the same two-item answer, input
                // parameters then output parameters, whereas IInputParameter on the next line
                // narrows it to input parameters alone.
                if (typeof(Type) == typeof(IInputOrOutputParameter)) { yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParameter)) { yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParametersConsumer)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParametersProvider)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // IIntermediateObject is the only branch that yields
                // AbstractFlow.MetadataCollectionMetadata; no other requested type reaches that
                // collection.
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return AbstractFlow.MetadataCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithCalculatedName)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // IObjectWithChangeTracking yields six descriptors, one per collection used
                // anywhere in this method except the metadata collection: both node lists, local
                // variables, input and output parameters, and structures. IObjectWithMetadata,
                // IObjectWithWritableName and IReferedByName return the same six in the same
                // order.
                if (typeof(Type) == typeof(IObjectWithChangeTracking)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithLicensedCache)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                // IObjectWithPropertiesReferedByName returns five of those six, leaving out
                // structures; ITreeElementWithTypeHierarchyRoot and IWatchable give the same five.
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                // IObjectWithTypeProperty skips the shown-node collection and starts with the
                // not-shown nodes, followed by local variables, input parameters and output
                // parameters, four descriptors in total.
                if (typeof(Type) == typeof(IObjectWithTypeProperty)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithWritableLabel)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IParameter)) { yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IRecordType)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferedByName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; yield break; }
                // IReferenceableElement yields the two parameter collections but not local
                // variables, so a search driven by this list never visits local variables for that
                // type.
                if (typeof(Type) == typeof(IReferenceableElement)) { yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IRefreshQueryTarget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITestableObject)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITypeSuggestionsProvider)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWatchable)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                // Abstract content node types such as Nodes.AbstractContentNode,
                // AbstractSMSContentNode, AbstractWebContentNode and
                // AbstractWebInteractiveContentNode yield only the shown-node collection.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // Nodes.AbstractDataSet and Nodes.AbstractQuery may occur in either node
                // collection, yet the concrete Nodes.DataSet, Nodes.SimpleQuery and
                // Nodes.AdvancedQuery each yield only the not-shown collection. Because matching
                // is exact, asking for the abstract type returns both lists.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                // Concrete flow nodes from here down, such as Assign, If, Switch, ForEach, Start
                // and End, are each looked up only in the collection of nodes not shown in the
                // tree.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Assign)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Comment)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.DataSet)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.End)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.ForEach)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.If)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // Nodes.QueueBulkSMS yields the shown-node collection, while
                // Nodes.QueueInteractiveSMS on the next line yields the not-shown one, so the two
                // SMS queue nodes are searched in different collections.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.RaiseError)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Start)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Nodes.Switch)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield break; }
                // The concrete parameter classes split the parameter lists:
                // Variables.AbstractInputParameter yields only input parameters and
                // Variables.AbstractOutputParameter only output parameters, unlike the IParameter
                // branch, which yields both.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) { yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) { yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield break; }
                // Reached only when none of the exact comparisons matched, and only once the
                // caller enumerates that far. No yield follows, so if this call returns normally
                // the caller sees an empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
	}
}
