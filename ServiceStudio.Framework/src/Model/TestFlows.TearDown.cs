/*
 * Maps a type argument to an ordered sequence of collection metadata values for the TearDown test
 * flow. The single iterator method compares the type argument by exact equality against a fixed
 * list of node, query, variable, widget and interface types. The first branch that matches yields
 * between one and four of the shared metadata members, in an order fixed by that branch, and then
 * stops. A type that matches no branch falls through to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing of its own.
 * Because the method is an iterator, none of these checks runs until a caller starts enumerating
 * the result.
 */
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TearDown : AbstractTestFlow
        {
            /// <summary>
            /// Returns the collection metadata for the exact type passed as Type, in enumeration
            /// order. Here Type is the generic parameter, so typeof(Type) is the type argument
            /// itself, not System.Type. Matching uses ==, so a class deriving from AbstractNode, or
            /// a class implementing IAction, does not reach those branches. It gets only the branch
            /// for its own exact type, or none. The comparisons and the fallback call run on the
            /// first MoveNext, not at the call, and run again on each new enumeration.
            /// </summary>
            private static IEnumerable<CollectionMetadata> GatherCollectionMetadata<Type>()
            {
                // AbstractNode yields shown nodes first, then nodes not shown. Every branch ends
                // with yield break, so a matched type stops there and never reaches the fallback
                // call below. Without it, a recognised type would run that call after yielding its
                // items.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractQueryRecord yields the same two collections in reverse order, not-shown
                // first. The order is part of the result, so a caller that takes the first item or
                // stops early gets a different collection here than for AbstractNode.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractVariable is one of two branches, with IObjectWithDefaultValue, that
                // start with LocalVariablesCollectionMetadata. It then adds the shown and
                // not-shown node collections, three items in all.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractWidget yields a single item, the shown-nodes collection. The not-shown
                // collection is never yielded for this exact type.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Argument yields shown, then not shown.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // From Assignment through Filter, each branch yields not shown first, then shown.
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Only the exact type DataSetOperations.AddSource matches here. The qualified name
                // selects that one type and nothing else under DataSetOperations.
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(DataSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Filter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Flows.AbstractPreparationFlow, IAction and ICompositeWidget each yield only the
                // shown-nodes collection.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Interfaces match the same way as classes. Only a type argument that is exactly
                // IAction takes this branch, so GatherCollectionMetadata<SomeClass> for a class
                // implementing IAction goes on to the later checks.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IDestination yields not shown, then shown.
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IDownloadAndOpenTarget yields shown, then not shown.
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IHtmlElementWidget, IIfWidget and IInlineExpressionWidget each yield only the
                // shown-nodes collection.
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // From IInputOrOutputParameter through IInputParametersProvider, each branch
                // yields shown, then not shown, and never the local-variables collection.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IInputParameter has its own branch, separate from IInputOrOutputParameter and
                // from Variables.AbstractInputParameter. The latter yields only the shown
                // collection, so the exact type argument decides whether the not-shown collection
                // is included.
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IIntermediateObject is the only branch that yields MetadataCollectionMetadata
                // and the only one with four items. It yields metadata first, then shown, then not
                // shown, with local variables last.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                // INodeWithFlowInNameUsedInReference yields the shown collection only.
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithCalculatedName yields not shown, then shown.
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithChangeTracking yields shown, not shown, then local variables.
                // IObjectWithMetadata, IObjectWithPropertiesReferedByName,
                // IObjectWithWritableName, IReferedByName, ITreeElementWithTypeHierarchyRoot and
                // IWatchable share this three-item order.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                // IObjectWithDefaultValue yields local variables, then shown nodes. Of the
                // branches that include local variables, it is the only one that leaves out the
                // not-shown collection.
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithDestinationProperty yields not shown, then shown.
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithLicensedCache yields shown, then not shown.
                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                // IObjectWithTypeConversions yields shown, then not shown.
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithTypeProperty is the only branch that places local variables between
                // the two node collections. Its order is not shown, local variables, shown.
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithWritableLabel yields not shown, then shown. IObjectWithWritableName
                // below starts with shown and adds local variables after both node collections.
                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                // IParameter yields shown, then not shown.
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IRecordCompositeWidget and IRecordListCompositeWidget each yield the shown
                // collection only.
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                // IReferenceableElement and IRefreshQueryTarget each yield shown, then not shown.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // ITableOperation yields not shown, then shown.
                if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // ITestableObject and ITypeSuggestionsProvider each yield shown, then not shown.
                if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                // IWidget yields only the shown collection, like AbstractWidget. The two are still
                // matched separately.
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // JoinCondition and Links.Condition each yield not shown, then shown.
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.AbstractContentNode yields only the shown collection. The SMS, web and
                // web-interactive content node types below do the same.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.AbstractDataSet yields shown, then not shown, while Nodes.DataSet further
                // down yields not shown, then shown. Because matching is exact, the two never
                // share a branch.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.AbstractExecuteAction and Nodes.AbstractGoToDestinationNode each yield not
                // shown, then shown.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.AbstractQuery yields shown, then not shown. For example,
                // GatherCollectionMetadata<Nodes.AbstractQuery>() yields
                // NodesShownInESpaceTreeCollectionMetadata and then
                // NodesNotShownInESpaceTreeCollectionMetadata.
                // GatherCollectionMetadata<Nodes.AdvancedQuery>() skips this branch and reaches
                // the AdvancedQuery check, which yields the same two in the opposite order.
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // From Nodes.AdvancedQuery through Nodes.JSONSerialize, every node branch yields
                // not shown, then shown.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.QueueBulkSMS yields only the shown collection. Nodes.QueueInteractiveSMS
                // just after it yields both collections, not shown first.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.RaiseError, Nodes.RecordListToExcel, Nodes.SimpleQuery, Nodes.Start and
                // Nodes.Switch each yield not shown, then shown.
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // SimpleQueryRecord yields not shown, then shown, the same order as
                // AbstractQueryRecord.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Variables.AbstractInputParameter yields only the shown collection, unlike
                // IInputParameter above.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Variables.AbstractQueryParameter, Variables.AdvancedQueryParameter and
                // Variables.SimpleQueryParameter each yield not shown, then shown.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Reached only when the type argument matched none of the branches above. No item
                // is yielded here, so if this call returns normally the caller receives an empty
                // sequence. The call runs during enumeration, not when GatherCollectionMetadata is
                // invoked.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
