/*
 * Maps a compile-time type argument to a lazily produced sequence of collection metadata entries
 * for a Decision, one entry for each collection that can hold elements of that type. It walks a
 * long chain of exact `typeof` equality tests. The first test that matches yields a fixed list of
 * one to four entries, in a fixed order. Every entry is a static member of AbstractFlow or
 * AbstractStandaloneActionFlow, so repeated calls and all type arguments share the same metadata
 * objects. A type argument that matches no test is handed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and the method yields nothing for
 * it. Because the method is an iterator, none of this runs until the returned sequence is
 * enumerated.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class Decision : AbstractActivityNodeAction
        {
/// <summary>Get an IEnumerable of <see cref="CollectionMetadata" /> for the collections that can hold elements of type <typeparamref name="Type"/> (its' lazy) </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
            {
                // Each test compares the caller's exact type argument with a single type, so only
                // an identical type matches. A class derived from AbstractNode does not enter this
                // branch unless that class is listed itself. Neither does a class that implements
                // one of the listed interfaces. Because Type is the method's own type parameter,
                // typeof(Type) here names the caller's type argument, not System.Type. The chain
                // is evaluated from the top on every new enumeration, not once per call.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // For AbstractNode the shown-in-tree collection comes first. A consumer that
                    // reads only the first element gets NodesShownInESpaceTreeCollectionMetadata
                    // here, whereas for AbstractQueryRecord just below it would get the other node
                    // collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    // These are the same two entries as the AbstractNode branch, in reverse order.
                    // Within a branch, the order of the yield statements is exactly the order the
                    // caller sees, so swapping two lines changes what a consumer that stops after
                    // one element receives.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Among the branches outside the Interfaces namespace, only AbstractVariable
                    // also offers the local variables collection. That collection is yielded
                    // before both node collections, giving three elements in all.
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // AbstractWidget gets a single entry, so enumeration ends after the
                    // shown-in-tree node collection and the not-shown collection is never offered.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Argument yields the shown-in-tree collection first. So do the parameter
                    // interfaces IInputOrOutputParameter, IInputParameter and IParameter further
                    // down.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    // Assignment, AttributeReference, AttributeSort, DataSetOperations.AddSource,
                    // DataSource and Filter all yield the not-shown collection first and the shown
                    // one second. Changing the order in one of these branches alone makes its
                    // first element differ from the others'.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    // The test uses the nested name DataSetOperations.AddSource. A type with the
                    // same simple name in another scope is a different type and would not match
                    // here.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractPreparationFlow))
                {
                    // AbstractPreparationFlow yields only the shown-in-tree collection, the same
                    // single-entry result as the widget types.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IAction))
                {
                    // From here the Interfaces types are tested one by one. As with classes, only
                    // the interface type itself matches, so a class that implements IAction falls
                    // through to the final else unless that class is listed by name.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ICompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IDestination))
                {
                    // IDestination yields the not-shown collection before the shown one. The
                    // neighbouring IDownloadAndOpenTarget below uses the opposite order.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
                {
                    // IDownloadAndOpenTarget yields the shown-in-tree collection first. The
                    // input-parameter interfaces that follow do the same.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIfWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only case that yields
                    // AbstractFlow.MetadataCollectionMetadata, and that entry comes first. With
                    // four entries this is the longest sequence the method produces: metadata,
                    // local variables, shown, then not shown.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
                {
                    // IObjectWithChangeTracking puts the local variables collection last, after
                    // both node collections. AbstractVariable put it first. The same three-element
                    // order (shown, not shown, local variables) is used by IObjectWithMetadata,
                    // IObjectWithPropertiesReferedByName, IObjectWithWritableName, IReferedByName,
                    // ITreeElementWithTypeHierarchyRoot and IWatchable.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
                {
                    // IObjectWithDefaultValue yields the local variables collection and the
                    // shown-in-tree collection, two elements in all. It never yields the not-shown
                    // collection.
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache))
                {
                    // IObjectWithLicensedCache offers only the two node collections, with the
                    // shown one first, and never the local variables collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
                {
                    // IObjectWithTypeProperty places local variables between the two node
                    // collections, giving the order not-shown, local variables, shown.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget))
                {
                    // IRecordCompositeWidget and IRecordListCompositeWidget each yield only the
                    // shown-in-tree collection. So do ICompositeWidget, IHtmlElementWidget,
                    // IIfWidget, IInlineExpressionWidget and IWidget.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITableOperation))
                {
                    // ITableOperation yields the not-shown collection first. ITestableObject just
                    // below yields the shown one first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITestableObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    // IWidget yields a single entry, the same as AbstractWidget, even though the
                    // tests treat them as unrelated types.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    // JoinCondition and Links.Condition yield the not-shown collection first.
                    // Links.Condition is told apart from any other Condition type only by its
                    // qualifying name.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // AbstractContentNode, AbstractSMSContentNode, AbstractWebContentNode and
                    // AbstractWebInteractiveContentNode from Nodes each yield only the
                    // shown-in-tree collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    // AbstractDataSet and AbstractQuery yield the shown collection first. The
                    // concrete Nodes.DataSet, AdvancedQuery and SimpleQuery further down yield the
                    // not-shown collection first. Because matching is exact, a derived type never
                    // inherits the order of a base type's branch.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    // Nodes.Assign has its own branch, separate from Assignment above, although
                    // both yield the same two entries in the same order.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    // Most concrete node types from here on, such as End, ErrorHandler, ForEach,
                    // If, RaiseError, Start and Switch, yield the not-shown collection first and
                    // the shown one second.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Outcome))
                {
                    // Nodes.Outcome is the only case whose sequence holds the not-shown collection
                    // alone, without the shown-in-tree one.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // QueueBulkSMS yields only the shown-in-tree collection. QueueInteractiveSMS
                    // below yields both collections, with not-shown first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Variables.AbstractInputParameter yields only the shown-in-tree collection.
                    // The query parameter types after it yield both collections, not-shown first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // Any type argument not listed above reaches this call as typeof(Type), and
                    // the method yields no element for it. If the call returns normally, the
                    // caller receives an empty sequence. Because the method is an iterator, the
                    // call runs when enumeration first advances, not when
                    // GetCollectionsMetadataForType is called. Any exception it raises therefore
                    // surfaces inside the caller's foreach or the enumerating LINQ operator. Each
                    // new enumeration makes the call again.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
