/*
 * Picks, by exact equality on the generic type argument, an ordered set of static
 * collection-metadata entries drawn from AbstractFlow, AbstractStandaloneActionFlow and
 * AbstractTestCase, and yields them lazily as an iterator. Each branch of one long if/else-if
 * chain yields its own entries in its own order. Most branches then fall through to a shared tail
 * that adds the setup and teardown entries. Three branches end with yield break instead: the
 * IAction branch, the DataAssert/ExecuteQuery branch and the final else. Nothing is cached or
 * shared between calls.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestCaseInsideFolder: AbstractTestCase
        {
            /// <summary>
            /// The type parameter is literally named Type, so every typeof(Type) below reads the
            /// caller's generic argument and not System.Type. Being an iterator, the body runs only
            /// when the result is enumerated, and again on each fresh enumeration. Even the type
            /// check in the final else waits for enumeration.
            /// </summary>
            internal static IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsMetadata<Type>()
            {
                // Each test is exact type identity, not assignability. A subclass or implementer
                // that is not listed here matches no branch and falls into the final else, even if
                // its base type is listed.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode)
                    || typeof(Type) == typeof(ServiceStudio.Model.Argument)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery))
                {
                    // Shown is yielded before not-shown here. Control then leaves the chain and
                    // reaches the shared tail, so a match here yields four entries: shown,
                    // not-shown, setup, teardown.
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractQueryRecord)
                    || typeof(Type) == typeof(ServiceStudio.Model.Assignment)
                    || typeof(Type) == typeof(ServiceStudio.Model.AttributeReference)
                    || typeof(Type) == typeof(ServiceStudio.Model.AttributeSort)
                    || typeof(Type) == typeof(ServiceStudio.Model.DataSetOperations.AddSource)
                    || typeof(Type) == typeof(ServiceStudio.Model.DataSource)
                    || typeof(Type) == typeof(ServiceStudio.Model.Filter)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)
                    || typeof(Type) == typeof(ServiceStudio.Model.JoinCondition)
                    || typeof(Type) == typeof(ServiceStudio.Model.Links.Condition)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)
                    || typeof(Type) == typeof(ServiceStudio.Model.SimpleQueryRecord)
                    || typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter)
                    || typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter)
                    || typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter))
                {
                    // Same two entries as the first branch but in reverse order, not-shown first.
                    // This group also falls through to setup and teardown, so it yields not-shown,
                    // shown, setup, teardown.
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    // For AbstractVariable the local-variables entry comes first. It is followed
                    // by shown and not-shown, and the tail then adds setup and teardown, for five
                    // entries in all.
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget)
                    || typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractPreparationFlow)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)
                    || typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS)
                    || typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    // For this widget, content-node and input-parameter group only the shown entry
                    // comes from the branch. After the tail the result is shown, setup, teardown.
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    // IAction yields setup and teardown ahead of the shown entry, in place of the
                    // tail.
                    yield return ServiceStudio.Model.TestFlows.AbstractTestCase.SetupCollectionMetadata;
                    yield return ServiceStudio.Model.TestFlows.AbstractTestCase.TearDownCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // Needed so the shared tail is skipped. Without it, setup and teardown would
                    // be yielded a second time after shown, giving five entries with duplicates.
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only branch that yields the flow's metadata
                    // collection entry. After the three flow and local-variable entries, the tail
                    // adds setup and teardown, for six entries.
                    yield return ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)
                    || typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    // For these change-tracking, naming and watch interfaces the order is shown,
                    // not-shown, local variables. Setup and teardown follow from the tail.
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // IObjectWithDefaultValue gets local variables and shown, but not the
                    // not-shown entry. With the tail that makes four entries.
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // IObjectWithTypeProperty starts with the not-shown entry, then local
                    // variables, then shown. The tail adds setup and teardown.
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.TestNodes.DataAssert)
                    || typeof(Type) == typeof(ServiceStudio.Model.TestNodes.ExecuteQuery))
                {
                    // DataAssert and ExecuteQuery yield only the not-shown entry. The yield break
                    // below stops them from also picking up setup and teardown.
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else
                {
                    // For any type not matched above, this method yields nothing itself. It only
                    // hands typeof(Type) to the shared check on AbstractObject and then stops.
                    // Because this is an iterator, that check happens only once the caller starts
                    // enumerating, not at the call site.
                    ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    yield break;
                }

                // Shared tail reached by every branch that does not end in yield break. For
                // example, a call with AbstractNode yields shown, not-shown, then these two. A
                // call with DataAssert never gets here.
                yield return ServiceStudio.Model.TestFlows.AbstractTestCase.SetupCollectionMetadata;
                yield return ServiceStudio.Model.TestFlows.AbstractTestCase.TearDownCollectionMetadata;
            }
        }
    }
}
