/*
 * Answers, for the kind given as the generic argument, which child collections of a web screen
 * action may hold elements of that kind. Within the method the name Type is the generic argument,
 * not System.Type, so each typeof(Type) test compares the requested kind against one fixed type.
 * The first matching branch yields a fixed sequence drawn from the two node collections, the three
 * variable collections (locals, inputs, outputs) and the metadata collection. No branch ever
 * yields the text resources collection. A kind that matches no branch yields nothing and is passed
 * to CheckIfTypeIsInTypesForESpaceElementSelector once enumeration reaches it.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Common;
using ServiceStudio.Metadata;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using BridaNia.Model.UI.Web;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class WebScreenAction : AbstractScreenActionFlow, IScreenAction
        {
            /// <summary>
            /// Maps the requested element kind to the child collections of this screen action that
            /// can hold it. Matching is by exact type identity, not assignability, so a subtype
            /// that has no branch of its own gets none of these collections and falls through to
            /// the final check.
            /// </summary>
            public override IEnumerable<CollectionMetadata> GetSupportedCollections<Type>()
            {
                // Each branch yields only the collections whose elements can be of the requested
                // kind, so adding a new node or variable kind to this action means adding or
                // widening a branch here.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Nodes live in two collections, shown in the tree and not shown, so kinds
                    // that can appear in either must list both or the picker misses half of them.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // Shown-in-tree comes first, then not-shown. Every two-node branch below keeps
                    // that order, so a caller walking the sequence always meets tree nodes before
                    // hidden ones.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Asking for the variable base yields three entries: locals, then inputs, then
                    // outputs. The metadata collection is not among them, so variables are never
                    // looked for there.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    // Destinations are searched only among nodes not shown in the tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    // A download-and-open target may sit in either node collection, so both are
                    // yielded. No variable collection is searched for this kind.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    // Input-or-output parameters leave out local variables. For example, asking
                    // for IInputOrOutputParameter yields two entries, inputs then outputs, the
                    // same result as the IParameter branch further down.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    // Only the input side is returned here. Outputs are excluded, unlike the
                    // IInputOrOutputParameter branch above and the IParameter branch below, which
                    // both return two entries.
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    // Input parameter consumers may be any node, shown in the tree or not, so both
                    // node collections are yielded and no variable collection is.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    // The provider branch gives the same two entries as the consumer branch above.
                    // Because they are separate branches, changing one result leaves the other
                    // untouched.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Intermediate objects are found only in the metadata collection, never among
                    // nodes or variables.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    // Only nodes shown in the tree are searched for this kind.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    // Objects with a calculated name are looked for only among nodes not shown in
                    // the tree, so this branch yields a single entry.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // Change tracking applies to every node and variable collection, so all five
                    // are listed. Metadata is not among them.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Locals follow the two node collections, then inputs and outputs. This is the
                    // same order as every other five-entry branch, so callers see a consistent
                    // sequence.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // Default values are searched for only in the three variable collections, in
                    // the order locals, inputs, outputs. Nodes are not searched for this kind.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    // This branch yields a single entry, the same result as the IDestination
                    // branch above.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    // Objects with a licensed cache may be in either node collection. The variable
                    // collections are not searched.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // Metadata carriers are searched in all five node and variable collections.
                    // The metadata collection itself is not yielded here; only IIntermediateObject
                    // maps to it.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    // Elements whose properties are referred to by name get the same five entries
                    // as IReferedByName and IObjectWithWritableName below.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    // The shown-in-tree node collection is left out here, unlike the other
                    // five-collection branches.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // This branch therefore yields four entries: nodes not shown in the tree, then
                    // locals, inputs and outputs.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    // Writable labels are searched for only among nodes not shown in the tree.
                    // Writable names, in the next branch, cover all five collections.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    // Writable names span both node collections and all three variable
                    // collections, in the usual five-entry order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    // Both parameter sides are returned but locals are not. This matches
                    // IInputOrOutputParameter above, while the concrete input and output bases at
                    // the end return one side each.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    // Elements referable by name span all five node and variable collections.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // Only output parameters are searched for this kind; inputs and locals are
                    // not.
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    // A refresh query target can be in either node collection. The concrete
                    // RefreshQuery node further down maps only to the not-shown collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    // Testable objects are sought in both node collections and in no variable
                    // collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    // Tree elements with a type hierarchy root cover all five collections, in the
                    // same order as the other five-entry branches.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    // Type suggestion providers are searched in both node collections only, with
                    // no variables.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    // Watchable elements cover both node collections and all three variable
                    // collections, so this branch yields five entries.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // Content node kinds are searched only among nodes shown in the tree.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    // The abstract data set base returns both node collections. The concrete
                    // DataSet below returns only the not-shown one, so asking for the base gives
                    // the wider search.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    // Concrete flow nodes from here on are searched only among nodes not shown in
                    // the tree, apart from the exceptions marked below.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    // Go-to-destination nodes get the same single entry as the IDestination
                    // branch: nodes not shown in the tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    // Like the data set base, the query base covers both node collections.
                    // AdvancedQuery and SimpleQuery below each get only the not-shown one.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    // SMS content nodes follow the rule for content nodes: only nodes shown in the
                    // tree are searched.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    // Web content nodes also map only to the shown-in-tree collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    // Interactive web content nodes likewise map only to nodes shown in the tree.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    // AdvancedQuery yields one entry, narrower than the two-entry AbstractQuery
                    // branch above.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AjaxRefresh))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    // Assign is a concrete flow node, so it is searched only among nodes not shown
                    // in the tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Download))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    // End, like Start below, is looked for only in the not-shown node collection.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    // ForEach, If and Switch follow the same single-collection rule for concrete
                    // flow nodes.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    // Both JSON nodes, deserialize here and serialize next, map to nodes not shown
                    // in the tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // This is the one concrete node kind listed here that is searched only among
                    // nodes shown in the tree.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    // Unlike the bulk form above, this SMS node is searched only among nodes not
                    // shown in the tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    // RaiseError follows the concrete-node rule: one entry, nodes not shown in the
                    // tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RefreshQuery))
                {
                    // This narrows the IRefreshQueryTarget result: the concrete RefreshQuery node
                    // is not looked for among tree nodes.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.WebDestination))
                {
                    // WebDestination agrees with both the IDestination branch and the
                    // concrete-node rule, yielding only nodes not shown in the tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRNodes.TriggerEvent))
                {
                    // This node type comes from the NRNodes namespace, not Nodes, yet it is
                    // searched in the same collection as the other concrete nodes.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Concrete parameter bases map to exactly one side. Asking for the shared
                    // parameter interfaces above returns both sides instead.
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    // The output base yields only the output collection. No branch returns the
                    // local variables collection on its own; locals always come with inputs and
                    // outputs.
                    yield return OutputParametersCollectionMetadata;
                }
                else
                {
                    // Reached for any kind with no branch above, so the sequence is empty on this
                    // path. The check runs lazily, only when the caller starts enumerating,
                    // because this method is an iterator.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
