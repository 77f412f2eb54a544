/*
 * Lists which child collections of the OnApplicationReady system client action may hold children
 * of a given model type. The single iterator compares its generic argument against a fixed set of
 * model classes and interfaces, one branch per type. The matching branch yields collection
 * descriptors taken from AbstractFlow, Flows.AbstractSystemAction or
 * Flows.AbstractStandaloneActionFlow, at most seven distinct ones in all. Nothing runs until the
 * caller starts enumerating. A type that matches no branch is handed to a check on AbstractObject,
 * and the sequence then ends empty.
 */
namespace ServiceStudio.Model {
	// OnApplicationReady
	public static partial class SystemClientActions {
		public sealed partial class OnApplicationReady : NRFlows.AbstractSystemClientAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent {
			/// <summary>
			/// With Just My Code enabled, this attribute makes the debugger step over the method
			/// instead of into its long chain of type comparisons.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			sealed public override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				// AbstractAttribute gets a one-element sequence holding only the Structures
				// collection of the system action. For example, enumerating
				// GetCollectionsThatMayHaveChildrenOfType<AbstractAttribute>() gives exactly one
				// item.
				if (typeof(Type) == typeof(AbstractAttribute)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					// Each branch must end with yield break. Without it, control would run past
					// all the later comparisons, which are false for this type, and reach the
					// AbstractObject check at the end, so that check would also run for a type
					// that matched.
					yield break;
				}
				if (typeof(Type) == typeof(AbstractFlow)) {
					// Flow kinds map to the collections declared on AbstractFlow. A flow that
					// also has local variables is listed separately below, because the exact match
					// means those kinds do not inherit this list.
					yield return AbstractFlow.MetadataCollectionMetadata;
					// This branch yields Metadata, then the not-shown nodes, then the shown nodes.
					// The AbstractStandaloneActionFlow branch keeps these first three in the same
					// order and adds one more.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// AbstractNamedRecord belongs to the structure-like types: AbstractAttribute,
				// AbstractRecord, AbstractSerializableType, AbstractStructure,
				// AbstractStructureAttribute, AbstractType, AbstractURLSerializableType,
				// IDataSource and IRecordType. Each of them yields only the Structures collection.
				if (typeof(Type) == typeof(AbstractNamedRecord)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				// Here the shown-nodes collection comes first. Several other node branches yield
				// the same two collections in the reverse order. A caller that takes only the
				// first element gets a different collection depending on the type: Shown for
				// AbstractNode, NotShown for AbstractQueryRecord.
				if (typeof(Type) == typeof(AbstractNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Same two collections as AbstractNode, but with the not-shown nodes first. As a
				// set the result is identical; only the order differs.
				if (typeof(Type) == typeof(AbstractQueryRecord)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractRecord)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractSerializableType)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				// The global:: qualifier starts the lookup at the root namespace, so no nearer
				// declaration named ServiceStudio can change what this typeof resolves to. The
				// branch yields four descriptors, one more than plain AbstractFlow.
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow)) {
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					// Standalone action flows add LocalVariables to the base flow collections.
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// Like the other structure-like types, AbstractStructure maps only to the
				// Structures collection. No node, parameter or variable collection is listed for
				// it.
				if (typeof(Type) == typeof(AbstractStructure)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractStructureAttribute)) {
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
				// An AbstractVariable may sit in five collections: local variables, input
				// parameters, output parameters and both node collections. Structures and Metadata
				// are not among them. Flows.AbstractSystemAction yields the same five in the same
				// order.
				if (typeof(Type) == typeof(AbstractVariable)) {
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Widget kinds map only to the shown-nodes collection. This also holds for
				// ICompositeWidget, IHtmlElementWidget, IIfWidget, IInlineExpressionWidget,
				// IRecordCompositeWidget, IRecordListCompositeWidget and IWidget, each tested as
				// its own exact type.
				if (typeof(Type) == typeof(AbstractWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Argument starts a long run of node and query element types. Each of them yields
				// both node collections and nothing else, and the branches differ only in which of
				// the two comes first.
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
				if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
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
				// Flows.AbstractPreparationFlow yields only the shown-nodes collection. Plain
				// AbstractFlow yields three descriptors, and the exact match keeps either branch
				// from affecting the other.
				if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Same five descriptors, in the same order, as the AbstractVariable branch.
				// Changing one list does not update the other, so the two must be edited together
				// if they should stay alike.
				if (typeof(Type) == typeof(Flows.AbstractSystemAction)) {
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Interface branches such as this one match only when the caller passes the
				// interface itself as the type argument. Passing a class that implements IAction
				// falls through to the next comparisons.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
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
				// IInputOrOutputParameter yields input parameters, output parameters and both node
				// collections, four items in all. IParameter and IReferenceableElement yield the
				// same four in this same order.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IInputParameter drops the output-parameter collection and keeps input parameters
				// plus both node collections. Variables.AbstractInputParameter yields the same
				// three in the same order.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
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
				// IIntermediateObject is the only branch that yields all seven descriptors:
				// Metadata, local variables, input and output parameters, Structures, and both
				// node collections.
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
				// JavaScript-related types map only to the not-shown nodes collection. The same
				// single result comes from NRNodes.JavascriptNode, Variables.JSInputParameter and
				// Variables.JSOutputParameter.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IObjectWithChangeTracking yields six descriptors, every one except AbstractFlow
				// Metadata. IObjectWithDefaultValue, IObjectWithMetadata,
				// IObjectWithPropertiesReferedByName, IObjectWithTypeProperty,
				// IObjectWithWritableName and IReferedByName yield the same six, though not all in
				// this order.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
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
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Same six collections as the change-tracking branch, but the not-shown nodes come
				// first and the shown nodes last.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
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
				// Five descriptors: both node collections, local variables, and input and output
				// parameters. Structures and Metadata are left out. IWatchable yields the same
				// five in the same order.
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
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(JoinCondition)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Links.Condition)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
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
				if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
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
				// QueueBulkSMS maps only to the shown nodes. QueueInteractiveSMS, just below,
				// yields both node collections.
				if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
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
				if (typeof(Type) == typeof(NRNodes.JavascriptNode)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(SimpleQueryRecord)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Matches the IInputParameter branch in content and order: input parameters, then
				// shown nodes, then not-shown nodes.
				if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// AbstractOutputParameter yields the output-parameter collection and the not-shown
				// nodes only. Unlike AbstractInputParameter, it does not list the shown-nodes
				// collection.
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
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
				// JSInputParameter, like JSOutputParameter below, maps only to the not-shown nodes
				// collection.
				if (typeof(Type) == typeof(Variables.JSInputParameter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.JSOutputParameter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// This line is reached only when no branch matched the type argument. Because it
				// sits inside the iterator, it runs on the caller's first MoveNext and not when
				// GetCollectionsThatMayHaveChildrenOfType is called. If it throws, the exception
				// surfaces from enumeration, and a caller that never enumerates never runs it. If
				// it returns, the sequence ends with no elements.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
	}
}
