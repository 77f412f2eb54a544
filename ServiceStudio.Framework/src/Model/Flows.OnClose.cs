/*
 * Reports, for a requested element type, which of this flow's child collections may contain
 * elements of that type. It does this through the metadata objects those collections are described
 * by. The one method here is an iterator over a single if/else chain keyed on `typeof(T)`. Each
 * listed type yields a fixed, hand-written sequence drawn from four collection metadata objects,
 * three of them on `AbstractFlow` and one on `AbstractStandaloneActionFlow`. Any type not in the
 * chain is passed to `CheckIfTypeIsInTypesForESpaceElementSelector`, and nothing is yielded for
 * it. The class holds no state, so the answer depends only on `T`.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using IAction = ServiceStudio.Model.Interfaces.IAction;


namespace ServiceStudio.Model {
	public static partial class Flows {

		public sealed partial class OnClose: AbstractActivityCallback, ICallback {

			/// <summary>
			/// Because this is an iterator (`yield return`), none of the body runs when the method
			/// is called. The type tests, and the fallback call at the bottom, run only once a
			/// caller starts enumerating the result, and they run again each time it is enumerated.
			/// Every branch's sequence is finite and has no duplicates, so consumers can collect it
			/// into a set safely. The yield order differs between branches, and a consumer that
			/// reads the sequence in order sees exactly that order.
			/// </summary>
			public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<T>() {
				// Each test compares types for exact equality, not assignability. If `T` is a
				// subclass of `AbstractNode` that has no branch of its own, this test fails and
				// control falls to the final else. No type appears twice in the chain, so at most
				// one branch matches. A new branch can go anywhere before the else without
				// changing results for the others.
				if (typeof(T) == typeof(AbstractNode)) {
					// For `AbstractNode`, the shown collection comes first and the not-shown
					// collection second. Every branch in this chain yields the shown collection,
					// so that collection is always a candidate for a listed type.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(AbstractQueryRecord)) {
					// This is the same pair as the `AbstractNode` branch but in the reverse order.
					// The set of candidate collections is identical, and only the enumeration
					// order differs.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(AbstractVariable)) {
					// Variables are the first case that can also live in the local variables
					// collection, which is described on `AbstractStandaloneActionFlow` rather than
					// `AbstractFlow`. That collection is yielded before both node collections
					// here.
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(AbstractWidget)) {
					// `AbstractWidget` yields only the shown collection, so a widget is never
					// looked for in the not-shown or local variable collections. The widget
					// interfaces further down follow the same single-result pattern.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Argument)) {
					// `Argument` is checked against both node collections, shown first.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Assignment)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(AttributeReference)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(AttributeSort)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(DataSetOperations.AddSource)) {
					// `AddSource` is a nested type, so the comparison uses its qualified name
					// `DataSetOperations.AddSource`. It gets the not-shown-first pair.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(DataSource)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Filter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Flows.AbstractPreparationFlow)) {
					// This is the type nested in the enclosing `Flows` class, named with its
					// qualifier. Preparation flows yield only the shown collection.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IAction)) {
					// `IAction` resolves through the using alias at the top of the file to the
					// interface in `ServiceStudio.Model.Interfaces`. The check therefore matches
					// that interface and not a same-named type from another imported namespace.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(ICompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IDestination)) {
					// `IDestination` yields the not-shown collection before the shown one.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IDownloadAndOpenTarget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IHtmlElementWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IIfWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IInlineExpressionWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IInputOrOutputParameter)) {
					// `IInputOrOutputParameter` and `IInputParameter` below have separate branches
					// because matching is exact. A `T` of `IInputParameter` never reaches this
					// branch, even though both happen to yield the same pair in the same order.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IInputParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IInputParametersConsumer)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IInputParametersProvider)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IIntermediateObject)) {
					// `IIntermediateObject` is the only branch that yields
					// `MetadataCollectionMetadata`. With four results, it is also the longest
					// sequence in the chain: metadata, local variables, shown nodes, not-shown
					// nodes.
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(INodeWithFlowInNameUsedInReference)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IObjectWithCalculatedName)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IObjectWithChangeTracking)) {
					// Change-tracked objects may be in either node collection or among local
					// variables. Here the local variables collection comes last, unlike in the
					// `AbstractVariable` branch.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(T) == typeof(IObjectWithDefaultValue)) {
					// `IObjectWithDefaultValue` yields local variables and shown nodes only. It is
					// one of the few branches that includes local variables but leaves out the
					// not-shown collection.
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IObjectWithDestinationProperty)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IObjectWithLicensedCache)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IObjectWithMetadata)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(T) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(T) == typeof(IObjectWithTypeConversions)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IObjectWithTypeProperty)) {
					// `IObjectWithTypeProperty` yields all three collections in a different order
					// from the other three-result branches: not-shown, then local variables, then
					// shown.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IObjectWithWritableLabel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IObjectWithWritableName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(T) == typeof(IParameter)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IRecordCompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IRecordListCompositeWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(T) == typeof(IReferenceableElement)) {
					// `IReferenceableElement` is matched separately from `IReferedByName` above
					// and yields only the two node collections, not local variables.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IRefreshQueryTarget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(ITableOperation)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(ITestableObject)) {
					// `ITestableObject` yields both node collections, shown first.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(ITreeElementWithTypeHierarchyRoot)) {
					// These three results match the `IObjectWithWritableName`, `IReferedByName`
					// and `IWatchable` branches exactly, in the same order.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(T) == typeof(ITypeSuggestionsProvider)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(IWatchable)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				}
				else if (typeof(T) == typeof(IWidget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(JoinCondition)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Links.Condition)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.AbstractContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.AbstractDataSet)) {
					// `AbstractDataSet` yields shown then not-shown. `Nodes.DataSet` further down
					// yields the same two in the opposite order.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.AbstractExecuteAction)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.AbstractGoToDestinationNode)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.AbstractQuery)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.AbstractSMSContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.AbstractWebContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.AdvancedQuery)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.Assign)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.Comment)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.DataSet)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.End)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.ErrorHandler)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.ExcelToRecordList)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.ForEach)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.If)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.JSONDeserialize)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.JSONSerialize)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.QueueBulkSMS)) {
					// `QueueBulkSMS` yields only the shown collection, while `QueueInteractiveSMS`
					// just below yields both. A lookup for one of these types therefore does not
					// cover the same collections as a lookup for the other.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.QueueInteractiveSMS)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.RaiseError)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.RecordListToExcel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.SimpleQuery)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.Start)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Nodes.Switch)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(SimpleQueryRecord)) {
					// `SimpleQueryRecord` has its own branch separate from `AbstractQueryRecord`,
					// because subclasses do not fall through to their base type's case. Both yield
					// the same pair, in opposite orders.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Variables.AbstractInputParameter)) {
					// `Variables.AbstractInputParameter` yields only the shown collection. The
					// query parameter types that follow yield both.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Variables.AbstractQueryParameter)) {
					// `AbstractQueryParameter`, `AdvancedQueryParameter` and
					// `SimpleQueryParameter` each need a branch even though all three yield the
					// same not-shown-first pair, since exact matching would send a subtype to the
					// else.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Variables.AdvancedQueryParameter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(T) == typeof(Variables.SimpleQueryParameter)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else {
					// This is reached for every type without a branch, including subclasses of
					// listed types. The method yields nothing here, so if this call returns
					// normally the enumeration ends with no results. The check runs only when
					// enumeration begins, not when the method is called.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
				}
			}
		}
	}
}
