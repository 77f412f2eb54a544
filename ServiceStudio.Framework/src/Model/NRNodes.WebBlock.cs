/*
 * Maps an element type, given as the generic argument, to a fixed, ordered list of collection
 * metadata entries, taken from static fields of WebBlock and of the node base classes it uses. The
 * one method is a long chain of exact type tests. The first test that matches yields that branch's
 * entries and ends the sequence with yield break. A type argument matches only a branch that names
 * that exact class or interface, never a subclass or an implementing class. A type that no branch
 * lists reaches the closing call to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector,
 * and the sequence ends empty.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using BridaNia.ObjectKeys;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Framework;

using System.Linq.Expressions;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Mobile.IMobileFlowNode, BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature, BridaNia.Model.UI.Mobile.IMobileBlock, BridaNia.Model.UI.Mobile.IMobileBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Mobile.IMobileBlock, BridaNia.Model.UI.Mobile.IMobileBlockSignature>, ServiceStudio.Model.Interfaces.IClientWebBlock, ServiceStudio.Model.Interfaces.IWebBlock, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IPlaceholdersProvider, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IClientPlaceholdersProvider, ServiceStudio.Model.Interfaces.ICustomEventsProvider, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithJsMvc, ServiceStudio.PluginAPI.Model.UI.IWebBlock, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
        {
            // Returns, lazily, the metadata entries listed for the exact type argument. The type
            // parameter is named Type, so inside this method typeof(Type) is the caller's type
            // argument, and the short name Type no longer means System.Type. Nothing runs until
            // the result is enumerated, and each enumeration runs the chain of tests again.
            // Entries come out in the order written in the matched branch, and that order is not
            // the same across branches that list the same set. Example:
            // GetCollectionsMetadataForType<WebStyleSheet>() yields one entry,
            // AbstractWebContentNode.StyleSheetCollectionMetadata.
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
            {
                // Each test compares two Type objects with ==, so this branch is taken only when
                // the argument is AbstractActionSignature itself, not a type derived from it.
                // Since exact equality lets at most one branch match, the position of a branch in
                // the chain changes only how many comparisons run before it, not which entries
                // come out.
                if (typeof(Type) == typeof(AbstractActionSignature))
                {
                    // Action signatures map to the custom events collection alone.
                    // CustomEventsCollectionMetadata is declared on WebBlock, while most entries
                    // in this method come from base node classes.
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    // Ending the iterator here keeps control away from the fallback call at the
                    // end of the method, which is meant only for types with no branch. Without a
                    // yield break no entries would be added, because later exact tests cannot
                    // match, but that fallback call would then run for a type that did match.
                    yield break;
                }
                // AbstractNode yields screen data sets, data actions and client actions, in that
                // order. This trio, in this order, is also the whole result for many query, data
                // set and node base types further down.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Screen data sets come first in this trio, so a caller that stops at the
                    // first entry gets ScreenDataSetsCollectionMetadata for every type that yields
                    // the trio.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // AbstractQueryRecord gets only data actions then client actions, without screen
                // data sets. The same pair is the whole result for many flow node and query
                // parameter types, such as Start, End, If and ForEach.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Style sheet types map only to the style sheet collection on
                // AbstractWebContentNode. WebStyleSheet, near the end of the chain, has its own
                // branch with the same single entry, because the exact test here does not match a
                // derived style sheet class.
                if (typeof(Type) == typeof(AbstractStyleSheet))
                {
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield break;
                }
                // AbstractVariable yields six entries: local variables, input parameters, data
                // actions, client actions, custom events and widgets. IObjectWithDefaultValue and
                // IObjectWithTypeProperty yield the same six in the same order, so a change meant
                // for all three lists has to be made in each branch.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Local variables appear only in branches tied to variables, names, watches,
                    // change tracking, metadata and IIntermediateObject. They are absent from the
                    // pure parameter branches such as IParameter.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Widget types get the widgets collection first, then the data actions and client
                // actions pair. IHtmlElementWidget, IIfWidget and IWidget yield this same
                // three-entry sequence.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Argument yields nine entries: widgets, the OnInitialize, OnReady, OnRender and
                // OnDestroy collections, data actions, client actions,
                // WebBlock.OnParametersChangedCollectionMetadata and screen data sets.
                // IObjectWithTypeConversions yields the identical sequence.
                // IInputParametersConsumer and IObjectWithDestinationProperty yield the same nine
                // entries in other orders.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    // The four event collections always appear together and in this order
                    // (initialize, ready, render, destroy) in every branch that lists any of them.
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    // This entry is declared on WebBlock rather than on a base class. In every
                    // branch of this chain it appears together with the four
                    // OnInitialize/OnReady/OnRender/OnDestroy entries, and never without them.
                    yield return WebBlock.OnParametersChangedCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield break;
                }
                // Assignment yields the data actions and client actions pair, the same result as
                // Nodes.Assign further down. The two are separate branches because each test names
                // one exact type.
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // AttributeReference, like AttributeSort, DataSource, Filter, JoinCondition and
                // DataSetOperations.AddSource, yields the screen data sets, data actions and
                // client actions trio.
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // AttributeSort gets the same trio as AttributeReference. There is no shared test
                // for related types, so each one needs its own branch to produce any entries.
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // CustomEventHandler yields only the widgets collection. So do CustomProperty,
                // ExtendedEvent, ExtendedProperty, ICustomEventsConsumer, ICustomObject, the
                // placeholder and referable widget interfaces, IWebBlockInstanceWidget and
                // NRWebWidgets.CustomWidget.
                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // CustomProperty yields the widgets collection alone, the same single entry as
                // CustomEventHandler.
                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // DataSetOperations.AddSource is a nested type name, and the test matches only
                // that exact nested class. It yields the trio.
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // DataSource yields the trio of screen data sets, data actions and client actions.
                if (typeof(Type) == typeof(DataSource))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // ExtendedEvent, like ExtendedProperty below, maps only to the widgets collection.
                if (typeof(Type) == typeof(ExtendedEvent))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // ExtendedProperty yields the single widgets entry.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Filter yields the same trio as DataSource and JoinCondition.
                if (typeof(Type) == typeof(Filter))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Both flow base types here yield the data actions and client actions pair. The
                // concrete NRFlows.ClientScreenActionFlow and NRFlows.DataScreenActionFlow further
                // down each yield only one side of it: client actions and data actions
                // respectively.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // AbstractScreenActionFlow gets the same pair as AbstractPreparationFlow.
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IAction adds custom events to the action pair, giving three entries in the order
                // data actions, client actions, custom events.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // IClientPlaceholderWidget yields only the widgets collection, as does
                // IPlaceholderWidget.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IClientSideDestination yields client actions then custom events, with no data
                // actions. IExecutableWebDestination, IExecutableWebDestinationWithNoOutputs and
                // IWebDestination yield the same two entries in the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientSideDestination))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // ICompositeWidget, IRecordCompositeWidget and IRecordListCompositeWidget get the
                // action pair but not the widgets collection, unlike IWidget and AbstractWidget.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // ICustomEvent maps to the custom events collection alone, the same single entry
                // as AbstractActionSignature and WebBlockCustomEvent.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent))
                {
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // ICustomEventsConsumer yields only the widgets collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // ICustomObject yields only the widgets collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IDestination yields four entries in its own order: screen data sets, client
                // actions, custom events and data actions. This is the trio plus custom events.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield break;
                }
                // The argument here is the IDownloadAndOpenTarget interface type itself, and it
                // yields the trio. Passing a class that implements the interface does not reach
                // this branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IExecutableWebDestination yields client actions then custom events, the same as
                // IClientSideDestination.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestination))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // The no-outputs variant yields exactly the same two entries as
                // IExecutableWebDestination.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // IExecuteActionTarget maps only to client actions. So do Nodes.RefreshQuery,
                // Nodes.WebDestination, NRFlows.ClientScreenActionFlow, NRNodes.JavascriptNode,
                // NRNodes.TriggerEvent and the two JS parameter types further down.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IHtmlElementWidget yields widgets, data actions and client actions, the same
                // sequence as AbstractWidget.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IIfWidget yields the same three entries as IHtmlElementWidget, widgets first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IInlineExpressionWidget gets the action pair without the widgets collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter, like IParameter, yields five entries: input parameters,
                // data actions, client actions, custom events and widgets. Compared with
                // AbstractVariable, the local variables entry is missing.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IInputParameter yields the same five entries as IInputOrOutputParameter in
                // another order: input parameters, client actions, custom events, widgets, data
                // actions. Variables.AbstractInputParameter repeats this exact order. All four
                // parameter branches start with InputParametersCollectionMetadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield break;
                }
                // IInputParametersConsumer yields the nine entries of the Argument branch, but
                // with OnParametersChanged placed right after the four event collections and
                // before the action pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return WebBlock.OnParametersChangedCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield break;
                }
                // IInputParametersProvider yields screen data sets, data actions, client actions,
                // custom events and widgets. It yields neither the input parameters entry nor the
                // local variables entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject yields the longest list in the chain, 18 entries. It is the
                // only branch that includes AbstractContentNode.MetadataCollectionMetadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    // Script dependencies appear in four branches: this one, IObjectWithMetadata,
                    // IObjectWithPropertiesReferedByName and IReferenceableElement.
                    yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
                    // JavaScriptCollectionMetadata comes from WebBlock. It is listed here and
                    // under IObjectThatMayContainJavaScript, IObjectWithChangeTracking and
                    // IObjectWithMetadata.
                    yield return WebBlock.JavaScriptCollectionMetadata;
                    // OnRenderJavascriptCollectionMetadata is listed only in this branch and in
                    // IObjectWithMetadata.
                    yield return WebBlock.OnRenderJavascriptCollectionMetadata;
                    yield return WebBlock.OnParametersChangedCollectionMetadata;
                    // AbstractNode.LinksCollectionMetadata is returned by three branches only:
                    // this one, IObjectWithMetadata and Links.Navigation.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield break;
                }
                // IIntermediateObjectWithCommands yields eight entries with no client actions: the
                // four event collections, OnParametersChanged, data actions, widgets and screen
                // data sets. NREvents.AbstractClientSideEvent yields the identical sequence.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return WebBlock.OnParametersChangedCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield break;
                }
                // INodeWithFlowInNameUsedInReference yields the trio of screen data sets, data
                // actions and client actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IObjectThatMayContainJavaScript yields the WebBlock JavaScript collection, then
                // client actions and widgets, but no data actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return WebBlock.JavaScriptCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IObjectWithCalculatedName yields four entries: widgets, data actions, client
                // actions and then screen data sets last.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield break;
                }
                // IObjectWithChangeTracking yields nine entries. These include the style sheet and
                // JavaScript collections but none of the OnInitialize/OnReady/OnRender/OnDestroy
                // or OnParametersChanged entries.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.JavaScriptCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IObjectWithDefaultValue yields the same six entries, in the same order, as
                // AbstractVariable.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IObjectWithDestinationProperty yields the nine entries of the Argument branch,
                // with screen data sets moved up to fifth place and widgets moved to the end.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return WebBlock.OnParametersChangedCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IObjectWithLicensedCache yields the trio.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata yields 17 entries: the IIntermediateObject list without
                // MetadataCollectionMetadata, in a different order that begins with links.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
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
                    yield return WebBlock.JavaScriptCollectionMetadata;
                    yield return WebBlock.OnRenderJavascriptCollectionMetadata;
                    yield return WebBlock.OnParametersChangedCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // IObjectWithPropertiesReferedByName yields 13 entries. That is the
                // IIntermediateObject list minus the metadata, style sheet, JavaScript,
                // OnRenderJavascript and links entries.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
                    yield return WebBlock.OnParametersChangedCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeConversions yields exactly the Argument sequence, entry for
                // entry.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.OnParametersChangedCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeProperty yields the six-entry AbstractVariable list in the same
                // order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableLabel gets only the data actions and client actions pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableName, IReferedByName and IWatchable yield the same seven
                // entries in the same order: local variables, widgets, input parameters, screen
                // data sets, data actions, client actions, custom events.
                // ITreeElementWithTypeHierarchyRoot yields the same set with widgets moved to the
                // end.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // IParameter yields the same five entries, in the same order, as
                // IInputOrOutputParameter.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IPlaceholderWidget yields only the widgets collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IRecordCompositeWidget yields the action pair, as ICompositeWidget does.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IRecordListCompositeWidget yields the same action pair.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IReferableWidget yields only the widgets collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IReferedByName yields the seven-entry sequence shared with
                // IObjectWithWritableName.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // IReferenceableElement yields 13 entries. That is the IIntermediateObject list
                // minus the metadata, JavaScript, OnRenderJavascript, links and local variables
                // entries, with style sheet first and screen data sets last.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return WebBlock.OnParametersChangedCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield break;
                }
                // IRefreshQueryTarget yields the trio, while the concrete Nodes.RefreshQuery
                // further down yields client actions alone.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // ITableOperation yields the trio.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // ITestableObject yields the trio.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // ITreeElementWithTypeHierarchyRoot yields the seven entries of
                // IObjectWithWritableName, with widgets last instead of second.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // ITypeSuggestionsProvider yields the trio.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // IViewDataSourceWithDataFetchStatus yields screen data sets and data actions
                // only. It is the trio without client actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield break;
                }
                // IWatchable yields the same seven entries, in the same order, as
                // IObjectWithWritableName.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // IWebBlockInstanceWidget yields only the widgets collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // IWebDestination yields client actions then custom events, while the concrete
                // Nodes.WebDestination further down yields client actions alone.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // IWidget yields widgets, data actions and client actions, as AbstractWidget does.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // JoinCondition yields the trio, like Filter and DataSource.
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Links.Condition gets the action pair, while Links.Navigation below gets only the
                // links collection.
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Links.Navigation is the only type whose whole result is
                // AbstractNode.LinksCollectionMetadata.
                if (typeof(Type) == typeof(Links.Navigation))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                // The Nodes-qualified base node types from here through
                // Nodes.AbstractWebInteractiveContentNode all yield the trio, except
                // Nodes.AbstractExecuteAction, which gets only the data actions and client actions
                // pair.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractDataSet yields the trio, while the concrete Nodes.DataSet below
                // yields only the pair. The exact test keeps the two apart.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractExecuteAction yields the data actions and client actions pair,
                // with no screen data sets.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractGoToDestinationNode yields the trio.
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractQuery yields the trio, while the concrete Nodes.AdvancedQuery and
                // Nodes.SimpleQuery yield only the pair.
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractSMSContentNode yields the trio.
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractWebContentNode yields the trio.
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.AbstractWebInteractiveContentNode yields the trio.
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // The concrete flow node types from Nodes.AdvancedQuery down to Nodes.Switch,
                // apart from Nodes.RefreshQuery, all yield data actions then client actions.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.Assign yields the pair, the same as the Assignment branch near the top.
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.Comment yields the data actions and client actions pair.
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.DataSet yields only the pair, without the screen data sets entry that
                // Nodes.AbstractDataSet gets.
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.End yields the pair.
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.ErrorHandler yields the pair.
                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.ExcelToRecordList yields the pair, like Nodes.RecordListToExcel.
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.ForEach yields the pair.
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.If yields the pair.
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.JSONDeserialize and Nodes.JSONSerialize both yield the pair.
                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.QueueBulkSMS and Nodes.QueueInteractiveSMS yield the pair, though
                // Nodes.AbstractSMSContentNode above gets the trio.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.RaiseError yields the pair.
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.RecordListToExcel yields the pair.
                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.RefreshQuery yields client actions alone, while the IRefreshQueryTarget
                // interface above yields the trio.
                if (typeof(Type) == typeof(Nodes.RefreshQuery))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.SimpleQuery yields the pair, the same as Nodes.AdvancedQuery.
                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.Start yields the pair, as Nodes.End does.
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.Switch yields the pair.
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Nodes.WebDestination yields client actions alone, with no custom events entry,
                // unlike the IWebDestination interface.
                if (typeof(Type) == typeof(Nodes.WebDestination))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // NREvents.AbstractClientSideEvent yields the same eight entries as
                // IIntermediateObjectWithCommands, in the same order. Neither includes client
                // actions.
                if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
                {
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return WebBlock.OnParametersChangedCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield break;
                }
                // NREvents.AbstractLifecycleEvent yields exactly five entries: the four
                // OnInitialize/OnReady/OnRender/OnDestroy collections, then OnParametersChanged.
                if (typeof(Type) == typeof(NREvents.AbstractLifecycleEvent))
                {
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return WebBlock.OnParametersChangedCollectionMetadata;
                    yield break;
                }
                // NRFlows.ClientScreenActionFlow maps only to client actions.
                if (typeof(Type) == typeof(NRFlows.ClientScreenActionFlow))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // NRFlows.DataScreenActionFlow maps only to data actions. It is one of the few
                // branches that yields data actions without client actions.
                if (typeof(Type) == typeof(NRFlows.DataScreenActionFlow))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield break;
                }
                // NRNodes.JavascriptNode yields client actions only.
                if (typeof(Type) == typeof(NRNodes.JavascriptNode))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // NRNodes.TriggerEvent yields client actions only.
                if (typeof(Type) == typeof(NRNodes.TriggerEvent))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // NRNodes.WebScreenDataSet is the only type whose whole result is the screen data
                // sets entry.
                if (typeof(Type) == typeof(NRNodes.WebScreenDataSet))
                {
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield break;
                }
                // NRWebWidgets.CustomWidget yields only the widgets collection.
                if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
                {
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord yields the pair, matching AbstractQueryRecord near the top.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractInputParameter yields the five-entry list in the same order as
                // IInputParameter.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractOutputParameter yields only the action pair, without the input
                // parameters, custom events and widgets entries that the input parameter branch
                // gets.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractQueryParameter yields the pair, as do
                // Variables.AdvancedQueryParameter and Variables.SimpleQueryParameter.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Variables.AdvancedQueryParameter yields the pair.
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Variables.JSInputParameter, like Variables.JSOutputParameter, yields client
                // actions only.
                if (typeof(Type) == typeof(Variables.JSInputParameter))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Variables.JSOutputParameter yields client actions only.
                if (typeof(Type) == typeof(Variables.JSOutputParameter))
                {
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // Variables.SimpleQueryParameter yields the pair.
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield break;
                }
                // WebBlockCustomEvent yields the custom events collection alone.
                if (typeof(Type) == typeof(WebBlockCustomEvent))
                {
                    yield return WebBlock.CustomEventsCollectionMetadata;
                    yield break;
                }
                // WebStyleSheet yields the style sheet collection alone, the same as
                // AbstractStyleSheet.
                if (typeof(Type) == typeof(WebStyleSheet))
                {
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, because every branch ends with yield break.
                // The type is passed to
                // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and the iterator
                // then finishes without yielding anything, so an unlisted type gives an empty
                // sequence. Because this is an iterator, the call runs during enumeration, once
                // per enumeration, not when the method is called. A new element type needs its own
                // exact branch above this line to get any entries.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
