/*
 * Answers, for a WebBlock, which of its child collections may hold objects of a given type, by
 * returning CollectionMetadata entries picked from a fixed table keyed on the generic argument.
 * The body is one chain of exact typeof comparisons: the first test that matches yields that
 * type's fixed list of collection metadata in source order, then stops. Because the method is an
 * iterator, none of this runs until the caller starts enumerating, and each new enumeration runs
 * the chain again. A type that no test matches is passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and if that call returns, the
 * sequence ends with no elements.
 */
using System;
using System.Collections.Generic;

using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
      public sealed partial class WebBlock : NRNodes.AbstractWebInteractiveContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Mobile.IMobileFlowNode, BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature, BridaNia.Model.UI.Mobile.IMobileBlock, BridaNia.Model.UI.Mobile.IMobileBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Mobile.IMobileBlock, BridaNia.Model.UI.Mobile.IMobileBlockSignature>, IClientWebBlock, ServiceStudio.Model.Interfaces.IWebBlock, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IPlaceholdersProvider, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IClientPlaceholdersProvider, ServiceStudio.Model.Interfaces.ICustomEventsProvider, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithJsMvc, ServiceStudio.PluginAPI.Model.UI.IWebBlock, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
        {
            // Overrides the base lookup with a table specific to WebBlock, and sealed means no
            // further override can replace it. The type parameter is named Type, so inside the
            // body typeof(Type) is the caller's generic argument, not System.Type. Matching uses
            // equality, never assignability. A class derived from a listed type, or an interface
            // that a listed type implements, matches no test unless that exact type has its own
            // test. DebuggerNonUserCode makes debuggers step over this body. Adding yields or
            // reordering them changes what callers see and the order they see it in.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
            // Each test compares the generic argument with one type. On a match it yields that
            // type's metadata in the order written and ends with yield break, so at most one list
            // is produced per enumeration. A later test for the same type would never be reached.
            // Example: GetCollectionsThatMayHaveChildrenOfType<AbstractActionSignature>() yields
            // exactly one item, CustomEventsCollectionMetadata.
            if (typeof(Type) == typeof(AbstractActionSignature))
    		{
        		// CustomEventsCollectionMetadata, OnParametersChangedCollectionMetadata,
        		// JavaScriptCollectionMetadata and OnRenderJavascriptCollectionMetadata are always
        		// written without a prefix in this method. Others, such as
        		// DataActionsCollectionMetadata and WidgetsCollectionMetadata, appear both with
        		// and without a base-class prefix.
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		// AbstractNode gets three collections: ScreenDataSets, DataActions and ClientActions,
    		// in that order. Many later types return the same three in the same order, for example
    		// AttributeReference, Filter, JoinCondition and Nodes.AbstractQuery. Each of them
    		// still needs its own test, because the match is exact.
    		if (typeof(Type) == typeof(AbstractNode)) {
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// AbstractQueryRecord gets only DataActions and ClientActions, without ScreenDataSets.
    		// This two-item pair is the most frequent answer in the table. SimpleQueryRecord, most
    		// types in the Nodes namespace such as Nodes.If and Nodes.ForEach, and the query
    		// parameter types in Variables return the same pair.
    		if (typeof(Type) == typeof(AbstractQueryRecord)) {
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// A style sheet type is searched for only in StyleSheetCollectionMetadata. Near the
    		// end of the chain, WebStyleSheet gets the same single item through the name without a
    		// prefix.
    		if (typeof(Type) == typeof(AbstractStyleSheet)) {
        		yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
        		yield break;
    		}
    		// AbstractVariable yields six entries: LocalVariables, InputParameters, DataActions,
    		// ClientActions, CustomEvents and Widgets. IObjectWithDefaultValue and
    		// IObjectWithTypeProperty return the same six in the same order. Each test keeps its
    		// own copy of the list, so editing this one leaves those two unchanged.
    		if (typeof(Type) == typeof(AbstractVariable)) {
        		yield return AbstractContentNode.LocalVariablesCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// AbstractWidget gets Widgets, DataActions and ClientActions. IWidget,
    		// IHtmlElementWidget and IIfWidget give the same three in the same order. Trace: for
    		// AbstractWidget the five earlier tests fail, this one matches, three items are
    		// produced, and yield break ends the sequence.
    		if (typeof(Type) == typeof(AbstractWidget)) {
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Argument returns nine collections: Widgets; OnInitialize, OnReady, OnRender and
    		// OnDestroy; DataActions; ClientActions; OnParametersChanged; and ScreenDataSets.
    		// IObjectWithTypeConversions returns the same nine in this order.
    		// IInputParametersConsumer and IObjectWithDestinationProperty return the same nine in
    		// different orders.
    		if (typeof(Type) == typeof(Argument))
    		{
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return OnParametersChangedCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield break;
    		}
    		// Assignment gets only the DataActions and ClientActions pair. Assignment and
    		// Nodes.Assign are separate types with separate tests, even though their answers are
    		// the same.
    		if (typeof(Type) == typeof(Assignment)) {
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// AttributeReference gets the ScreenDataSets, DataActions and ClientActions triple, as
    		// AbstractNode does.
    		if (typeof(Type) == typeof(AttributeReference)) {
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// AttributeSort gets the same triple as AttributeReference, but through its own test,
    		// because exact matching gives neither type the other's answer.
    		if (typeof(Type) == typeof(AttributeSort))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Eleven types get WidgetsCollectionMetadata alone: CustomEventHandler,
    		// CustomProperty, ExtendedEvent, ExtendedProperty, IClientPlaceholderWidget,
    		// ICustomEventsConsumer, ICustomObject, IPlaceholderWidget, IReferableWidget,
    		// IWebBlockInstanceWidget and NRWebWidgets.CustomWidget. Each returns a one-item
    		// sequence.
    		if (typeof(Type) == typeof(CustomEventHandler)) {
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(CustomProperty)) {
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// The nested type DataSetOperations.AddSource is compared by its full nested name. It
    		// gets the ScreenDataSets, DataActions and ClientActions triple.
    		if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// DataSource gets the same ScreenDataSets, DataActions and ClientActions triple.
    		if (typeof(Type) == typeof(DataSource))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// ExtendedEvent is searched for only among widgets, like ExtendedProperty next.
    		if (typeof(Type) == typeof(ExtendedEvent)) {
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(ExtendedProperty)) {
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// Filter gets the three-item ScreenDataSets, DataActions and ClientActions list.
    		if (typeof(Type) == typeof(Filter)) {
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Flows.AbstractPreparationFlow and Flows.AbstractScreenActionFlow both return
    		// DataActions then ClientActions. Further down, NRFlows.ClientScreenActionFlow and
    		// NRFlows.DataScreenActionFlow each return just one of those two. Because matching is
    		// exact, asking for either NRFlows type never reaches this two-item answer.
    		if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow)) {
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// IAction adds CustomEvents to the DataActions and ClientActions pair, giving three
    		// items in that order.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		// The widgets metadata is written here without a prefix. It is the only entry for
    		// IClientPlaceholderWidget.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
    		{
        		yield return WidgetsCollectionMetadata;
        		yield break;
    		}
    		// IClientSideDestination, IExecutableWebDestination,
    		// IExecutableWebDestinationWithNoOutputs and IWebDestination each yield ClientActions
    		// then CustomEvents. IDestination adds ScreenDataSets and DataActions to these two,
    		// and Nodes.WebDestination yields ClientActions only.
    		if (typeof(Type) == typeof(IClientSideDestination)) {
        		yield return ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// ICustomEvent, AbstractActionSignature and WebBlockCustomEvent are each searched for
    		// only in CustomEventsCollectionMetadata.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent)) {
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
    		{
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
    		{
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// IDestination yields four items: ScreenDataSets, ClientActions, CustomEvents,
    		// DataActions. Most lists here put DataActions before ClientActions; this one puts
    		// ClientActions second and DataActions last, and a caller that stops early sees them
    		// in this order.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
        		yield return ScreenDataSetsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return DataActionsCollectionMetadata;
        		yield break;
    		}
    		// WebBlock itself implements IDownloadAndOpenTarget, and also several other interfaces
    		// tested here, such as INodeWithFlowInNameUsedInReference and IReferedByName. The
    		// comparison looks only at the generic argument, never at this instance, so that makes
    		// no difference to which test matches. The answer here is the ScreenDataSets,
    		// DataActions and ClientActions triple.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
        		yield return ScreenDataSetsCollectionMetadata;
        		yield return DataActionsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// IExecutableWebDestination yields ClientActions and CustomEvents.
    		if (typeof(Type) == typeof(IExecutableWebDestination)) {
        		yield return ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		// IExecutableWebDestinationWithNoOutputs has its own test even though its answer
    		// equals IExecutableWebDestination's. With exact comparison, one test cannot serve
    		// both types.
    		if (typeof(Type) == typeof(IExecutableWebDestinationWithNoOutputs))
    		{
        		yield return ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		// IExecuteActionTarget is looked for only in ClientActionsCollectionMetadata. Seven
    		// other types in this table get that same single entry.
    		if (typeof(Type) == typeof(IExecuteActionTarget))
    		{
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// IHtmlElementWidget gets Widgets, DataActions and ClientActions, written here without
    		// base-class prefixes.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
        		yield return WidgetsCollectionMetadata;
        		yield return DataActionsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// IIfWidget gets the same three widget-related entries as IHtmlElementWidget, in the
    		// same order.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
        		yield return WidgetsCollectionMetadata;
        		yield return DataActionsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// IInlineExpressionWidget gets only DataActions and ClientActions. Unlike
    		// IHtmlElementWidget and IIfWidget, it has no Widgets entry.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
        		yield return DataActionsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// IInputOrOutputParameter and IParameter return InputParameters, DataActions,
    		// ClientActions, CustomEvents and Widgets. IInputParameter and
    		// Variables.AbstractInputParameter return the same five, with DataActions moved to the
    		// end. Variables.AbstractOutputParameter returns only DataActions and ClientActions,
    		// and no InputParameters entry.
    		if (typeof(Type) == typeof(IInputOrOutputParameter)) {
        		yield return InputParametersCollectionMetadata;
        		yield return DataActionsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return WidgetsCollectionMetadata;
        		yield break;
    		}
    		// Trace for IInputParameter: the sequence is InputParameters, ClientActions,
    		// CustomEvents, Widgets, DataActions, five items in total.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
    		{
        		yield return InputParametersCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return WidgetsCollectionMetadata;
        		yield return DataActionsCollectionMetadata;
        		yield break;
    		}
    		// IInputParametersConsumer returns the nine-item set that Argument also gets. Here
    		// OnParametersChanged comes right after the four On collections, and ScreenDataSets is
    		// last.
    		if (typeof(Type) == typeof(IInputParametersConsumer)) {
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
        		yield return OnParametersChangedCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield break;
    		}
    		// IInputParametersProvider gets five entries, all without prefixes: ScreenDataSets,
    		// DataActions, ClientActions, CustomEvents and Widgets.
    		// InputParametersCollectionMetadata is not one of them.
    		if (typeof(Type) == typeof(IInputParametersProvider))
    		{
        		yield return ScreenDataSetsCollectionMetadata;
        		yield return DataActionsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return WidgetsCollectionMetadata;
        		yield break;
    		}
    		// IIntermediateObject gets the longest list, eighteen entries. It covers every
    		// collection name used anywhere in this method. It is the only test that yields
    		// AbstractContentNode.MetadataCollectionMetadata.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
        		yield return AbstractContentNode.MetadataCollectionMetadata;
        		yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
        		yield return JavaScriptCollectionMetadata;
        		yield return OnRenderJavascriptCollectionMetadata;
        		yield return OnParametersChangedCollectionMetadata;
        		yield return AbstractNode.LinksCollectionMetadata;
        		yield return AbstractContentNode.LocalVariablesCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield break;
    		}
    		// IIntermediateObjectWithCommands gets eight entries: OnInitialize, OnReady, OnRender,
    		// OnDestroy, OnParametersChanged, DataActions, Widgets and ScreenDataSets.
    		// ClientActions is not among them. NREvents.AbstractClientSideEvent returns exactly
    		// this list in this order.
    		if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) {
        		yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
        		yield return OnParametersChangedCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield break;
    		}
    		// INodeWithFlowInNameUsedInReference gets the ScreenDataSets, DataActions and
    		// ClientActions triple, written without prefixes.
    		if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
    		{
        		yield return ScreenDataSetsCollectionMetadata;
        		yield return DataActionsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// IObjectThatMayContainJavaScript gets JavaScript, ClientActions and Widgets, and no
    		// DataActions. OnRenderJavascriptCollectionMetadata is also missing, although
    		// IIntermediateObject and IObjectWithMetadata yield it together with
    		// JavaScriptCollectionMetadata.
    		if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) {
        		yield return JavaScriptCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield return WidgetsCollectionMetadata;
        		yield break;
    		}
    		// IObjectWithCalculatedName gets four entries: Widgets, DataActions, ClientActions,
    		// and ScreenDataSets last.
    		if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield break;
    		}
    		// IObjectWithChangeTracking gets nine entries. They include StyleSheet and JavaScript
    		// but none of the OnInitialize, OnReady, OnRender, OnDestroy or OnParametersChanged
    		// collections.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
        		yield return AbstractContentNode.LocalVariablesCollectionMetadata;
        		yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return JavaScriptCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// IObjectWithDefaultValue repeats the six-entry list of AbstractVariable in the same
    		// order.
    		if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
        		yield return AbstractContentNode.LocalVariablesCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// IObjectWithDestinationProperty gets the nine-item set that Argument also gets, in
    		// its own order: the four On collections, ScreenDataSets, OnParametersChanged,
    		// DataActions, ClientActions, Widgets.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
    		{
        		yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return OnParametersChangedCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// IObjectWithLicensedCache gets the ScreenDataSets, DataActions and ClientActions
    		// triple.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// IObjectWithMetadata gets seventeen entries: everything IIntermediateObject yields
    		// except MetadataCollectionMetadata. They come in a different order, starting with
    		// LinksCollectionMetadata.
    		if (typeof(Type) == typeof(IObjectWithMetadata)) {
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
        		yield break;
    		}
    		// IObjectWithPropertiesReferedByName gets thirteen entries. Compared with the eighteen
    		// of IIntermediateObject, it lacks StyleSheet, Links, JavaScript, OnRenderJavascript
    		// and Metadata.
    		if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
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
        		yield return OnParametersChangedCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		// IObjectWithTypeConversions matches Argument's nine entries in the same order.
    		if (typeof(Type) == typeof(IObjectWithTypeConversions))
    		{
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return OnParametersChangedCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield break;
    		}
    		// IObjectWithTypeProperty gets the same six entries, in the same order, as
    		// AbstractVariable and IObjectWithDefaultValue.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
        		yield return AbstractContentNode.LocalVariablesCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// IObjectWithWritableLabel gets only the DataActions and ClientActions pair.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// IObjectWithWritableName gets seven entries: LocalVariables, Widgets,
    		// InputParameters, ScreenDataSets, DataActions, ClientActions, CustomEvents.
    		// IReferedByName and IWatchable return the same seven in the same order.
    		// ITreeElementWithTypeHierarchyRoot returns the same set with Widgets moved to the
    		// end.
    		if (typeof(Type) == typeof(IObjectWithWritableName)) {
        		yield return AbstractContentNode.LocalVariablesCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		// IParameter gives the same five entries, in the same order, as
    		// IInputOrOutputParameter. Here base-class prefixes are added where that test has
    		// none.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
        		yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
    		{
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// IRecordCompositeWidget and IRecordListCompositeWidget each get DataActions and
    		// ClientActions only. No Widgets entry is included.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
    		{
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// IReferedByName gets the seven-entry list shared with IObjectWithWritableName and
    		// IWatchable.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
        		yield return AbstractContentNode.LocalVariablesCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		// IReferenceableElement gets thirteen entries. It has StyleSheet but no
    		// LocalVariables, which is the reverse of IObjectWithPropertiesReferedByName. Both
    		// lists lack Links, JavaScript, OnRenderJavascript and Metadata.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
        		yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
        		yield return OnParametersChangedCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield break;
    		}
    		// IRefreshQueryTarget gets three collections, while Nodes.RefreshQuery further down is
    		// searched for only among ClientActions. The two answers are independent because of
    		// the exact comparison.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// ITableOperation gets the ScreenDataSets, DataActions and ClientActions triple.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// ITestableObject gets the same triple.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// ITreeElementWithTypeHierarchyRoot gets the seven-entry set of IReferedByName, with
    		// Widgets moved from second place to last.
    		if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
    		{
        		yield return AbstractContentNode.LocalVariablesCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// ITypeSuggestionsProvider gets the ScreenDataSets, DataActions and ClientActions
    		// triple.
    		if (typeof(Type) == typeof(ITypeSuggestionsProvider))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// IViewDataSourceWithDataFetchStatus gets ScreenDataSets and DataActions only.
    		// ClientActionsCollectionMetadata is absent, unlike the three-item list that
    		// Nodes.AbstractDataSet and ITableOperation receive.
    		if (typeof(Type) == typeof(IViewDataSourceWithDataFetchStatus))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield break;
    		}
    		// IWatchable gets the seven-entry list shared with IReferedByName and
    		// IObjectWithWritableName.
    		if (typeof(Type) == typeof(IWatchable)) {
        		yield return AbstractContentNode.LocalVariablesCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		// IWebBlockInstanceWidget is looked for only in the widgets collection.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield break;
    		}
    		// IWebDestination yields ClientActions then CustomEvents, like the other web
    		// destination interfaces above.
    		if (typeof(Type) == typeof(IWebDestination)) {
        		yield return ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		// IWidget gets Widgets, DataActions and ClientActions, the same as AbstractWidget.
    		if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// JoinCondition gets the ScreenDataSets, DataActions and ClientActions triple.
    		if (typeof(Type) == typeof(JoinCondition))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Links.Condition gets DataActions and ClientActions, while Links.Navigation next gets
    		// only the links collection.
    		if (typeof(Type) == typeof(Links.Condition))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Links.Navigation is the only test whose list is LinksCollectionMetadata alone.
    		// Elsewhere, Links appears only in the long IIntermediateObject and
    		// IObjectWithMetadata lists.
    		if (typeof(Type) == typeof(Links.Navigation))
    		{
        		yield return AbstractNode.LinksCollectionMetadata;
        		yield break;
    		}
    		// The base types in Nodes are compared exactly like any other type, so asking for a
    		// class derived from one of them does not fall back to its answer. Nodes.AdvancedQuery
    		// and Nodes.SimpleQuery have their own tests. They return only DataActions and
    		// ClientActions, without the ScreenDataSets entry that Nodes.AbstractQuery gets.
    		if (typeof(Type) == typeof(Nodes.AbstractContentNode))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.AbstractDataSet))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Nodes.AbstractExecuteAction gets the DataActions and ClientActions pair, with no
    		// ScreenDataSets entry, unlike the Nodes base types just above.
    		if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.AbstractQuery))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Nodes.AbstractSMSContentNode gets the ScreenDataSets, DataActions and ClientActions
    		// triple, like the other Nodes base types here.
    		if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
    		{
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.AdvancedQuery))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// From Nodes.Assign through Nodes.Switch, every test except Nodes.RefreshQuery returns
    		// DataActions then ClientActions. Trace for Nodes.If: enumeration yields those two
    		// items and ends.
    		if (typeof(Type) == typeof(Nodes.Assign))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.Comment))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Nodes.DataSet gets only DataActions and ClientActions, while Nodes.AbstractDataSet
    		// above also gets ScreenDataSets.
    		if (typeof(Type) == typeof(Nodes.DataSet))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.End))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.ErrorHandler))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.ForEach))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.If))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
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
    		if (typeof(Type) == typeof(Nodes.RaiseError))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.RecordListToExcel))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Nodes.RefreshQuery gets a single item, ClientActionsCollectionMetadata, written
    		// without a prefix.
    		if (typeof(Type) == typeof(Nodes.RefreshQuery))
    		{
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.SimpleQuery))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.Start))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Nodes.Switch))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Nodes.WebDestination gets only ClientActions. This is narrower than the destination
    		// interfaces above, which also include CustomEvents.
    		if (typeof(Type) == typeof(Nodes.WebDestination))
    		{
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// NREvents.AbstractClientSideEvent returns the same eight entries, in the same order,
    		// as IIntermediateObjectWithCommands, again without ClientActions.
    		if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
    		{
        		yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
        		yield return OnParametersChangedCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebContentNode.WidgetsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
        		yield break;
    		}
    		// NREvents.AbstractLifecycleEvent gets five entries: OnInitialize, OnReady, OnRender,
    		// OnDestroy and OnParametersChanged. Enumeration yields those five in that order and
    		// then ends, with no action or widget collections.
    		if (typeof(Type) == typeof(NREvents.AbstractLifecycleEvent)) {
        		yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
        		yield return OnParametersChangedCollectionMetadata;
        		yield break;
    		}
    		// NRFlows.ClientScreenActionFlow is looked for only among ClientActions, and
    		// NRFlows.DataScreenActionFlow next only among DataActions. Each gets one of the two
    		// collections that the Flows base types get together.
    		if (typeof(Type) == typeof(NRFlows.ClientScreenActionFlow))
    		{
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(NRFlows.DataScreenActionFlow))
    		{
        		yield return DataActionsCollectionMetadata;
        		yield break;
    		}
    		// NRNodes.JavascriptNode and TriggerEvent each get the single entry
    		// ClientActionsCollectionMetadata.
    		if (typeof(Type) == typeof(NRNodes.JavascriptNode))
    		{
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(TriggerEvent))
    		{
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// WebScreenDataSet is looked for only in ScreenDataSetsCollectionMetadata, a one-item
    		// sequence.
    		if (typeof(Type) == typeof(WebScreenDataSet))
    		{
        		yield return ScreenDataSetsCollectionMetadata;
        		yield break;
    		}
    		// NRWebWidgets.CustomWidget gets only the widgets collection, written without a
    		// prefix.
    		if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
    		{
        		yield return WidgetsCollectionMetadata;
        		yield break;
    		}
    		// SimpleQueryRecord gets the same DataActions and ClientActions pair as
    		// AbstractQueryRecord.
    		if (typeof(Type) == typeof(SimpleQueryRecord))
    		{
        		yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
        		yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Variables.AbstractInputParameter gives the same five entries, in the same order, as
    		// IInputParameter: InputParameters, ClientActions, CustomEvents, Widgets, DataActions.
    		if (typeof(Type) == typeof(Variables.AbstractInputParameter))
    		{
        		yield return InputParametersCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield return CustomEventsCollectionMetadata;
        		yield return WidgetsCollectionMetadata;
        		yield return DataActionsCollectionMetadata;
        		yield break;
    		}
    		// Variables.AbstractOutputParameter and the query parameter types that follow each
    		// return DataActions then ClientActions. None of them has an InputParameters entry.
    		if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
    		{
        		yield return DataActionsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
    		{
        		yield return DataActionsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
    		{
        		yield return DataActionsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// Variables.JSInputParameter and Variables.JSOutputParameter are each looked for only
    		// in ClientActionsCollectionMetadata.
    		if (typeof(Type) == typeof(Variables.JSInputParameter))
    		{
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Variables.JSOutputParameter))
    		{
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
    		{
        		yield return DataActionsCollectionMetadata;
        		yield return ClientActionsCollectionMetadata;
        		yield break;
    		}
    		// WebBlockCustomEvent is looked for only in the custom events collection.
    		if (typeof(Type) == typeof(WebBlockCustomEvent))
    		{
        		yield return CustomEventsCollectionMetadata;
        		yield break;
    		}
    		// WebStyleSheet gets the single StyleSheetCollectionMetadata entry, the same answer
    		// AbstractStyleSheet gets at the top of the chain.
    		if (typeof(Type) == typeof(WebStyleSheet))
    		{
        		yield return StyleSheetCollectionMetadata;
        		yield break;
    		}
            // This call is reached only when no test above matched. The type goes to
            // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and if that call
            // returns, the iterator finishes having yielded nothing, so the caller gets an empty
            // sequence. Since this is an iterator, the call runs on the first MoveNext of an
            // enumeration, not when the method is called. A type that needs collections must have
            // its own test above, otherwise it ends up here.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
