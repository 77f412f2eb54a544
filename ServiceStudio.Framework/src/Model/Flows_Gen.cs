/*
 * Reports which child collections of an OnActivityReady callback may hold elements of a requested
 * type, by yielding collection metadata objects for that type. The requested type is compared
 * against a fixed chain of types with exact type equality, and the first match decides which of
 * four collection descriptors are yielded and in what order. The node collections (shown and not
 * shown in the eSpace tree) and the metadata collection come from AbstractFlow, while the local
 * variables collection comes from AbstractStandaloneActionFlow. A type with no branch reaches a
 * single checking call and yields nothing.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using System.Diagnostics;

namespace ServiceStudio.Model {
	public static partial class Flows {
		public sealed partial class OnActivityReady : AbstractProcessCallback {
			/// <summary>
			/// The DebuggerNonUserCode attribute makes the debugger step over this method. Inside
			/// the method, the generic parameter named Type hides System.Type, so every
			/// typeof(Type) below means the caller's type argument. Because the body uses yield
			/// return, it is a lazy iterator: no comparison runs, and the fallback check is not
			/// reached, until the caller starts enumerating. Each fresh enumeration repeats the
			/// whole comparison chain.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				// Matching uses ==, not IsAssignableFrom, so only the exact listed type selects a
				// branch. A subclass or implementer that is not listed itself, such as a new node
				// class derived from AbstractNode, does not reuse its base type's answer and falls
				// through to the final else. When a type is added to the model, it needs its own
				// branch here, or it reaches the fallback.
				if (typeof(Type) == typeof(AbstractNode)) {
					// Both node collections are yielded for AbstractNode. Within a branch no
					// collection is yielded twice, so a caller can treat the result as a set, but
					// the order of the two node collections varies from branch to branch, for
					// example shown-then-not-shown here and not-shown-then-shown for
					// AbstractQueryRecord.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(AbstractQueryRecord)) {
					// For a query record the not-shown collection comes first. A caller that stops
					// at the first element gets a different collection here than it would for
					// AbstractNode, even though the same two collections are listed.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(AbstractVariable)) {
					// AbstractVariable is one of the branches that yields the local variables
					// collection as well as both node collections. For
					// GetCollectionsThatMayHaveChildrenOfType<AbstractVariable>() the sequence has
					// three items: local variables, nodes shown, nodes not shown.
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(AbstractWidget)) {
					// Widget-like types yield only the collection of nodes shown in the eSpace
					// tree, a single-item sequence. The same holds for AbstractPreparationFlow,
					// IAction, the composite, HTML element, If and inline expression widget
					// interfaces, INodeWithFlowInNameUsedInReference, the record and record list
					// composite widget interfaces, IWidget, the content node classes, QueueBulkSMS
					// and AbstractInputParameter.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Argument)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Assignment)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(AttributeReference)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(AttributeSort)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(DataSource)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Filter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(AbstractPreparationFlow)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
					// IIntermediateObject is the only branch that yields the metadata collection,
					// and with four items it has the longest result. Example: enumerating
					// GetCollectionsThatMayHaveChildrenOfType<IIntermediateObject>() gives
					// metadata, local variables, nodes shown, then nodes not shown.
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
					// The change-tracking branch puts local variables last, after both node
					// collections. IObjectWithMetadata, IObjectWithPropertiesReferedByName,
					// IObjectWithWritableName, IReferedByName, ITreeElementWithTypeHierarchyRoot
					// and IWatchable repeat this three-item order.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
					// IObjectWithDefaultValue yields local variables and the shown node
					// collection, but not the not-shown node collection. A caller relying on this
					// result will not search the not-shown nodes for objects of this type.
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
					// IObjectWithTypeProperty also yields three collections, in another order:
					// not-shown nodes, local variables, then shown nodes.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
					// IWidget gets only the shown node collection, so widget searches through this
					// method never visit the not-shown nodes or the local variables.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(JoinCondition)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.Assign)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.Comment)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.DataSet)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.End)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.ForEach)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.If)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
					// QueueBulkSMS yields only the shown node collection, unlike
					// QueueInteractiveSMS in the next branch, which yields both node collections.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.RaiseError)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.Start)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Nodes.Switch)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.SimpleQueryRecord)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				} else {
					// This is reached for any type that matched no branch. The type is handed to
					// CheckIfTypeIsInTypesForESpaceElementSelector, and nothing is yielded
					// afterwards. If that call returns, the enumeration ends with no items, so an
					// unknown type gives an empty sequence rather than a default collection. The
					// call runs during enumeration, not when the method is first called.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
		}
	}
}
