/*
 * Maps a requested child type to the collections of a data screen action flow that may hold
 * children of that type, using a chain of exact type comparisons inside one lazily run iterator.
 * Each matching branch yields between one and seven collection metadata entries and then ends the
 * sequence. The entries come from the flow's two node collections, its local variables, output
 * parameters, after-fetch handlers, view data dependencies and metadata. A type that matches no
 * branch reaches a final check call, and the sequence then ends with no items.
 */
#pragma warning disable 1591 // Ignore "Missing XML comment for publicly visible type or member"

namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using ServiceStudio.Commands;
    using ServiceStudio.Common;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using static ServiceStudio.Model.Flows;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Import;
    using ServiceStudio.ExpressionParser;
    using static global::ServiceStudio.Model.Links;
    using static global::ServiceStudio.Model.Nodes;
    using static global::ServiceStudio.Model.NREvents;
    using static global::ServiceStudio.Model.Variables;
    using System.CodeDom.Compiler;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;

    public static partial class NRFlows
    {
        public sealed partial class DataScreenActionFlow : AbstractServerScreenActionFlow, ISSSerializable, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectWithIdentifier, ITrackableObject, IObjectWithOnAfterFetch
        {
            /// <summary>
            /// With Just My Code enabled, this attribute makes the debugger step over the method.
            /// The override is sealed, so every caller that asks this flow gets exactly this table.
            /// The type parameter is named Type, which shadows System.Type inside the body, so each
            /// typeof(Type) is the caller's type argument and not System.Type.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Comparisons use == on Type objects, not IsAssignableFrom, so only the exact
                // argument matches a branch. A class derived from AbstractNode that has no branch
                // of its own skips this one and goes on down the chain. The body runs only once
                // the result is enumerated, and each yield runs when the caller asks for the next
                // item.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // For AbstractNode the collection shown in the tree comes first and the one
                    // not shown comes second, so a caller that takes only the first item gets the
                    // shown collection.
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    // yield break ends the sequence here. At most one branch ever yields, and for
                    // a matched type the final check call is never reached.
                    yield break;
                }

                // Query records are searched in the reverse order, not-shown nodes first and then
                // shown nodes. For typeof(AbstractQueryRecord) the sequence has exactly these two
                // entries.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Variables are looked for in four places: local variables, output parameters and
                // both node collections. Example: enumerating with AbstractVariable yields four
                // items with locals first, so a first-match lookup finds a local before an output
                // parameter.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return (Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata);
                    yield return (OutputParametersCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Widgets are looked for only in the shown node collection. The same single entry
                // is returned further down for ICompositeWidget, IHtmlElementWidget, IIfWidget,
                // IInlineExpressionWidget, IRecordCompositeWidget, IRecordListCompositeWidget and
                // IWidget.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Arguments add the after-fetch collection as a third entry after both node
                // collections. IInputParametersConsumer and IObjectWithTypeConversions below
                // return the same three entries in the same order.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (OnAfterFetchCollectionMetadata);
                    yield break;
                }

                // Assignment, AttributeReference, AttributeSort, AddSource, DataSource and Filter
                // all search the not-shown nodes before the shown nodes. The two entries are
                // identical in each of these branches; only the type being matched changes.
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(DataSource))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(Filter))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Preparation flows are matched only by the abstract type and are reported as
                // living in the shown nodes alone. A concrete preparation flow class passed as the
                // argument is not equal to this type and falls through.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // IAction is an interface, so this branch fires only when IAction itself is the
                // type argument. A class implementing it does not match here and must have its own
                // branch, or it ends at the final check with an empty sequence.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // IDestination yields not-shown nodes first, while IDownloadAndOpenTarget just
                // below yields shown nodes first. Both return the same collections, but any caller
                // that stops at the first collection sees a different one for each.
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Parameters that may be input or output yield the output parameter collection
                // first, then both node collections. Unlike the AbstractVariable branch, local
                // variables are not searched. IParameter below gives the same three entries in the
                // same order.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return (OutputParametersCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Plain input parameters yield only the two node collections, leaving out the
                // output parameter collection. IInputParametersProvider below yields the same pair
                // in the same order.
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (OnAfterFetchCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // This is the widest branch, returning all seven collections.
                // MetadataCollectionMetadata appears in no other branch, and view data
                // dependencies appear only here and for IObjectWithMetadata. Example: a full
                // enumeration returns seven entries, with the node collections last.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return (AbstractFlow.MetadataCollectionMetadata);
                    yield return (OnAfterFetchCollectionMetadata);
                    yield return (ViewDataDependenciesCollectionMetadata);
                    yield return (Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata);
                    yield return (OutputParametersCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // This branch yields only the after-fetch collection, one entry, just as
                // AbstractClientSideEvent does near the end. Because matching is exact, the seven
                // entries of IIntermediateObject are not added here.
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return (OnAfterFetchCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Names that are calculated are looked up in not-shown nodes first, then shown
                // nodes, giving two entries.
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Change tracking returns four collections: both node collections, then locals,
                // then output parameters. IObjectWithWritableName, IReferedByName,
                // ITreeElementWithTypeHierarchyRoot and IWatchable below return the same four
                // entries in this same order.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata);
                    yield return (OutputParametersCollectionMetadata);
                    yield break;
                }

                // Default values skip the not-shown node collection. There are three entries:
                // locals first, then output parameters, then shown nodes.
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return (Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata);
                    yield return (OutputParametersCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Here the after-fetch entry sits between the two node collections, so a caller
                // walking the sequence in order reaches it second.
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (OnAfterFetchCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Licensed-cache objects are only looked for among nodes, shown ones first.
                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Objects with metadata get six entries, which is every collection except
                // MetadataCollectionMetadata. IIntermediateObject above puts that collection first
                // and then yields the rest in a different order.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata);
                    yield return (OutputParametersCollectionMetadata);
                    yield return (OnAfterFetchCollectionMetadata);
                    yield return (ViewDataDependenciesCollectionMetadata);
                    yield break;
                }

                // This branch matches the four entries of IObjectWithChangeTracking, with
                // after-fetch added as a fifth and last entry.
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata);
                    yield return (OutputParametersCollectionMetadata);
                    yield return (OnAfterFetchCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (OnAfterFetchCollectionMetadata);
                    yield break;
                }

                // Typed objects start with the not-shown nodes and end with the shown nodes, with
                // locals and output parameters in between, for four entries in all.
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata);
                    yield return (OutputParametersCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Writable labels are searched only among nodes, not-shown first.
                // IObjectWithWritableName just below also adds locals and output parameters, so a
                // label and a name are looked up in different sets.
                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata);
                    yield return (OutputParametersCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IParameter))
                {
                    yield return (OutputParametersCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata);
                    yield return (OutputParametersCollectionMetadata);
                    yield break;
                }

                // Referenceable elements yield four entries: output parameters, then both node
                // collections, then after-fetch. Local variables are not part of this list.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return (OutputParametersCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (OnAfterFetchCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Table operations and JoinCondition below search not-shown nodes first, then
                // shown nodes.
                if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Testable objects, type suggestion providers and refresh-query targets all yield
                // the two node collections with shown nodes first.
                if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata);
                    yield return (OutputParametersCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata);
                    yield return (OutputParametersCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(IWidget))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // The full namespace pins this branch to the Condition type in Links. A type named
                // Condition in any other namespace is a different Type object and does not compare
                // equal.
                if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // AbstractContentNode, AbstractSMSContentNode, AbstractWebContentNode and
                // AbstractWebInteractiveContentNode all yield only the shown node collection.
                if (typeof(Type) == typeof(AbstractContentNode))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Data sets and AbstractQuery further down put shown nodes before not-shown nodes.
                // This is the reverse of the concrete DataSet and SimpleQuery branches below.
                if (typeof(Type) == typeof(AbstractDataSet))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Execute-action and go-to-destination nodes search not-shown nodes first. The
                // concrete node classes from AdvancedQuery to Switch below follow the same order,
                // except QueueBulkSMS.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractQuery))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractSMSContentNode))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractWebContentNode))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Example: typeof(Assign) passes every earlier comparison, including IAction and
                // AbstractNode, because none is equal. It then yields two entries, not-shown nodes
                // followed by shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Unlike QueueInteractiveSMS just below, QueueBulkSMS yields only the shown node
                // collection, one entry.
                if (typeof(Type) == typeof(QueueBulkSMS))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Client-side events are found only in the after-fetch collection, as a single
                // entry.
                if (typeof(Type) == typeof(AbstractClientSideEvent))
                {
                    yield return (OnAfterFetchCollectionMetadata);
                    yield break;
                }

                // The AbstractQueryRecord check above is exact, so SimpleQueryRecord needs this
                // separate branch to be matched. It yields the same two entries in the same order.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Abstract input parameters are found in shown nodes only, whereas IInputParameter
                // above also yields not-shown nodes. The interface branch and the class branch
                // therefore give different answers.
                if (typeof(Type) == typeof(AbstractInputParameter))
                {
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // Abstract output parameters yield only the output parameter collection, one
                // entry. Example: a caller asking with AbstractOutputParameter is pointed at no
                // node collection at all.
                if (typeof(Type) == typeof(AbstractOutputParameter))
                {
                    yield return (OutputParametersCollectionMetadata);
                    yield break;
                }

                // All three query parameter kinds here, the abstract one and the advanced and
                // simple ones below, yield not-shown nodes followed by shown nodes.
                if (typeof(Type) == typeof(AbstractQueryParameter))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter))
                {
                    yield return (AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata);
                    yield return (AbstractFlow.NodesShownInESpaceTreeCollectionMetadata);
                    yield break;
                }

                // This line is reached only when no branch above matched. Whatever the call
                // returns is discarded, and the iterator then ends, so an unlisted type such as
                // string gives an empty sequence once the call returns. Because the method is an
                // iterator, the call runs only when the result is enumerated, not at the moment
                // the method is invoked.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

        }

    }

}
#pragma warning restore 1591 // Ignore "Missing XML comment for publicly visible type or member"
