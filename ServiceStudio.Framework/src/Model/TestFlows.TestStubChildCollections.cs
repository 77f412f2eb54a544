/*
 * Maps a requested element type to the test stub collections that may hold elements of that type,
 * and returns the metadata objects that identify those collections. A single generic iterator
 * compares the type argument for exact equality against a fixed list of model classes and
 * interfaces. On a match it yields that entry's collection metadata in a set order and stops. The
 * collections involved are the shown and not-shown node collections, the input and output
 * parameters, the local variables taken from the standalone action flow's metadata, and one
 * metadata collection. A type that matches no entry goes to
 * CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
 */
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using System.Diagnostics;

namespace ServiceStudio.Model
{
   public static partial class TestFlows
   {
      public sealed partial class TestStub : AbstractTestFlow, ITestableAction
      {
         /// <summary>
         /// Because the body uses yield, calling the method runs none of it. Each comparison and
         /// the final check happen only as the caller enumerates, and each new enumeration starts
         /// the chain over. The type parameter is named Type, so inside the body typeof(Type) is
         /// the caller's type argument, not System.Type. DebuggerNonUserCode makes the debugger
         /// step over this body. The override sealed modifiers replace the base implementation and
         /// stop any further override.
         /// </summary>
         [DebuggerNonUserCode]
         public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
         {
            // Matching uses == on Type objects, so only the exact type argument counts. A class
            // deriving from AbstractNode, or one implementing a listed interface, does not hit a
            // branch unless it is itself listed. Every test names a different type, so at most one
            // branch can match. The order of the tests only changes how many comparisons run
            // before the hit.
            if (typeof(Type) == typeof(AbstractNode))
            {
               // Shown nodes come before not-shown nodes here. A caller that stops at the first
               // item, for example with First(), sees only the shown collection for AbstractNode.
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               // yield break ends the sequence right after the second item, so a matched type
               // never reaches the later tests or the closing selector check. Without it, control
               // would fall through tests that all fail for this type and end in
               // CheckIfTypeIsInTypesForESpaceElementSelector.
               yield break;
            }
            // AbstractQueryRecord yields the same two collections as AbstractNode but in the
            // opposite order, not-shown first. Most two-item branches below use one of these two
            // orders, and each keeps the order it lists.
            if (typeof(Type) == typeof(AbstractQueryRecord))
            {
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            // Worked case: enumerating GetCollectionsThatMayHaveChildrenOfType<AbstractVariable>()
            // fails the two earlier tests and matches here. It then yields local variables, input
            // parameters, output parameters, shown nodes and not-shown nodes, in that order, for
            // five items.
            if (typeof(Type) == typeof(AbstractVariable))
            {
               // LocalVariablesCollectionMetadata is read as a static member of
               // ServiceStudio.Model.Flows.AbstractStandaloneActionFlow, not of TestStub, so
               // callers receive whatever that type's member provides.
               yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            // AbstractWidget and the other widget types below each yield only the shown node
            // collection, so a lookup for any of them returns a single item. Those types are
            // ICompositeWidget, IHtmlElementWidget, IIfWidget, IInlineExpressionWidget,
            // IRecordCompositeWidget, IRecordListCompositeWidget and IWidget.
            if (typeof(Type) == typeof(AbstractWidget))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            if (typeof(Type) == typeof(Argument))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            // Assignment, AttributeReference, AttributeSort, AddSource, DataSource and Filter each
            // return the not-shown collection first, then the shown one.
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
            // AbstractPreparationFlow, like IAction right after it, is looked up only in the shown
            // node collection. For these types the not-shown collection is not part of the answer.
            if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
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
            if (typeof(Type) == typeof(IDestination))
            {
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield break;
            }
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
            // IInputOrOutputParameter lists both parameter collections before the two node
            // collections and leaves out local variables. It yields four items: input, output,
            // shown, not shown. IParameter and IReferenceableElement further down yield the same
            // four in the same order.
            if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            // IInputParameter drops the output collection but keeps both node collections, giving
            // three items. Variables.AbstractInputParameter near the end yields only input
            // parameters and shown nodes.
            if (typeof(Type) == typeof(IInputParameter))
            {
               yield return InputParametersCollectionMetadata;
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
            // IIntermediateObject yields the most items, six, and is the only branch that names
            // MetadataCollectionMetadata.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
               // The metadata collection comes ahead of the node, local variable and parameter
               // collections. A caller taking just the first item for IIntermediateObject
               // therefore gets MetadataCollectionMetadata.
               yield return MetadataCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield break;
            }
            // INodeWithFlowInNameUsedInReference, like the widget branches, yields the shown node
            // collection alone.
            if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            if (typeof(Type) == typeof(IObjectWithCalculatedName))
            {
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            // Several types yield the same five items in the same order: shown nodes, not-shown
            // nodes, local variables, input parameters, output parameters. They are
            // IObjectWithChangeTracking, IObjectWithMetadata, IObjectWithPropertiesReferedByName,
            // IObjectWithWritableName, IReferedByName, ITreeElementWithTypeHierarchyRoot and
            // IWatchable.
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield break;
            }
            // IObjectWithDefaultValue yields four items and leaves out the not-shown node
            // collection. Its order matches AbstractVariable without that last entry: local
            // variables, input, output, shown.
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
               yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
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
               yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeConversions))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            // IObjectWithTypeProperty has the same five collections as AbstractVariable, but
            // not-shown nodes come first and shown nodes last. A First() call for this type
            // returns the not-shown collection.
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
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
               yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield break;
            }
            if (typeof(Type) == typeof(IParameter))
            {
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield break;
            }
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
               yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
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
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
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
               yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
               yield return InputParametersCollectionMetadata;
               yield return OutputParametersCollectionMetadata;
               yield break;
            }
            if (typeof(Type) == typeof(IWidget))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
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
            // Nodes.AbstractContentNode and the SMS, web and interactive web content node types
            // after it yield only shown nodes.
            if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractDataSet))
            {
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield break;
            }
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
            // The concrete node branches from Nodes.AdvancedQuery to Nodes.Switch all yield
            // not-shown then shown nodes, except Nodes.QueueBulkSMS, which yields shown nodes
            // only.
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
            // Worked case: for Nodes.If every earlier comparison fails and this one matches. The
            // caller receives two items, NodesNotShownInESpaceTreeCollectionMetadata then
            // NodesShownInESpaceTreeCollectionMetadata.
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
            // QueueBulkSMS differs from its neighbour QueueInteractiveSMS: it yields only the
            // shown node collection, while the interactive one yields both.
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
            if (typeof(Type) == typeof(SimpleQueryRecord))
            {
               yield return NodesNotShownInESpaceTreeCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            // Variables.AbstractInputParameter yields input parameters and shown nodes, without
            // the not-shown nodes that the IInputParameter branch adds.
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
               yield return InputParametersCollectionMetadata;
               yield return NodesShownInESpaceTreeCollectionMetadata;
               yield break;
            }
            // Variables.AbstractOutputParameter is the only branch whose single item is
            // OutputParametersCollectionMetadata. It offers no node or local variable collection.
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
               yield return OutputParametersCollectionMetadata;
               yield break;
            }
            // The three query parameter types, abstract, advanced and simple, each yield not-shown
            // then shown nodes and no parameter collection.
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
            // Control reaches here only when no test above matched, for example for string or for
            // an unlisted subclass of a listed class. The type is passed to
            // CheckIfTypeIsInTypesForESpaceElementSelector and the iterator then ends. Apart from
            // whatever that call does, the caller sees an empty sequence. Since the body is an
            // iterator, the call happens during the first MoveNext, not when the method is
            // invoked.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
         }
      }
   }
}
