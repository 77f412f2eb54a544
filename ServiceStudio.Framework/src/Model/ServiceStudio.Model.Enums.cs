/*
 * Maps a model element type to the collections of the OnBeginWebRequest system action that can
 * hold elements of that type, returning collection metadata objects defined on its base flow
 * classes. The single generic iterator compares the runtime type argument against a fixed list of
 * classes and interfaces, one branch per type. A matching branch yields one or more metadata
 * entries in a fixed order and then stops. A type with no branch yields nothing and only passes
 * its type to a check on AbstractObject. No state is kept between calls: each result is built from
 * static metadata members on AbstractFlow, Flows.AbstractSystemAction and
 * Flows.AbstractStandaloneActionFlow.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation;

//This file is auto-generated on each build.

namespace ServiceStudio.Model {

    public static partial class SystemActions {

        public sealed partial class OnBeginWebRequest : Flows.AbstractSystemServerAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent {

            /// <summary>
            /// Iterator method, so nothing below runs when it is called; the type tests and any
            /// yields happen only as the caller enumerates, and enumerating the same result twice
            /// runs them again. The generic parameter named Type is the element type being asked
            /// about, and typeof(Type) gives the closed type argument at run time, so each test is
            /// an exact equality of Type objects. A derived class or an implementing class does not
            /// match its base or interface branch; it matches only if it has its own branch.
            /// Internal and static, it is reachable only from the same assembly and needs no
            /// instance.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<Type>() {
                // The tests run top to bottom, but the listed types are all distinct, so at most
                // one branch can match and their order does not change which one is chosen. Adding
                // a branch for a type already listed would leave the later one unreachable.
                if (typeof(Type) == typeof(AbstractAttribute)) {
                    // Attribute-like types live only in the action's structures collection, so a
                    // single entry comes back.
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    // Each branch ends here so that a matched type never reaches the fallback
                    // check at the bottom; removing a yield break would make that check run for a
                    // type that was already handled.
                    yield break;
                }
                // Named records share the structures collection with attributes, giving the same
                // one-entry sequence.
                if (typeof(Type) == typeof(AbstractNamedRecord)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Nodes can be in either of the flow's node lists, so both are yielded, with the
                // list shown in the eSpace tree first.
                if (typeof(Type) == typeof(AbstractNode)) {
                    // Consumers that take only the first entry get the shown-in-tree list for this
                    // type.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Same two entries as for AbstractNode but in the opposite order: the list not
                // shown in the eSpace tree comes first here. A caller using only the first entry
                // therefore sees a different list for these two types.
                if (typeof(Type) == typeof(AbstractQueryRecord)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Records, serializable types, structures, structure attributes, plain types and
                // URL-serializable types below all map to the same single structures entry.
                if (typeof(Type) == typeof(AbstractRecord)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Exact match again: a concrete serializable type with no branch of its own falls
                // through to the fallback, not to this branch.
                if (typeof(Type) == typeof(AbstractSerializableType)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractStructure)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractStructureAttribute)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // AbstractType resolves to structures only, unlike AbstractVariable below, which
                // spreads over five collections.
                if (typeof(Type) == typeof(AbstractType)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractURLSerializableType)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Example: GetCollectionsMetadataFor<AbstractVariable>() yields five entries in
                // this order: local variables, input parameters, output parameters, nodes shown in
                // the tree, nodes not shown.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    // Local variables come from the standalone action flow base, while the
                    // parameter collections come from the system action base; both are reached
                    // here through the action's type hierarchy.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widgets are found only in the shown-in-tree node list, so the not-shown list is
                // never searched for them.
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Arguments and the assignments, attribute references and sorts below all use both
                // node lists with the not-shown list first, except Argument, which starts with the
                // shown list.
                if (typeof(Type) == typeof(Argument)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Matches the nested AddSource type under DataSetOperations; the qualified name is
                // needed to tell it from any other type of the same short name.
                if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The concrete DataSource class maps to the node lists, whereas the IDataSource
                // interface further down maps to structures, so the interface and class give
                // different sequences.
                if (typeof(Type) == typeof(DataSource)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Preparation flows appear only in the shown-in-tree list.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From here the branches test interfaces. A branch fires only when the caller
                // passes the interface type itself, for example
                // GetCollectionsMetadataFor<IAction>(), never for a class that implements it.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Yields structures only; see the DataSource class branch above for the
                // contrasting node lists.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Download-and-open targets can be in either node list, shown list first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Four entries: input parameters, output parameters, then both node lists, shown
                // first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Three entries: like the input-or-output branch above, but without the output
                // parameter collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Input parameter consumers and providers are sought only among nodes, not in the
                // parameter collections themselves.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Seven entries, the longest sequence here, and the only branch that yields the
                // flow's MetadataCollectionMetadata. Example:
                // GetCollectionsMetadataFor<IIntermediateObject>() yields metadata, local
                // variables, input parameters, output parameters, structures, shown nodes,
                // not-shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Six entries covering both node lists, local variables, both parameter
                // collections and structures; unlike the intermediate object branch, metadata is
                // left out.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Five entries ending with the shown-in-tree nodes; the not-shown node list is
                // absent for this interface.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with a destination property are found only among nodes, not-shown list
                // first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Same six collections, in the same order, as the change tracking branch above.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Again six entries, in the same order as the metadata and change tracking
                // branches.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Type conversions are looked for only in the two node lists.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Six entries, like the writable-name branch, but ordered with the not-shown node
                // list first and the shown list last.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Writable labels belong only to nodes; writable names, next, extend to variables,
                // parameters and structures.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Six entries: both node lists, local variables, input and output parameters,
                // structures.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Yields the same four entries, in the same order, as the input-or-output
                // parameter branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Record and record-list composite widgets, like other widgets, use the
                // shown-in-tree list only.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Record types are structure-shaped, so a single structures entry is returned.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Six entries, identical in content and order to the writable-name branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Four entries: both parameter collections and both node lists; local variables
                // and structures are not included.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Refresh query targets, table operations, testable objects and type suggestion
                // providers all use both node lists only.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Five entries: both node lists, local variables, input and output parameters;
                // structures are left out.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Same five entries and order as the type hierarchy root branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Last interface branch; plain widgets map to the shown-in-tree list only,
                // matching AbstractWidget.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Back to concrete classes: join conditions are nodes in either list, not-shown
                // first.
                if (typeof(Type) == typeof(JoinCondition)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Links.Condition is the nested Condition type under Links and must be named with
                // that qualifier.
                if (typeof(Type) == typeof(Links.Condition)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The Nodes branches follow; the abstract content node kinds yield only the
                // shown-in-tree list.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Abstract data sets and abstract queries use both lists with shown first; the
                // concrete data set, queries and flow nodes below put the not-shown list first.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Execute-action nodes and go-to-destination nodes can be in either list.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SMS content nodes, web content nodes and interactive web content nodes all
                // resolve to the shown list only.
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
                // Advanced and simple queries both yield not-shown then shown.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Assign, Comment, End, ErrorHandler, ForEach, If, Switch and similar flow nodes
                // all take the same two-entry path.
                if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // End nodes are searched in both lists like the other flow nodes.
                if (typeof(Type) == typeof(Nodes.End)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JSON serialize and deserialize nodes follow the same two-list pattern.
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Bulk SMS queueing yields only the shown-in-tree list, while the interactive
                // variant next yields both lists.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Two entries, not-shown first, in contrast with the single entry for
                // QueueBulkSMS.
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Record-list-to-Excel nodes mirror Excel-to-record-list above.
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Simple query records yield both lists, matching AbstractQueryRecord's order.
                if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Two entries: input parameters, then the shown-in-tree nodes. This differs from
                // the IInputParameter branch, which adds the not-shown list.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // One entry only: the output parameter collection. No node list is yielded for
                // this class.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Query parameters, advanced or simple, are nodes in either list, not-shown first.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Last explicit branch; every type not named above falls through to the call
                // below.
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, and only once the caller enumerates far
                // enough to ask for the first element. The unmatched type is handed to this
                // AbstractObject check, nothing it returns is used, and the sequence then ends
                // with no entries.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
