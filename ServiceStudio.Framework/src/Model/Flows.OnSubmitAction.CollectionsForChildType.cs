/*
 * Reports, for a given child type, which of this flow's collections may hold children of that
 * type, as a lazily produced sequence of collection metadata. The type argument is compared by
 * exact identity against a fixed list of model classes and interfaces. The single matching branch
 * yields one to four static metadata values in an order set by that branch, then stops. Most
 * branches use the two node collections declared on AbstractFlow; some add the local-variables
 * collection, and one also adds AbstractFlow's metadata collection. A type with no branch yields
 * nothing, and the sequence ends with a call to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector.
 */
using System;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using System.Collections;
using System.Resources;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;
using System.Diagnostics;

using Links = global::ServiceStudio.Model.Links;
using Model = ServiceStudio.Model;
using Nodes = global::ServiceStudio.Model.Nodes;
using ServiceStudio.Import;

namespace ServiceStudio.Model {
	public static partial class Flows {
	public sealed partial class OnSubmitAction : AbstractContentNodeActionFlow, IObjectWithDescription, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature {
		/// <summary>
		/// The attribute tells the debugger to step over this method. Inside it, the generic
		/// parameter named Type hides System.Type, so every typeof(Type) below is the caller's type
		/// argument. For example, GetCollectionsThatMayHaveChildrenOfType&lt;Model.Nodes.If&gt;()
		/// compares typeof(Model.Nodes.If). The body is an iterator, so no comparison runs until
		/// the caller starts enumerating the result, and each fresh enumeration repeats the tests
		/// from the top.
		/// </summary>
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
			// Matching is by exact type identity, not by assignability. A class derived from
			// AbstractNode that has no branch of its own skips this block and reaches the final
			// check, as does any type argument not named in these tests. Each test names a
			// different type, so at most one block can fire, and reordering the if blocks would
			// change no result. Only the order of yields inside a block affects what callers see;
			// here the shown-in-tree node collection comes first.
			if (typeof(Type) == typeof(Model.AbstractNode)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// This branch yields the same two collections as AbstractNode but in the opposite
			// order. A caller that takes only the first element gets the not-shown collection for
			// AbstractQueryRecord and the shown collection for AbstractNode.
			if (typeof(Type) == typeof(Model.AbstractQueryRecord)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// This is the first branch to include LocalVariablesCollectionMetadata. That member is
			// not qualified with AbstractFlow, so it is resolved from this class or its bases. For
			// variables it comes first, followed by the two node collections in shown, not-shown
			// order.
			if (typeof(Type) == typeof(Model.AbstractVariable)) {
				yield return LocalVariablesCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// Widgets get a one-element answer: only the shown-in-tree node collection, never the
			// not-shown one. The same single-element result recurs below for
			// AbstractPreparationFlow, IAction, the widget interfaces,
			// INodeWithFlowInNameUsedInReference and the content node classes.
			if (typeof(Type) == typeof(Model.AbstractWidget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// Argument yields shown then not-shown, while the next several model types reverse
			// that order.
			if (typeof(Type) == typeof(Model.Argument)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// From Assignment through Filter, every branch yields the not-shown node collection
			// first and the shown one second.
			if (typeof(Type) == typeof(Model.Assignment)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.AttributeReference)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.AttributeSort)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.DataSetOperations.AddSource)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.DataSource)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Filter)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Flows.AbstractPreparationFlow)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// An interface is matched like any other type, by identity. Only a call whose type
			// argument is IAction itself lands here; a concrete class that implements IAction is
			// matched only if it has its own branch.
			if (typeof(Type) == typeof(Model.Interfaces.IAction)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.ICompositeWidget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IDestination)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IDownloadAndOpenTarget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IHtmlElementWidget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IIfWidget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IInlineExpressionWidget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// The parameter interfaces IInputOrOutputParameter, IInputParameter,
			// IInputParametersConsumer, IInputParametersProvider, and IParameter further down, all
			// yield shown then not-shown. None of them includes the local-variables collection.
			if (typeof(Type) == typeof(Model.Interfaces.IInputOrOutputParameter)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IInputParameter)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IInputParametersConsumer)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IInputParametersProvider)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// This is the widest answer and the only branch that yields
			// AbstractFlow.MetadataCollectionMetadata. It yields four elements: metadata first,
			// then local variables, then the shown and not-shown node collections.
			if (typeof(Type) == typeof(Model.Interfaces.IIntermediateObject)) {
				yield return AbstractFlow.MetadataCollectionMetadata;
				yield return LocalVariablesCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IObjectWithCalculatedName)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// Here local variables come last, after both node collections. IObjectWithMetadata,
			// IObjectWithPropertiesReferedByName, IObjectWithWritableName, IReferedByName,
			// ITreeElementWithTypeHierarchyRoot and IWatchable below use the same three-element
			// order.
			if (typeof(Type) == typeof(Model.Interfaces.IObjectWithChangeTracking)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return LocalVariablesCollectionMetadata;
				yield break;
			}
			// This branch yields two elements: local variables and the shown-in-tree collection.
			// Unlike AbstractVariable, it does not offer the not-shown node collection.
			if (typeof(Type) == typeof(Model.Interfaces.IObjectWithDefaultValue)) {
				yield return LocalVariablesCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IObjectWithDestinationProperty)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IObjectWithLicensedCache)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IObjectWithMetadata)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return LocalVariablesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IObjectWithPropertiesReferedByName)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return LocalVariablesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IObjectWithTypeConversions)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// This is a third ordering of the same three collections: not-shown first, local
			// variables in the middle, shown last. AbstractVariable puts local variables first,
			// and the change-tracking group above puts them last.
			if (typeof(Type) == typeof(Model.Interfaces.IObjectWithTypeProperty)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return LocalVariablesCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IObjectWithWritableLabel)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IObjectWithWritableName)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return LocalVariablesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IParameter)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IRecordCompositeWidget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IRecordListCompositeWidget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IReferedByName)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return LocalVariablesCollectionMetadata;
				yield break;
			}
			// These interfaces yield the two node collections in shown, not-shown order, with no
			// local variables.
			if (typeof(Type) == typeof(Model.Interfaces.IReferenceableElement)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IRefreshQueryTarget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// ITableOperation yields not-shown first, matching the query-related classes above
			// rather than the interfaces around it.
			if (typeof(Type) == typeof(Model.Interfaces.ITableOperation)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.ITestableObject)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return LocalVariablesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.ITypeSuggestionsProvider)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IWatchable)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return LocalVariablesCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Interfaces.IWidget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// JoinCondition and Links.Condition yield not-shown then shown, the same as the other
			// query and data-source model types.
			if (typeof(Type) == typeof(Model.JoinCondition)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Links.Condition)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// AbstractContentNode yields the shown-in-tree collection alone. So do the SMS, web
			// and web-interactive content node classes that follow.
			if (typeof(Type) == typeof(Model.Nodes.AbstractContentNode)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// AbstractDataSet and AbstractQuery yield shown then not-shown. The abstract
			// execute-action and go-to-destination node classes between them yield the reverse.
			if (typeof(Type) == typeof(Model.Nodes.AbstractDataSet)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.AbstractExecuteAction)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.AbstractGoToDestinationNode)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.AbstractQuery)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.AbstractSMSContentNode)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.AbstractWebContentNode)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.AbstractWebInteractiveContentNode)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// From AdvancedQuery to Switch, each concrete node class except QueueBulkSMS yields
			// not-shown then shown. Matching is exact, so a node class not listed here falls
			// through to the final check even if it derives from a listed class.
			if (typeof(Type) == typeof(Model.Nodes.AdvancedQuery)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.Assign)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.Comment)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.DataSet)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.End)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.ErrorHandler)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.ExcelToRecordList)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.ForEach)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.If)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.JSONDeserialize)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.JSONSerialize)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// QueueBulkSMS yields only the shown-in-tree collection, whereas QueueInteractiveSMS
			// just below yields both node collections.
			if (typeof(Type) == typeof(Model.Nodes.QueueBulkSMS)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.QueueInteractiveSMS)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.RaiseError)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.RecordListToExcel)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.SimpleQuery)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.Start)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Nodes.Switch)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// SimpleQueryRecord yields not-shown first, like the other query records and queries
			// above.
			if (typeof(Type) == typeof(Model.SimpleQueryRecord)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// AbstractInputParameter yields only the shown-in-tree collection. The query parameter
			// types that follow (AbstractQueryParameter, AdvancedQueryParameter and
			// SimpleQueryParameter) each yield not-shown then shown.
			if (typeof(Type) == typeof(Model.Variables.AbstractInputParameter)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Variables.AbstractQueryParameter)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Variables.AdvancedQueryParameter)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			if (typeof(Type) == typeof(Model.Variables.SimpleQueryParameter)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// This line runs only when no branch matched. The type argument is passed to
			// AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and the iterator then
			// ends without yielding anything, so the caller sees an empty sequence unless that
			// call throws. Because this runs during enumeration, any effect of the call shows up
			// on the first MoveNext, not when GetCollectionsThatMayHaveChildrenOfType is first
			// invoked.
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
	}
}
}
