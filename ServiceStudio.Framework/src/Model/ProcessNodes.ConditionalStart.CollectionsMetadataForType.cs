/*
 * Maps a compile-time type argument to a lazily yielded sequence of collection metadata entries.
 * The candidates are collection metadata declared for ConditionalStart or its bases: actions,
 * callbacks, output parameters, event filters, links and metadata. The type is compared by exact
 * equality against hand-written lists, and the first matching list decides which subset is yielded
 * and in what order. A type found in no list yields nothing and is handed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector instead. Because the method is an
 * iterator, none of this, including that call, runs until a caller enumerates the result.
 */
using System.Collections.Generic;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model;

public static partial class ProcessNodes
{
    public sealed partial class ConditionalStart : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IConditionalStartNode
        , ITriggerWithFiltersOwner
    {
        /// <summary>
        /// The type argument has no constraint, so any type compiles, and the result depends only
        /// on which list, if any, names that exact type.
        /// </summary>
        internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
        {
            // The generic parameter is named Type, so it shadows System.Type here, and
            // typeof(Type) gives the type argument itself; for example,
            // GetCollectionsMetadataForType<Nodes.If>() gets typeof(Nodes.If).
            var type = typeof(Type);

            // Matching uses == on Type objects, not assignability, so a class that derives from a
            // listed type but is not listed itself falls through to the final else. Branches are
            // tested top to bottom and the first match wins.
            if (type == typeof(AbstractActionSignature)
                || type == typeof(AbstractActivityElementAction)
                || type == typeof(AbstractElementActionSignature)
                || type == typeof(IExecuteActionTarget)
                || type == typeof(IGlobalExecuteActionTarget)
                || type == typeof(Variables.SyntheticInputParameter))
            {
                // These types get only the actions collection metadata.
                yield return ActivityActionsCollectionMetadata;
            }
            else if (type == typeof(AbstractNode)
                || type == typeof(AbstractQueryRecord)
                || type == typeof(AbstractWidget)
                || type == typeof(Argument)
                || type == typeof(Assignment)
                || type == typeof(AttributeReference)
                || type == typeof(AttributeSort)
                || type == typeof(DataSetOperations.AddSource)
                || type == typeof(DataSource)
                || type == typeof(Filter)
                || type == typeof(Flows.AbstractActivityAction)
                || type == typeof(Flows.AbstractActivityCallback)
                || type == typeof(Flows.AbstractPreparationFlow)
                || type == typeof(ICompositeWidget)
                || type == typeof(IDestination)
                || type == typeof(IHtmlElementWidget)
                || type == typeof(IIfWidget)
                || type == typeof(IInlineExpressionWidget)
                || type == typeof(IInputParametersConsumer)
                || type == typeof(INodeWithFlowInNameUsedInReference)
                || type == typeof(IObjectWithCalculatedName)
                || type == typeof(IObjectWithDestinationProperty)
                || type == typeof(IObjectWithLicensedCache)
                || type == typeof(IObjectWithTypeConversions)
                || type == typeof(IObjectWithWritableLabel)
                || type == typeof(IRecordCompositeWidget)
                || type == typeof(IRecordListCompositeWidget)
                || type == typeof(IRefreshQueryTarget)
                || type == typeof(ITableOperation)
                || type == typeof(ITestableObject)
                || type == typeof(ITypeSuggestionsProvider)
                || type == typeof(IWidget)
                || type == typeof(JoinCondition)
                || type == typeof(Links.Condition)
                || type == typeof(Nodes.AbstractContentNode)
                || type == typeof(Nodes.AbstractDataSet)
                || type == typeof(Nodes.AbstractExecuteAction)
                || type == typeof(Nodes.AbstractGoToDestinationNode)
                || type == typeof(Nodes.AbstractQuery)
                || type == typeof(Nodes.AbstractSMSContentNode)
                || type == typeof(Nodes.AbstractWebContentNode)
                || type == typeof(Nodes.AbstractWebInteractiveContentNode)
                || type == typeof(Nodes.AdvancedQuery)
                || type == typeof(Nodes.Assign)
                || type == typeof(Nodes.Comment)
                || type == typeof(Nodes.DataSet)
                || type == typeof(Nodes.End)
                || type == typeof(Nodes.ErrorHandler)
                || type == typeof(Nodes.ExcelToRecordList)
                || type == typeof(Nodes.ForEach)
                || type == typeof(Nodes.If)
                || type == typeof(Nodes.JSONDeserialize)
                || type == typeof(Nodes.JSONSerialize)
                || type == typeof(Nodes.QueueBulkSMS)
                || type == typeof(Nodes.QueueInteractiveSMS)
                || type == typeof(Nodes.RaiseError)
                || type == typeof(Nodes.RecordListToExcel)
                || type == typeof(Nodes.SimpleQuery)
                || type == typeof(Nodes.Start)
                || type == typeof(Nodes.Switch)
                || type == typeof(SimpleQueryRecord)
                || type == typeof(Variables.AbstractQueryParameter)
                || type == typeof(Variables.AdvancedQueryParameter)
                || type == typeof(Variables.SimpleQueryParameter))
            {
                // The longest list, and every type in it gets only the callbacks collection
                // metadata.
                yield return ActivityCallbacksCollectionMetadata;
            }
            else if (type == typeof(AbstractVariable)
                || type == typeof(IObjectWithChangeTracking)
                || type == typeof(IObjectWithDefaultValue)
                || type == typeof(IObjectWithPropertiesReferedByName)
                || type == typeof(IObjectWithTypeProperty)
                || type == typeof(IObjectWithWritableName)
                || type == typeof(ITreeElementWithTypeHierarchyRoot)
                || type == typeof(IWatchable))
            {
                // Yields three entries in the order output parameters, callbacks, actions.
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityCallbacksCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
            }
            else if (type == typeof(IInputOrOutputParameter)
                || type == typeof(IInputParameter)
                || type == typeof(IParameter)
                || type == typeof(IReferedByName)
                || type == typeof(IReferenceableElement))
            {
                // These are the same three entries as the AbstractVariable branch, but actions
                // come before callbacks, so callers cannot assume one fixed order across types.
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield return ActivityCallbacksCollectionMetadata;
            }
            else if (type == typeof(IAction))
            {
                // Yields callbacks then actions; the branch below yields the same pair in the
                // reverse order.
                yield return ActivityCallbacksCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
            }
            else if (type == typeof(IDownloadAndOpenTarget)
                || type == typeof(IInputParametersProvider)
                || type == typeof(Variables.AbstractInputParameter))
            {
                yield return ActivityActionsCollectionMetadata;
                yield return ActivityCallbacksCollectionMetadata;
            }
            else if (type == typeof(Variables.AbstractOutputParameter))
            {
                // Yields output parameters and actions but not callbacks.
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
            }
            else if (type == typeof(Variables.ActivityOutput))
            {
                yield return ActivityOutputParametersCollectionMetadata;
            }
            else if (type == typeof(IIntermediateObject))
            {
                // This is the only branch that yields all six entries, and it begins with the
                // metadata collection taken from AbstractProcessActivity.
                yield return AbstractProcessActivity.MetadataCollectionMetadata;
                yield return EventFiltersCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityCallbacksCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
            }
            else if (type == typeof(IObjectWithMetadata))
            {
                // Yields five entries: everything the IIntermediateObject branch yields except the
                // metadata collection, with event filters moved from second to last.
                yield return AbstractNode.LinksCollectionMetadata;
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityCallbacksCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield return EventFiltersCollectionMetadata;
            }
            else
            {
                // Reached for any type not in the lists, and in that case the sequence is empty.
                // Since the iterator body runs lazily, this call happens on the first MoveNext of
                // the returned sequence, not when GetCollectionsMetadataForType itself is called.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(type);
            }
        }
    }
}
