/*
 * Maps a compile-time element type to the collection metadata objects this exception-handling flow
 * reports for it, as one member of the partial FlowExceptionHandlingFlow class. The single method
 * is a lazy iterator. A chain of exact typeof comparisons selects at most one branch, that branch
 * yields one to four metadata objects from AbstractFlow and Flows.AbstractStandaloneActionFlow,
 * and the iterator then ends. When no branch matches, the type goes to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector and this code yields nothing. No
 * state is kept between calls, so the result depends only on the type argument.
 */
using System;
using System.Collections.Generic;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Import;
using System.Reactive.Disposables;

namespace ServiceStudio.Model {
  public static partial class NRFlows {
    public sealed partial class FlowExceptionHandlingFlow : AbstractClientExceptionHandlingFlow {
      /// <summary>
      /// DebuggerNonUserCode makes the debugger treat the method as non-user code, so stepping
      /// passes over it by default. Inside the method the generic parameter is named Type and hides
      /// System.Type, so every typeof(Type) means the caller's type argument. Because this is an
      /// iterator, none of the body runs when the method is called. The comparisons, and any
      /// fallback call, run on the first MoveNext. A caller that never enumerates the result
      /// triggers none of them. The override is sealed, so no further override can change these
      /// answers.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
        // Matching uses == on Type objects, not assignability. A class that derives from
        // AbstractNode does not enter this branch unless it has its own branch below. The listed
        // types are all distinct, so at most one if can match. That means the order of the if
        // blocks does not change any result. The order of yields inside a block does.
        if ((typeof(Type) == typeof(AbstractNode)))  {
          // Callers receive entries in yield order. AbstractNode gets the shown collection before
          // the not-shown one, while AbstractQueryRecord just below gets the reverse. When copying
          // or editing a block, keep that block's own order.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          // Each yield break is required. Without it, control would fall through every later
          // comparison and reach the fallback call at the end, which is otherwise reached only for
          // types with no branch.
          yield break;
        }
        if ((typeof(Type) == typeof(AbstractQueryRecord)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Worked example: enumerating GetCollectionsThatMayHaveChildrenOfType<AbstractVariable>()
        // gives LocalVariablesCollectionMetadata, then NodesShownInESpaceTreeCollectionMetadata,
        // then NodesNotShownInESpaceTreeCollectionMetadata, for a count of 3. The local-variables
        // collection comes first here.
        if ((typeof(Type) == typeof(AbstractVariable)))  {
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // AbstractWidget yields only the shown collection. The widget interfaces below
        // (ICompositeWidget, IHtmlElementWidget, IIfWidget, IInlineExpressionWidget,
        // IRecordCompositeWidget, IRecordListCompositeWidget, IWidget) and the content-node
        // classes all do the same.
        if ((typeof(Type) == typeof(AbstractWidget)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Argument)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Assignment)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(AttributeReference)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(AttributeSort)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // DataSetOperations.AddSource is a qualified nested or namespaced name. The comparison is
        // against exactly that type, not another type with the same simple name.
        if ((typeof(Type) == typeof(DataSetOperations.AddSource)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(DataSource)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Filter)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // A flow type is itself listed here, and it yields only the shown collection. It gets no
        // not-shown and no local-variables entry.
        if ((typeof(Type) == typeof(Flows.AbstractPreparationFlow)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // For the interface branches, the type argument must be the interface itself. Calling the
        // method with a concrete class that implements IAction does not match here. Such a call
        // matches only its own exact branch, or else falls through to the fallback call.
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // The parameter interfaces (IInputOrOutputParameter, IInputParameter,
        // IInputParametersConsumer, IInputParametersProvider and IParameter) each yield shown then
        // not-shown. None of them includes the local-variables collection.
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // IIntermediateObject is the only branch that yields four entries, and the only one that
        // yields MetadataCollectionMetadata. Its order is metadata, local variables, shown,
        // not-shown, so a caller that takes just the first element gets the metadata collection.
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)))  {
          yield return AbstractFlow.MetadataCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Only the not-shown collection is yielded here. The same holds for Nodes.WebDestination,
        // NRNodes.JavascriptNode, NRNodes.TriggerEvent, Variables.AbstractOutputParameter,
        // Variables.JSInputParameter and Variables.JSOutputParameter.
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // The local-variables entry comes last here, after shown and not-shown.
        // IObjectWithMetadata, IObjectWithPropertiesReferedByName, IObjectWithWritableName,
        // IReferedByName, ITreeElementWithTypeHierarchyRoot and IWatchable follow this same
        // three-entry order.
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }
        // IObjectWithDefaultValue puts local variables first, the same as AbstractVariable. That
        // order differs from the change-tracking branch above even though the three collections
        // are the same.
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)))  {
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // The local-variables entry is placed in the middle here: not-shown, local variables,
        // shown. This is the only three-entry branch with that arrangement.
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // The label and name interfaces differ. IObjectWithWritableLabel yields two entries,
        // starting with not-shown. IObjectWithWritableName, just below, yields three, starting
        // with shown and ending with local variables.
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // From here the branches compare against concrete model classes, mostly under the Nodes,
        // NRNodes and Variables qualifiers. Most of them yield the not-shown collection first and
        // the shown one second.
        if ((typeof(Type) == typeof(JoinCondition)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Links.Condition)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.AbstractContentNode)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.AbstractDataSet)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.AbstractExecuteAction)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.AbstractQuery)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.AbstractSMSContentNode)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.AbstractWebContentNode)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.AdvancedQuery)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.Assign)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.Comment)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.DataSet)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Nodes.End, Nodes.Start and Nodes.ErrorHandler each yield both node collections in the
        // same order, not-shown first. None of them yields the local-variables collection.
        if ((typeof(Type) == typeof(Nodes.End)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.ErrorHandler)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.ExcelToRecordList)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.ForEach)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.If)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.JSONDeserialize)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.JSONSerialize)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Nodes.QueueBulkSMS yields only the shown collection. Nodes.QueueInteractiveSMS, just
        // below, yields both. The two SMS node types are not interchangeable in these results.
        if ((typeof(Type) == typeof(Nodes.QueueBulkSMS)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.QueueInteractiveSMS)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.RaiseError)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.RecordListToExcel)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Nodes.SimpleQuery is compared separately from Nodes.AbstractQuery and
        // Nodes.AdvancedQuery. Each gives two entries, but AbstractQuery lists shown first while
        // the other two list not-shown first.
        if ((typeof(Type) == typeof(Nodes.SimpleQuery)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.Start)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.Switch)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Nodes.WebDestination)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(NRNodes.JavascriptNode)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(NRNodes.TriggerEvent)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(SimpleQueryRecord)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Variables.AbstractInputParameter yields shown then not-shown.
        // Variables.AbstractOutputParameter, just below, yields only not-shown, so input and
        // output parameters get different results.
        if ((typeof(Type) == typeof(Variables.AbstractInputParameter)))  {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Variables.AbstractOutputParameter)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Variables.AbstractQueryParameter)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Variables.AdvancedQueryParameter)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // The JavaScript parameter classes yield only the not-shown collection. This matches
        // NRNodes.JavascriptNode above.
        if ((typeof(Type) == typeof(Variables.JSInputParameter)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Variables.JSOutputParameter)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Variables.SimpleQueryParameter and Variables.AdvancedQueryParameter both match
        // Variables.AbstractQueryParameter's not-shown-then-shown order. Each still needs its own
        // branch, because the comparison is exact.
        if ((typeof(Type) == typeof(Variables.SimpleQueryParameter)))  {
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // This call is reached only when no branch matched, since every matched branch ends in
        // yield break. Nothing is yielded after it, so for an unlisted type the caller sees an
        // empty sequence once the call returns. A new element type needs its own branch above this
        // line if it is to return any collections.
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
    }
  }
}
