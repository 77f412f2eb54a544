/*
 * Maps a model type, given as the generic argument, to the collection metadata entries of a user
 * action where elements of that type are looked up. A single lazy iterator compares typeof(Type)
 * against a long if/else chain of node, widget, variable and interface types. For the matching
 * type it yields, in a fixed order, some of six values: the node collections shown and not shown
 * in the eSpace tree, local variables, input parameters, output parameters and the metadata
 * collection. These properties are read while the result is enumerated, not when the method is
 * called. A type with no branch is passed to an AbstractObject check and yields nothing from this
 * method.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <summary>
        /// Class that represents a user action.
        /// </summary>
        public sealed partial class UserAction : AbstractUserAction
        {
            /// <summary>
            /// The type parameter is named Type, so inside this method typeof(Type) is the caller's
            /// type argument, not System.Type. Matching uses == on Type objects, so it is exact.
            /// Metadata&lt;Nodes.If&gt;() hits the Nodes.If branch, but a subclass of a listed
            /// class, or a class that implements a listed interface without being listed itself,
            /// falls through to the final else. Only the first matching branch runs, and the
            /// entries yielded are exactly the yields written in that branch.
            /// </summary>
            public static IEnumerable<CollectionMetadata> Metadata<Type>()
            {
                // Both node-collection properties are read into locals because most branches yield
                // one or both of them. The variable, parameter and metadata collections are read
                // at their own yields instead. Because this is an iterator, these two reads happen
                // on the first MoveNext of an enumeration, not when Metadata is called. Each fresh
                // enumeration of the result reads them again.
                var nodesShownInESpaceTreeCollectionMetadata = NodesShownInESpaceTreeCollectionMetadata;
                var nodesNotShownInESpaceTreeCollectionMetadata = NodesNotShownInESpaceTreeCollectionMetadata;
                // AbstractNode yields both node collections with the tree-shown one first, so
                // Metadata<AbstractNode>() enumerates to exactly two entries.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    // Query records of this abstract type are looked up only in the collection of
                    // nodes not shown in the tree.
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // A variable type yields only the three variable collections, in the order
                    // local, input, output, and no node collection. Compare
                    // IObjectWithDefaultValue below, which yields these three and then both node
                    // collections.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Widget types here, and Argument next, yield just the tree-shown node
                    // collection.
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    // Assignment, AttributeReference, AttributeSort, DataSetOperations.AddSource,
                    // DataSource and Filter each yield only the not-shown node collection, the
                    // opposite of the widget branches above.
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    // A preparation flow is looked up only among the tree-shown nodes.
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    // IDestination is the only branch in this group of widget-like interfaces that
                    // yields the not-shown node collection instead of the tree-shown one.
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // IInputOrOutputParameter yields input and then output parameters, but not
                    // local variables. IParameter further down yields the same two entries.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    // IInputParameter yields three entries: the input parameter collection and
                    // then both node collections. Variables.AbstractInputParameter below yields
                    // only input parameters and the tree-shown node collection.
                    yield return InputParametersCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only branch that yields
                    // MetadataCollectionMetadata, and with six entries it yields the most. The
                    // order is metadata, both node collections, local variables, then input and
                    // output parameters.
                    yield return MetadataCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // Change-tracked objects are looked up in both node collections, tree-shown
                    // first, but not among variables or parameters.
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // IObjectWithDefaultValue yields all five non-metadata collections, with the
                    // variable collections first. IObjectWithPropertiesReferedByName,
                    // IReferedByName, ITreeElementWithTypeHierarchyRoot and IWatchable yield the
                    // same five but put the node collections first. A caller that reads only the
                    // first entry therefore gets a different collection for these types.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    // IObjectWithDestinationProperty yields only the not-shown node collection.
                    // IObjectWithCalculatedName, IObjectWithTypeConversions,
                    // IObjectWithTypeProperty and IObjectWithWritableLabel do the same.
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    // Objects with a licensed cache, and objects with metadata next, are looked up
                    // only among the tree-shown nodes.
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // IObjectWithWritableName yields both node collections, tree-shown first.
                    // Writable labels, just above, are looked up only in the not-shown collection.
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    // IParameter yields the same two parameter collections as
                    // IInputOrOutputParameter, in the same order, without local variables.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // IReferenceableElement yields four entries: both parameter collections first,
                    // then both node collections. Local variables are not included.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    // Refresh-query targets are looked up in both node collections with the
                    // tree-shown one first.
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    // ITableOperation yields both node collections with the not-shown one first,
                    // the reverse of the order used for AbstractNode. Most of the concrete node
                    // types further down also use this not-shown-first order.
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    // Testable objects, and type-suggestion providers below, are looked up in both
                    // node collections, tree-shown first.
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    // IWidget, like AbstractWidget at the top, yields only the tree-shown node
                    // collection.
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    // JoinCondition and Links.Condition yield both node collections, not-shown
                    // first.
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // Content node bases, and the SMS, web and web-interactive content variants
                    // below, yield only the tree-shown node collection.
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    // The AbstractDataSet and AbstractQuery branches yield the tree-shown
                    // collection first. Nodes.DataSet, Nodes.SimpleQuery and Nodes.AdvancedQuery
                    // yield the not-shown one first. Because matching is exact, each of these
                    // types gets only its own branch's order and never picks up another listed
                    // type's branch.
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    // The execute-action and go-to-destination bases yield both node collections,
                    // not-shown first.
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    // AdvancedQuery and the flow nodes that follow, from Assign through Switch,
                    // yield both node collections with the not-shown one first. QueueBulkSMS is
                    // the only exception in that run.
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // QueueBulkSMS yields only the tree-shown node collection.
                    // QueueInteractiveSMS, next, is also looked up in the not-shown collection.
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    // SimpleQueryRecord yields both node collections, not-shown first. The
                    // AbstractQueryRecord branch near the top yields only the not-shown one.
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Variables.AbstractInputParameter yields two entries, input parameters and
                    // then the tree-shown node collection. That is one fewer than IInputParameter.
                    yield return InputParametersCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    // Output parameter classes yield only the output parameter collection and no
                    // node collection, unlike the input parameter branch above.
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    // The abstract query parameter and both concrete kinds yield both node
                    // collections, not-shown first, and no parameter collection.
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return nodesNotShownInESpaceTreeCollectionMetadata;
                    yield return nodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else
                {
                    // This branch is reached for any type not listed above, including subclasses
                    // and implementers of listed types. The type is passed to
                    // CheckIfTypeIsInTypesForESpaceElementSelector and nothing is yielded here, so
                    // if that call returns normally the sequence is empty. Because the method is
                    // lazy, this call runs only when the result is enumerated, not when Metadata
                    // is invoked.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
