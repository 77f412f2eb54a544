/*
 * Tells the serializer which child collections of a client screen action flow can hold elements of
 * a given kind, so only those are walked. The generic method compares its type argument against a
 * chain of types and yields a subset of five static collection metadata members: nodes shown in
 * the eSpace tree, nodes not shown there, local variables, input parameters and metadata. A type
 * with no branch yields nothing and is passed to CheckIfTypeIsInTypesForESpaceElementSelector. The
 * second method takes no type and yields six collections, adding text resources. Both are
 * iterators, so no branch runs until a caller enumerates the result.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Collections;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class ClientScreenActionFlow : AbstractClientScreenActionFlow
        {
            /// <summary>
            /// Each test uses == on Type objects, so only the exact type argument matches. A class
            /// deriving from AbstractNode, or one implementing IInputParameter, falls through to
            /// the final else unless it has its own branch. The chain is an if/else-if, so only the
            /// first matching branch runs for a given type argument.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionsDefinitionForESpaceSerialization<Type>()
            {
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Both node collections are yielded, so a request for AbstractNode covers
                    // nodes whether or not they appear in the eSpace tree. Local variables and
                    // input parameters are not yielded for this type.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    // This branch and the next three yield only the input parameters collection.
                    // Local variables are not included, even for IParameter and
                    // IInputOrOutputParameter.
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    // IInputParametersConsumer and IInputParametersProvider yield the two node
                    // collections but not the input parameters collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // Change tracking gets all four element collections but not metadata or text
                    // resources. Example: enumerating
                    // CollectionsDefinitionForESpaceSerialization<IObjectWithChangeTracking>()
                    // gives four entries in this order: nodes shown, nodes not shown, local
                    // variables, input parameters.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    // Only nodes not shown in the eSpace tree are yielded for this type, so shown
                    // nodes and both variable collections are skipped.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // Only the two variable collections are yielded here; neither node collection
                    // is.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot) ||
                         typeof(Type) == typeof(IReferedByName) ||
                         typeof(Type) == typeof(IWatchable))
                {
                    // Each of the three types joined by || in this condition yields the same four
                    // collections, in the same order, as IObjectWithChangeTracking.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    // IDestination, like IObjectWithDestinationProperty further down, yields only
                    // the not-shown nodes collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    // INodeWithFlowInNameUsedInReference yields only nodes shown in the eSpace
                    // tree, the reverse of the single collection IDestination gets.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // IIntermediateObject is the only type whose branch yields the metadata
                    // collection, and it yields nothing else.
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    // AbstractDataSet and AbstractQuery yield both node collections, but DataSet,
                    // SimpleQuery and AdvancedQuery each yield only the not-shown one. Because
                    // matching is by exact type, each of these results stands on its own.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    // The content node types and QueueBulkSMS yield only the shown-nodes
                    // collection. The concrete nodes from SimpleQuery to NRNodes.JavascriptNode,
                    // apart from QueueBulkSMS, yield only the not-shown collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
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
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RefreshQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.WebDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRNodes.TriggerEvent))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRNodes.JavascriptNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // AbstractVariable yields both variable collections, while
                    // AbstractInputParameter below yields only input parameters.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                }
                else
                {
                    // For a type with no branch, no collection is yielded and the type is only
                    // handed to CheckIfTypeIsInTypesForESpaceElementSelector. Since this is an
                    // iterator, the call happens when the caller enumerates the sequence, for
                    // example in a foreach or ToList, not when the method itself is called.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// Unlike the generic method, this takes no type and returns every collection,
            /// including TextResourcesCollectionMetadata, which the generic method never yields.
            /// Each enumeration gives the same six entries in the same order.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionsDefinitionForCheckIfSerializeIsNotNecessary()
            {
                yield return TextResourcesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                // Metadata is included here, although the generic method yields it only for
                // IIntermediateObject.
                yield return MetadataCollectionMetadata;
            }
        }
    }
}
