/*
 * Reports, for the EmailPreparation flow, which of the flow's child collections may hold objects
 * of a given model type, and returns the answer as a lazy sequence of collection metadata. The one
 * method compares its generic argument against a fixed list of node, widget, variable, query, link
 * and interface types. It uses exact type identity, yields one to three collection metadata values
 * for the first match, and then stops. Every value comes from a static member of AbstractFlow, so
 * the result depends only on the type argument and never on the state of the flow instance. A type
 * outside the list yields nothing from the list and is passed to an AbstractObject check when
 * enumeration reaches the end.
 */
namespace ServiceStudio.Model
{
	using BridaNia.Model;
	using BridaNia.Model.Implementation;
	using BridaNia.Model.Implementation.Keys;
	using BridaNia.Model.UI;
	using BridaNia.Model.UI.Web;
	using static ServiceStudio.Model.Links;
	using static ServiceStudio.Model.Nodes;
	using static ServiceStudio.Model.Variables;
	
	#region EXTERNAL_KEYS
	#endregion
	
	#region CLASS_KEYS
	#endregion
	
	#region LOCAL_KEYS
	#endregion
	
	#region APPLY_CHANGES
	#endregion
	
	public static partial class Flows {
	
		#region TYPES
		#endregion
		
		#region DECLARATION_INTERFACE
		#endregion
		
		#region IMPLEMENTATION_INTERFACE
		#endregion
		
		#region ACCESS_WRITE_INTERFACE
		#endregion
		
		#region META_WRITE_INTERFACE
		#endregion
		
		#region SET_INTERFACE
		#endregion
		
		#region SET_IMPLEMENTATION
		#endregion
		
		#region EVENT_RAISERS
		#endregion
		
		public sealed partial class EmailPreparation : AbstractScreenPreparationFlow, IPreparation {
			#region AUXILIARY_TYPES
			#endregion
			
			#region LOCALS
			#endregion
			
			#region BUILD
			#endregion
			
			#region ICALLABLE_INTERFACE
			#endregion
			
