/*
 * Describes the child collections of a WaitActivity process node: which collections may hold an
 * element of a given type, which collections exist, which object kinds each collection accepts,
 * and how a collection index maps to its backing store. The two type lookups are iterators that
 * compare the generic argument against a fixed list of exact types and yield collection metadata
 * in an order set by each branch. Four properties wrap the backing fields and record an undo
 * change when a field is replaced. During a merge, only the output-parameter sequence has its
 * order reconciled with the matched foreign object, and a reorder raises a ChildMoved update.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using static ServiceStudio.Model.AbstractObject;
using Switch = ServiceStudio.Model.Nodes.Switch;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        [DebuggerNonUserCode]
        public sealed partial class WaitActivity :AbstractNamedProcessActivity,
            ITriggerWithFiltersOwner,
            BridaNia.Model.Processes.Nodes.IWaitNode,
            IEventFiltersConsumer
        {
            #region CollectionMetadata methods.
            /// <summary>
            /// Reports which of this node's child collections may contain an element whose type
            /// argument is exactly Type. Because this is an iterator, none of the comparisons run
            /// until a caller enumerates the result, and each new enumeration repeats them from the
            /// top. Matching uses typeof equality, so only an exactly listed type enters a branch;
            /// a subclass or implementing type that is not itself listed falls through to the final
            /// call. Each branch ends with yield break, so at most one branch contributes to the
            /// result.
            /// </summary>
            [DebuggerNonUserCode, SuppressMessage("Usage", "ESPACE_0001:OSRequirementValidation", MessageId = "static:AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(System.Type)")]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The action-signature and element-action types map only to the actions
                // collection. For example, enumerating with Type = AbstractActivityElementAction
                // yields ActivityActionsCollectionMetadata once and then ends.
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
                // Most node, query, widget and flow-related types in this method map only to the
                // callbacks collection. For Type = If, the result is a single item: the callbacks
                // metadata.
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
                // AbstractVariable is reported for three collections. With Type =
                // AbstractVariable, the sequence is output parameters, then callbacks, then
                // actions. The direct variant below reports only output parameters for the same
                // type.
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
                // The activity action and callback bases, like OnSkip below, map to callbacks
                // only. These three types reappear in the direct variant with the same single
                // result.
                if (typeof(Type) == typeof(AbstractActivityAction))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractActivityCallback))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractPreparationFlow))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(OnSkip))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                // Yield order is set per branch and does not follow ChildCollections. IAction
                // gives callbacks then actions, while IDownloadAndOpenTarget just below gives
                // actions then callbacks.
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
                // The execute-action target interfaces map to the actions collection alone, here
                // and in the direct variant.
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
                // This interface, IInputParameter, IParameter, IReferedByName and
                // IReferenceableElement all list the same three collections in the same order:
                // output parameters, actions, callbacks.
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
                // IInputParametersProvider yields actions then callbacks. In the direct variant
                // only the actions entry remains.
                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                // This is the widest branch, with six collections. IIntermediateObject is also the
                // only type, in either lookup, for which the process-activity metadata collection
                // is reported.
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
                // IObjectWithChangeTracking, IObjectWithDefaultValue,
                // IObjectWithPropertiesReferedByName, IObjectWithTypeProperty,
                // IObjectWithWritableName, ITreeElementWithTypeHierarchyRoot, IWatchable and
                // AbstractVariable all share the same list: output parameters, callbacks, actions.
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
                // IObjectWithMetadata yields five collections, with links first and event filters
                // last. Unlike IIntermediateObject, it does not include the metadata collection.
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
                if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractContentNode))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractDataSet))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractExecuteAction))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractGoToDestinationNode))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractQuery))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSMSContentNode))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebContentNode))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AdvancedQuery))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assign))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Comment))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSet))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(End))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ErrorHandler))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExcelToRecordList))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ForEach))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(If))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JSONDeserialize))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JSONSerialize))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(QueueBulkSMS))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(QueueInteractiveSMS))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(RaiseError))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(RecordListToExcel))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQuery))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Start))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Switch))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                // The two parameter bases differ. Inputs give actions then callbacks, while
                // outputs give output parameters then actions. Neither includes both the
                // output-parameter and callback collections.
                if (typeof(Type) == typeof(AbstractInputParameter))
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractOutputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractQueryParameter))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                // ActivityOutput is the element type of the ActivityOutputParameters sequence. It
                // maps only to that collection, matching the single kind that
                // AcceptsKindInCollection admits there.
                if (typeof(Type) == typeof(ActivityOutput))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AdvancedQueryParameter))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryParameter))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                // SyntheticInputParameter is reported only under actions. The direct variant has
                // no branch for it, so there it reaches the fallback.
                if (typeof(Type) == typeof(SyntheticInputParameter))
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                // Any type not listed above reaches this call with nothing yielded so far. If the
                // call returns normally, the enumeration ends empty. Like the rest of the iterator
                // body, the call runs only once the caller starts moving through the sequence, not
                // when the method is invoked. No branch in either lookup yields the text-resource
                // or timeout collections, although ChildCollections lists both.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
            /// <summary>
            /// Narrower counterpart of the method above, with the same exact-type matching,
            /// deferred execution and fallback. For each type it lists, its collections are a
            /// subset of what the method above yields for that type. For example,
            /// IIntermediateObject gives only metadata and event filters here, against six
            /// collections above. Many callback-only types from above, such as If or Assign, have
            /// no branch here at all.
            /// </summary>
            [DebuggerNonUserCode, SuppressMessage("Usage", "ESPACE_0001:OSRequirementValidation", MessageId = "static:AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(System.Type)")]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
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
                // AbstractVariable narrows from three collections above to output parameters
                // alone.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractActivityAction))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractActivityCallback))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(OnSkip))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                // IAction keeps both callbacks and actions, in the same order as the method above.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                // IDownloadAndOpenTarget drops the callbacks entry here but keeps actions.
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
                // For IIntermediateObject only metadata and event filters remain. The links,
                // output-parameter, callback and action collections reported above are left out.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return EventFiltersCollectionMetadata;
                    yield break;
                }
                // IObjectWithChangeTracking keeps output parameters and callbacks but not the
                // actions collection that the method above adds.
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
                // IObjectWithMetadata returns the same five collections, in the same order, as in
                // the method above.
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
                // IReferedByName keeps output parameters and actions here and omits the callbacks
                // entry it has above.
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
                // AbstractOutputParameter loses the actions entry it has above. ActivityOutput
                // maps to output parameters in both methods.
                if (typeof(Type) == typeof(AbstractOutputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ActivityOutput))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                // Unlisted types take this fallback. They include every callback-only type from
                // the method above except the activity action, callback and OnSkip bases, as well
                // as AbstractInputParameter and SyntheticInputParameter.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
            #endregion

            /// <summary>
            /// The ordered sequence of the activity's outputs, returned straight from the backing
            /// field. Because the setter is private, outside this class the reference can only be
            /// read.
            /// </summary>
            public ISSSequence<ActivityOutput> ActivityOutputParameters
            {
                get
                {
                    return _activityOutputParameters;
                }
                private set
                {
                    // This is a reference comparison. Assigning the instance already held does
                    // nothing and records no undo change.
                    if (_activityOutputParameters != value)
                    {
                        // The change operation is created before the assignment. If it reads the
                        // current value through the getter delegate, it reads the sequence being
                        // replaced.
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitActivity, ISSSequence<ActivityOutput>>(this, _activityOutputParametersGetter, _activityOutputParametersSetter);
                        _activityOutputParameters = value;
                    }
                }
            }

            /// <summary>
            /// Holds the callback children. The setter uses the same compare, record, then assign
            /// pattern as ActivityOutputParameters. The type is ISSCollection rather than
            /// ISSSequence, and MergeSequencesOrder below does not reorder it.
            /// </summary>
            public ISSCollection<AbstractActivityCallback> ActivityCallbacks
            {
                get
                {
                    return _activityCallbacks;
                }
                private set
                {
                    if (_activityCallbacks != value)
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitActivity, ISSCollection<AbstractActivityCallback>>(this, _activityCallbacksGetter, _activityCallbacksSetter);
                        _activityCallbacks = value;
                    }
                }
            }

            /// <summary>
            /// Holds the element-action children. AcceptsKindInCollection admits any
            /// AbstractActivityElementActionKind here, including derived kinds.
            /// </summary>
            public ISSCollection<AbstractActivityElementAction> ActivityActions
            {
                get
                {
                    return _activityActions;
                }
                private set
                {
                    if (_activityActions != value)
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitActivity, ISSCollection<AbstractActivityElementAction>>(this, _activityActionsGetter, _activityActionsSetter);
                        _activityActions = value;
                    }
                }
            }

            /// <summary>
            /// Holds the event-filter children. Only the exact EventFilter kind instance passes
            /// AcceptsKindInCollection for this collection.
            /// </summary>
            public ISSCollection<EventFilter> EventFilters
            {
                get
                {
                    return _eventFilters;
                }
                private set
                {
                    if (_eventFilters != value)
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitActivity, ISSCollection<EventFilter>>(this, _eventFiltersGetter, _eventFiltersSetter);
                        _eventFilters = value;
                    }
                }
            }

            /// <summary>
            /// Runs the base class's order merge first. It then reconciles the order of the
            /// output-parameter sequence with the object this one was matched to.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // This is a direct cast. If the matched foreign object is not a WaitActivity, it
                // throws InvalidCastException rather than skipping the merge.
                WaitActivity otherObject = (WaitActivity)Match.ForeignObject;
                // The conditions short-circuit from left to right. A skipped OutputParameters
                // property, or a null local sequence, means MergeOrderWith is never called. The
                // foreign object's sequence is passed on without a null check.
                if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.OutputParameters) && ActivityOutputParameters != null && ActivityOutputParameters.MergeOrderWith(otherObject.ActivityOutputParameters))
                {
                    // Raised only when MergeOrderWith returns true. It reports a ChildMoved update
                    // on the output-parameter collection with no specific child, since both child
                    // arguments are null.
                    OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            /// <summary>
            /// Lists the eight child collections in a fixed order, from text resources to the
            /// timeout, as a fresh iterator on each read. Four are not backed by a field in this
            /// class. Text resources, metadata and links fall through to the base in
            /// TryGetChildCollection, and the timeout is adapted from the Timeout property.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield return EventFiltersCollectionMetadata;
                    yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return TimeoutCollectionMetadata;
                }
            }

            /// <summary>
            /// Decides whether an object of childKind may be placed in the collection at
            /// collectionIndex. Every branch handled here also requires
            /// childKind.IsAllowedIn(this), so the kind itself can refuse placement under this node
            /// even when the collection would accept it.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    // Output parameters use reference equality with the singleton kind instance.
                    // Any other kind object is rejected, whereas the callback and action checks
                    // below use is and so accept derived kinds.
                    case BridaNia.Model.Implementation.CollectionIndex.OutputParameters: return childKind == Variables.AbstractActivityOutputKind<ActivityOutput.Kind>.Instance && childKind.IsAllowedIn(this);
                    case BridaNia.Model.Implementation.CollectionIndex.ActivityCallbacks: return childKind is AbstractActivityCallbackKind && childKind.IsAllowedIn(this);
                    case BridaNia.Model.Implementation.CollectionIndex.Actions: return childKind is AbstractActivityElementActionKind && childKind.IsAllowedIn(this);
                    // Event filters, like output parameters, accept only the exact singleton kind
                    // instance.
                    case BridaNia.Model.Implementation.CollectionIndex.EventFilters: return childKind == AbstractObjectKind<EventFilter.Kind>.Instance && childKind.IsAllowedIn(this);
                    default:
                        // The timeout index is compared by equality in the default branch. Any
                        // expression kind that passes IsAllowedIn is accepted for it.
                        if (collectionIndex == TimeoutPropertyDescriptor.CollectionIndex)
                        {
                            return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                        }
                        break;
                }
                // Reached only for indexes this class does not handle. A handled index that fails
                // its test returns false without consulting the base.
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Maps a collection index to the live child collection. The four field-backed
            /// collections are returned directly, so skipUnloadedObjects has no effect on them. The
            /// flag is only forwarded to the base for other indexes.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.OutputParameters: return _activityOutputParameters;
                    case BridaNia.Model.Implementation.CollectionIndex.ActivityCallbacks: return _activityCallbacks;
                    case BridaNia.Model.Implementation.CollectionIndex.Actions: return _activityActions;
                    case BridaNia.Model.Implementation.CollectionIndex.EventFilters: return _eventFilters;
                    default:
                        if (collectionIndex == TimeoutPropertyDescriptor.CollectionIndex)
                        {
                            // Timeout is not stored as a collection here, so ToSSSequence adapts
                            // it to the ISSCollection return type.
                            return Timeout.ToSSSequence();
                        }
                        break;
                }
                // Indexes listed in ChildCollections but not handled above, such as text
                // resources, metadata and links, are resolved by the base implementation.
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }
    }
}
