/*
 * Supplies two private static iterators for the ClientActionFlow partial class, each describing,
 * as CollectionMetadata, which child collections of the flow hold which kinds of items. The
 * generic iterator takes an element type and returns the collections where items of that type may
 * sit. Those collections are the nodes shown or not shown in the eSpace tree, the local variables,
 * the input and output parameters, and the metadata collection. A type with no branch yields
 * nothing and is passed to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. The second
 * iterator lists every collection the flow owns, text resources included. Both are lazy, so no
 * branch runs until the result is enumerated, and each new enumeration runs it again.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class ClientActionFlow
        {
            //These types can be present as sub-items or sub-sub-items of the type in the TreeElementSelector class.
            private static IEnumerable<CollectionMetadata> GetExtraTreeElementSelectorCollectionsMetadata<Type>()
            {
                // Inside this method, Type names the generic parameter and hides System.Type, so
                // typeof(Type) is the requested element type. Each test is exact type equality,
                // not an assignability check: calling with Start takes the Start branch, never the
                // AbstractNode one. A subclass with no branch of its own falls through to the
                // final else and yields nothing. No type is listed twice, so at most one branch
                // matches, and the order of its yield statements is the order of the resulting
                // sequence.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // AbstractNode gets both node collections, shown first and then not shown,
                    // giving a two-entry sequence. Several node-related interfaces below return
                    // this same pair.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Variables come from three collections: the standalone action flow's local
                    // variables, then the client action flow's inputs, then its outputs. For
                    // example, AbstractVariable produces exactly these three entries in this
                    // order.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    // IDestination is looked up only among the nodes not shown in the tree, so the
                    // result is a single entry.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    // IDownloadAndOpenTarget returns the same two node collections as
                    // AbstractNode, in the same shown-then-not-shown order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    // For IInputOrOutputParameter the result is inputs then outputs, two entries,
                    // with no local variables. IParameter and IReferenceableElement below return
                    // the same pair.
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    // IInputParameter narrows the result to the single input-parameter collection,
                    // leaving out the outputs that its broader parameter interfaces include.
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    // IInputParametersConsumer and IInputParametersProvider both search the two
                    // node collections, not the parameter collections.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // IIntermediateObject is the only branch that returns the flow's metadata
                    // collection, and that collection is its single entry.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    // INodeWithFlowInNameUsedInReference looks only at nodes shown in the tree.
                    // IObjectThatMayContainJavaScript, just below, looks only at the nodes not
                    // shown.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    // IObjectWithCalculatedName is found only among nodes not shown in the tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // IObjectWithChangeTracking yields five entries: both node collections, then
                    // local variables, inputs and outputs. These are every collection this method
                    // uses except metadata. IObjectWithMetadata,
                    // IObjectWithPropertiesReferedByName, IObjectWithWritableName, IReferedByName,
                    // ITreeElementWithTypeHierarchyRoot and IWatchable return this same five-entry
                    // sequence in the same order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // IObjectWithDefaultValue skips the node collections and returns only the
                    // three variable collections, matching the AbstractVariable branch.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    // IObjectWithDestinationProperty is found only among nodes not shown in the
                    // tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    // IObjectWithLicensedCache returns both node collections and no variables.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    // IObjectWithTypeProperty yields four entries: the not-shown nodes followed by
                    // the three variable collections. Nodes shown in the tree are left out.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    // IObjectWithWritableLabel is searched for only among nodes not shown in the
                    // tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    // IParameter gives inputs then outputs, the same two entries as
                    // IInputOrOutputParameter.
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // IReferenceableElement is found only among the input and output parameters,
                    // never among nodes or local variables.
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    // IRefreshQueryTarget, ITestableObject and ITypeSuggestionsProvider each
                    // return the two node collections in shown-then-not-shown order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractContentNode))
                {
                    // AbstractContentNode yields only the shown-node collection.
                    // AbstractSMSContentNode, AbstractWebContentNode,
                    // AbstractWebInteractiveContentNode and QueueBulkSMS also yield that single
                    // collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractDataSet))
                {
                    // AbstractDataSet and AbstractQuery get both node collections. DataSet,
                    // SimpleQuery and AdvancedQuery get only the not-shown one. Because matching
                    // is exact, each of these types uses its own branch, whatever inheritance may
                    // link them.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractExecuteAction))
                {
                    // AbstractExecuteAction and AbstractGoToDestinationNode are found only among
                    // nodes not shown in the tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AdvancedQuery))
                {
                    // From AdvancedQuery through NRNodes.JavascriptNode, each concrete node type
                    // returns the single not-shown node collection. The exception is QueueBulkSMS,
                    // which returns the shown one.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JSONDeserialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(QueueBulkSMS))
                {
                    // QueueBulkSMS is looked up only in the shown-node collection, while its
                    // neighbour QueueInteractiveSMS is looked up only in the not-shown one.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(QueueInteractiveSMS))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(RaiseError))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRNodes.JavascriptNode))
                {
                    // NRNodes.JavascriptNode is the only type in this chain written with an
                    // explicit qualifier. It follows the same single-entry, not-shown rule as the
                    // other concrete nodes.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractInputParameter))
                {
                    // The concrete parameter bases are split: AbstractInputParameter yields only
                    // inputs and AbstractOutputParameter only outputs. The parameter interfaces
                    // above yield both.
                    yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractOutputParameter))
                {
                    // If no branch matches, the final else passes the type to
                    // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector and the sequence
                    // ends empty. Because the method is an iterator, that call runs only when a
                    // caller enumerates the result, not when it calls the method.
                    yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                }
                else AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Lists every collection the flow exposes, each exactly once, seven entries in all.
            /// Text resources appear only here; every sequence from the generic method is drawn
            /// from the other six.
            /// </summary>
            private static IEnumerable<CollectionMetadata> GetExtraCollectionsMetadata()
            {
                // The order here, starting with text resources and then parameters, variables,
                // nodes and metadata, differs from the per-type branches. Code that depends on
                // position must use this order.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return NRFlows.AbstractClientActionFlow.InputParametersCollectionMetadata;
                yield return NRFlows.AbstractClientActionFlow.OutputParametersCollectionMetadata;
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.MetadataCollectionMetadata;
            }
        }
    }
}
