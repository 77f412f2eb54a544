/*
 * Maps a model type, given as the generic argument, to the static collection metadata that a
 * WebBlock can hold items of that type in. The mapping is a chain of exact type comparisons in
 * which the first match yields a fixed sequence. A type with no branch falls through to a single
 * check call and yields nothing. The method is static and reads only static metadata members, so
 * it shares no state with WebBlock instances and needs no call order; as an iterator, it runs only
 * when the caller enumerates the result.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode
        {
            /// <summary>
            /// Inside this method `Type` is the generic parameter, not System.Type, so each
            /// `typeof(Type)` is the caller's type argument. Because this is a `yield` iterator,
            /// nothing here runs, the fallback check included, until the sequence is enumerated,
            /// and each new enumeration runs the chain again from the top. The result can be empty,
            /// holds one to seventeen items, and keeps the order written in the matching branch.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataOfType<Type>()
            {
                // Each test is exact `Type` equality, not an assignability test. A subclass or
                // implementing type matches only its own branch, never its base's. For example,
                // GetCollectionsMetadataOfType<WebScreenDataSet>() reaches only the
                // WebScreenDataSet branch and never the AbstractDataSet one. Since at most one
                // branch can be equal, branch order changes only how many comparisons run before a
                // match.
                if (typeof(Type) == typeof(AbstractActionSignature))
                {
                    // CustomEventsCollectionMetadata is unqualified, unlike most of the metadata
                    // here, so the compiler resolves it from WebBlock's own members or those it
                    // inherits. The same holds for JavaScript, OnRenderJavascript and
                    // OnParametersChanged metadata below.
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractNode))
                {
                    // This is AbstractNode itself, a different type from Nodes.AbstractContentNode
                    // and the other node bases tested further down. Even so, it yields the same
                    // single ScreenDataSets metadata as those bases do.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractStyleSheet))
                {
                    // AbstractStyleSheet and the concrete WebStyleSheet tested near the end both
                    // yield only StyleSheetCollectionMetadata. Asking for either one gives a
                    // one-item sequence.
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // LocalVariables is yielded before InputParameters, and callers see that
                    // order. IObjectWithDefaultValue and IObjectWithTypeProperty yield the same
                    // two items in the same order.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // A whole family of widget types each yield just this one metadata item. It
                    // includes AbstractWidget, IWidget, IClientPlaceholderWidget,
                    // IPlaceholderWidget, IHtmlElementWidget, IIfWidget, IReferableWidget,
                    // IWebBlockInstanceWidget, ICustomObject, ICustomEventsConsumer,
                    // IObjectWithCalculatedName and CustomWidget.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
                {
                    // The abstract flow type yields both action metadata, DataActions first. The
                    // concrete ClientScreenActionFlow and DataScreenActionFlow branches each yield
                    // only their own one, because exact matching never folds a concrete flow into
                    // this branch.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IAction))
                {
                    // This branch yields the abstract-flow pair plus CustomEvents. A caller that
                    // merges the sequences for several types, say IAction and
                    // IClientSideDestination, gets ClientActions and CustomEvents twice unless it
                    // removes duplicates itself.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IClientPlaceholderWidget))
                {
                    // The widget type here yields the same one-item sequence as AbstractWidget and
                    // IWidget. An exact match is still needed to reach this branch.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IClientSideDestination))
                {
                    // IClientSideDestination, IExecutableWebDestination,
                    // IExecutableWebDestinationWithNoOutputs and IWebDestination all yield this
                    // same pair, ClientActions then CustomEvents.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ICustomEvent))
                {
                    // ICustomEvent, WebBlockCustomEvent and AbstractActionSignature each yield
                    // only CustomEventsCollectionMetadata.
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ICustomObject))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IDestination))
                {
                    // Compared with IInputParametersProvider, this sequence leaves out
                    // DataActions. It yields ScreenDataSets, ClientActions and CustomEvents in
                    // that order.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
                {
                    // These three are a prefix of the IInputParametersProvider sequence.
                    // IRefreshQueryTarget and IViewDataSourceWithDataFetchStatus yield the shorter
                    // prefix of ScreenDataSets and DataActions.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IExecutableWebDestination))
                {
                    // The sequence is the same as the IClientSideDestination branch. Exact
                    // matching keeps the two interface types in separate branches even though
                    // their results are equal.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IExecutableWebDestinationWithNoOutputs))
                {
                    // The "WithNoOutputs" variant yields exactly what IExecutableWebDestination
                    // yields, so nothing in this method tells the two apart.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IExecuteActionTarget))
                {
                    // IExecuteActionTarget yields only ClientActions. This differs from the
                    // destination interfaces, which also yield CustomEvents.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIfWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
                {
                    // Four parameter-related types each yield only
                    // InputParametersCollectionMetadata: IInputOrOutputParameter, IInputParameter,
                    // IParameter and Variables.AbstractInputParameter.
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParameter))
                {
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    // Widgets comes first, then the lifecycle metadata in a fixed order:
                    // OnInitialize, OnReady, OnRender, OnDestroy, and last OnParametersChanged.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return OnParametersChangedCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
                {
                    // Of all the branches, this one yields the longest sequence built only from
                    // ScreenDataSets, DataActions, ClientActions and CustomEvents.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    // This is the only branch that yields
                    // AbstractContentNode.MetadataCollectionMetadata. Even the widest branch,
                    // IObjectWithMetadata, does not include it.
                    yield return AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
                    // JavaScript is yielded just before OnRenderJavascript. Only this branch and
                    // IObjectWithMetadata yield OnRenderJavascriptCollectionMetadata.
                    yield return JavaScriptCollectionMetadata;
                    yield return OnRenderJavascriptCollectionMetadata;
                    yield return OnParametersChangedCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
                {
                    // IIntermediateObjectWithCommands, AbstractClientSideEvent and
                    // AbstractLifecycleEvent yield the same five lifecycle metadata in the same
                    // order. The sequence has no Widgets entry, unlike IInputParametersConsumer.
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return OnParametersChangedCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
                {
                    // This branch yields only JavaScript, without the OnRenderJavascript metadata
                    // that IIntermediateObject also yields.
                    yield return JavaScriptCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
                {
                    // This seven-item sequence yields JavaScript but no Widgets metadata. It
                    // differs in both ways from the IObjectWithWritableName sequence, which is
                    // also seven items long.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    // ScreenDataSets is placed between OnDestroy and OnParametersChanged here.
                    // Callers that rely on position should not assume the lifecycle items are
                    // contiguous.
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return OnParametersChangedCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache))
                {
                    // IObjectWithLicensedCache is one of many types that yield only
                    // ScreenDataSets. Others are INodeWithFlowInNameUsedInReference,
                    // ITestableObject, ITypeSuggestionsProvider, WebScreenDataSet and every
                    // Nodes.* base type tested below.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    // This widest branch yields seventeen items, and of those seen in this method
                    // it leaves out only MetadataCollectionMetadata. It is also one of just two
                    // branches that yield AbstractNode.LinksCollectionMetadata; Links.Navigation
                    // is the other.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield return OnRenderJavascriptCollectionMetadata;
                    yield return OnParametersChangedCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // In this sequence ScriptDependencies sits after ScreenDataSets, and
                    // OnParametersChanged comes last, apart from the other lifecycle items.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
                    yield return OnParametersChangedCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
                {
                    // IObjectWithWritableName and IReferedByName yield the same seven items in the
                    // same order. The IWatchable sequence is the first five of them.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IParameter))
                {
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferableWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    // The sequence skips LocalVariables and every action metadata. It is one of
                    // four branches that yield ScriptDependencies; the others are
                    // IIntermediateObject, IObjectWithMetadata and
                    // IObjectWithPropertiesReferedByName.
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITestableObject))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // The sequence is the LocalVariables/InputParameters pair used for
                    // AbstractVariable, followed by ScreenDataSets.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IViewDataSourceWithDataFetchStatus))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    // The sequence matches IReferedByName up to DataActions and stops there, so it
                    // yields no ClientActions or CustomEvents.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWebDestination))
                {
                    // IWebDestination yields the same pair as the other destination interfaces,
                    // ClientActions then CustomEvents.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Navigation))
                {
                    // Links.Navigation yields only Links, the one-item subset of what
                    // IObjectWithMetadata yields.
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // Each Nodes.* abstract base gets its own branch, because exact matching would
                    // not let one branch cover the others. All of them yield the same single
                    // ScreenDataSets item.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
                {
                    // Both event base types yield the five-item lifecycle sequence. A concrete
                    // event subclass matches neither branch and ends up at the fallback check
                    // instead.
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return OnParametersChangedCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NREvents.AbstractLifecycleEvent))
                {
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return OnParametersChangedCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRFlows.ClientScreenActionFlow))
                {
                    // This concrete flow branch yields only ClientActions. Asking for
                    // AbstractScreenActionFlow also yields DataActions.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRFlows.DataScreenActionFlow))
                {
                    // This concrete flow branch yields only DataActions, the counterpart of the
                    // ClientScreenActionFlow branch above.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebScreenDataSet))
                {
                    // WebScreenDataSet needs its own branch even though AbstractDataSet yields the
                    // same item, because exact matching does not reach base-type branches.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Variables.AbstractInputParameter yields only InputParameters, while
                    // AbstractVariable also yields LocalVariables first.
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebBlockCustomEvent))
                {
                    // The concrete WebBlockCustomEvent yields the same single item as
                    // ICustomEvent.
                    yield return CustomEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebStyleSheet))
                {
                    // WebStyleSheet is the last explicit type in the chain; anything unmatched
                    // after it goes to the fallback check.
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                }
                else
                {
                    // Reached only when no branch above matches the type argument. The type is
                    // passed to this check, and after it returns the iterator ends, so the caller
                    // gets an empty sequence. Because the iterator is lazy, the check runs only
                    // when enumeration starts, not when the method is called.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
