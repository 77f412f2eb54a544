/*
 * Models a conditional start node of a process as a named process activity that owns four child
 * collections: an ordered sequence of activity outputs, plus unordered collections of activity
 * callbacks, activity element actions and event filters. Two type-query iterators map a requested
 * element type to the metadata of the collections that may hold such elements. One counts elements
 * nested at any depth; the other counts only immediate children. The collection properties have
 * private setters that record a field change before swapping the reference, and merging reconciles
 * only the order of the output sequence with the matching foreign node. ChildCollections,
 * AcceptsKindInCollection and TryGetChildCollection expose the same collections by metadata and by
 * CollectionIndex, and defer inherited ones to the base class.
 */
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes.Nodes;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{

	public static partial class ProcessNodes
	{

		public sealed partial class ConditionalStart : AbstractNamedProcessActivity, IConditionalStartNode, IConditionalStartNodeSignature, ITriggerWithFiltersOwner, IEventFiltersConsumer
		{
			/// <summary>
			/// Every backing field starts as an empty collection rather than null, so the getters
			/// and TryGetChildCollection hand back a usable collection on a freshly built node. Of
			/// the four, only this one is a sequence, and MergeSequencesOrder reorders it alone.
			/// </summary>
			private ISSSequence<Variables.ActivityOutput> _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
			/// <summary>
			/// Callbacks are kept in an unordered collection; AcceptsKindInCollection admits any
			/// kind that is an AbstractActivityCallbackKind here, not one fixed kind.
			/// </summary>
			private ISSCollection<Flows.AbstractActivityCallback> _activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();
			private ISSCollection<AbstractActivityElementAction> _activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();
			/// <summary>
			/// Event filters are reported by the type queries only for IIntermediateObject and
			/// IObjectWithMetadata, together with inherited collections.
			/// </summary>
			private ISSCollection<EventFilter> _eventFilters = Collections.EmptyCollection<EventFilter>();

			/// <summary>
			/// Answers which of this node's collections may contain an element of the requested
			/// type at any depth below the node. Matching uses exact type equality, not
			/// assignability, so a subtype without its own branch falls through to the final check
			/// and yields nothing. As an iterator it runs nothing until enumerated, and it stops
			/// after the first matching branch. Checked branch by branch, every type handled by the
			/// Directly variant is handled here too, with the same collections or more.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// Action signatures, element actions and their signatures are only reported under
				// ActivityActions, so these three types yield that single collection.
				if (typeof(Type) == typeof(AbstractActionSignature))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractActivityElementAction))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractElementActionSignature))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractNode))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractQueryRecord))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				// A variable may be an activity output itself or sit somewhere inside a callback
				// or an action, so three collections are returned; the Directly variant returns
				// only ActivityOutputParameters for this same type.
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Argument))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Assignment))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AttributeReference))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AttributeSort))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(DataSetOperations.AddSource))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(DataSource))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Filter))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Flows.AbstractActivityAction))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Flows.AbstractActivityCallback))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				// IAction matches both callbacks and actions, in that order; most widget, query
				// and node types below map to ActivityCallbacks alone.
				if (typeof(Type) == typeof(IAction))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ICompositeWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IDestination))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IDownloadAndOpenTarget))
				{
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IExecuteActionTarget))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IIfWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInlineExpressionWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				// Parameter-like interfaces can match all three owned element collections, yielded
				// here as outputs, actions, callbacks; this differs from the AbstractVariable
				// order above, so yield order is not uniform across types.
				if (typeof(Type) == typeof(IInputOrOutputParameter))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParameter))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParametersConsumer))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParametersProvider))
				{
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				// The only branch that reaches the inherited metadata collection, and one of just
				// two branches that yield EventFiltersCollectionMetadata; links come from the base
				// node as well.
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return AbstractProcessActivity.MetadataCollectionMetadata;
					yield return EventFiltersCollectionMetadata;
					yield return AbstractNode.LinksCollectionMetadata;
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithCalculatedName))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDestinationProperty))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithLicensedCache))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				// Lists links and event filters besides the three element collections, but not the
				// metadata collection that the IIntermediateObject branch adds.
				if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return EventFiltersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeConversions))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableLabel))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IParameter))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IRecordCompositeWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IRecordListCompositeWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferedByName))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceableElement))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IRefreshQueryTarget))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITableOperation))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITestableObject))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITypeSuggestionsProvider))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWidget))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(JoinCondition))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Links.Condition))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.End))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.If))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(SimpleQueryRecord))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				// Unlike the IInputParameter interface above, this abstract input parameter type
				// is not mapped to ActivityOutputParameters, only to actions and callbacks.
				if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return ActivityActionsCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				// Output parameters are reported in the output sequence or inside actions, but no
				// branch routes them through callbacks.
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				// The concrete ActivityOutput type maps to its own sequence only, the same exact
				// kind AcceptsKindInCollection requires there.
				if (typeof(Type) == typeof(Variables.ActivityOutput))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				// Synthetic input parameters are reported only under ActivityActions.
				if (typeof(Type) == typeof(Variables.SyntheticInputParameter))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				// Reached only for types without a branch above; no value from the check is used,
				// and the iterator then ends with nothing yielded.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				yield break;
			}

			/// <summary>
			/// Same mapping, restricted to collections that can hold the requested type as an
			/// immediate child of this node, so nested-only entries from the general variant are
			/// absent. For example, AbstractVariable yields only ActivityOutputParameters here but
			/// three collections there, and IDownloadAndOpenTarget yields only ActivityActions here
			/// but actions and callbacks there. Types without a branch fall through to the same
			/// final check and yield nothing.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractActionSignature))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractActivityElementAction))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractElementActionSignature))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				// Only activity outputs are variables held directly; variables inside callbacks or
				// actions are deeper descendants and appear only in the general method.
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Flows.AbstractActivityAction))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Flows.AbstractActivityCallback))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IAction))
				{
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IDownloadAndOpenTarget))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IExecuteActionTarget))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputOrOutputParameter))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParameter))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParametersProvider))
				{
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				// Direct intermediate objects come from the inherited metadata collection and from
				// event filters; links are not listed here, although the general method lists them
				// for this type.
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return AbstractProcessActivity.MetadataCollectionMetadata;
					yield return EventFiltersCollectionMetadata;
					yield break;
				}
				// Change-tracked objects sit directly in outputs and callbacks, but not in
				// actions, which the general method adds for this type.
				if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				// Identical to the general method for this type: links, the three element
				// collections and event filters.
				if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return EventFiltersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IParameter))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				// Elements referred to by name are direct children of outputs and actions;
				// callbacks are added only in the general method.
				if (typeof(Type) == typeof(IReferedByName))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceableElement))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.ActivityOutput))
				{
					yield return ActivityOutputParametersCollectionMetadata;
					yield break;
				}
				// Same fallback as the general method: an unmatched type is passed to the check
				// and the sequence ends empty.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				yield break;
			}

			/// <summary>
			/// The getter exposes the live sequence; replacing it goes through the private setter
			/// so that the field change is recorded.
			/// </summary>
			public ISSSequence<Variables.ActivityOutput> ActivityOutputParameters
			{
				get
				{
					return _activityOutputParameters;
				}
				private set
				{
					// Assigning the instance already held is a no-op, so no change entry is
					// created for it.
					if (!ReferenceEquals(_activityOutputParameters, value))
					{
						// Runs before the assignment, so at this point the getter delegate still
						// returns the old sequence.
						Operations.CreateChangeField<ConditionalStart, ISSSequence<Variables.ActivityOutput>>(this, _activityOutputParametersGetter, _activityOutputParametersSetter);
						_activityOutputParameters = value;
					}
				}
			}

			public ISSCollection<Flows.AbstractActivityCallback> ActivityCallbacks
			{
				get
				{
					return _activityCallbacks;
				}
				// This setter, and the two below it, follow the same guard, record, assign order
				// as ActivityOutputParameters.
				private set
				{
					if (!ReferenceEquals(_activityCallbacks, value))
					{
						Operations.CreateChangeField<ConditionalStart, ISSCollection<Flows.AbstractActivityCallback>>(this, _activityCallbacksGetter, _activityCallbacksSetter);
						_activityCallbacks = value;
					}
				}
			}

			public ISSCollection<AbstractActivityElementAction> ActivityActions
			{
				get
				{
					return _activityActions;
				}
				private set
				{
					if (!ReferenceEquals(_activityActions, value))
					{
						Operations.CreateChangeField<ConditionalStart, ISSCollection<AbstractActivityElementAction>>(this, _activityActionsGetter, _activityActionsSetter);
						_activityActions = value;
					}
				}
			}

			public ISSCollection<EventFilter> EventFilters
			{
				get
				{
					return _eventFilters;
				}
				private set
				{
					if (!ReferenceEquals(_eventFilters, value))
					{
						Operations.CreateChangeField<ConditionalStart, ISSCollection<EventFilter>>(this, _eventFiltersGetter, _eventFiltersSetter);
						_eventFilters = value;
					}
				}
			}

			/// <summary>
			/// Reconciles the order of the output sequence with the matched foreign node during a
			/// merge. Only ActivityOutputParameters is an ISSSequence on this node; the other three
			/// are ISSCollections, and this override orders the sequence alone.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				// The base class merges its own sequences first.
				base.MergeSequencesOrder();
				// The cast assumes the match pairs this node with another ConditionalStart; a
				// foreign object of any other type raises InvalidCastException here.
				var foreignStart = (ConditionalStart)Match.ForeignObject;
				// The conditions short-circuit left to right: a skipped property or a null
				// sequence stops before MergeOrderWith runs, and the update below fires only when
				// MergeOrderWith returns true.
				if (!MergeExtensions.SkipProperty(Match, CollectionIndex.ActivityOutputParameters)
					&& ActivityOutputParameters != null
					&& SSCollectionsExtensions.MergeOrderWith<Variables.ActivityOutput>(ActivityOutputParameters, foreignStart.ActivityOutputParameters))
				{
					// Reports the reorder as UpdateReason.ChildMoved on the output collection,
					// naming no particular child.
					OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
				}
			}

			/// <summary>
			/// Lists all seven child collections in a fixed order: the inherited text resources
			/// first, then the four owned here, then the inherited metadata and links.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return ActivityOutputParametersCollectionMetadata;
					yield return ActivityCallbacksCollectionMetadata;
					yield return ActivityActionsCollectionMetadata;
					yield return EventFiltersCollectionMetadata;
					yield return AbstractProcessActivity.MetadataCollectionMetadata;
					yield return AbstractNode.LinksCollectionMetadata;
				}
			}

			/// <summary>
			/// Decides whether a child of the given kind may be added to one of this node's
			/// collections; in each case both tests must pass, the second being the kind's own
			/// IsAllowedIn verdict for this node.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch (collectionIndex)
				{
					// Output parameters and event filters demand one exact kind singleton through
					// ReferenceEquals, so any other kind instance is refused; callbacks and
					// actions below use an is test and accept any instance of their abstract kind
					// type.
					case CollectionIndex.ActivityOutputParameters:
						return ReferenceEquals(childKind, Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance) && childKind.IsAllowedIn(this);
					case CollectionIndex.ActivityCallbacks:
						return childKind is Flows.AbstractActivityCallbackKind && childKind.IsAllowedIn(this);
					case CollectionIndex.ActivityActions:
						return childKind is AbstractActivityElementActionKind && childKind.IsAllowedIn(this);
					case CollectionIndex.EventFilters:
						return ReferenceEquals(childKind, AbstractObjectKind<EventFilter.Kind>.Instance) && childKind.IsAllowedIn(this);
					// Indexes for inherited collections, such as metadata or links, are judged by
					// the base class.
					default:
						return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}

			/// <summary>
			/// Maps a CollectionIndex to the backing field for the four collections owned here;
			/// skipUnloadedObjects is passed only to the base class, so it has no effect on these
			/// four.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				switch (collectionIndex)
				{
					// Returns the field reference itself, bypassing the property getter, which
					// returns the same reference.
					case CollectionIndex.ActivityOutputParameters:
						return _activityOutputParameters;
					case CollectionIndex.ActivityCallbacks:
						return _activityCallbacks;
					case CollectionIndex.ActivityActions:
						return _activityActions;
					case CollectionIndex.EventFilters:
						return _eventFilters;
					default:
						return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}
		}
	}
}
