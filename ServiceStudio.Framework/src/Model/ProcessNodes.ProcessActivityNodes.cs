/*
 * Defines, for the HumanActivity model node, which of its child collections can hold objects of a
 * requested type, and manages the six collection-valued properties it declares. Two iterator
 * methods map a type, by exact equality, to collection metadata. The first answers for objects at
 * any depth below the node, the second only for collections whose own members can be that type,
 * and for each type the second answer is a subset of the first. The collection properties share
 * one pattern: a private setter records a field change through Operations.CreateChangeField and
 * then swaps the reference. During a merge, MergeSequencesOrder aligns the order of the one
 * ordered collection, the output parameters, with the matched foreign object, and ChildCollections
 * lists every collection the node exposes.
 */
using System.Collections.Generic;
using ServiceStudio.Merge;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class HumanActivity : Interfaces.INodeWithPermissions, Interfaces.IEventFiltersConsumer
        {
            /// <summary>
            /// Yields the collections under which an object of type Type may appear anywhere in the
            /// subtree, not only as an immediate member. Because this is an iterator, nothing runs
            /// until the caller enumerates. Each branch yields a fixed list and ends with yield
            /// break, so at most one branch contributes. Example: for Argument the caller gets
            /// ArgumentsCollectionMetadata and then ActivityCallbacksCollectionMetadata, while
            /// GetCollectionsThatMayHaveChildrenOfTypeDirectly gives only
            /// ArgumentsCollectionMetadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Matching is by exact type equality, not assignability. A subclass or
                // implementing type with no branch of its own falls through to the final check and
                // does not take its base type's answer. The order of the branches never changes
                // the result, since at most one test can be true.
                if (typeof(Type) == typeof(AbstractActionSignature))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(AbstractActivityElementAction))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(AbstractElementActionSignature))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                // AbstractNode, and most node, widget and query types below, are reported only
                // under ActivityCallbacksCollectionMetadata, so this method places them only
                // somewhere beneath a callback flow.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // Variables are reported in three places: output parameters, callbacks and
                // actions. The direct variant reports only output parameters for this type, so the
                // callbacks and actions entries here cover variables that sit deeper than those
                // collections' own members.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // Argument is reported under both arguments and callbacks, but only the arguments
                // collection holds it directly.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(DataSource))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Filter))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractActivityAction))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractActivityCallback))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Flows.OnSkip))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // IAction is reported under callbacks and actions, and the direct variant returns
                // the same two collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // IDownloadAndOpenTarget lists actions and callbacks here, and the direct variant
                // keeps only actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return ActivityActionsCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // The parameter interfaces IInputOrOutputParameter, IInputParameter and IParameter
                // all map to output parameters, actions and callbacks here, but only to output
                // parameters in the direct variant.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return ActivityActionsCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // IIntermediateObject has the widest answer in this method, with eight
                // collections. These include the metadata and links collections reached through
                // AbstractProcessActivity and AbstractNode, plus this class's permissions, event
                // filters and arguments.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata; yield return PermissionsCollectionMetadata; yield return EventFiltersCollectionMetadata; yield return ArgumentsCollectionMetadata; yield return AbstractNode.LinksCollectionMetadata; yield return ActivityOutputParametersCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // IObjectWithMetadata yields the same seven collections in the same order in both
                // this method and the direct variant. Unlike the IIntermediateObject branch, it
                // omits the AbstractProcessActivity metadata collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata; yield return ActivityOutputParametersCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield return PermissionsCollectionMetadata; yield return EventFiltersCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break;
                }
                // In the direct variant this interface keeps output parameters and arguments and
                // drops callbacks and actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ArgumentsCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // Yield order differs between branches: here arguments come before actions and
                // callbacks. A caller should not assume one collection order across types.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ArgumentsCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // Every Nodes type from here down to Nodes.Switch maps only to callbacks, and none
                // of them has a branch in the direct variant, so the direct query yields nothing
                // for them.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // Input parameters appear under actions and callbacks but not under output
                // parameters. They have no branch in the direct variant, so the direct query
                // returns an empty sequence for this type.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return ActivityActionsCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // Output parameters are reported under output parameters and actions only.
                // Callbacks are not part of this branch.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // ActivityOutput is the element type of ActivityOutputParameters, and both
                // variants report it only under that collection.
                if (typeof(Type) == typeof(Variables.ActivityOutput))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // SyntheticInputParameter appears only under actions, and the direct variant has
                // no branch for it.
                if (typeof(Type) == typeof(Variables.SyntheticInputParameter))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                // Reached only when no branch matched, after which the iterator ends without
                // yielding anything. The type is handed to
                // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. Since this runs
                // inside the iterator, the call happens only when a caller enumerates to the end,
                // not when the method is first invoked.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same contract as GetCollectionsThatMayHaveChildrenOfType, but limited to collections
            /// whose own elements can be of type Type. For every type listed here, the result is a
            /// subset of the deep method's result for that type. Many types in the deep method,
            /// such as AbstractNode, the Nodes types and the widgets, have no entry here and yield
            /// nothing. When a type is added to one method, this subset relation has to hold for
            /// the other.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractActionSignature))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(AbstractActivityElementAction))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(AbstractElementActionSignature))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                // Only output parameters hold variables directly, while the deep method adds
                // callbacks and actions for this type.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractActivityAction))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractActivityCallback))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Flows.OnSkip))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                // IAction keeps both callbacks and actions here, the same as the deep method, so
                // either collection can hold such an object as a member.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return ActivityActionsCollectionMetadata; yield break;
                }
                // Four of the deep method's eight collections remain: the AbstractProcessActivity
                // metadata collection, permissions, event filters and arguments. Output
                // parameters, callbacks, actions and links drop out.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata; yield return PermissionsCollectionMetadata; yield return EventFiltersCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                // Identical to the deep method's IObjectWithMetadata branch, including
                // AbstractNode.LinksCollectionMetadata and the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata; yield return ActivityOutputParametersCollectionMetadata; yield return ActivityCallbacksCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield return PermissionsCollectionMetadata; yield return EventFiltersCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                // IReferedByName drops callbacks compared with the deep method but keeps output
                // parameters and actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ActivityActionsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(Variables.ActivityOutput))
                {
                    yield return ActivityOutputParametersCollectionMetadata; yield break;
                }
                // Same fallback as the deep method. An unmatched type reaches this check and the
                // resulting sequence is empty.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Ordered sequence of the activity's outputs. It is the only ISSSequence among the
            /// collections declared here, and the only one whose order MergeSequencesOrder
            /// reconciles.
            /// </summary>
            public ISSSequence<Variables.ActivityOutput> ActivityOutputParameters
            {
                get
                {
                    return _activityOutputParameters;
                }
                private set
                {
                    // On interface-typed operands this is a reference comparison, because
                    // interfaces cannot overload operators. Assigning the same instance again is a
                    // no-op and records nothing.
                    if (_activityOutputParameters != value)
                    {
                        // The change is recorded before the field is written, so any read through
                        // _activityOutputParametersGetter during that call still sees the old
                        // collection. Writing the field first would make it see the new one.
                        Operations.CreateChangeField(this, _activityOutputParametersGetter, _activityOutputParametersSetter);
                        _activityOutputParameters = value;
                    }
                }
            }

            /// <summary>
            /// Unordered collection of callback flows. The type queries route most node, widget and
            /// query types here. The setter follows the same compare, record, then assign pattern
            /// as ActivityOutputParameters.
            /// </summary>
            public ISSCollection<Flows.AbstractActivityCallback> ActivityCallbacks
            {
                get
                {
                    return _activityCallbacks;
                }
                private set
                {
                    if (_activityCallbacks != value)
                    {
                        Operations.CreateChangeField(this, _activityCallbacksGetter, _activityCallbacksSetter);
                        _activityCallbacks = value;
                    }
                }
            }

            /// <summary>
            /// Element actions of the activity. The type queries report signatures, execute-action
            /// targets and synthetic input parameters under this collection. Same compare, record,
            /// then assign setter pattern.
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
                        Operations.CreateChangeField(this, _activityActionsGetter, _activityActionsSetter);
                        _activityActions = value;
                    }
                }
            }

            /// <summary>
            /// Permissions of this node. Both type queries list this collection only for
            /// IIntermediateObject and IObjectWithMetadata.
            /// </summary>
            public ISSCollection<Permission> Permissions
            {
                get
                {
                    return _permissions;
                }
                private set
                {
                    if (_permissions != value)
                    {
                        Operations.CreateChangeField(this, _permissionsGetter, _permissionsSetter);
                        _permissions = value;
                    }
                }
            }

            /// <summary>
            /// Event filters of this node. As with Permissions, both type queries report this
            /// collection only for IIntermediateObject and IObjectWithMetadata.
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
                        Operations.CreateChangeField(this, _eventFiltersGetter, _eventFiltersSetter);
                        _eventFilters = value;
                    }
                }
            }

            /// <summary>
            /// Arguments of the activity. The type queries report Argument here, along with
            /// IIntermediateObject, IObjectWithMetadata, IObjectWithPropertiesReferedByName,
            /// IObjectWithTypeConversions and IReferenceableElement.
            /// </summary>
            public ISSCollection<Argument> Arguments
            {
                get
                {
                    return _arguments;
                }
                private set
                {
                    if (_arguments != value)
                    {
                        Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                        _arguments = value;
                    }
                }
            }

            /// <summary>
            /// Merge step that aligns the order of this node's ordered children with the matched
            /// object from the other side. The base implementation runs first, so inherited
            /// sequences are ordered before this class's own.
            /// </summary>
            internal override sealed void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // Match.ForeignObject is cast directly, so the matched object must be a
                // HumanActivity. Any other type throws InvalidCastException at this point.
                var otherObject = (HumanActivity)Match.ForeignObject;

                // When Match.SkipProperty returns true for this collection index, the order of
                // ActivityOutputParameters is left unchanged and no notification is raised.
                if (!Match.SkipProperty((BridaNia.Model.Implementation.CollectionIndex)(ushort)88))
                {
                    // A null local collection is skipped. A true result from MergeOrderWith leads
                    // to the ChildMoved notification below, and a false result leads to none.
                    if (ActivityOutputParameters != null && ActivityOutputParameters.MergeOrderWith(otherObject.ActivityOutputParameters))
                    {
                        // Listeners are told about the reordering through UpdateReason.ChildMoved
                        // on the output parameters collection, with both object arguments passed
                        // as null.
                        OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }

            /// <summary>
            /// Lists every collection this node exposes, in a fixed order of thirteen entries: the
            /// six declared in this file, inherited ones such as text resources, metadata and
            /// links, and the user, inbox label, due date and activation instant collections.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // TextResourcesCollectionMetadata, UserCollectionMetadata,
                    // InboxLabelCollectionMetadata, DueDateCollectionMetadata and
                    // ActivationInstantCollectionMetadata are listed here but are never returned
                    // by either type query in this file.
                    yield return TextResourcesCollectionMetadata;
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield return PermissionsCollectionMetadata;
                    yield return EventFiltersCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    // The metadata and links collections are reached through
                    // AbstractProcessActivity and AbstractNode. These are the same members the
                    // type queries return for IIntermediateObject and IObjectWithMetadata.
                    yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return UserCollectionMetadata;
                    yield return InboxLabelCollectionMetadata;
                    yield return DueDateCollectionMetadata;
                    yield return ActivationInstantCollectionMetadata;
                }
            }
        }
    }
}
