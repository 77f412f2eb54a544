/*
 * Maps a requested element type to the ordered collection descriptors of a QueueSMSPreparation
 * flow that a search for that type should visit. GetDependencies is a C# iterator, so calling it
 * builds a lazy sequence, and the chain of typeof comparisons runs only when a caller starts
 * enumerating it. A matching branch yields one, two or three CollectionMetadata values taken from
 * static members of AbstractFlow and then stops. The yield order is the search order the caller
 * follows. A type with no branch yields nothing, and enumeration ends after the type is passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class QueueSMSPreparation : AbstractSMSPreparationFlow
        {
            /// <summary>Returns the collections of this flow that can hold elements of the type specified in parameter <c>Type</c>.</summary>
            /// <param name="elementQueryCriterium">An instance of <see cref="Current.ElementQueryCriterium" /> that defines search criterias for the query.</param>
            /// <typeparam name="Type">Type of the elements looked for. Handled values are <c>AbstractNode</c>, <c>AbstractQueryRecord</c>, <c>AbstractVariable</c>, <c>AbstractWidget</c>, <c>Argument</c>, <c>Assignment</c>, <c>AttributeReference</c>, <c>AttributeSort</c>, <c>DataSetOperations.AddSource</c>, <c>DataSource</c>, <c>Filter</c>, <c>Flows.AbstractPreparationFlow</c>, <c>ServiceStudio.Model.Interfaces.IAction</c>, <c>ServiceStudio.Model.Interfaces.ICompositeWidget</c>, <c>ServiceStudio.Model.Interfaces.IDestination</c>, <c>ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget</c>, <c>ServiceStudio.Model.Interfaces.IHtmlElementWidget</c>, <c>ServiceStudio.Model.Interfaces.IIfWidget</c>, <c>ServiceStudio.Model.Interfaces.IInlineExpressionWidget</c>, <c>ServiceStudio.Model.Interfaces.IInputOrOutputParameter</c>, <c>ServiceStudio.Model.Interfaces.IInputParameter</c>, <c>ServiceStudio.Model.Interfaces.IInputParametersConsumer</c>, <c>ServiceStudio.Model.Interfaces.IInputParametersProvider</c>, <c>ServiceStudio.Model.Interfaces.IIntermediateObject</c>, <c>ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference</c>, <c>ServiceStudio.Model.Interfaces.IObjectWithCalculatedName</c>, <c>ServiceStudio.Model.Interfaces.IObjectWithChangeTracking</c>, <c>ServiceStudio.Model.Interfaces.IObjectWithDefaultValue</c>, <c>ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty</c>, <c>ServiceStudio.Model.Interfaces.IObjectWithLicensedCache</c>, <c>ServiceStudio.Model.Interfaces.IObjectWithMetadata</c>, <c>ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName</c>, <c>ServiceStudio.Model.Interfaces.IObjectWithTypeConversions</c>, <c>ServiceStudio.Model.Interfaces.IObjectWithTypeProperty</c>, <c>ServiceStudio.Model.Interfaces.IObjectWithWritableLabel</c>, <c>ServiceStudio.Model.Interfaces.IObjectWithWritableName</c>, <c>ServiceStudio.Model.Interfaces.IParameter</c>, <c>ServiceStudio.Model.Interfaces.IRecordCompositeWidget</c>, <c>ServiceStudio.Model.Interfaces.IRecordListCompositeWidget</c>, <c>ServiceStudio.Model.Interfaces.IReferedByName</c>, <c>ServiceStudio.Model.Interfaces.IReferenceableElement</c>, <c>ServiceStudio.Model.Interfaces.IRefreshQueryTarget</c>, <c>ServiceStudio.Model.Interfaces.ITableOperation</c>, <c>ServiceStudio.Model.Interfaces.ITestableObject</c>, <c>ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot</c>, <c>ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider</c>, <c>ServiceStudio.Model.Interfaces.IWatchable</c>, <c>ServiceStudio.Model.Interfaces.IWidget</c>, <c>JoinCondition</c>, <c>Links.Condition</c>, <c>Nodes.AbstractContentNode</c>, <c>Nodes.AbstractDataSet</c>, <c>Nodes.AbstractExecuteAction</c>, <c>Nodes.AbstractGoToDestinationNode</c>, <c>Nodes.AbstractQuery</c>, <c>Nodes.AbstractSMSContentNode</c>, <c>Nodes.AbstractWebContentNode</c>, <c>Nodes.AbstractWebInteractiveContentNode</c>, <c>Nodes.AdvancedQuery</c>, <c>Nodes.Assign</c>, <c>Nodes.Comment</c>, <c>Nodes.DataSet</c>, <c>Nodes.End</c>, <c>Nodes.ErrorHandler</c>, <c>Nodes.ExcelToRecordList</c>, <c>Nodes.ForEach</c>, <c>Nodes.If</c>, <c>Nodes.JSONDeserialize</c>, <c>Nodes.JSONSerialize</c>, <c>Nodes.QueueBulkSMS</c>, <c>Nodes.QueueInteractiveSMS</c>, <c>Nodes.RaiseError</c>, <c>Nodes.RecordListToExcel</c>, <c>Nodes.SimpleQuery</c>, <c>Nodes.Start</c>, <c>Nodes.Switch</c>, <c>SimpleQueryRecord</c>, <c>Variables.AbstractInputParameter</c>, <c>Variables.AbstractQueryParameter</c>, <c>Variables.AdvancedQueryParameter</c>, <c>Variables.SimpleQueryParameter</c>.</typeparam>
            /// <returns>The metadata of each collection to search, in search order; empty for a type that is not handled.</returns>
            public override IEnumerable<CollectionMetadata> GetDependencies<Type>(Current.ElementQueryCriterium elementQueryCriterium)
            {
                // Matching uses exact equality of Type objects, not assignability, so a class
                // derived from AbstractNode that has no branch of its own does not match here and
                // runs through every check to the final call. At most one branch can match a given
                // Type. The order of the if blocks therefore never changes the result, only how
                // many comparisons run before the match. Each enumeration of the returned sequence
                // repeats these comparisons from the top.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Within a branch, the order of the yields is the search order. For
                    // AbstractNode the shown-in-tree collection comes first, so a caller that
                    // stops at its first hit, for example with First or Any, never advances the
                    // iterator to the second yield when the shown collection already satisfies it.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Every branch ends with yield break so that enumeration stops here. Without
                    // it, control would continue through the remaining comparisons, and a handled
                    // type would also reach the type check at the bottom of the method.
                    yield break;
                }

                // AbstractQueryRecord reverses the order used for AbstractNode: the not-shown
                // collection is offered first and the shown one second. Both collections are still
                // returned, so only callers that stop early see a difference.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractVariable uses the same shown-then-not-shown order as AbstractNode and
                // Argument.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractWidget is one of the single-collection cases. Only the shown-in-tree
                // collection is yielded, so a search for this type never visits the not-shown
                // collection. The same single yield appears for the widget interfaces further
                // down, such as ICompositeWidget, IHtmlElementWidget and IWidget.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // For Argument the sequence has exactly two items. Enumerating it with ToList, for
                // example, gives NodesShownInESpaceTreeCollectionMetadata at index 0 and
                // NodesNotShownInESpaceTreeCollectionMetadata at index 1.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Assignment, AttributeReference, AttributeSort, DataSetOperations.AddSource,
                // DataSource and Filter all share the not-shown-then-shown order, the reverse of
                // Argument just above.
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The comparison is against the nested type DataSetOperations.AddSource. A
                // different type that merely shares the simple name AddSource would not match this
                // branch.
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(DataSource))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Filter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This branch is taken only when Flows.AbstractPreparationFlow itself is the type
                // argument. A request for QueueSMSPreparation, which has no branch of its own,
                // runs through to the final check instead of landing here.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Interface branches compare against the interface type itself, so
                // GetDependencies<IAction> matches here. Passing a class that implements IAction
                // does not match, because no assignability test is made.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IDestination is the first interface branch with two collections, and it puts the
                // not-shown collection first. The IDownloadAndOpenTarget branch just after it, and
                // the input-parameter interfaces below, start with the shown collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IInputOrOutputParameter, IInputParameter, IInputParametersConsumer and
                // IInputParametersProvider all yield the shown collection first and the not-shown
                // collection second.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IIntermediateObject is the only branch that yields three descriptors, and the
                // only one that includes MetadataCollectionMetadata, which is searched before both
                // node collections. For example, enumerating GetDependencies<IIntermediateObject>
                // gives MetadataCollectionMetadata, then NodesShownInESpaceTreeCollectionMetadata,
                // then NodesNotShownInESpaceTreeCollectionMetadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // INodeWithFlowInNameUsedInReference is limited to the shown-in-tree collection,
                // like the widget interfaces around it.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The IObjectWith interfaces do not share one order. IObjectWithCalculatedName
                // starts with the not-shown collection, while IObjectWithChangeTracking right
                // after it starts with the shown one. Check each branch on its own before relying
                // on the order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithDefaultValue is the only IObjectWith interface whose branch yields
                // just the shown collection. All the others in this group return both node
                // collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithLicensedCache, IObjectWithMetadata,
                // IObjectWithPropertiesReferedByName and IObjectWithTypeConversions all list the
                // shown collection first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Despite its name, IObjectWithMetadata yields only the two node collections.
                // MetadataCollectionMetadata is returned by the IIntermediateObject branch alone.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithTypeProperty and IObjectWithWritableLabel search the not-shown
                // collection first. IObjectWithWritableName, after them, goes back to shown first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IRecordCompositeWidget and IRecordListCompositeWidget each yield one descriptor,
                // the shown-in-tree collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IReferedByName, IReferenceableElement and IRefreshQueryTarget yield the shown
                // collection and then the not-shown one.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // ITableOperation breaks the run of shown-first interface branches by listing the
                // not-shown collection first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // ITestableObject, ITreeElementWithTypeHierarchyRoot, ITypeSuggestionsProvider and
                // IWatchable all return shown first, then not-shown.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IWidget gets the same single shown collection as AbstractWidget, so searching by
                // the interface or by that class visits the same collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // JoinCondition and Links.Condition both list the not-shown collection first.
                // Links.Condition is matched by its qualified nested name, not by the simple name
                // Condition.
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.AbstractContentNode, Nodes.AbstractSMSContentNode,
                // Nodes.AbstractWebContentNode and Nodes.AbstractWebInteractiveContentNode each
                // yield only the shown collection.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.AbstractDataSet lists the shown collection first, while the Nodes.DataSet
                // branch further down lists the not-shown one first. The two types get the same
                // collections in opposite order.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.AbstractExecuteAction and Nodes.AbstractGoToDestinationNode search the
                // not-shown collection before the shown one.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.AbstractQuery is shown first, yet Nodes.AdvancedQuery and
                // Nodes.SimpleQuery below are not-shown first. A caller that stops at the first
                // hit may therefore search a different collection first depending on which of
                // these types it asks for.
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // From Nodes.AdvancedQuery through Nodes.Switch, every node type branch yields the
                // not-shown collection and then the shown one, except Nodes.QueueBulkSMS, which
                // yields only the shown one.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The opposite order to the Nodes.AbstractDataSet branch above; a caller that
                // stops at the first hit searches the not-shown collection first here.
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.QueueBulkSMS is limited to the shown collection.
                // Nodes.QueueInteractiveSMS, just below, returns both collections, not-shown
                // first.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // SimpleQueryRecord uses the same not-shown-then-shown order as
                // AbstractQueryRecord near the top.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Variables.AbstractInputParameter yields only the shown collection, whereas the
                // IInputParameter interface branch yields both. Asking by the interface or by this
                // type therefore searches different collections.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Variables.AbstractQueryParameter, Variables.AdvancedQueryParameter and
                // Variables.SimpleQueryParameter all yield not-shown first, then shown.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This is the last handled type. Its yield break keeps a match from reaching the
                // check below.
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This line is reached only when no branch matched, because every branch above
                // ends with yield break. Since the method is an iterator, the call runs during the
                // caller's first MoveNext, not when GetDependencies is called, and any exception
                // it raises surfaces from enumeration. If it returns normally, the sequence ends
                // with no items.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
