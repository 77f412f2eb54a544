/*
 * Tells, for one type argument, which of a flow's child collections may hold elements of that
 * type, as a lazy sequence of collection metadata. OnActivityClose overrides
 * GetCollectionsThatMayHaveChildrenOfType with a chain of exact type comparisons. At most one
 * branch matches, and it yields a fixed, ordered list drawn from four static metadata members on
 * AbstractFlow and AbstractStandaloneActionFlow. The callback reads no instance state, so the
 * result depends only on the type argument. A type with no branch reaches a shared type check in
 * AbstractObject instead.
 */
#pragma warning disable CA1822 // Mark members as static when not using instance data

#region namespaces

using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Internal;
using BridaNia.Model.Logic;
using C5;

using ServiceStudio.Model.Interfaces;

#endregion

#pragma warning disable 1591 // ignore xml comment warnings

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <summary>
        /// Process callback for when an activity closes. It only overrides the collection lookup,
        /// telling element searches and tree views which of the flow's collections can hold
        /// children of a given type, so they can skip the rest.
        /// </summary>
        public sealed partial class OnActivityClose : Flows.AbstractProcessCallback
        {
            /// <summary>
            /// The body is an iterator, so nothing runs until the result is enumerated. The
            /// unknown-type check at the end therefore fires only when a caller actually walks the
            /// sequence, not when the method is called.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Nodes may sit in either flow collection, and both must be searched. The
                // visible-in-tree collection comes first, so callers that stop at the first match
                // look there first.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractNode))
                {
                    // Inside this method Type names the generic parameter, which hides the
                    // System.Type brought in by the using directive, so typeof(Type) is the type
                    // argument of the current call. Each test compares two Type objects for
                    // equality, and that holds only for the identical type, so a derived or
                    // implementing class never satisfies a base type's test. Because the method
                    // carries DebuggerNonUserCode, a debugger set to Just My Code steps over this
                    // whole chain.
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // The iterator pauses after each yield return, so this second item is produced
                    // only when the caller asks for another element. A caller that takes just the
                    // first item leaves the rest of the branch unexecuted.
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // yield break ends the sequence here and keeps control from running on into
                    // the later tests and the AbstractObject call at the bottom. Every one of the
                    // 81 branches ends this way, so at most one branch contributes items to a
                    // given enumeration. The order of the branches changes only how many tests run
                    // before a match, never the result.
                    yield break;
                }

                // For query records the not-shown collection comes before the shown one. The order
                // of yields sets the search order, so keep it when adding or moving branches.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractQueryRecord))
                {
                    // Query records begin in the not-shown collection. SimpleQueryRecord and the
                    // three query parameter types in the Variables namespace use the same two-item
                    // order later on, so lookups for query-related records and parameters agree on
                    // where to start.
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // The sequence for AbstractQueryRecord stops at two items, and the locals and
                    // metadata collections are never offered for this type.
                    yield break;
                }

                // Variables may live in the standalone-action local variables collection as well
                // as in either node collection, and the locals are searched first. The locals
                // collection is declared on AbstractStandaloneActionFlow, so it only has content
                // when the flow is of that kind.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractVariable))
                {
                    // For AbstractVariable the full sequence is locals, shown, not-shown, three
                    // items. IObjectWithTypeProperty further down uses the same three collections
                    // in another order, with locals between the two node collections, so the same
                    // element can turn up at a different position depending on which type is asked
                    // for.
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // MetadataCollectionMetadata is not part of this sequence, so a variable held
                    // only in the flow's metadata collection is outside this lookup when the type
                    // argument is AbstractVariable.
                    yield break;
                }

                // Widgets are only ever yielded from the shown-in-tree collection, so a widget
                // placed in the not-shown collection would not be found through this lookup.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractWidget))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // There is only one item, so whether the caller takes the first element or
                    // drains the sequence, the widget lookup sees the same single collection.
                    yield break;
                }

                // Argument, like the parameter interfaces IInputOrOutputParameter, IInputParameter
                // and IParameter further down, searches both node collections with the shown one
                // first and never yields the locals collection.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Argument))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Assignment and the two attribute types after it, AttributeReference and
                // AttributeSort, each yield not-shown then shown. Each is its own exact match, so
                // a further type with the same needs still requires its own branch even though its
                // yields would be identical.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Assignment))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.AttributeReference))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.AttributeSort))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AddSource sits in the DataSetOperations namespace. The branches are laid out in
                // ordinal order of fully qualified type name, which puts it after AttributeSort
                // and before DataSource. Keeping that order when adding a type makes it easy to
                // see whether a branch already exists, since a second branch for the same type
                // would never be reached.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.DataSetOperations.AddSource))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // Falling through every check reaches this call, so a type not listed above
                    // yields no collections and is left to that call to judge. A new model type
                    // that can sit in a flow needs its own branch above, or lookups for it will
                    // search nothing here.
                    yield break;
                }

                // DataSource yields its two collections and stops. An iterator body runs again
                // from the top for each new enumerator, so a caller that enumerates the result
                // twice repeats every comparison each time.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.DataSource))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Worked example: for Filter the enumerator fails ten tests, AbstractNode through
                // DataSource, then matches on the eleventh and yields not-shown then shown before
                // stopping. The branch's position sets only that count of tests.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Filter))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Preparation flows are looked for only in the shown-in-tree collection.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Flows.AbstractPreparationFlow))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Interfaces get their own branches as well, because the comparison is exact. A
                // query for IAction does not match the concrete action types, and a query for a
                // concrete type does not match here.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // ICompositeWidget, IHtmlElementWidget, IIfWidget, IInlineExpressionWidget,
                // IRecordCompositeWidget and IRecordListCompositeWidget each get a one-item branch
                // with the shown collection, the same as AbstractWidget and IWidget, so every
                // widget-typed query in this method is confined to that one collection.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Destination lookups begin in the not-shown collection.
                // IObjectWithDestinationProperty and AbstractGoToDestinationNode further down use
                // the same not-shown, shown order.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This branch yields two items, shown first. An element that implements both
                // IDownloadAndOpenTarget and IDestination is searched in a different first
                // collection depending on which of the two interfaces is passed as the type
                // argument.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The four input-parameter interfaces from here through IInputParametersProvider
                // share one shape: shown, then not-shown, then stop, with no locals.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // By contrast, Variables.AbstractInputParameter near the end yields only the shown
                // collection, so asking by this interface covers one collection more than asking
                // by that abstract class.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IInputParametersConsumer and IInputParametersProvider below are separate tests
                // with identical output, so an element that is both is searched in the same order
                // through either.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Intermediate objects are the only type here that may also live in the flow's
                // metadata collection. That collection is searched first, then locals, then both
                // node collections, four in all.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // No other branch yields MetadataCollectionMetadata. A caller asking with
                    // IObjectWithMetadata, IReferedByName or any other type therefore never
                    // reaches that collection, even for an element that also implements
                    // IIntermediateObject.
                    yield return global::ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // This closes the only four-item sequence. Elsewhere the count is three
                    // wherever locals appear together with both node collections, two or one for
                    // the rest, and none for a type with no branch.
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // This branch yields a single item, the shown collection, the same as the
                    // content-node base types further down.
                    yield break;
                }

                // Calculated-name objects start in the not-shown collection.
                // IObjectWithWritableName and IReferedByName start in the shown one and add
                // locals, so the name-related interfaces share neither a search order nor a set of
                // collections.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This branch and the name, metadata and watch branches below yield the two node
                // collections before locals. That is the reverse of the AbstractVariable branch,
                // so a search that stops early can return a different match depending on which
                // type was asked for.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Locals come last here, so a caller that stops at the first hit in either
                    // node collection never inspects local variables for this type.
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                // Objects with a default value are searched in locals and then in the shown
                // collection only; the not-shown collection is never yielded for this type.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // Among the branches that yield locals, this is the only one that leaves out
                    // the not-shown collection. For AbstractVariable, by comparison, all three
                    // come back.
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Licensed-cache objects take the shown-first pair with no locals, the same output
                // as IObjectWithTypeConversions and ITestableObject.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Despite the interface name, this branch does not yield
                // MetadataCollectionMetadata. It produces shown, not-shown and locals, the same
                // three items in the same order as IObjectWithChangeTracking.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                // The same three-item sequence recurs for IObjectWithWritableName, IReferedByName,
                // ITreeElementWithTypeHierarchyRoot and IWatchable. Each branch is a separate
                // copy, so changing the order in one of them leaves the others as they are.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                // Type conversions are looked for in the two node collections only, shown first,
                // while IObjectWithTypeProperty right after includes locals as well.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Here locals sit between the two node collections: not-shown first, then locals,
                // then shown.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // With locals in the middle, a first-match search for this type prefers a node
                    // in the not-shown collection over a local variable, and a local variable over
                    // a node in the shown collection.
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Writable-label objects start in the not-shown collection and get two items.
                // IObjectWithWritableName just below starts in the shown one and also yields
                // locals, three items in all.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                // IParameter yields shown then not-shown, while AbstractQueryParameter,
                // AdvancedQueryParameter and SimpleQueryParameter near the end yield not-shown
                // then shown. Asking for a query parameter by this interface therefore reverses
                // the search order.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                // IReferenceableElement stops after the two node collections, while IReferedByName
                // just above also yields locals. An element held only in the locals collection is
                // therefore reached by the IReferedByName lookup and not by this one.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IRefreshQueryTarget takes shown then not-shown, the reverse of ITableOperation
                // just after it.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Table operations begin in the not-shown collection, like the concrete
                // SimpleQuery, AdvancedQuery and DataSet node types.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // ITreeElementWithTypeHierarchyRoot yields three items, shown, not-shown and
                // locals, whereas ITypeSuggestionsProvider just after stops at the two node
                // collections.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This is the last branch that yields the locals collection; none of the branches
                // below it does.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }

                // IWidget, like the concrete widget interfaces above, is searched only in the
                // shown-in-tree collection.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // From here to the end the branches cover concrete model classes and abstract
                // bases outside the Interfaces namespace, still in fully qualified name order.
                // JoinCondition takes the not-shown, shown pair.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.JoinCondition))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The test compares the runtime Type, which includes the namespace, so only
                // ServiceStudio.Model.Links.Condition matches. A different class that happens to
                // be named Condition falls through.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Links.Condition))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // All content-node base types, the web, SMS and interactive ones included, are
                // searched only in the shown collection.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractDataSet and AbstractQuery start in the shown collection, yet the
                // concrete DataSet, SimpleQuery and AdvancedQuery start in the not-shown one. The
                // first collection searched for a query or data set therefore depends on whether
                // the abstract or the concrete type is passed.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractDataSet))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Execute-action nodes begin in the not-shown collection and cover both node
                // collections. IAction earlier yields only the shown one, so the two lookups
                // differ in both order and coverage.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractExecuteAction))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractQuery))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AbstractWebContentNode and AbstractWebInteractiveContentNode are tested
                // separately. Each yields only the shown collection, and neither branch serves the
                // other's type argument.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebContentNode))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AdvancedQuery))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nodes.Assign is a different type from Model.Assignment near the top. Both yield
                // not-shown then shown, and a change to one branch does not affect the other.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Assign))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Comment through JSONSerialize, and RaiseError through Switch after the two SMS
                // queue branches, all produce this same two-item sequence; only the type being
                // tested differs.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Comment))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.DataSet))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.End))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ExcelToRecordList))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.If))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONDeserialize))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // JSONSerialize and JSONDeserialize above are separate types with identical
                // two-item output, and neither yields locals.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONSerialize))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // QueueBulkSMS is searched only in the shown collection, while QueueInteractiveSMS
                // below also includes the not-shown one.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueBulkSMS))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RaiseError))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // RecordListToExcel and ExcelToRecordList above are separate branches with the
                // same not-shown, shown output.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RecordListToExcel))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.SimpleQuery))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Start))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Switch))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // SimpleQueryRecord is a distinct type from AbstractQueryRecord at the top, so
                // each needs its own branch. The two happen to yield the same two items in the
                // same order.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.SimpleQueryRecord))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Abstract input parameters are searched only in the shown collection, while the
                // query parameter types below search both collections, not-shown first.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The three query parameter branches give identical output. AbstractQueryParameter
                // matches only when it is passed itself, so AdvancedQueryParameter and
                // SimpleQueryParameter are listed separately rather than covered by it.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractQueryParameter))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AdvancedQueryParameter))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.SimpleQueryParameter))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // After this last yield break, control reaches the statement below only when
                    // all 81 comparisons above have failed.
                    yield break;
                }
                // Worked example: an unlisted type runs 81 failed tests and then this call, on the
                // caller's first MoveNext. If the call returns, MoveNext reports false and the
                // caller sees an empty sequence. If it throws, the exception surfaces from
                // MoveNext inside the caller's loop, not from the call to
                // GetCollectionsThatMayHaveChildrenOfType.
                global::ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
