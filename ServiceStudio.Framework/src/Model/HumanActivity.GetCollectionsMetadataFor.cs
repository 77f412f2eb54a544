/*
 * Maps a type argument to the collection metadata objects of a human activity whose items can be
 * of that type, so callers can tell which child collections of the activity to visit for a given
 * element kind. The single static iterator method compares the type argument against a fixed list
 * of types by exact equality. For a match it yields one or more static metadata objects, most
 * named directly and two qualified by AbstractProcessActivity or AbstractNode. Results are lazy:
 * no comparison runs until the sequence is enumerated, and unlisted types fall through to a check
 * on AbstractObject and yield nothing.
 */
using global::ServiceStudio.CopyPaste;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
	public static partial class ProcessNodes
	{
		public sealed partial class HumanActivity : AbstractNamedProcessActivity,
			BridaNia.Model.Processes.Nodes.IHumanActivityNode,
			IObjectWithDescription,
			IReferedByName,
			IDownloadAndOpenTarget,
			IObjectWithChangeTracking,
			IEventConsumer,
			ITriggerWithFiltersOwner
		{
			/// <summary>
			/// Yields the metadata of the collections of this activity that may hold elements of the given type.
			/// </summary>
			public static IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<Type>()
			{
				// The chain tests identity of the closed type argument, not assignability, so a
				// subtype gets only what its own branch lists. For example,
				// GetCollectionsMetadataFor<Nodes.Assign>() reaches the Nodes.Assign branch and
				// yields one item, ActivityCallbacksCollectionMetadata. A type deriving from a
				// listed type but with no branch of its own ends in the final else. The type
				// parameter is named Type, so inside this method that name means the argument, not
				// System.Type.
				if (typeof(Type) == typeof(AbstractActionSignature))
				{
					// The three action-signature type arguments in the first three branches each
					// map to the actions collection alone.
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractActivityElementAction))
				{
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractElementActionSignature))
				{
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractNode))
				{
					// Most branches from here on yield only the callbacks collection. Because each
					// test is an exact match and no type appears in two branches, a new branch of
					// this shape can go anywhere in the chain without changing other results.
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractQueryRecord))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractVariable))
				{
					// The order of yields differs between branches, and callers enumerate it as
					// given: AbstractVariable gives three items, output parameters, then
					// callbacks, then actions.
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Argument))
				{
					// Argument elements map to both the activity's arguments collection and the
					// callbacks collection, arguments first.
					yield return ArgumentsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Assignment))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AttributeReference))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AttributeSort))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(DataSetOperations.AddSource))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(DataSource))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Filter))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Flows.AbstractActivityAction))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Flows.AbstractActivityCallback))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Flows.OnSkip))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IAction))
				{
					// IAction yields callbacks before actions, while the IDownloadAndOpenTarget
					// branch below yields the same two the other way round; code that relies on
					// order must check the branch for its exact type.
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ICompositeWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IDestination))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
				{
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IExecuteActionTarget))
				{
					// IExecuteActionTarget and IGlobalExecuteActionTarget map to actions alone,
					// without callbacks.
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
				{
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIfWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInlineExpressionWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputOrOutputParameter))
				{
					// IInputOrOutputParameter, IInputParameter, IParameter and IReferedByName all
					// yield the same three collections in the order output parameters, actions,
					// callbacks.
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputParameter))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputParametersConsumer))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputParametersProvider))
				{
					// IInputParametersProvider yields actions then callbacks, whereas
					// IInputParametersConsumer just above yields only callbacks.
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIntermediateObject))
				{
					// IIntermediateObject yields the widest set, eight collections. It includes
					// the metadata collection reached through AbstractProcessActivity, which
					// appears in no other branch, and the links collection reached through
					// AbstractNode.
					yield return AbstractProcessActivity.MetadataCollectionMetadata;
					yield return PermissionsCollectionMetadata;
					yield return EventFiltersCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield return AbstractNode.LinksCollectionMetadata;
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithCalculatedName))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					// IObjectWithChangeTracking, IObjectWithDefaultValue, IObjectWithTypeProperty,
					// IObjectWithWritableName, ITreeElementWithTypeHierarchyRoot and IWatchable
					// share AbstractVariable's result and order: output parameters, callbacks,
					// actions.
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithLicensedCache))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					// IObjectWithMetadata yields seven items: every collection of the
					// IIntermediateObject branch except the AbstractProcessActivity metadata
					// collection, in a different order starting with links.
					yield return AbstractNode.LinksCollectionMetadata;
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return PermissionsCollectionMetadata;
					yield return EventFiltersCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					// IObjectWithPropertiesReferedByName and IReferenceableElement both add the
					// arguments collection to output parameters, callbacks and actions, four items
					// each. The two orders differ: here arguments comes second and callbacks
					// precede actions.
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithTypeConversions))
				{
					// IObjectWithTypeConversions yields arguments then callbacks, the same pair in
					// the same order as Argument.
					yield return ArgumentsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableLabel))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IParameter))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IRecordCompositeWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IRecordListCompositeWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferedByName))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferenceableElement))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IRefreshQueryTarget))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ITableOperation))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ITestableObject))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWatchable))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(JoinCondition))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Links.Condition))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.End))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.If))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(SimpleQueryRecord))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					// The parameter variable classes split by direction. Input parameters map to
					// actions and callbacks. Output parameters map to output parameters and
					// actions, with no callbacks.
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.ActivityOutput))
				{
					// ActivityOutput is the only type argument that yields the output parameters
					// collection alone.
					yield return ActivityOutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
				{
					yield return ActivityCallbacksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.SyntheticInputParameter))
				{
					// SyntheticInputParameter yields only actions, unlike
					// Variables.AbstractInputParameter, which also yields callbacks; each is
					// matched by its exact type, so neither result carries over to the other.
					yield return ActivityActionsCollectionMetadata;
				}
				else
				{
					// Reached for every type argument with no branch above. The iterator then ends
					// without yielding, so the caller sees an empty sequence once this call
					// returns normally. Because the method is an iterator, this call runs only
					// when the sequence is first enumerated, not when GetCollectionsMetadataFor
					// itself is called.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
		}
	}
}
