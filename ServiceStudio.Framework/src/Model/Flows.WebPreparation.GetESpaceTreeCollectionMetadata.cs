/*
 * Maps a compile-time element type to the ordered list of collection metadata descriptors that a
 * web preparation reports for that type in the ESpace tree. The method is a lazy iterator. It
 * compares the generic argument against a fixed list of types by exact equality. For the first
 * type that matches, it yields one to three static descriptors from AbstractFlow in that type's
 * own order, then stops. It keeps no state between calls. A type that matches no branch yields
 * nothing and ends at a call to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector with
 * that type.
 */
using BridaNia.Model.UI.Web;
using System;
using System.Collections.Generic;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.ESpace;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using static BridaNia.Model.Service;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        //============================================================= WEB PREPARATION =============================================================
        /// <summary>
        /// Represents a Web Preparation
        /// </summary>
        public sealed partial class WebPreparation : AbstractScreenPreparationFlow, BridaNia.Model.UI.Web.IPreparation, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
            /// <summary>
            /// Returns the collection metadata used to show elements of a given type in the ES tree.
            /// </summary>
            /// <typeparam name="Type">
            /// The element type.
            /// </typeparam>
            /// <returns>
            /// The collection metadata for the element type.
            /// </returns>
            public static IEnumerable<CollectionMetadata> GetESpaceTreeCollectionMetadata<Type>()
            {
                // Each test compares Type objects for exact equality, so only the listed type
                // itself matches. A class deriving from AbstractNode, or a class implementing one
                // of the listed interfaces, does not enter that branch and falls through to the
                // later tests and finally to the closing check.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // The order of yields is part of the result. For AbstractNode a consumer sees
                    // the shown-in-tree descriptor first and the not-shown descriptor second, two
                    // elements in total.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Ending each matched branch with yield break stops enumeration there. The
                    // remaining tests are skipped, and the closing call to
                    // CheckIfTypeIsInTypesForESpaceElementSelector is reached only by types that
                    // match no branch. Without it, a matched type would run on past its branch and
                    // into that final call.
                    yield break;
                }
                // AbstractQueryRecord reverses the AbstractNode order and puts the not-shown
                // descriptor first. Code taking only the first element, for example with First(),
                // gets NodesNotShownInESpaceTreeCollectionMetadata here but
                // NodesShownInESpaceTreeCollectionMetadata for AbstractNode.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractVariable yields the same two descriptors in the shown-first order, the
                // same as the AbstractNode branch.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractWidget gets a single descriptor. Its sequence has one element and never
                // includes the not-shown collection.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument and Assignment are adjacent but use opposite orders: Argument yields
                // shown first, while Assignment below yields not-shown first. Keep each branch's
                // order as written when editing, because this method never sorts or normalizes the
                // lists.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AttributeReference, AttributeSort, DataSetOperations.AddSource, DataSource and
                // Filter all yield both descriptors, not-shown first.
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
                // The type is named through DataSetOperations, so only that nested AddSource
                // matches. A type called AddSource declared elsewhere is a different Type and
                // would fall through.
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
                // Flows.AbstractPreparationFlow yields only the shown descriptor. WebPreparation,
                // the enclosing class, has no branch of its own, so passing WebPreparation as the
                // type argument skips this branch and reaches the final check.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The tests from here through IWidget cover interfaces in
                // ServiceStudio.Model.Interfaces. An interface matches only when it is itself the
                // type argument; a class that implements IAction does not reach this branch.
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
                // IDestination yields both descriptors, not-shown first, unlike the
                // single-descriptor interface branches around it.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDownloadAndOpenTarget yields shown first, while Nodes.Download further down
                // yields only the not-shown descriptor. The two types are tested independently, so
                // changing one result leaves the other as it is.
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
                // IInputParametersProvider share the same two-element, shown-first result.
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
                // IIntermediateObject is the only type here whose sequence has three elements, and
                // the only one that includes MetadataCollectionMetadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // MetadataCollectionMetadata is yielded before both node collections, so for
                    // this type the first element is not a node descriptor. A consumer reading by
                    // position finds the shown and not-shown descriptors at positions 1 and 2, not
                    // 0 and 1.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // INodeWithFlowInNameUsedInReference yields one element, the shown descriptor.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithCalculatedName puts the not-shown descriptor first, while the next
                // branch, IObjectWithChangeTracking, puts the shown one first.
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
                // IObjectWithDefaultValue is the only IObjectWith interface here that yields a
                // single element; every other IObjectWith branch yields two.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Among the two-element IObjectWith branches, IObjectWithDestinationProperty,
                // IObjectWithTypeProperty and IObjectWithWritableLabel put the not-shown
                // descriptor first. The rest put the shown one first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata yields only the two node descriptors.
                // MetadataCollectionMetadata is not part of this result; it appears only in the
                // IIntermediateObject branch.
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
                // IRecordCompositeWidget and IRecordListCompositeWidget, like ICompositeWidget and
                // IWidget, each yield one element, the shown descriptor.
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
                // Among the interfaces from IParameter through IWidget, ITableOperation is the
                // only one that yields the not-shown descriptor first. The others yield shown
                // first or only shown.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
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
                // IWidget is the last interface tested. Its single shown descriptor matches
                // AbstractWidget's earlier branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JoinCondition and Links.Condition both yield the two descriptors, not-shown
                // first.
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Qualifying Condition with Links picks out that nested type only. A Condition
                // type from another container is not matched here.
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The four content-node types (AbstractContentNode, AbstractSMSContentNode,
                // AbstractWebContentNode and AbstractWebInteractiveContentNode) each yield only
                // the shown descriptor.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractDataSet yields shown first, while Nodes.DataSet further down
                // yields not-shown first. Exact matching keeps the two apart, so editing one
                // branch does not change the other's result.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractExecuteAction and Nodes.AbstractGoToDestinationNode both yield
                // not-shown first, unlike Nodes.AbstractQuery below.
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
                // Nodes.AbstractQuery yields shown first. Nodes.AdvancedQuery and
                // Nodes.SimpleQuery are tested separately and yield not-shown first, so each query
                // type gets only its own list.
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
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From Nodes.Assign through Nodes.Switch, each node branch yields both
                // descriptors, not-shown first, with two exceptions: Nodes.Download and
                // Nodes.QueueBulkSMS.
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
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes.Download yields exactly one element, the not-shown descriptor, so its
                // sequence never contains NodesShownInESpaceTreeCollectionMetadata.
                // Nodes.WebDestination is the only other type with that result.
                if (typeof(Type) == typeof(Nodes.Download))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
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
                // Nodes.QueueBulkSMS yields only the shown descriptor. Its neighbour
                // Nodes.QueueInteractiveSMS yields two elements, not-shown first.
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
                // Nodes.WebDestination yields a single element, the not-shown descriptor, the same
                // result as Nodes.Download.
                if (typeof(Type) == typeof(Nodes.WebDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord uses the not-shown-first order, the same as
                // AbstractQueryRecord at the top of the chain.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractInputParameter yields only the shown descriptor, while
                // IInputParameter above yields two. The interface and the variable type are
                // matched separately.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractQueryParameter, Variables.AdvancedQueryParameter and
                // Variables.SimpleQueryParameter all yield both descriptors, not-shown first.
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
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched, because every branch ends in yield break,
                // so nothing has been yielded by this point. The method is an iterator, so this
                // call runs when a caller first advances the enumerator, not when
                // GetESpaceTreeCollectionMetadata is called; just obtaining the sequence does not
                // trigger it. Nothing is yielded after it, so an unmatched type that gets past
                // this call produces an empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