			#region COMPILE_TIME
			#endregion
			/// <summary>
			/// The attribute makes debuggers step over this method. Being a sealed override, it
			/// cannot be replaced further down the hierarchy. Because the body uses yield, none of
			/// the checks run when the method is called. They run only as the caller enumerates the
			/// result, and each new enumeration starts again at the first test.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCode()]
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				// Each test compares typeof(Type) for exact identity, so it ignores inheritance
				// and interface implementation. A class derived from AbstractNode, or a class
				// implementing one of the listed interfaces, matches only if it has its own
				// branch. Example: a call with AbstractNode yields the shown collection, then the
				// not-shown collection, and then the sequence ends.
				if(typeof(Type) == typeof(AbstractNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					// yield break ends the sequence, so no later branch is tested. Every branch
					// ends this way, which means at most one branch contributes items for any type
					// argument.
					yield break;
				}
				// This branch yields the same two collections as the AbstractNode branch, but with
				// the not-shown collection first. A caller that reads only the first item gets a
				// different collection depending on the type. When editing a branch, keep its
				// order unless every caller ignores order.
				if(typeof(Type) == typeof(AbstractQueryRecord)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Variables may live in either collection, and the shown collection comes first
				// here.
				if(typeof(Type) == typeof(AbstractVariable)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// For AbstractWidget only the shown collection is reported, so enumeration gives
				// exactly one item. The not-shown collection is never offered for widget children.
				if(typeof(Type) == typeof(AbstractWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Arguments are reported for both collections, with the shown collection first,
				// the same order as variables.
				if(typeof(Type) == typeof(Argument)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Assignment, AttributeReference, AttributeSort, AddSource, DataSource and Filter
				// below all use the not-shown-first order.
				if(typeof(Type) == typeof(Assignment)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(AttributeReference)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(AttributeSort)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// This type is nested in DataSetOperations. Only that nested AddSource matches,
				// not any other type with the same simple name.
				if(typeof(Type) == typeof(DataSetOperations.AddSource)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(DataSource)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Filter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// A preparation flow as the child type is reported only in the shown collection,
				// giving a single item.
				if(typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Interface branches match only when the type argument is the interface itself. A
				// call with a concrete action class finds its own branch or none, never this one.
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// ICompositeWidget, IHtmlElementWidget, IIfWidget, IInlineExpressionWidget,
				// IRecordCompositeWidget, IRecordListCompositeWidget and IWidget each yield only
				// the shown collection, matching the AbstractWidget branch.
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// IDestination uses the not-shown-first order, while the IDownloadAndOpenTarget
				// branch after it uses shown-first. The two orders sit side by side here.
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The parameter-related interfaces, IInputOrOutputParameter, IInputParameter,
				// IInputParametersConsumer, IInputParametersProvider and IParameter, all yield
				// both collections with the shown collection first.
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// This is the only branch that yields three items. It adds AbstractFlow's metadata
				// collection ahead of both node collections. Example: enumerating with
				// IIntermediateObject gives metadata, shown, then not-shown, so a caller that
				// counts results gets 3 here and at most 2 for every other listed type.
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// This type is reported only in the shown collection.
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The IObjectWith interfaces below do not share one order.
				// IObjectWithCalculatedName, IObjectWithDestinationProperty,
				// IObjectWithTypeProperty and IObjectWithWritableLabel put the not-shown
				// collection first. The others put the shown collection first, and
				// IObjectWithDefaultValue yields only the shown collection.
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Only the shown collection is offered, so an object typed by this interface is
				// not expected in the not-shown collection.
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// ITableOperation uses the not-shown-first order, unlike the ITestableObject,
				// ITreeElementWithTypeHierarchyRoot, ITypeSuggestionsProvider and IWatchable
				// branches that follow it.
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// JoinCondition and the Condition nested in Links both yield the not-shown
				// collection first.
				if(typeof(Type) == typeof(JoinCondition)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The Condition in the Links class is named in full, so only that nested type
				// matches this branch.
				if(typeof(Type) == typeof(ServiceStudio.Model.Links.Condition)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Content nodes, meaning the abstract, SMS, web and interactive web variants, each
				// yield only the shown collection. A call with any of them returns exactly one
				// item.
				if(typeof(Type) == typeof(Nodes.AbstractContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// AbstractDataSet and AbstractQuery yield shown-first. The concrete DataSet,
				// AdvancedQuery and SimpleQuery branches further down yield not-shown-first, so
				// the abstract and concrete forms of the same kind report their collections in
				// opposite orders.
				if(typeof(Type) == typeof(Nodes.AbstractDataSet)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The abstract execute-action and go-to-destination nodes are reported in both
				// collections, with the not-shown collection first.
				if(typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.AbstractQuery)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// From here to Switch, the concrete node types (queries, Assign, Comment, DataSet,
				// End, ErrorHandler, the Excel and JSON converters, ForEach, If, RaiseError,
				// Start) all yield the not-shown collection first and then the shown one. Example:
				// a call with Nodes.Start gives not-shown, then shown, then ends.
				if(typeof(Type) == typeof(Nodes.AdvancedQuery)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.Assign)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.Comment)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.DataSet)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.End)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.ErrorHandler)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.ForEach)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.If)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.JSONDeserialize)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.JSONSerialize)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// QueueBulkSMS yields only the shown collection, while QueueInteractiveSMS in the
				// next branch yields both. The two SMS queue nodes therefore differ in count as
				// well as in order.
				if(typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.RaiseError)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.RecordListToExcel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.SimpleQuery)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.Start)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Nodes.Switch)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// SimpleQueryRecord uses the same not-shown-first pair as AbstractQueryRecord near
				// the top of the list.
				if(typeof(Type) == typeof(SimpleQueryRecord)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Abstract input parameters are reported only in the shown collection. The query
				// parameter types that follow are reported in both, with the not-shown collection
				// first.
				if(typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// This line runs only when no branch matched, and only once the caller advances
				// the enumerator past the last test. It is not reached at call time, and it is not
				// reached for a matched type, because every branch ends with yield break. If the
				// call returns normally, the sequence for such a type is empty. Example:
				// enumerating with a type absent from the list yields nothing, and the argument is
				// handed to this check.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			
		}
	}
}
