/*
 * Lists, for a requested child type, the metadata of the collections of an OnActivityStart
 * callback that may hold children of that type. The only method is an iterator built from one long
 * if/else chain, and each branch tests for exact equality between the type argument and one listed
 * type. The matching branch yields its collections in a fixed order, drawn from AbstractFlow and
 * Flows.AbstractStandaloneActionFlow. Nothing runs until the sequence is enumerated, and each
 * enumeration runs the test again. A type argument with no branch is passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence then ends without
 * yielding anything.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model;
    using BridaNia.Model.Logic;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    public static partial class Flows
    {
        public sealed partial class OnActivityStart : AbstractProcessCallback, ICallback, IObject, IObjectSignature
        {

            /// <summary>
            /// The debugger steps over this method. Because the body uses yield, calling the method
            /// only creates the enumerator; the type tests run on the first MoveNext. For example,
            /// GetCollectionsThatMayHaveChildrenOfType&lt;ServiceStudio.Model.Nodes.If&gt;()
            /// enumerates to NodesNotShownInESpaceTree and then NodesShownInESpaceTree, so First()
            /// on that result gives the not-shown collection.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Inside this method the type parameter named Type hides System.Type, so
                // typeof(Type) is the caller's type argument. The test is == on Type objects and
                // not IsAssignableFrom, so a subclass of AbstractNode without its own branch does
                // not match here.
                if (typeof (Type)==typeof (ServiceStudio.Model.AbstractNode))
                {
                    // For AbstractNode the shown-in-tree collection comes first and the not-shown
                    // one second, and each appears once.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.AbstractQueryRecord))
                {
                    // This branch yields the same two collections as the AbstractNode branch in
                    // reverse order. The order only matters to callers that rely on sequence
                    // position or stop early.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.AbstractVariable))
                {
                    // The local-variables collection comes from
                    // Flows.AbstractStandaloneActionFlow, not from AbstractFlow, and it is yielded
                    // before both node collections. Asking for AbstractVariable therefore gives a
                    // three-element sequence.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.AbstractWidget))
                {
                    // Only the shown-in-tree collection is yielded, so a caller asking for
                    // AbstractWidget gets a one-element sequence and never sees the not-shown
                    // collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Argument))
                {
                    // Argument gets both node collections, with the shown one first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Assignment))
                {
                    // From Assignment onward, many concrete and query-related types yield the
                    // not-shown collection first and the shown one second.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.AttributeReference))
                {
                    // AttributeReference follows the same not-shown-then-shown pattern as
                    // Assignment.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.AttributeSort))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.DataSetOperations.AddSource))
                {
                    // The fully qualified DataSetOperations.AddSource type is compared, so another
                    // type with the same simple name in a different namespace does not match.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.DataSource))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Filter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Flows.AbstractPreparationFlow))
                {
                    // An AbstractPreparationFlow child is looked for only in the shown-in-tree
                    // collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IAction))
                {
                    // The interface itself must be the type argument for this branch to match. A
                    // class that implements IAction, passed as the argument, goes to its own
                    // branch if it has one, or else to the final check.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    // ICompositeWidget, like the other widget interfaces below, yields only the
                    // shown-in-tree collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IDestination))
                {
                    // IDestination yields the not-shown collection first, unlike the interface
                    // branches just above.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    // IDownloadAndOpenTarget yields the shown collection first, then the not-shown
                    // one.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // The parameter-related interfaces here all yield both node collections, shown
                    // first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    // Compare AbstractInputParameter near the end of the chain, which yields only
                    // the shown collection. The broader interface gets the wider set because each
                    // type is matched separately.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only branch that yields four collections, and the
                    // only one that yields AbstractFlow.MetadataCollectionMetadata, which comes
                    // first.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // Here the local-variables collection comes last, after both node collections,
                    // whereas the AbstractVariable branch puts it first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // IObjectWithDefaultValue yields local variables and the shown collection but
                    // not the not-shown collection, so the sequence has two elements.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    // IObjectWithDestinationProperty matches the IDestination order: not-shown,
                    // then shown.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata yields three collections but not
                    // MetadataCollectionMetadata; that collection appears only for
                    // IIntermediateObject.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // Same three collections in the same order as the IObjectWithChangeTracking
                    // and IObjectWithMetadata branches.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // IObjectWithTypeProperty places local variables between the two node
                    // collections: not-shown, local variables, then shown.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // The writable-name branch yields three collections, while the writable-label
                    // branch above yields only the two node collections.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    // Record and record-list composite widgets are looked for only among the
                    // shown-in-tree nodes.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    // IReferedByName yields the same three collections in the same order as
                    // IObjectWithPropertiesReferedByName.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    // ITableOperation yields the not-shown collection first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // The type-hierarchy-root interface yields the three-collection set with local
                    // variables last.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IWatchable))
                {
                    // IWatchable also gets the three collections, shown first and local variables
                    // last.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Interfaces.IWidget))
                {
                    // IWidget gets one collection, matching the AbstractWidget branch.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.JoinCondition))
                {
                    // JoinCondition and the Links.Condition branch below yield the not-shown
                    // collection first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Links.Condition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    // The content-node base types below, including the SMS and web variants, each
                    // yield only the shown collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.AbstractDataSet))
                {
                    // AbstractDataSet yields shown first, while the concrete DataSet branch
                    // further down yields not-shown first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.AbstractExecuteAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.AbstractQuery))
                {
                    // AbstractQuery yields shown first, while AdvancedQuery and SimpleQuery below
                    // yield not-shown first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.AdvancedQuery))
                {
                    // The concrete node types from here to Switch all yield the not-shown
                    // collection first, then the shown one.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.End))
                {
                    // End, ErrorHandler and Start are matched exactly like the other node classes,
                    // with no shared base-type test.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.JSONDeserialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.QueueBulkSMS))
                {
                    // QueueBulkSMS yields only the shown collection, while QueueInteractiveSMS
                    // below yields both.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.RaiseError))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.Start))
                {
                    // Start gets the same two collections as every other concrete node branch in
                    // this run.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.SimpleQueryRecord))
                {
                    // SimpleQueryRecord yields not-shown first, the same order as
                    // AbstractQueryRecord.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    // Only the shown-in-tree collection is yielded for AbstractInputParameter, so
                    // its sequence has one element.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Variables.AbstractQueryParameter))
                {
                    // The query-parameter types, abstract and concrete, all yield not-shown first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Variables.AdvancedQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof (Type)==typeof (ServiceStudio.Model.Variables.SimpleQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // Any type argument with no branch above reaches this call with that type. If
                    // the call returns, the iterator ends without a yield statement, so the caller
                    // gets an empty sequence. Because this runs during enumeration, anything the
                    // call raises appears at the first MoveNext, not when the method is called.
                    ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
                }
            }

        }

    }

}
