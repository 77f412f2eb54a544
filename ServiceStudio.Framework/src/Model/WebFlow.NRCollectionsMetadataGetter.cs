/*
 * Maps a compile-time type argument to the collection metadata entries that an element of that
 * type can carry inside a web flow, and produces them lazily as a C# iterator. The one generic
 * method runs a fixed chain of exact type-equality tests from top to bottom. The first branch
 * whose type equals the argument yields one to four static metadata members taken from
 * AbstractFlow and NRFlows.WebFlow, then stops. When no branch matches, the type is handed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and once that call returns the
 * sequence ends empty. Nothing is stored between calls, and every enumeration runs the chain again
 * from the first test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    [ExcludeFromCodeCoverage]
    public static partial class NRFlows {
        public sealed partial class WebFlow : Flows.AbstractScreenFlow, IWebFlow {
            /// <summary>
            /// Gets data associated with each element of a collection relevant to the context of being part of the collection.
            /// </summary>
            /// <typeparam name="Type">Type of the object that can be contained in the collection</typeparam>
            /// <returns>An enumerable of <see cref="ServiceStudio.CollectionMetadata"/></returns>
            [JetBrains.Annotations.NotNull]
            [CollectionMetadataGetter]
            public static IEnumerable<CollectionMetadata> CollectionsMetadataGetter<Type>() {
                // Inside this method the type parameter named Type hides System.Type, so
                // typeof(Type) is the closed generic argument the caller supplied, not System.Type
                // itself. Each test compares with ==, which is exact identity of Type objects, not
                // IsAssignableFrom. A class derived from AbstractActionSignature therefore does
                // not reach this branch. It falls through to the last statement unless it has a
                // branch of its own. Because this is an iterator, none of these tests runs when
                // the method is called; they run on the first MoveNext of the returned enumerator.
                if (typeof(Type) == typeof(Model.AbstractActionSignature)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // Each branch ends with yield break, which finishes the iterator at once.
                    // Without it, control would continue into the later tests. None of them could
                    // match, because each compares against a different type. Control would then
                    // reach the selector check at the bottom, which would run for a type that this
                    // branch had already answered.
                    yield break;
                }
                // AbstractNode yields three entries in this order: shown in the tree, not shown in
                // the tree, then the flow exception handler collection. A consumer enumerating the
                // result sees exactly this order. Reordering or removing a yield changes the
                // sequence every caller receives for this type.
                if (typeof(Type) == typeof(Model.AbstractNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // AbstractQueryRecord yields the same two entries as AbstractWidget at the branch
                // further down, but in the opposite order: the exception handler collection comes
                // first here. Two-entry branches in this chain use either order. A change meant to
                // make them uniform would alter what callers enumerate.
                if (typeof(Type) == typeof(Model.AbstractQueryRecord)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The style sheet types are matched separately: AbstractStyleSheet here and
                // WebStyleSheet near the end both yield only the shown-in-tree entry. Exact
                // matching means a derived type never inherits this answer, so each needs its own
                // branch.
                if (typeof(Type) == typeof(Model.AbstractStyleSheet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractVariable yields the exception handler collection first and then the
                // shown-in-tree entry. The many branches below with this same two-entry pattern
                // each match exactly one type and share no code.
                if (typeof(Type) == typeof(Model.AbstractVariable)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractWidget yields shown-in-tree first, then the exception handler
                // collection. IWidget further down yields the same pair in the same order, but
                // only when IWidget itself is the type argument.
                if (typeof(Type) == typeof(Model.AbstractWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // Argument, Assignment, AttributeReference and AttributeSort all give the
                // handler-then-shown pair. Because every branch is a separate if with yield break,
                // the order of the tests only matters if a type were listed twice. In that case
                // the earlier branch would always win.
                if (typeof(Type) == typeof(Model.Argument)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Assignment)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.AttributeReference)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.AttributeSort)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // CustomEventHandler and the next branch, CustomProperty, yield a single entry. A
                // caller iterating them gets a one-element sequence, not an empty one.
                if (typeof(Type) == typeof(Model.CustomEventHandler)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.CustomProperty)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AddSource is written with its DataSetOperations namespace, so only that exact
                // type matches here. A type with the same simple name in another namespace would
                // not.
                if (typeof(Type) == typeof(Model.DataSetOperations.AddSource)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.DataSource)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.ExtendedEvent)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.ExtendedProperty)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Filter)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractPreparationFlow yields the handler and shown pair, while
                // AbstractScreenActionFlow in the next branch yields only the shown entry. Flow
                // classes listed further on, ClientScreenActionFlow and DataScreenActionFlow, have
                // their own single-entry branches rather than relying on these.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractScreenActionFlow yields a single entry. Its answer is not reused for any
                // other type, since the comparison is exact.
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From here the type arguments are interfaces. They match only when the interface
                // itself is passed, as in CollectionsMetadataGetter<IAction>(). A concrete class
                // that implements IAction does not reach this branch through its interface.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IClientPlaceholderWidget, IClientSideDestination and IClientWebBlock each yield
                // only the shown-in-tree entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientSideDestination)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientWebBlock)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ICompositeWidget yields the handler-then-shown pair. IRecordCompositeWidget and
                // IRecordListCompositeWidget further down yield the same pair in the same order,
                // each through its own branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The custom event interfaces ICustomEvent, ICustomEventsConsumer,
                // ICustomEventsProvider and ICustomObject all yield only the shown-in-tree entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDestination yields three entries: shown, not shown, then handler. The related
                // IWebDestination, IWebDestinationWithUrl and the IExecutable destination
                // interfaces yield one entry each. Similar names do not share answers here.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // IExceptionHandler is the one branch in the chain that yields no shown-in-tree
                // entry. Its sequence contains only the flow exception handler collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExceptionHandler)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // IExecutableWebDestination and IExecutableWebDestinationWithNoOutputs each yield
                // one entry. Neither gets the three entries that IDestination yields above.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestination)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IHtmlElementWidget and IIfWidget yield shown first, then the handler collection,
                // matching the order used for AbstractWidget.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // IInlineExpressionWidget uses the handler-first order, unlike the other widget
                // interfaces just above it.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter, IInputParameter and later IParameter all yield shown
                // then handler. The same pair is yielded for AbstractInputParameter and
                // AbstractOutputParameter near the end.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // IInputParametersConsumer yields two entries. IInputParametersProvider in the
                // next branch yields three, adding the not-shown entry between shown and handler.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only branch that yields four entries. It is also the
                // only one that yields AbstractFlow.MetadataCollectionMetadata, and it yields that
                // entry first. A consumer that takes just the first element gets a different kind
                // of entry for this type than for any other type.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IIntermediateObjectWithCommands yields only the shown entry, not the four of
                // IIntermediateObject. With exact matching, no interface picks up another
                // interface's answer.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // INodeWithPermissions yields one entry. The preceding
                // INodeWithFlowInNameUsedInReference yields shown then handler.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithPermissions)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Several three-entry branches start with the not-shown entry, then handler, then
                // shown. These are IObjectWithCalculatedName, IObjectWithDestinationProperty,
                // IObjectWithPropertiesReferedByName, IWatchable, AbstractGoToDestinationNode,
                // Comment and ErrorHandler.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithChangeTracking and IObjectWithMetadata use the shown, not-shown,
                // handler order, the same order as AbstractNode at the top.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithLicensedCache, IObjectWithTypeConversions and IObjectWithTypeProperty
                // yield the handler-then-shown pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableLabel yields handler, shown, not shown, which is a third
                // ordering of the same three entries. IObjectWithWritableName in the next branch
                // yields shown, not shown, handler. The two sets hold the same entries but are
                // enumerated differently.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // IPlaceholderWidget and IReferableWidget yield only the shown entry, whereas
                // ICompositeWidget and IWidget also yield the handler collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IReferedByName yields three entries. IReferenceableElement and
                // ITopLevelReferenceableElement, below, yield two, shown then handler.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // IRefreshQueryTarget, ITableOperation, ITestableObject,
                // ITreeElementWithTypeHierarchyRoot and ITypeSuggestionsProvider all yield handler
                // then shown.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IViewDataSourceWithDataFetchStatus yields a single entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IWebBlock, IWebBlockInstanceWidget, IWebDestination, IWebDestinationWithUrl and
                // IWebScreen each yield only the shown-in-tree entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlock)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestinationWithUrl)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebScreen)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // JoinCondition is named with its full namespace. It yields handler then shown, as
                // Filter and DataSource do above.
                if (typeof(Type) == typeof(ServiceStudio.Model.JoinCondition)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Links.Condition yields the handler and shown pair, while Links.Navigation in the
                // next branch yields only the shown entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Links.Navigation)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractContentNode yields shown then handler, but
                // NRNodes.AbstractContentNode further down yields only the shown entry. They are
                // distinct types with the same simple name, so the full namespaces are what keep
                // the two answers apart. The same holds for AbstractWebContentNode and
                // AbstractWebInteractiveContentNode.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractGoToDestinationNode is the node class that yields three entries, led by
                // the not-shown one. The other abstract node classes nearby yield two.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractSMSContentNode, AbstractWebContentNode and
                // AbstractWebInteractiveContentNode in the Nodes namespace yield shown first, then
                // handler.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Comment and ErrorHandler yield the not-shown entry first, which no other
                // concrete node class in this run does.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ExcelToRecordList, ForEach, If, JSONDeserialize and JSONSerialize share the
                // handler-then-shown pair, each through its own exact-match branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS, QueueInteractiveSMS, RaiseError and RecordListToExcel also yield
                // handler then shown.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // RefreshQuery yields only the shown entry. SimpleQuery and AdvancedQuery yield
                // the handler as well, and so does the IRefreshQueryTarget interface.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RefreshQuery)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Start, Switch and WebDestination in the Nodes namespace yield handler then
                // shown.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.WebDestination)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The event classes AbstractClientSideEvent and AbstractLifecycleEvent yield a
                // single entry each.
                if (typeof(Type) == typeof(ServiceStudio.Model.NREvents.AbstractClientSideEvent)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.NREvents.AbstractLifecycleEvent)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ClientScreenActionFlow and DataScreenActionFlow are spelled with the full
                // NRFlows path even though this method is nested in NRFlows. Each yields one
                // entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.NRFlows.ClientScreenActionFlow)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.NRFlows.DataScreenActionFlow)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // NRNodes.AbstractContentNode yields only the shown entry, unlike the Nodes class
                // of the same simple name above.
                if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.AbstractContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // EmailScreen yields a single entry, as do the NRNodes WebBlock, WebExternalSite,
                // WebScreen and WebScreenDataSet branches below.
                if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.EmailScreen)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JavascriptNode and TriggerEvent are the NRNodes types here that also yield the
                // exception handler collection, and they yield it first.
                if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.JavascriptNode)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.TriggerEvent)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.WebBlock)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.WebExternalSite)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.WebScreen)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.WebScreenDataSet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // CustomWidget is the one NRWebWidgets type listed. It yields only the shown
                // entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.NRWebWidgets.CustomWidget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord is written without a namespace and resolves through the usings
                // or the enclosing namespace. It yields handler then shown, the same as
                // AbstractQueryRecord at the top.
                if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractInputParameter and AbstractOutputParameter yield shown first. The query
                // and JavaScript parameter types that follow yield handler first.
                if (typeof(Type) == typeof(Model.Variables.AbstractInputParameter)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Variables.AbstractOutputParameter)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield break;
                }
                // AbstractQueryParameter, AdvancedQueryParameter, JSInputParameter,
                // JSOutputParameter and SimpleQueryParameter each yield handler then shown.
                if (typeof(Type) == typeof(Model.Variables.AbstractQueryParameter)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Variables.AdvancedQueryParameter)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Variables.JSInputParameter)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Variables.JSOutputParameter)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Model.Variables.SimpleQueryParameter)) {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // WebBlockCustomEvent and WebStyleSheet, both unqualified, are the last listed
                // types and yield one entry each.
                if (typeof(Type) == typeof(WebBlockCustomEvent)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebStyleSheet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This line is reached only when every test above failed. Since it runs inside the
                // iterator, it executes on the first MoveNext, not when the method is called, and
                // a caller that never enumerates never triggers it. Once it returns, the method
                // ends, so the caller sees an empty sequence. A newly supported type needs its own
                // branch above this line, ending in yield break.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
