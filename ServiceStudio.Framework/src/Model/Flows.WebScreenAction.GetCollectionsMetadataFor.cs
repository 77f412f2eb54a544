/*
 * Builds a validity expression for a web screen action and maps an element type to the collection
 * metadata entries that apply to it. CreateIsValidExpressionFor takes the generic per-flow checks
 * and joins them with conjunctions into one expression. GetCollectionsMetadataFor is an iterator.
 * It compares the type argument against fixed groups of model types, and each group yields its own
 * ordered mix of node, local variable, input parameter, output parameter and metadata collections,
 * then stops. A type that matches no group yields nothing and is handed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using System.Linq;
using System.Security.Cryptography;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using IParameter = ServiceStudio.Model.Interfaces.IParameter;
namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class WebScreenAction : AbstractScreenActionFlow, BridaNia.Model.UI.Web.IScreenAction, IExecutableWebDestinationWithNoOutputs
        {
            /// <summary>
            /// Hides the inherited member of the same signature. The objectWithMetadata argument
            /// does not affect the result; only the flow's generic check elements do.
            /// </summary>
            internal new static AbstractExpression CreateIsValidExpressionFor(IObjectWithMetadata objectWithMetadata,
                AbstractFlow flow)
            {
                // Each element is one validity condition from the shared generic builder, and all
                // of them must hold together.
                var expressionElements = GenericCreateIsValidExpressionFor(flow);
    
                // A left fold seeded with null. For elements A, B and C the calls are
                // BuildAggregateExpression(null, A), then (r1, B), then (r2, C), so the first call
                // always receives a null aggregate. With no elements, LINQ's Aggregate returns the
                // seed, and the method returns null.
                AbstractExpression isValidExpression =
                    expressionElements.Aggregate<AbstractExpression, AbstractExpression>(null,
                        (aggExpr, element) => AbstractExpression.BuildAggregateExpression(aggExpr, element,
                            BinaryOperator.Conjunction));
    
                return isValidExpression;
            }

            /// <summary>
            /// The type parameter is named Type, which hides System.Type inside this method, so
            /// typeof(Type) is the caller's type argument. Matching uses exact type identity, not
            /// assignability, so a subclass of a listed type does not fall into its base's group.
            /// The body is deferred: nothing below runs until the sequence is enumerated. The
            /// groups are checked in source order and the first match wins.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<Type>()
            {
                // Every check below compares against this value with ==, which is reference
                // equality on the runtime type objects.
                var type = typeof(Type);

                // Types in this group may sit in either node collection. Shown-tree nodes are
                // yielded before not-shown ones.
                if (type == typeof(AbstractNode) ||
                    type == typeof(Argument) ||
                    type == typeof(Interfaces.IDownloadAndOpenTarget) ||
                    type == typeof(Interfaces.IInputParametersConsumer) ||
                    type == typeof(Interfaces.IInputParametersProvider) ||
                    type == typeof(Interfaces.IObjectWithLicensedCache) ||
                    type == typeof(Interfaces.IObjectWithTypeConversions) ||
                    type == typeof(Interfaces.IRefreshQueryTarget) ||
                    type == typeof(Interfaces.ITestableObject) ||
                    type == typeof(Interfaces.ITypeSuggestionsProvider) ||
                    type == typeof(Nodes.AbstractDataSet) ||
                    type == typeof(Nodes.AbstractQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Stops enumeration, so no later group and no fallback call runs for a matched
                    // type.
                    yield break;
                }

                // Same two node collections as the first group, but in the reverse order:
                // not-shown nodes come first.
                if (type == typeof(AbstractQueryRecord) ||
                    type == typeof(Assignment) ||
                    type == typeof(AttributeReference) ||
                    type == typeof(AttributeSort) ||
                    type == typeof(DataSetOperations.AddSource) ||
                    type == typeof(DataSource) ||
                    type == typeof(Filter) ||
                    type == typeof(Interfaces.IDestination) ||
                    type == typeof(Interfaces.IObjectWithCalculatedName) ||
                    type == typeof(Interfaces.IObjectWithDestinationProperty) ||
                    type == typeof(Interfaces.IObjectWithWritableLabel) ||
                    type == typeof(Interfaces.ITableOperation) ||
                    type == typeof(JoinCondition) ||
                    type == typeof(Links.Condition) ||
                    type == typeof(Nodes.AbstractExecuteAction) ||
                    type == typeof(Nodes.AbstractGoToDestinationNode) ||
                    type == typeof(Nodes.AdvancedQuery) ||
                    type == typeof(Nodes.Assign) ||
                    type == typeof(Nodes.Comment) ||
                    type == typeof(Nodes.DataSet) ||
                    type == typeof(Nodes.End) ||
                    type == typeof(Nodes.ErrorHandler) ||
                    type == typeof(Nodes.ExcelToRecordList) ||
                    type == typeof(Nodes.ForEach) ||
                    type == typeof(Nodes.If) ||
                    type == typeof(Nodes.JSONDeserialize) ||
                    type == typeof(Nodes.JSONSerialize) ||
                    type == typeof(Nodes.QueueInteractiveSMS) ||
                    type == typeof(Nodes.RaiseError) ||
                    type == typeof(Nodes.RecordListToExcel) ||
                    type == typeof(Nodes.SimpleQuery) ||
                    type == typeof(Nodes.Start) ||
                    type == typeof(Nodes.Switch) ||
                    type == typeof(SimpleQueryRecord) ||
                    type == typeof(Variables.AbstractQueryParameter) ||
                    type == typeof(Variables.AdvancedQueryParameter) ||
                    type == typeof(Variables.SimpleQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Widgets, content nodes and similar types only get the shown-tree node
                // collection.
                if (type == typeof(AbstractWidget) ||
                    type == typeof(Flows.AbstractPreparationFlow) ||
                    type == typeof(Interfaces.IAction) ||
                    type == typeof(Interfaces.ICompositeWidget) ||
                    type == typeof(Interfaces.IHtmlElementWidget) ||
                    type == typeof(Interfaces.IIfWidget) ||
                    type == typeof(Interfaces.IInlineExpressionWidget) ||
                    type == typeof(Interfaces.INodeWithFlowInNameUsedInReference) ||
                    type == typeof(Interfaces.IRecordCompositeWidget) ||
                    type == typeof(Interfaces.IRecordListCompositeWidget) ||
                    type == typeof(Interfaces.IWidget) ||
                    type == typeof(Nodes.AbstractContentNode) ||
                    type == typeof(Nodes.AbstractSMSContentNode) ||
                    type == typeof(Nodes.AbstractWebContentNode) ||
                    type == typeof(Nodes.AbstractWebInteractiveContentNode) ||
                    type == typeof(Nodes.QueueBulkSMS))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // These node kinds only get the not-shown node collection.
                if (type == typeof(Nodes.AjaxRefresh) ||
                    type == typeof(Nodes.Download) ||
                    type == typeof(Nodes.RefreshQuery) ||
                    type == typeof(Nodes.WebDestination) ||
                    type == typeof(NRNodes.TriggerEvent))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Variables can be in any of the five collections. Local variables are yielded
                // first, then inputs, outputs and both node collections.
                if (type == typeof(AbstractVariable))
                {
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Parameter interfaces skip local variables. Inputs come before outputs, followed
                // by the node collections.
                if (type == typeof(Interfaces.IInputOrOutputParameter) ||
                    type == typeof(Interfaces.IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Input-only parameter interface: output parameters are left out, unlike the group
                // above.
                if (type == typeof(Interfaces.IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The only group that yields MetadataCollectionMetadata, and it is yielded first,
                // ahead of the same five collections used for AbstractVariable.
                if (type == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // General-purpose interfaces match every collection. The node collections are
                // yielded before variables and parameters, the reverse of the AbstractVariable
                // order.
                if (type == typeof(Interfaces.IObjectWithChangeTracking) ||
                    type == typeof(Interfaces.IObjectWithMetadata) ||
                    type == typeof(Interfaces.IObjectWithPropertiesReferedByName) ||
                    type == typeof(Interfaces.IObjectWithWritableName) ||
                    type == typeof(Interfaces.IReferedByName) ||
                    type == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot) ||
                    type == typeof(Interfaces.IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // Like AbstractVariable, but without the not-shown node collection: four entries
                // in total.
                if (type == typeof(Interfaces.IObjectWithDefaultValue))
                {
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // All five collections. The not-shown nodes come first, and the shown nodes come
                // last.
                if (type == typeof(Interfaces.IObjectWithTypeProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Output parameters and both node collections. Local variables and input
                // parameters are left out.
                if (type == typeof(Interfaces.IReferenceableElement))
                {
                    yield return OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Concrete input parameters: the input parameter collection plus shown-tree nodes
                // only.
                if (type == typeof(Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Concrete output parameters yield a single collection.
                if (type == typeof(Variables.AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // Reached only when no group matched. Because the method is an iterator, this call
                // runs during enumeration, not when GetCollectionsMetadataFor is called. If it
                // returns normally, the sequence ends empty.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
