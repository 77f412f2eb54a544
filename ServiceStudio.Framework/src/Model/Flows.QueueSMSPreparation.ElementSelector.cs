/*
 * Maps a type argument to the child collections of a QueueSMSPreparation flow in which elements of
 * that type are looked up. It does this with a chain of exact typeof comparisons. The method is
 * static and generic and reads no instance state, so the result depends only on the type argument
 * and is the same for every flow. Most listed types map to exactly one of two node collections:
 * the one shown in the eSpace tree or the one not shown. A type outside the chain passes through
 * the shared selector-type check and gets an empty sequence.
 */
using System;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <summary>
        /// Flow kind whose element selector decides which child collection each kind of flow
        /// element is picked from; the nodes it names are split between the collection shown in the
        /// eSpace tree and the one that is not.
        /// </summary>
        public sealed partial class QueueSMSPreparation : AbstractSMSPreparationFlow
        {
            #region Element Selector

            /// <summary>
            /// Yields the collections that can hold elements of the given type, matched by exact
            /// type equality, so a subclass or interface not listed here falls to the final branch
            /// instead of inheriting its base type's answer. For example, Nodes.DataSet yields only
            /// the hidden collection even though Nodes.AbstractDataSet yields the shown one.
            /// </summary>
            public static System.Collections.Generic.IEnumerable<CollectionMetadata> Elements<Type>()
            {
                // Only AbstractNode yields both node collections, since a picker for any node must
                // search nodes shown and not shown in the tree; every other listed type yields
                // exactly one collection.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // The shown collection is yielded before the hidden one, so a caller that
                    // stops at its first hit searches tree-visible nodes first.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    // IDestination, IObjectWithDestinationProperty and AbstractGoToDestinationNode
                    // all map to the hidden collection; changing one alone would split these
                    // lookups across different collections.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    // Of the twenty-one interface branches, fifteen map to the shown collection,
                    // five to the hidden one and one to the metadata collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    // Consumer and provider of input parameters both map to the shown collection,
                    // so lookups for either side search the same node set.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the one type answered from the metadata collection
                    // rather than from either node collection.
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    // Branch order has no effect on the result, because each type appears in only
                    // one branch and the test is equality rather than assignability.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    // Calculated-name objects are sought among hidden nodes, while the
                    // name-related interfaces further down mostly map to the shown collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    // Grouped with IDestination, this interface is answered from the hidden
                    // collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // IObjectWithTypeProperty and IObjectWithWritableLabel both map to the hidden
                    // collection, unlike the neighbouring IObjectWithWritableName.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // IObjectWithWritableName maps to the shown collection even though
                    // IObjectWithWritableLabel just above maps to the hidden one, so the two
                    // lookups search different node sets.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    // IReferedByName and IObjectWithPropertiesReferedByName both map to the shown
                    // collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    // ITestableObject, ITreeElementWithTypeHierarchyRoot, ITypeSuggestionsProvider
                    // and IWatchable, the last four interface branches, all map to the shown
                    // collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // Of the eight abstract node types from here to
                    // AbstractWebInteractiveContentNode, all map to the shown collection except
                    // AbstractExecuteAction and AbstractGoToDestinationNode.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    // AbstractExecuteAction is one of the two abstract node types answered from
                    // the hidden collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    // AbstractQuery maps to the shown collection, while the concrete AdvancedQuery
                    // and SimpleQuery branches each map to the hidden one, because matching is by
                    // exact type.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    // AbstractWebInteractiveContentNode maps to the shown collection, whereas the
                    // QueueInteractiveSMS branch below maps to the hidden one.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    // From here to the end of the chain, every concrete node type maps to the
                    // hidden collection except QueueBulkSMS.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    // Comment nodes are looked up in the hidden collection like the other concrete
                    // node types.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    // End and Start, further down, both map to the hidden collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    // ErrorHandler and RaiseError, further down, both map to the hidden
                    // collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    // ExcelToRecordList and RecordListToExcel, further down, map to the same
                    // hidden collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    // ForEach, If and Switch all map to the hidden collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    // JSONDeserialize and JSONSerialize, just below, both map to the hidden
                    // collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // QueueBulkSMS is picked from the shown collection while QueueInteractiveSMS
                    // is picked from the hidden one; keep this split in step with where each node
                    // is actually stored, or the picker will find nothing.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    // RaiseError maps to the hidden collection, as does ErrorHandler above.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    // SimpleQuery is answered from the hidden collection even though AbstractQuery
                    // is answered from the shown one.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    // Start maps to the hidden collection, as End does above.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    // Switch is the last listed type. A new node or interface type needs its own
                    // branch above the else, because a type that matches nothing gets an empty
                    // sequence.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // Unlisted types yield no collections; this call hands the type to the shared
                    // check for eSpace element selector types, and the iterator then ends empty.
                    // Because the body is an iterator, neither this check nor any branch runs
                    // until the result is enumerated.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            #endregion
        }
    }
}
