/*
 * For a type argument, returns the metadata of the collections in this TearDown flow that may hold
 * children of that type. It tests `typeof(Type)` against a fixed list of node, widget, parameter
 * and interface types, one after another. The first exact match yields a set list of one to four
 * collection metadata objects, then stops. `NodesShownInESpaceTreeCollectionMetadata` appears in
 * every list. `NodesNotShownInESpaceTreeCollectionMetadata`,
 * `AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata` and `MetadataCollectionMetadata`
 * are added for some types, and the order changes from type to type. When no test matches, the
 * type goes to `CheckIfTypeIsInTypesForESpaceElementSelector` and nothing is yielded. As an
 * iterator, none of this runs until the result is enumerated.
 */
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using Switch = ServiceStudio.Model.Nodes.Switch;

#pragma warning disable S1117 // Local variables should not shadow class fields
#pragma warning disable S3776 // Cognitive Complexity of methods should not be too high

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TearDown : AbstractTestFlow
        {
            /// <summary>
            /// The debugger treats this method as non-user code, so stepping with Just My Code
            /// passes over it. Because the body is an iterator, the type tests run on the first
            /// `MoveNext`, not when the method is called.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each test uses exact `Type` equality, not assignability. A class that derives
                // from `AbstractNode` or implements a listed interface, but is not listed itself,
                // matches none of the tests and ends in the final fallback call.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // For `AbstractNode`, the collection shown in the eSpace tree comes first and
                    // the hidden one second. This order is the reverse of the
                    // `AbstractQueryRecord` branch below.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // Ending here matters. The type argument is fixed, so every later test would
                    // fail, and control would otherwise fall through to the fallback check at the
                    // end, even for a type that was handled.
                    yield break;
                }
                // Same two collections as `AbstractNode`, in the opposite order: the not-shown
                // collection is yielded first.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables are the only case so far that also searches the standalone action
                // flow's local variables collection. It is yielded before both node collections,
                // giving three items in all.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widgets are looked for only among nodes shown in the eSpace tree. The
                // enumeration yields exactly one item.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Arguments search both node collections, with the shown collection first.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // `Assignment`, `AttributeReference`, `AttributeSort`,
                // `DataSetOperations.AddSource`, `DataSource` and `Filter` below all yield the
                // not-shown collection first, then the shown one.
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
                // The type is written with its enclosing name, so only the `AddSource` nested in
                // `DataSetOperations` matches this test.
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
                // Preparation flows are searched for only in the shown collection.
                if (typeof(Type) == typeof(AbstractPreparationFlow))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Interface tests match only when the interface itself is the type argument. For
                // example, `GetCollectionsThatMayHaveChildrenOfType<IAction>()` yields one item
                // here, but a concrete class implementing `IAction` does not reach this branch.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // `ICompositeWidget` follows the widget pattern: the shown collection only.
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Destinations search both node collections, with the hidden collection first.
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Download-and-open targets yield the shown collection before the not-shown one.
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // `IHtmlElementWidget`, `IIfWidget` and `IInlineExpressionWidget` each yield the
                // single shown collection, like the other widget types.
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
                // `IInputOrOutputParameter`, `IInputParameter`, `IInputParametersConsumer` and
                // `IInputParametersProvider` all yield the shown collection, then the not-shown
                // one.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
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
                // `IIntermediateObject` is the only type whose list includes
                // `MetadataCollectionMetadata`. It yields four items in all: metadata, shown
                // nodes, not-shown nodes, and local variables last.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // `INodeWithFlowInNameUsedInReference` is searched for in the shown collection
                // only.
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with calculated names yield the not-shown collection before the shown
                // one.
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Change-tracked objects may sit in either node collection or among local
                // variables, so three items are yielded with local variables last.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Default-value objects yield local variables and then shown nodes. The not-shown
                // node collection is left out, so only two items come back.
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with a destination property: not-shown collection first, then shown.
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // `IObjectWithLicensedCache` yields shown then not-shown nodes. It does not
                // include local variables.
                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // `IObjectWithMetadata` yields both node collections and then local variables. It
                // does not include `MetadataCollectionMetadata`, which only the
                // `IIntermediateObject` branch yields.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Objects with properties referred to by name yield the same three collections in
                // the same order as the change-tracking branch.
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Type-conversion objects search the two node collections, shown first.
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Here local variables come between the two node collections: not-shown, local
                // variables, then shown. No other branch places them in the middle.
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Writable-label objects: not-shown then shown; writable names below also add
                // local variables.
                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Writable names yield shown nodes, not-shown nodes and local variables, in that
                // order.
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // `IParameter` yields the two node collections, shown first, without local
                // variables.
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The record and record-list composite widget interfaces each yield only the shown
                // collection.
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
                // `IReferedByName` uses the three-item order ending in local variables.
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // `IReferenceableElement`, `IRefreshQueryTarget` and `ITestableObject` yield shown
                // then not-shown nodes, with no local variables.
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
                // Table operations yield the not-shown collection first.
                if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Tree elements with a type hierarchy root add local variables after both node
                // collections.
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Type suggestion providers: shown then not-shown.
                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Watchable objects yield three items: both node collections, then local
                // variables.
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // `IWidget` yields only the shown collection, like the concrete widget types.
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Join conditions yield the not-shown collection first, then the shown one.
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The test names `Links.Condition` with its qualifier, so only that `Condition`
                // type matches here.
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Content node base types yield the shown collection only. This covers
                // `AbstractContentNode` and, below, its SMS, web and web-interactive variants.
                if (typeof(Type) == typeof(AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Data sets yield shown nodes first. The concrete `DataSet` branch further down
                // reverses this order.
                if (typeof(Type) == typeof(AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Execute-action and go-to-destination base types yield not-shown then shown.
                if (typeof(Type) == typeof(AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // `AbstractQuery` yields shown first. The concrete `AdvancedQuery` and
                // `SimpleQuery` branches below yield not-shown first.
                if (typeof(Type) == typeof(AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The SMS, web and web-interactive content node bases each yield exactly one item,
                // the shown collection.
                if (typeof(Type) == typeof(AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The concrete flow nodes from here through `Switch` all yield the not-shown
                // collection first and then the shown one; `QueueBulkSMS` is the one exception.
                if (typeof(Type) == typeof(AdvancedQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // `QueueBulkSMS` yields only the shown collection. The related
                // `QueueInteractiveSMS` branch below also yields the not-shown collection, ahead
                // of the shown one.
                if (typeof(Type) == typeof(QueueBulkSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // `Start` follows the same two-item, not-shown-first order as `End`.
                if (typeof(Type) == typeof(Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // `Switch` refers to `Nodes.Switch` through the alias in the using directives, so
                // only that type matches.
                if (typeof(Type) == typeof(Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // `SimpleQueryRecord` yields not-shown then shown, as the `AbstractQueryRecord`
                // branch does.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // `AbstractInputParameter` yields only the shown collection, unlike the interface
                // `IInputParameter`, which also yields the not-shown one.
                if (typeof(Type) == typeof(AbstractInputParameter))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The three query parameter types each yield the not-shown collection first, then
                // the shown one.
                if (typeof(Type) == typeof(AbstractQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AdvancedQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This is reached only when no test above matched, since each match ends the
                // iterator with `yield break`. The type is passed on unchanged, and the
                // enumeration then ends without yielding any item.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
