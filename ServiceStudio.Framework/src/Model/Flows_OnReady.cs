/*
 * Reports, for an "on ready" callback flow, which child collections may hold elements of the kind
 * given as the generic type argument. The single override is an iterator. When enumerated, it
 * tests that argument against a chain of exact type checks, yields the collection metadata entries
 * of the first branch that matches in that branch's fixed order, and stops. Every entry is read
 * from a static member of AbstractFlow or AbstractStandaloneActionFlow, so the result depends on
 * the type argument and not on the instance. When no branch matches, the type is passed to a
 * static check on AbstractObject before the sequence ends empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Logic;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Metadata;
using IAction = ServiceStudio.Model.Interfaces.IAction;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;

namespace ServiceStudio.Model {
    public static partial class Flows {

        /// <summary>
        /// Per-callback table of which child collections of an "on ready" flow can hold elements of
        /// a given kind, so element searches skip collections that cannot contain a match.
        /// </summary>
        public sealed partial class OnReady : Flows.AbstractActivityCallback, ICallback {
            
            /// <summary>
            /// Marked as non-user code so the debugger steps over this long chain of type tests.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // Each test compares the exact Type, not assignability, so a subclass or an
                // implementing type matches no branch unless it is listed by name.
                if ((typeof (Type) == typeof (AbstractNode))) {
                    // Nodes can sit in either node collection, so both are searched; a node kind
                    // that appeared in only one of them would be missed if the other line were
                    // dropped.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // Both yields name static members through the AbstractFlow type rather than
                    // through this instance, so every OnReady object returns the same entries for
                    // the same type argument.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Each branch ends with yield break so one match yields only its own
                    // collections and the later branches are never tested.
                    yield break;
                }
                // Inside this method, Type is the generic parameter and hides System.Type, so
                // typeof (Type) gives the runtime type of the caller's type argument. The tests
                // run from top to bottom on each enumeration. Exact equality lets at most one
                // branch match, because each type is listed once. Reordering branches therefore
                // changes only how many tests run before a match, never which entries come out.
                if ((typeof (Type) == typeof (AbstractQueryRecord))) {
                    // The order in which collections are yielded differs between branches; a
                    // caller that stops at the first match visits them in that order.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Example: enumerating
                    // GetCollectionsThatMayHaveChildrenOfType<AbstractQueryRecord>() gives two
                    // entries, the hidden nodes and then the shown nodes, so a foreach over it
                    // runs its body twice.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // Without this yield break, control would drop into the AbstractVariable test
                    // and every later test. Those tests are all false for AbstractQueryRecord, so
                    // it would end at the fallback type check that is meant only for unlisted
                    // kinds.
                    yield break;
                }
                // AbstractVariable is the first branch to use an entry from
                // AbstractStandaloneActionFlow instead of AbstractFlow. That static local
                // variables entry is yielded for this callback too.
                if ((typeof (Type) == typeof (AbstractVariable))) {
                    // Variables can be local variables of the flow as well as nodes, so the local
                    // variables collection is searched first.
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    // Example: for AbstractVariable, the caller receives three entries in this
                    // order: local variables, shown nodes, hidden nodes.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (AbstractWidget))) {
                    // Widgets are looked up only among the nodes shown in the tree; the other node
                    // collection is never searched for them.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Unqualified names such as Argument, Assignment and Filter resolve through the
                // using directives at the top of the file. Changing those imports can change which
                // type a test compares against, even though the test text stays the same.
                if ((typeof (Type) == typeof (Argument))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Assignment here and Nodes.Assign further down are separate branches because
                // typeof equality does not relate different types. Both yield the hidden nodes and
                // then the shown nodes.
                if ((typeof (Type) == typeof (Assignment))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (AttributeReference))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The AttributeReference and AttributeSort branches yield the same two entries in
                // the same order. Merging or moving such branches leaves the output unchanged,
                // provided each type is still listed exactly once.
                if ((typeof (Type) == typeof (AttributeSort))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nested type names such as DataSetOperations.AddSource are matched by their exact
                // nested type, so a like-named type from another container does not match.
                if ((typeof (Type) == typeof (DataSetOperations.AddSource))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // DataSource and Filter each give two entries, hidden nodes first, like the query
                // record kinds above.
                if ((typeof (Type) == typeof (DataSource))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Filter))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (AbstractPreparationFlow))) {
                    // Preparation flows are yielded from the shown nodes only.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IAction is the alias to ServiceStudio.Model.Interfaces.IAction set up by the
                // using directive. An IAction from another imported namespace is a different type,
                // does not equal it, and falls through to the final check.
                if ((typeof (Type) == typeof (IAction))) {
                    // Interface branches match only when the interface type itself is the type
                    // argument, for example a search for IAction, not for a concrete action node
                    // type.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ICompositeWidget, IHtmlElementWidget, IIfWidget and IInlineExpressionWidget each
                // get only the shown nodes entry, in line with the AbstractWidget branch above.
                if ((typeof (Type) == typeof (ICompositeWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDestination yields the hidden nodes first, while IDownloadAndOpenTarget just
                // below yields the shown nodes first. Both produce the same two entries, so only a
                // caller that depends on order sees a difference.
                if ((typeof (Type) == typeof (IDestination))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IDownloadAndOpenTarget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IHtmlElementWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IIfWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IInlineExpressionWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The parameter interfaces from IInputOrOutputParameter through
                // IInputParametersProvider all yield the shown nodes and then the hidden nodes.
                // None of them adds the local variables entry.
                if ((typeof (Type) == typeof (IInputOrOutputParameter))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputParameter is the alias to ServiceStudio.Model.Interfaces.IInputParameter.
                // A type argument that names an IInputParameter from another namespace is not
                // equal to it and gets no entries from this branch.
                if ((typeof (Type) == typeof (IInputParameter))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IInputParametersConsumer))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IInputParametersProvider))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IIntermediateObject))) {
                    // The widest kind here: intermediate objects can be in the metadata collection
                    // as well as local variables and both node collections, so all four are
                    // yielded, metadata first.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    // Example: for IIntermediateObject, a caller receives four entries in this
                    // order: metadata, local variables, shown nodes, hidden nodes.
                    // MetadataCollectionMetadata is yielded in this branch and in no other.
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // INodeWithFlowInNameUsedInReference gets a single entry, the shown nodes, so
                // enumerating it stops after one step.
                if ((typeof (Type) == typeof (INodeWithFlowInNameUsedInReference))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithCalculatedName yields the hidden nodes before the shown nodes, the
                // reverse of IObjectWithChangeTracking just below.
                if ((typeof (Type) == typeof (IObjectWithCalculatedName))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IObjectWithChangeTracking))) {
                    // Change tracked objects can be nodes or local variables; the node collections
                    // come first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IObjectWithDefaultValue))) {
                    // Objects with a default value are looked for in local variables and shown
                    // nodes, but not in nodes not shown in the tree.
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IObjectWithDestinationProperty))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithLicensedCache gets the two node collections, shown first, and no
                // local variables entry.
                if ((typeof (Type) == typeof (IObjectWithLicensedCache))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata does not receive the metadata entry that IIntermediateObject
                // receives. It gets the shown nodes, the hidden nodes and then the local
                // variables.
                if ((typeof (Type) == typeof (IObjectWithMetadata))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // IObjectWithPropertiesReferedByName yields the same three entries in the same
                // order as the IObjectWithMetadata branch above.
                if ((typeof (Type) == typeof (IObjectWithPropertiesReferedByName))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeConversions gets no local variables entry, unlike
                // IObjectWithTypeProperty just below, which includes one.
                if ((typeof (Type) == typeof (IObjectWithTypeConversions))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IObjectWithTypeProperty))) {
                    // Here the hidden nodes are yielded first, then local variables, then the
                    // shown nodes.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableLabel yields only the two node collections, hidden first,
                // while IObjectWithWritableName below also adds local variables.
                if ((typeof (Type) == typeof (IObjectWithWritableLabel))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IObjectWithWritableName))) {
                    // Named objects can also be local variables, so renames and lookups by name
                    // search all three collections.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // IParameter is the alias to ServiceStudio.Model.Interfaces.IParameter declared at
                // the top. Only that exact interface matches, and it yields the shown nodes and
                // then the hidden nodes.
                if ((typeof (Type) == typeof (IParameter))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The record and record list composite widget interfaces, like the other widget
                // kinds here, get only the shown nodes entry.
                if ((typeof (Type) == typeof (IRecordCompositeWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IRecordListCompositeWidget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IReferedByName))) {
                    // Elements referred to by name can be in either node collection or among local
                    // variables.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IReferenceableElement))) {
                    // Referenceable elements are searched only in the two node collections, never
                    // in local variables.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IRefreshQueryTarget yields the shown nodes first, while ITableOperation just
                // below yields the hidden nodes first. Each gets the same two entries.
                if ((typeof (Type) == typeof (IRefreshQueryTarget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (ITableOperation))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ITestableObject and ITypeSuggestionsProvider both yield the shown nodes and then
                // the hidden nodes, without local variables.
                if ((typeof (Type) == typeof (ITestableObject))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ITreeElementWithTypeHierarchyRoot yields the same three entries in the same
                // order as IReferedByName and IWatchable: shown nodes, hidden nodes, local
                // variables.
                if ((typeof (Type) == typeof (ITreeElementWithTypeHierarchyRoot))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (ITypeSuggestionsProvider))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IWatchable))) {
                    // Watchable elements include local variables, so all three collections are
                    // yielded.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (IWidget))) {
                    // IWidget, like AbstractWidget, is searched only among shown nodes.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JoinCondition and Links.Condition both yield the hidden nodes and then the shown
                // nodes. Links.Condition matches only that qualified type, not another type named
                // Condition.
                if ((typeof (Type) == typeof (JoinCondition))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Links.Condition))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.AbstractContentNode))) {
                    // Content node kinds are looked up only in the shown nodes collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractDataSet yields the shown nodes first, while the concrete
                // Nodes.DataSet further down yields the hidden nodes first. Since matching is
                // exact, a request for the abstract kind never takes the concrete kind's branch,
                // or the other way round.
                if ((typeof (Type) == typeof (Nodes.AbstractDataSet))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.AbstractExecuteAction))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.AbstractGoToDestinationNode))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractQuery gets the shown nodes first, whereas Nodes.AdvancedQuery and
                // Nodes.SimpleQuery below get the hidden nodes first. All three get the same two
                // entries.
                if ((typeof (Type) == typeof (Nodes.AbstractQuery))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The SMS, web and web interactive content node kinds each get only the shown
                // nodes entry, like Nodes.AbstractContentNode above.
                if ((typeof (Type) == typeof (Nodes.AbstractSMSContentNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.AbstractWebContentNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.AbstractWebInteractiveContentNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From here down to Nodes.Switch, each node kind listed yields the hidden nodes
                // and then the shown nodes, except Nodes.QueueBulkSMS.
                if ((typeof (Type) == typeof (Nodes.AdvancedQuery))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.Assign))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.Comment))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.DataSet))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.End))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.ErrorHandler))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes.ExcelToRecordList and Nodes.RecordListToExcel are separate branches with
                // identical output, since each concrete type has to be listed by name to match.
                if ((typeof (Type) == typeof (Nodes.ExcelToRecordList))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.ForEach))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.If))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes.JSONDeserialize and Nodes.JSONSerialize also yield identical pairs, hidden
                // nodes first.
                if ((typeof (Type) == typeof (Nodes.JSONDeserialize))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.JSONSerialize))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.QueueBulkSMS))) {
                    // QueueBulkSMS yields only the shown nodes, while QueueInteractiveSMS below
                    // yields both node collections.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.QueueInteractiveSMS))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.RaiseError))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.RecordListToExcel))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.SimpleQuery))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.Start))) {
                    // Start and End nodes are yielded from both node collections, hidden nodes
                    // first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Nodes.Switch))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord has its own branch even though AbstractQueryRecord near the
                // top yields the same two entries in the same order, because exact matching does
                // not fall back to the abstract kind.
                if ((typeof (Type) == typeof (SimpleQueryRecord))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Variables.AbstractInputParameter))) {
                    // Abstract input parameters come only from shown nodes, while the query
                    // parameter kinds below come from both node collections.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Variables.AbstractQueryParameter))) {
                    // Query parameters are searched in the hidden nodes first, then in the shown
                    // nodes.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables.AdvancedQueryParameter and Variables.SimpleQueryParameter repeat the
                // output of Variables.AbstractQueryParameter, hidden nodes then shown nodes. Exact
                // matching does not let them reuse the abstract branch.
                if ((typeof (Type) == typeof (Variables.AdvancedQueryParameter))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof (Type) == typeof (Variables.SimpleQueryParameter))) {
                    // Last listed kind; a new element kind needs its own branch above the fallback
                    // check, or its search yields nothing here.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // Because this method is an iterator, calling it runs none of these tests and
                    // not the final check. They run on the first MoveNext of an enumeration, and
                    // again for each new enumeration of the returned sequence. A caller that never
                    // enumerates the result never triggers the check on an unlisted type.
                    yield break;
                }
                // Reached only when Type matches no listed branch; the sequence then ends empty,
                // after this check on the type has run.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
            }
        }
    }
}
