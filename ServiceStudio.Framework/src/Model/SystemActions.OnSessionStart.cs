/*
 * Reports which child collections of the OnSessionStart system server action could hold an element
 * of a given model type, by mapping the generic argument to a fixed list of collection metadata
 * objects. One iterator method compares the type argument against a long chain of exact type
 * checks. The first check that matches yields its collections in a set order and ends the
 * sequence. The results are drawn from seven collections: metadata, local variables, input
 * parameters, output parameters, structures, and the nodes shown and not shown in the eSpace tree.
 * A type argument that matches no check falls through to a check on AbstractObject and yields
 * nothing.
 */
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Flows;
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.Logic;
using IAction = ServiceStudio.Model.Interfaces.IAction;

namespace ServiceStudio.Model {

    public static partial class SystemActions {

        public sealed partial class OnSessionStart : AbstractSystemServerAction, ISystemEvent

        {
            /// <summary>
            /// DebuggerNonUserCode makes the debugger step over this method. Because the method is
            /// an iterator, calling it runs none of the checks. They run on the first MoveNext of
            /// the returned enumerator, and again on every fresh enumeration, so a caller that
            /// enumerates twice repeats the whole comparison chain. Inside the body, Type is the
            /// generic parameter and not System.Type, so typeof(Type) is the type argument the
            /// caller supplied.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each test uses == on Type objects, which is exact identity. A subclass of
                // AbstractAttribute, or a concrete class implementing one of the interfaces below,
                // does not match that branch and ends at the fallback. Callers must ask with the
                // exact abstract or interface type listed here. Attributes map to the structures
                // collection only.
                if (typeof(Type) == typeof(AbstractAttribute))
                {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    // Each branch ends with yield break, so later branches are never tested once
                    // one matches. The end of a branch is not a complete stop: a matched type
                    // would otherwise fail every later identity test and still reach the fallback
                    // check at the bottom.
                    yield break;
                }
                // Named records resolve to the structures collection alone, the same as
                // attributes.
                if (typeof(Type) == typeof(AbstractNamedRecord))
                {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // AbstractNode yields both node collections, the shown one first. For example,
                // enumerating with AbstractNode produces exactly two items: the shown-in-tree
                // metadata, then the not-shown metadata.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Query records yield the same two collections as AbstractNode, but in reverse
                // order. Code that relies on position therefore sees the not-shown collection
                // first here.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Records, serializable types, structures, structure attributes, types and URL
                // serializable types, from here down to the AbstractURLSerializableType branch,
                // each yield only the structures collection.
                if (typeof(Type) == typeof(AbstractRecord))
                {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSerializableType))
                {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractStructure))
                {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractStructureAttribute))
                {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractType))
                {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractURLSerializableType))
                {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Variables yield five collections. Local variables come first, then input and
                // output parameters, then the shown and not-shown node collections. Structures and
                // metadata are not included.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Abstract widgets can appear only among the nodes shown in the eSpace tree.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument yields the shown collection before the not-shown one. The branches from
                // Assignment through Filter list the same pair the other way round.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Assignment, AttributeReference, AttributeSort, DataSetOperations.AddSource,
                // DataSource and Filter all yield the not-shown node collection first, then the
                // shown one.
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
                // Preparation flows, actions and composite widgets are limited to the shown node
                // collection.
                if (typeof(Type) == typeof(AbstractPreparationFlow))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The IAction alias in the using block fixes which IAction this compares to: the
                // one in ServiceStudio.Model.Interfaces, not a same-named type from another
                // imported namespace.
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
                // IDataSource maps to structures, while the DataSource class above maps to the two
                // node collections. Under exact matching the two are unrelated here.
                if (typeof(Type) == typeof(IDataSource))
                {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Destinations list not-shown before shown. Download-and-open targets in the next
                // branch list shown before not-shown.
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
                // The HTML element, If and inline expression widget interfaces each map to the
                // shown node collection only.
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
                // Input-or-output parameters yield both parameter collections, then both node
                // collections. Local variables and structures are excluded.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputParameter keeps the input parameter collection but drops the output one.
                // Its node collections follow, shown first.
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Input parameter consumers and providers both yield the shown and then the
                // not-shown node collection.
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
                // IIntermediateObject is the only branch that yields MetadataCollectionMetadata,
                // and it yields it first. With seven results, it is also the one branch that lists
                // every collection this method can return.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This interface is limited to the shown node collection.
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Objects with calculated names yield not-shown first, then shown.
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Change-tracking objects yield six collections: both node collections, local
                // variables, input and output parameters, and structures. Metadata is left out.
                // The metadata, referred-by-name-properties, writable-name and referred-by-name
                // branches below yield the same six collections in the same order.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Objects with a default value yield five collections. They get the shown node
                // collection but not the not-shown one, and it comes last, after structures.
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Destination-property holders list not-shown first. Licensed-cache holders in the
                // next branch list shown first.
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
                // Same six collections and order as the change-tracking branch above.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Same six collections and order as the change-tracking branch above.
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Type-conversion holders yield the shown and then the not-shown node collection.
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Type-property holders yield six collections, but open with the not-shown node
                // collection and close with the shown one. Every other six-item branch puts both
                // node collections at the start.
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Writable-label objects yield the node collections with not-shown first. The
                // writable-name branch after it yields the full six-item list.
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
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IParameter yields the same four collections in the same order as
                // IInputOrOutputParameter.
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Record and record-list composite widgets map only to the shown node collection.
                // Record types in the branch after them map only to structures.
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
                if (typeof(Type) == typeof(IRecordType))
                {
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Same six collections and order as the change-tracking branch above.
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Referenceable elements yield the parameter collections and then both node
                // collections. Local variables are skipped even though they appear for
                // IReferedByName just above.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Refresh-query targets and testable objects list shown first. Table operations,
                // between them, list not-shown first.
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
                // Tree elements with a type hierarchy root yield five collections: both node
                // collections, local variables, and the two parameter collections. There are no
                // structures. IWatchable below yields the same five in the same order.
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Type suggestion providers yield the shown and then the not-shown node
                // collection.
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
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IWidget is limited to the shown node collection, like the AbstractWidget branch.
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Join conditions and Links.Condition both yield not-shown first, then shown.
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
                // The abstract content node types (content, SMS content, web content and web
                // interactive content) each yield only the shown node collection.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractDataSet and AbstractQuery list shown first. The concrete Nodes.DataSet
                // and query nodes further down list not-shown first, so the answer depends on
                // whether the abstract or the concrete type is passed.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Execute-action and go-to-destination nodes yield not-shown first, then shown.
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
                // Each concrete node kind from AdvancedQuery through Switch yields the not-shown
                // collection first, then the shown one. QueueBulkSMS is the exception.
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
                // QueueBulkSMS maps only to the shown node collection, unlike QueueInteractiveSMS
                // in the next branch, which gets both.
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
                // SimpleQueryRecord yields the same pair as AbstractQueryRecord, in the same
                // not-shown-first order.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Abstract input parameters yield the input parameter collection plus the shown
                // node collection.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Abstract output parameters yield only the output parameter collection, with no
                // node collection at all.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Query parameters, whether abstract, advanced or simple, yield only the two node
                // collections, not-shown first. They never yield the action's input or output
                // parameter collections.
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
                // Reached only when no branch matched the type argument, which is passed on to
                // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. No yield follows,
                // so if that call returns normally the caller receives an empty sequence. If it
                // throws, the exception surfaces from MoveNext during enumeration, not from the
                // call to this method.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
