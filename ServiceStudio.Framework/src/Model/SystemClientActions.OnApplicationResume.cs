/*
 * Returns, for a requested element type, the child collections of this system client action where
 * elements of that type can be found, as a lazily evaluated sequence of collection metadata. The
 * one override is an iterator. Its generic parameter is named Type, so each typeof(Type) inside it
 * is the caller's type argument and not System.Type. The method runs down a chain of exact type
 * tests in order. The matching branch yields its collections in a fixed order and stops. The
 * collections it can hand back are structures, metadata, local variables, input and output
 * parameters, and nodes shown or not shown in the tree.
 */
using System.Diagnostics;
using BridaNia.Model;
using BridaNia.Model.Logic;

namespace ServiceStudio.Model {
    public static partial class SystemClientActions {
        /// <summary>
        /// The OnApplicationResume system client action
        /// </summary>
        public sealed partial class OnApplicationResume : NRFlows.AbstractSystemClientAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent {

            /// <summary>
            /// Marked as non-user code, so the debugger steps over this method and its repetitive
            /// branches by default.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // Each test is exact type equality, not assignability. A subclass or implementer
                // that is not listed by name matches none of these branches, even when its base
                // type is listed, and falls through to the check at the end. Adding a new element
                // type therefore needs its own branch.
                if ((typeof(Type) == typeof(AbstractAttribute))) {
                    // Type-system element kinds are found only in this flow's structures
                    // collection, never in nodes or variables. The same single yield repeats for
                    // the record, structure, attribute and serializable type branches below.
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    // Every branch ends with yield break, so at most one branch ever contributes.
                    // Lists from different branches are never merged, even when one listed type
                    // derives from another.
                    yield break;
                }
                // AbstractNamedRecord gets the same one-entry answer as AbstractAttribute above.
                // Each test is an exact match, so this type needs its own branch even if it
                // derives from a listed type. Without this branch, requests for
                // AbstractNamedRecord would get an empty sequence.
                if ((typeof(Type) == typeof(AbstractNamedRecord))) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // For AbstractNode the caller gets both node collections and nothing else. Nodes
                // are not looked for among local variables, parameters or structures.
                if ((typeof(Type) == typeof(AbstractNode))) {
                    // The yield order differs between branches. For example, this branch yields
                    // shown nodes before hidden nodes, while the AbstractQueryRecord branch yields
                    // hidden nodes first. A caller that stops at the first match sees children in
                    // that order, so reordering lines can change which element is found first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractQueryRecord is searched among nodes, hidden first. AbstractRecord below
                // is searched only in structures. A request for the base record type therefore
                // never reaches either node collection, and a request for the query record never
                // reaches structures.
                if ((typeof(Type) == typeof(AbstractQueryRecord))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractRecord))) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // AbstractSerializableType, AbstractStructure, AbstractStructureAttribute,
                // AbstractType and AbstractURLSerializableType each yield just the structures
                // collection. These are separate branches, so editing one list changes the search
                // only for that exact type.
                if ((typeof(Type) == typeof(AbstractSerializableType))) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractStructure))) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractStructureAttribute))) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // AbstractType is not given the parameter or local variable collections. Only
                // elements reachable from the structures collection can answer an AbstractType
                // request in this flow.
                if ((typeof(Type) == typeof(AbstractType))) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractURLSerializableType))) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractVariable))) {
                    // Variables can live in the local variables collection, the input and output
                    // parameter collections, or inside nodes either shown or not shown in the
                    // tree. That gives five places to search. Structures are left out.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    // The parameter collections come after local variables in this list. The same
                    // input-then-output pair leads the IInputOrOutputParameter and IParameter
                    // lists further down.
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Without this yield break, enumeration would run on through every later test.
                    // Each of those tests fails for a type argument already matched here, so
                    // control would reach the final check call even though a match was found. The
                    // same holds for every branch.
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractWidget))) {
                    // Widget kinds are searched only among nodes shown in the tree. The hidden
                    // node collection is never searched for them.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument searches both node collections, shown nodes first. It leaves out the
                // flow's own input and output parameter collections and local variables.
                if ((typeof(Type) == typeof(Argument))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Assignment, AttributeReference, AttributeSort, AddSource, DataSource and Filter
                // each yield hidden nodes first and then shown nodes. That makes six identical
                // two-entry lists in a row, and a change meant for all of them has to be repeated
                // in each branch.
                if ((typeof(Type) == typeof(Assignment))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AttributeReference))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AttributeSort))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(DataSetOperations.AddSource))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(DataSource))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Filter))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Flows.AbstractPreparationFlow))) {
                    // Preparation flows, like actions and the content node kinds below, are looked
                    // for only in the shown node collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ICompositeWidget, IHtmlElementWidget, IIfWidget and IInlineExpressionWidget,
                // like IAction, yield only the shown node collection. The hidden node collection
                // is not offered for any of these interfaces.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))) {
                    // IDataSource is treated like the structure kinds and searched only in
                    // structures, while the concrete DataSource branch searches the two node
                    // collections instead. The interface and the class do not share a list.
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IDestination starts with hidden nodes, while IDownloadAndOpenTarget just below
                // starts with shown nodes. Both cover the same two collections, so the difference
                // shows only to a caller that stops before reading the whole sequence.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))) {
                    // This list differs from the AbstractVariable one only by omitting local
                    // variables, so an input or output parameter is never looked for among local
                    // variables.
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))) {
                    // Only the input parameter collection is searched here, not the output one,
                    // followed by both node collections.
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputParametersConsumer and IInputParametersProvider give identical lists:
                // shown nodes, then hidden nodes. Neither yields the flow's input parameter
                // collection, so only node collections are searched for them.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))) {
                    // This is the only branch that yields the Metadata collection. Intermediate
                    // objects are the one requested type for which this flow's metadata entries
                    // are searched. All seven collections are listed, so this is the widest search
                    // in the method.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    // After Metadata, this list continues with the four variable and structure
                    // collections and puts both node collections last. The change-tracking branch
                    // below uses the opposite arrangement and starts with nodes.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // INodeWithFlowInNameUsedInReference is searched only in the shown node
                // collection, the same one-entry answer as the widget interfaces above.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))) {
                    // Objects that may contain JavaScript are looked for only among nodes not
                    // shown in the tree. The shown nodes are skipped.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithCalculatedName is searched only in the two node collections, hidden
                // first. IObjectWithWritableName further down covers six collections, so the two
                // name-related interfaces reach very different sets of elements.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))) {
                    // Change-tracked objects can sit in any of six collections, everything except
                    // metadata. The metadata, named-reference, writable-name and default-value
                    // branches use the same six collections, though not always in the same order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))) {
                    // Default-value objects search the variable and structure collections before
                    // either node collection, unlike the change-tracking branch, which starts with
                    // nodes.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithDestinationProperty uses hidden-then-shown order, the same as
                // IDestination. IObjectWithLicensedCache just below uses the reverse order over
                // the same two collections.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata does not yield the Metadata collection itself, which appears
                // only in the IIntermediateObject branch. This list matches
                // IObjectWithChangeTracking entry for entry: shown nodes, hidden nodes, locals,
                // inputs, outputs, then structures.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IObjectWithPropertiesReferedByName uses exactly the IObjectWithChangeTracking
                // order, as do IObjectWithWritableName and IReferedByName below. A change meant
                // for all four has to be made in each branch separately.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Type conversions are searched only in the two node collections, shown first.
                // IObjectWithTypeProperty just below also reaches local variables, both parameter
                // collections and structures.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))) {
                    // This list starts with hidden nodes and ends with shown nodes, and places the
                    // four variable and structure collections between them. It covers six
                    // collections, omitting only metadata.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableLabel yields only node collections, hidden first. That is
                // much narrower than the six-collection IObjectWithWritableName list that follows
                // it.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IParameter, IInputOrOutputParameter and IReferenceableElement share one list:
                // inputs, outputs, shown nodes, hidden nodes. None of the three includes local
                // variables or structures.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))) {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Both record composite widget interfaces, this one and
                // IRecordListCompositeWidget, yield only the shown node collection.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IRecordType, like AbstractRecord and the other type-system kinds, maps to
                // structures alone. Neither node collection is searched for this type argument.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))) {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))) {
                    // Referenceable elements search the two parameter collections and both node
                    // collections, but never local variables or structures. This is narrower than
                    // IReferedByName above.
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IRefreshQueryTarget and ITestableObject list shown nodes first, while
                // ITableOperation between them lists hidden nodes first. All three are limited to
                // the two node collections.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))) {
                    // Like IWatchable below, this branch covers nodes, locals and both parameter
                    // collections but not structures, so type definitions are not searched for
                    // this interface.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Type suggestion providers are searched only in nodes, shown first.
                // ITreeElementWithTypeHierarchyRoot above also covers local variables and both
                // parameter collections.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))) {
                    // Watchable objects include variables and parameters as well as nodes, in five
                    // collections with no structures.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IWidget gives the same one-entry answer as AbstractWidget: shown nodes only. The
                // two are still matched separately, so each list must be kept in step by hand.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JoinCondition and Links.Condition both yield hidden nodes first, then shown
                // nodes. Only the exact Condition type reached through Links matches the second
                // test.
                if ((typeof(Type) == typeof(JoinCondition))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Links.Condition))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractContentNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractDataSet lists shown nodes first, but the concrete Nodes.DataSet further
                // down lists hidden nodes first. A search that stops at its first hit can
                // therefore meet different data sets, depending on which of the two type arguments
                // is passed.
                if ((typeof(Type) == typeof(Nodes.AbstractDataSet))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractExecuteAction and AbstractGoToDestinationNode yield hidden nodes, then
                // shown nodes. This is the order used by most concrete node types further down.
                if ((typeof(Type) == typeof(Nodes.AbstractExecuteAction))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractQuery lists shown nodes first, while AdvancedQuery and SimpleQuery below
                // list hidden nodes first. The concrete query kinds share that reversed order with
                // AbstractQueryRecord and SimpleQueryRecord.
                if ((typeof(Type) == typeof(Nodes.AbstractQuery))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractSMSContentNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractWebContentNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AdvancedQuery))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From Assign through Switch, each concrete node branch yields hidden nodes and
                // then shown nodes. QueueBulkSMS is the one exception and yields only shown nodes.
                if ((typeof(Type) == typeof(Nodes.Assign))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.Comment))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.DataSet))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.End))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.ErrorHandler))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.ExcelToRecordList))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ForEach and If, like Switch further down, share the common hidden-then-shown
                // node list. None of them is looked for among variables, parameters or structures.
                if ((typeof(Type) == typeof(Nodes.ForEach))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.If))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JSONDeserialize and JSONSerialize, like ExcelToRecordList and RecordListToExcel,
                // are looked for only in the two node collections, hidden first.
                if ((typeof(Type) == typeof(Nodes.JSONDeserialize))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.JSONSerialize))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.QueueBulkSMS))) {
                    // QueueBulkSMS yields only the shown node collection, while
                    // QueueInteractiveSMS below searches both node collections.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.QueueInteractiveSMS))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // RaiseError, like ErrorHandler above, is searched in hidden nodes before shown
                // nodes.
                if ((typeof(Type) == typeof(Nodes.RaiseError))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.RecordListToExcel))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.SimpleQuery))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Start and End get the same two-entry list as the other concrete nodes. Requests
                // for them reach the hidden node collection as well as the shown one.
                if ((typeof(Type) == typeof(Nodes.Start))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.Switch))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(NRNodes.JavascriptNode))) {
                    // The JavaScript node, like its JS input and output parameters below, is
                    // searched for only in the hidden node collection.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord uses the same hidden-then-shown list as AbstractQueryRecord
                // and has no structures entry, unlike AbstractRecord and AbstractNamedRecord.
                if ((typeof(Type) == typeof(SimpleQueryRecord))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Variables.AbstractInputParameter))) {
                    // The concrete abstract input parameter matches the IInputParameter branch:
                    // inputs, shown nodes, then hidden nodes.
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Variables.AbstractOutputParameter))) {
                    // The abstract output parameter yields outputs and hidden nodes only. Unlike
                    // the input parameter branch, nodes shown in the tree are not searched for
                    // this type.
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractQueryParameter, AdvancedQueryParameter and SimpleQueryParameter are
                // searched only in the two node collections, hidden first. The flow's input
                // parameter collection is not offered for these query parameter kinds.
                if ((typeof(Type) == typeof(Variables.AbstractQueryParameter))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Variables.AdvancedQueryParameter))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Variables.JSInputParameter))) {
                    // JS parameters are looked for only among hidden nodes, never in the flow's
                    // own input or output parameter collections.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JSOutputParameter mirrors JSInputParameter: hidden nodes only, with no output
                // parameter collection.
                if ((typeof(Type) == typeof(Variables.JSOutputParameter))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Variables.SimpleQueryParameter))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // This is the last branch. Any new type branch has to go before the final
                    // check call below, because code after that call runs only for a type argument
                    // that no branch matched.
                    yield break;
                }
                // This is reached only when the type argument matched none of the branches above.
                // The sequence then yields no collections, so the caller searches nothing in this
                // flow for that type. Any effect of this call shows up only during enumeration,
                // not when the method is called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
