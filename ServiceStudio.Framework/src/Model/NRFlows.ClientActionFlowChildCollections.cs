/*
 * Maps a requested element type to the child collections of a client action flow that may hold
 * elements of that type, so that a search for that type only walks those collections.
 * GetCollectionsThatMayHaveChildrenOfType compares its type argument against a fixed list of types
 * and, on the first exact match, yields the metadata of one to six collections in a set order,
 * then stops. If nothing matches, it hands the type to
 * CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. The method keeps no state of
 * its own and only reads the flow's collection metadata properties.
 */
#region Imports

using System;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Concurrency;
using System.Collections.Generic;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

#endregion

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class ClientActionFlow : AbstractClientActionFlow
        {
            // These methods return the collections that may possibly contain elements of the requested type
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Because the method is an iterator, none of these checks runs when it is called;
                // they run when the caller starts enumerating, and each new enumeration repeats
                // them from the top. The comparison is exact Type equality, not assignability, so
                // a subclass or implementer with no branch of its own matches nothing here, even
                // when a listed base type or interface does. Inside this method the name Type is
                // the generic parameter and hides System.Type from the using directive, so
                // typeof(Type) is the requested element type.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // For AbstractNode the shown-nodes collection comes before the hidden-nodes
                    // one, so a consumer that stops at its first hit, such as a First or Any call,
                    // searches the shown collection first. The variable and parameter collections
                    // are not offered for this type.
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // yield break ends the sequence right after the matched branch. At most one
                    // branch ever contributes, and the fallback call at the end is never reached
                    // for a listed type.
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    // Same two collections as for AbstractNode but in the opposite order. Many
                    // branches below differ only in this order, which sets the sequence in which
                    // callers visit the collections.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    // AbstractVariable is offered five collections: local variables, input
                    // parameters and output parameters first, then both node collections. Metadata
                    // is left out. IObjectWithDefaultValue below uses this same set and order.
                    yield return LocalVariablesCollectionMetadata;

                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    // AbstractWidget yields only the shown-nodes collection. The other widget
                    // branches (ICompositeWidget, IHtmlElementWidget, IIfWidget,
                    // IInlineExpressionWidget, IRecordCompositeWidget, IRecordListCompositeWidget,
                    // IWidget) do the same, so a search through this method never visits the
                    // hidden-nodes collection for them.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Argument))
                {
                    // Argument is offered both node collections, shown first, and none of the
                    // variable or parameter collections.
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment))
                {
                    // The Assignment, AttributeReference, AttributeSort, AddSource, DataSource and
                    // Filter branches all yield the hidden-nodes collection before the shown-nodes
                    // one.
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
                // AddSource is a type nested in DataSetOperations. Only that nested type itself
                // matches this branch.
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
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Flows.AbstractPreparationFlow))
                {
                    // AbstractPreparationFlow is offered only the shown-nodes collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // An interface argument matches only when the caller passes the interface itself.
                // Passing a concrete class that implements IAction does not reach this branch,
                // because the test is typeof equality.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDestination))
                {
                    // IDestination lists hidden nodes first, while IDownloadAndOpenTarget just
                    // below lists shown nodes first. Each interface has its own fixed order.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // IInputOrOutputParameter yields input parameters, output parameters, then
                    // both node collections. Local variables are not offered, so requesting this
                    // interface never walks the flow's local variables. IParameter and
                    // IReferenceableElement use this same set and order.
                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputParameter is written unqualified and resolves through the using
                // directives. Its branch offers input parameters and both node collections but not
                // output parameters or local variables.
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    // IInputParametersConsumer and IInputParametersProvider both yield shown
                    // nodes, then hidden nodes, with no parameter or variable collections.
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only branch that yields
                    // MetadataCollectionMetadata, and with six collections it is the widest set in
                    // this method. Metadata comes first, then local variables, input parameters,
                    // output parameters, shown nodes and hidden nodes.
                    yield return MetadataCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;

                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    // INodeWithFlowInNameUsedInReference is offered only the shown-nodes
                    // collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    // IObjectThatMayContainJavaScript yields only the hidden-nodes collection.
                    // JavascriptNode, JSInputParameter and JSOutputParameter below are limited the
                    // same way.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    // IObjectWithCalculatedName yields hidden nodes, then shown nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // IObjectWithChangeTracking puts the two node collections first, shown then
                    // hidden, and only then local variables, input parameters and output
                    // parameters. IObjectWithMetadata, IObjectWithPropertiesReferedByName,
                    // IObjectWithWritableName, IReferedByName, ITreeElementWithTypeHierarchyRoot
                    // and IWatchable use this same five-collection order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;

                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // Same set and order as AbstractVariable: the three variable and parameter
                    // collections first, then shown nodes, then hidden nodes.
                    yield return LocalVariablesCollectionMetadata;

                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    // IObjectWithDestinationProperty yields hidden nodes before shown nodes, with
                    // no variable collections.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    // IObjectWithLicensedCache yields shown nodes, then hidden nodes.
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // The IObjectWithMetadata branch yields the five node, variable and parameter
                    // collections but not MetadataCollectionMetadata. Only the IIntermediateObject
                    // branch includes that collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;

                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;

                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    // IObjectWithTypeConversions yields shown nodes, then hidden nodes.
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // IObjectWithTypeProperty has its own order: hidden nodes first, then local
                    // variables, input parameters and output parameters, and shown nodes last. No
                    // other branch puts shown nodes after the variable collections while leading
                    // with hidden nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;

                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    // IObjectWithWritableLabel yields hidden nodes, then shown nodes. Unlike
                    // IObjectWithWritableName below, it is not offered any variable or parameter
                    // collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;

                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IParameter))
                {
                    // IParameter matches the IInputOrOutputParameter set: both parameter
                    // collections, then shown nodes, then hidden nodes. Local variables are left
                    // out.
                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;

                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // IReferenceableElement also omits local variables and lists input parameters,
                    // output parameters, shown nodes, then hidden nodes.
                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    // IRefreshQueryTarget yields shown nodes first. ITableOperation, just below,
                    // yields hidden nodes first.
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    // ITestableObject and ITypeSuggestionsProvider each yield shown nodes, then
                    // hidden nodes.
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;

                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;

                    yield return InputParametersCollectionMetadata;

                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JoinCondition))
                {
                    // JoinCondition and Links.Condition both yield hidden nodes before shown
                    // nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Links.Condition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.AbstractContentNode))
                {
                    // The content-node base types (AbstractContentNode, AbstractSMSContentNode,
                    // AbstractWebContentNode, AbstractWebInteractiveContentNode) are each offered
                    // only the shown-nodes collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractDataSet))
                {
                    // AbstractDataSet yields shown nodes first, but DataSet below yields hidden
                    // nodes first. Because matching is exact, a base type and its subclass can
                    // each have their own order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractExecuteAction))
                {
                    // AbstractExecuteAction and AbstractGoToDestinationNode yield hidden nodes,
                    // then shown nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractQuery))
                {
                    // AbstractQuery yields shown nodes first, while AdvancedQuery and SimpleQuery
                    // yield hidden nodes first.
                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AdvancedQuery))
                {
                    // From here the concrete node types AdvancedQuery, Assign, Comment, DataSet,
                    // End, ErrorHandler, ExcelToRecordList, ForEach, If, JSONDeserialize,
                    // JSONSerialize, QueueInteractiveSMS, RaiseError, RecordListToExcel,
                    // SimpleQuery, Start and Switch all yield hidden nodes, then shown nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueBulkSMS))
                {
                    // QueueBulkSMS is offered only the shown-nodes collection, unlike
                    // QueueInteractiveSMS, which gets both.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.JavascriptNode))
                {
                    // JavascriptNode yields only the hidden-nodes collection, the same as
                    // IObjectThatMayContainJavaScript.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    // SimpleQueryRecord yields hidden nodes, then shown nodes, the same as
                    // AbstractQueryRecord.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    // AbstractInputParameter offers the input-parameter collection first, then
                    // shown nodes, then hidden nodes, and never the output-parameter or
                    // local-variable collections.
                    yield return InputParametersCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    // AbstractOutputParameter offers the output-parameter collection and the
                    // hidden-nodes collection only. The shown-nodes collection is not included,
                    // unlike the AbstractInputParameter branch.
                    yield return OutputParametersCollectionMetadata;

                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractQueryParameter))
                {
                    // The query parameter types (AbstractQueryParameter, AdvancedQueryParameter,
                    // SimpleQueryParameter) yield hidden nodes, then shown nodes, and none of the
                    // flow's input or output parameter collections.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AdvancedQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.JSInputParameter))
                {
                    // JSInputParameter is offered only the hidden-nodes collection, not
                    // InputParametersCollectionMetadata.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.JSOutputParameter))
                {
                    // JSOutputParameter is likewise offered only the hidden-nodes collection, not
                    // OutputParametersCollectionMetadata.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.SimpleQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;

                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when the type argument equals none of the listed types. Since
                // nothing has been yielded by then, it runs on the first MoveNext, and any
                // exception it throws surfaces during enumeration, not when
                // GetCollectionsThatMayHaveChildrenOfType is called. The sequence is empty in this
                // case. A new child type that can live in these collections needs its own branch
                // above; otherwise a request for it ends here.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }


        }
    }
}
