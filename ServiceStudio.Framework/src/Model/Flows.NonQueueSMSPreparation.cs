/*
 * Maps a requested element type, passed as the generic argument, to the child collections of this
 * sealed flow class that a search for that type should walk, and returns them as a lazily produced
 * sequence of collection metadata. The method compares the type argument against a fixed list of
 * model classes and interfaces in sequence, yields one to three collection entries for the first
 * exact match and stops there. Inside the method the generic parameter is named Type, so every
 * typeof(Type) refers to the caller's type argument rather than System.Type. When nothing matches,
 * the sequence is empty and the type is passed to a check method before enumeration finishes.
 * Because the body is an iterator, no test runs until the caller starts enumerating, and each new
 * enumeration repeats the whole chain of tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Common;
using ServiceStudio.Model;

namespace ServiceStudio.Model  {
    public static partial class Flows {



        /// <summary>
        /// Answers, for this flow kind, which child collections a search for elements of a given
        /// type must visit. Collections never listed for a type are skipped, so a type added to a
        /// collection's content needs its branch here updated too.
        /// </summary>
        public sealed partial class NonQueueSMSPreparation : AbstractSMSPreparationFlow {

            /// <summary>
            /// Marks the method as non-user code, so the debugger steps over this long run of type
            /// tests instead of stopping inside it.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // Every test uses exact type equality, not assignability. A subclass or
                // implementing type that is not listed by name does not match its base type's
                // branch and falls through to the check at the end. Each requested type matches at
                // most one branch, so the order of the branches does not matter.
                if (typeof(Type) == typeof(AbstractNode)) {
                    // Within a branch, the yield order decides which collection a caller walks
                    // first. Some types list the shown collection first and others the not-shown
                    // one, so a caller that stops at its first hit may find different elements if
                    // the order here is swapped.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    // Enumerating this branch to the end gives exactly two entries, shown then
                    // not-shown. A caller that takes only the first entry for AbstractNode
                    // therefore sees the shown collection and nothing else.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // Each branch ends with yield break, so a collection is never yielded twice
                    // and at most three collections come back for one type.
                    yield break;
                }
                // Worked trace: with AbstractQueryRecord as the type argument, the AbstractNode
                // test above fails and this one matches. The sequence is then the not-shown
                // collection followed by the shown one, the reverse of the order used for
                // AbstractNode.
                if (typeof(Type) == typeof(AbstractQueryRecord)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    // Besides stopping after the two entries, this yield break keeps a matched
                    // type from falling through the remaining tests to the check call at the end
                    // of the method. Without it, that call would also run for types that did
                    // match.
                    yield break;
                }
                // AbstractVariable uses the same shown-first order as AbstractNode, so a search
                // for either walks the tree nodes before the hidden ones.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widgets are looked for only among nodes shown in the module tree. The same holds
                // for the other widget types and the widget interfaces below.
                if (typeof(Type) == typeof(AbstractWidget)) {
                    // For AbstractWidget the sequence holds exactly one entry. A caller counting
                    // the collections to visit gets one here, against two for most node types.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument is listed shown-first, like AbstractVariable above, even though the
                // branches that follow it all list the not-shown collection first.
                if (typeof(Type) == typeof(Argument)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From Assignment through Filter, each of the six branches lists the not-shown
                // collection first. A caller walking the result in order therefore meets the
                // hidden nodes before the tree nodes for all of these types.
                if (typeof(Type) == typeof(Assignment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The nested name DataSetOperations.AddSource is compared as one exact type. A
                // class named AddSource in some other scope would not match this branch and would
                // need its own.
                if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Filter closes the not-shown-first run that began at Assignment, and the next
                // branches switch to single shown entries.
                if (typeof(Type) == typeof(Filter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nested preparation flows are listed only under the shown collection, so a search
                // for this type never visits the not-shown nodes.
                if (typeof(Type) == typeof(AbstractPreparationFlow)) {
                    // For AbstractPreparationFlow the sequence holds one entry, as for the widget
                    // types, so a full enumeration ends after a single collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IAction gets only the shown collection, unlike the node types further down,
                // which get both.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDestination lists the not-shown collection first, while IDownloadAndOpenTarget
                // right after it lists the shown one first. Swapping either pair changes which
                // collection a caller reaches first for that one type only.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDownloadAndOpenTarget yields both node collections in shown-then-not-shown
                // order, the same as AbstractNode at the top.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The four input-parameter interfaces from here to IInputParametersProvider share
                // one order, shown first and then not-shown, so a search through any of them walks
                // both collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputParameter is tested separately from IInputOrOutputParameter above. A type
                // argument naming one interface never matches the other's branch, whatever their
                // relation.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This is the only type that also yields the metadata collection, and it yields it
                // first. A search for intermediate objects therefore visits metadata before either
                // node collection. A search for any other type never reaches metadata through this
                // method.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // Worked count: for IIntermediateObject the full sequence has three entries,
                    // metadata, shown and not-shown. That is the longest result this method
                    // produces, and every other matched type gives one or two.
                    yield return MetadataCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This type is listed only under the shown collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithCalculatedName is not-shown first, while IObjectWithChangeTracking
                // just below is shown first. Adjacent branches here do not share an order, so each
                // must be read on its own.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This type is listed only under the shown collection, while most other
                // object-with interfaces here get both collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithDestinationProperty starts with the not-shown collection. The next
                // four object-with interfaces, from IObjectWithLicensedCache to
                // IObjectWithTypeConversions, start with the shown one.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata still yields only the two node collections. Matching on this
                // interface does not add the metadata collection, which only IIntermediateObject
                // receives.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeProperty and IObjectWithWritableLabel start with the not-shown
                // collection, whereas IObjectWithWritableName after them returns to shown first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IParameter is shown first, the same order as the input-parameter interfaces
                // above, but the query parameter classes at the end of the method use the opposite
                // order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IRecordCompositeWidget and IRecordListCompositeWidget each give a single shown
                // entry, so for these types the sequence length is one.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IReferedByName, IReferenceableElement and IRefreshQueryTarget all yield both
                // node collections, shown first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ITableOperation breaks the run of shown-first interfaces around it by listing
                // the not-shown collection first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ITestableObject through IWatchable, four branches, all give both collections
                // with the shown one first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IWidget ends the interface tests. The branches after it match model classes from
                // the Links, Nodes and Variables groups, plus a few classes named without a group.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JoinCondition and Links.Condition both list the not-shown collection first, so a
                // search for either walks the hidden nodes before the tree nodes.
                if (typeof(Type) == typeof(JoinCondition)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Condition)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Content node base types are listed only under the shown collection.
                // AbstractSMSContentNode, AbstractWebContentNode and
                // AbstractWebInteractiveContentNode below follow the same rule.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    // For Nodes.AbstractContentNode the sequence ends after one entry, so the
                    // not-shown collection is never among the collections returned for this type.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractDataSet is shown first, but the concrete Nodes.DataSet further down is
                // not-shown first. A search for the abstract type and one for the concrete type
                // therefore visit the two collections in opposite orders.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractExecuteAction and AbstractGoToDestinationNode both start with the
                // not-shown collection.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractQuery is shown first, while Nodes.AdvancedQuery and Nodes.SimpleQuery
                // below are not-shown first. This is the same split as between AbstractDataSet and
                // DataSet.
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From AdvancedQuery down to JSONSerialize, each of these eleven concrete node
                // classes yields both collections, not-shown first.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes.Assign is a separate branch from Assignment near the top, and both happen
                // to use the not-shown-first order.
                if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Worked trace for Nodes.End: every branch above it fails in turn and this one
                // matches. The two entries come back as not-shown then shown, and the later tests
                // and the closing check call are never reached.
                if (typeof(Type) == typeof(Nodes.End)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ExcelToRecordList here and RecordListToExcel further down are distinct branches
                // with the same not-shown-first order.
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS is found only in the shown collection, while QueueInteractiveSMS
                // just below is searched in both.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueInteractiveSMS follows the not-shown-first order of the surrounding node
                // classes.
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // RaiseError, RecordListToExcel and SimpleQuery continue the not-shown-first
                // pattern.
                if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SMSDestination is the only concrete node type here that is yielded from the
                // not-shown collection alone. A search for it never visits the shown nodes.
                if (typeof(Type) == typeof(Nodes.SMSDestination)) {
                    // Worked trace: asking for Nodes.SMSDestination gives a one-entry sequence
                    // holding only the not-shown collection. This is the only branch in the whole
                    // method, interface or class, whose result leaves out the shown collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Start and Switch return to two entries, not-shown first, after the single-entry
                // SMSDestination branch.
                if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord is listed separately from AbstractQueryRecord. Because the
                // tests use exact equality, the base type's branch would not cover it.
                if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    // Like AbstractQueryRecord near the top, SimpleQueryRecord is not-shown first,
                    // so both query record types agree on order even though each needs its own
                    // branch.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractInputParameter gets only the shown collection, while the query parameter
                // types below get both, not-shown first.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    // A single shown entry here, so for AbstractInputParameter the sequence length
                    // is one, against two for the input-parameter interfaces listed earlier.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractQueryParameter, AdvancedQueryParameter and SimpleQueryParameter each
                // need their own branch, because a match on the base type does not cover the
                // derived types.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                    // All three query parameter branches give not-shown then shown.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AdvancedQueryParameter matches only itself. A query parameter class not named in
                // these three branches reaches the final check instead.
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryParameter is the last test, so it is reached only after every earlier
                // comparison has failed, and it runs the whole chain on each enumeration. An
                // unmatched type runs the same chain and then goes on to the check call.
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    // This yield break is the last exit for a matched type. Past it lies only the
                    // check call for types with no branch.
                    yield break;
                }
                // This is reached only when no branch matched, and then the sequence ends without
                // yielding anything from this method. Since the method is an iterator, this call
                // happens only when enumeration gets this far. A caller that never enumerates the
                // result never triggers it.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

        }

    }
}
