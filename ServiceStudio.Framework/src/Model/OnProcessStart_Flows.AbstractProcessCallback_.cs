/*
 * Lists, in order, the collections of this process-start callback in which an element of a
 * requested type may appear. One generic iterator compares the type argument with a fixed set of
 * classes and interfaces by exact identity. On a match it yields one to four collection
 * descriptors read from static fields of AbstractFlow and AbstractStandaloneActionFlow, then
 * stops. A type argument that matches nothing yields an empty sequence and is passed to a check on
 * AbstractObject once enumeration reaches the end. The method keeps no state of its own, so
 * repeated enumerations give the same sequence as long as those static fields hold the same
 * values.
 */
namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <summary>
        /// Action Callback that runs when a process is starting.
        /// </summary>
        public sealed partial class OnProcessStart : Flows.AbstractProcessCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
            /// <summary>
            /// The method is an iterator, so nothing in its body runs when it is called, only when
            /// the result is enumerated. Each enumeration re-runs the type tests from the top. The
            /// debugger attribute makes the debugger step over this body, so breakpoints here are
            /// not reached by stepping in from callers.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each test compares the exact runtime type with ==, not assignability. A subclass
                // or implementer of a listed type matches none of these branches and falls through
                // to the final check. For example, a node type derived from AbstractNode but not
                // listed here returns no collections, even though AbstractNode itself returns two.
                // A new element type therefore needs its own branch here.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode))
                {
                    // The order of yields differs between branches and is kept as written. A
                    // caller that stops at the first collection holding a match, or that takes the
                    // first result, gets different behaviour if two entries are swapped. Here,
                    // flow nodes shown in the tree come before those not shown.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // Materialising the result for AbstractNode gives two entries: index 0 is the
                    // shown-nodes descriptor and index 1 is this one. Code that reads the list by
                    // position would see them swap if these two lines were exchanged.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Every branch ends with yield break so that a matched type never falls
                    // through to later branches or to the final type check. Removing one would
                    // make the same call also reach the unknown-type check after its collections
                    // were yielded.
                    yield break;
                }

                // Each listed type appears in exactly one branch, so the order of the if blocks
                // decides only how many false comparisons a type passes through before its match,
                // not which collections it gets. A type added a second time further down would
                // never reach its later branch, because the first match ends the iterator.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractQueryRecord))
                {
                    // Query records list the nodes not shown in the tree first, the reverse of
                    // AbstractNode above. Keep this order rather than aligning it with the
                    // neighbouring branches.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // AbstractQueryRecord and SimpleQueryRecord, much further down, return the
                    // same two entries in the same order. A base-class request and a
                    // concrete-class request therefore agree here, which is not true of every base
                    // and derived pair in this method.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Of the branches that return the local-variables descriptor, this is the only one
                // keyed on a class. All the others are interfaces from
                // ServiceStudio.Model.Interfaces.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    // Variables can sit in the local variables collection as well as in either
                    // node collection, so three collections are returned. Local variables come
                    // first for this exact type only.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    // Enumerating for AbstractVariable gives three items: local variables at index
                    // 0, shown nodes at 1 and not-shown nodes at 2. Asking with a concrete
                    // variable subclass as the type argument gives zero items.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Widgets are reported only in the nodes shown in the tree. The hidden-nodes
                // collection is never returned for this type.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    // Each descriptor is a static field that is read when the iterator reaches its
                    // yield, not when the method is called. The sequence therefore reflects the
                    // field values at the time of enumeration.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Argument uses the shown-first order of AbstractNode. Assignment, just below,
                // uses the not-shown-first order. Both return the same two descriptors, so only
                // their positions differ.
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Assignment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.AttributeReference))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.AttributeSort))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Types are matched by fully qualified name. DataSetOperations.AddSource and
                // Model.DataSource are separate types with separate branches, even though they
                // return identical lists.
                if (typeof(Type) == typeof(ServiceStudio.Model.DataSetOperations.AddSource))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.DataSource))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Filter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Preparation flows, like widgets and content nodes, are reported in the
                // shown-nodes collection alone.
                if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractPreparationFlow))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Interface branches match only when the interface itself is the generic argument,
                // as in GetCollectionsThatMayHaveChildrenOfType<IAction>(). A class that
                // implements IAction is tested against its own exact type instead, and if that
                // type is not listed it ends at the final check with nothing yielded.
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

                // IDestination and IObjectWithDestinationProperty, further down, both put
                // not-shown nodes first. IDownloadAndOpenTarget, just below, puts shown nodes
                // first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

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
                // IInputParametersProvider all return the same two entries, shown first. Each is
                // matched separately, so editing one branch leaves the other three unchanged.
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

                // This is the only branch that yields the metadata collection, and it is the
                // longest list, with four entries. The metadata collection comes first, followed
                // by local variables and then both node collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // For IIntermediateObject, Count() on the result is 4. A consumer that takes
                    // only the first item never resumes the iterator past this yield, so the three
                    // later descriptors are not even read.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This returns a single entry, although the other name-related interfaces nearby
                // return two or three.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This branch has no local-variables entry. The writable-name and referred-by-name
                // interfaces further down add local variables as a third item.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Interfaces about names, labels, metadata and change tracking list local
                // variables last, after both node collections. That is the reverse of
                // AbstractVariable above, which puts local variables first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                // Objects with a default value list local variables and then only the shown-nodes
                // collection. The hidden-nodes collection is never returned for this interface.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This returns the same not-shown-first pair as IDestination, matched here on a
                // different interface.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithLicensedCache returns the shown-first pair with no local variables,
                // the same list as ITestableObject and IRefreshQueryTarget.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Despite the interface name, this branch does not yield the metadata collection.
                // Only IIntermediateObject does.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // These three yields, in this order (shown, not-shown, local variables), are
                    // identical to those for IObjectWithChangeTracking,
                    // IObjectWithPropertiesReferedByName, IObjectWithWritableName, IReferedByName,
                    // ITreeElementWithTypeHierarchyRoot and IWatchable.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                // IObjectWithTypeConversions returns two entries and no local variables.
                // IObjectWithTypeProperty, just below, returns three entries with local variables
                // in the middle.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Here local variables sit between the two node collections: hidden nodes first,
                // then local variables, then shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Unlike IObjectWithWritableName below, a writable label gets no local-variables
                // entry. The list has two items, with not-shown nodes first.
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
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                // The same parameter object can get different lists depending on the type
                // argument. IParameter gives shown then not-shown,
                // Variables.AbstractInputParameter gives only shown, and the query parameter
                // classes give not-shown then shown.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IRecordCompositeWidget and IRecordListCompositeWidget each return only the
                // shown-nodes entry, matching ICompositeWidget. All three must be listed
                // separately because the match is exact.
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
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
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

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // In every branch, checked one by one, the shown-nodes descriptor appears at least
                // once. A matched type therefore always gets that collection, and only its
                // position and companions vary.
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
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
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
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                // The IWidget interface gets the same single collection as the AbstractWidget
                // class. Because the comparison is exact, each must be listed separately.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // JoinCondition and Links.Condition below use the not-shown-first pair, as Filter
                // and AttributeSort do above.
                if (typeof(Type) == typeof(ServiceStudio.Model.JoinCondition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Content node types each have their own single-entry branch. Their base
                // AbstractNode is not consulted for them, because matching is by exact type.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractDataSet puts shown nodes first, while Nodes.DataSet further down puts
                // not-shown nodes first. A request for the base class and one for the concrete
                // class get the same two descriptors in opposite order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractExecuteAction and AbstractGoToDestinationNode below both use the
                // not-shown-first pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractQuery is shown-first, while the concrete SimpleQuery and AdvancedQuery
                // classes are not-shown-first. This is the same base and concrete split as the
                // data set pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The SMS, web and interactive web content node types each return only the
                // shown-nodes entry, the same as AbstractContentNode above.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AdvancedQuery returns not-shown then shown, matching SimpleQuery and both query
                // parameter classes near the end.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // End returns the same not-shown-first pair as Start further down. Flow nodes such
                // as If, ForEach, Switch and ErrorHandler follow the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // ForEach is matched here by its exact class. A request for AbstractNode does not
                // reach this branch and gets AbstractNode's own shown-first order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // QueueBulkSMS returns only the shown-nodes collection, while QueueInteractiveSMS
                // below returns both node collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // QueueInteractiveSMS adds the not-shown entry ahead of the shown one. A caller
                // counting results gets 2 here and 1 for QueueBulkSMS.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // SimpleQuery comes after AbstractQuery in the test order, but since the match is
                // exact, that position does not let the base-class branch catch it.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This agrees with AbstractQueryRecord at the top of the method, so both record
                // types produce not-shown then shown.
                if (typeof(Type) == typeof(ServiceStudio.Model.SimpleQueryRecord))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractInputParameter is reported only in the shown-nodes collection. The query
                // parameter types that follow return both node collections, with hidden nodes
                // first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractQueryParameter and its two concrete query parameter classes all return
                // the same pair. Here, unlike the data set and query node pairs, base and concrete
                // requests agree.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This is the last listed type. Any type argument beyond this point is handled
                // only by the check that follows.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter))
                {
                    // A request for SimpleQueryParameter passes every earlier equality test, each
                    // false, before yielding here. Its result has two entries, and the check after
                    // this block is never reached for it.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Only type arguments that match none of the branches above reach this call, and
                // only once the caller enumerates past the end of an empty result. Whatever the
                // check does with the type, this method still returns no collections for it. A
                // caller that never enumerates the sequence never triggers the check.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
