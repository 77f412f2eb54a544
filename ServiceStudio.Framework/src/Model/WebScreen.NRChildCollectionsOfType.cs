/*
 * Tells which collections of the NRNodes web screen may hold child elements of a requested model
 * type. GetCollectionsThatMayHaveChildrenOfType is a generic iterator whose type parameter is
 * named Type, so inside it typeof(Type) means the caller's type argument, not System.Type. The
 * method compares that argument for exact equality with a long run of classes and interfaces,
 * yields the CollectionMetadata entries of the single branch that matches, and ends with yield
 * break. No base-type or interface test is made, so a type that is not itself listed yields no
 * collections even when a listed type is its base. An unmatched type instead reaches a final call
 * to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector.
 */
namespace ServiceStudio.Model
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;

	public static partial class NRNodes
	{
		public sealed partial class WebScreen : NRNodes.AbstractWebInteractiveContentNode,
			BridaNia.Model.IFlowNode,
			BridaNia.Model.IFlowNodeSignature,
			BridaNia.Model.IObjectSignature,
			BridaNia.Model.IObject,
			BridaNia.Model.UI.IUIFlowNode,
			BridaNia.Model.UI.IUIFlowNodeSignature,
			BridaNia.Model.UI.IScreen,
			BridaNia.Model.UI.IScreenSignature,
			BridaNia.Model.IShareable<BridaNia.Model.UI.IScreen, BridaNia.Model.UI.IScreenSignature>,
			BridaNia.Model.IShareable,
			BridaNia.Model.UI.Mobile.IMobileFlowNode,
			BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature,
			BridaNia.Model.UI.Mobile.IMobileScreen,
			BridaNia.Model.UI.Mobile.IMobileScreenSignature,
			BridaNia.Model.IShareable<BridaNia.Model.UI.Mobile.IMobileScreen, BridaNia.Model.UI.Mobile.IMobileScreenSignature>,
			ServiceStudio.Model.Interfaces.IClientSideDestination,
			ServiceStudio.Model.Interfaces.IDestination,
			ServiceStudio.Model.Interfaces.IInputParametersProvider,
			ServiceStudio.Model.Interfaces.IReferedByName,
			ServiceStudio.Model.Interfaces.IObject,
			ServiceStudio.Undo.ITrackableObject,
			ServiceStudio.Serialization.ISSSerializable,
			ServiceStudio.WeakReferences.IObjectWithIdentifier,
			ServiceStudio.Serialization.IXmlSerializable,
			ServiceStudio.Commands.ICommandTarget,
			ServiceStudio.Import.IImportTarget,
			ServiceStudio.CopyPaste.IPasteTarget,
			ServiceStudio.DragDrop.IDropTarget,
			ServiceStudio.DragDrop.IDraggableObject,
			ServiceStudio.PluginAPI.DragDrop.IDraggableType,
			ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
			ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget,
			ServiceStudio.PluginAPI.Model.IModelObjectWithName,
			ServiceStudio.Model.Interfaces.IWebScreenWithCustomURL,
			ServiceStudio.Model.Interfaces.IWebScreen,
			ServiceStudio.Model.Interfaces.IWebDestinationWithUrl,
			ServiceStudio.Model.Interfaces.IDestinationWithUrl,
			ServiceStudio.Model.Interfaces.IScreenFlowNode,
			ServiceStudio.Model.Interfaces.IWebDestination,
			ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference,
			ServiceStudio.Model.Interfaces.INode,
			ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement,
			ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement,
			ServiceStudio.Model.Interfaces.IReferenceableElement,
			ServiceStudio.Model.Interfaces.IObjectWithWritableName,
			ServiceStudio.Model.Interfaces.IObjectWithDescription,
			ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget,
			ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
			ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
			ServiceStudio.PluginAPI.Model.UI.IWebScreen,
			ServiceStudio.PluginAPI.Model.UI.IContentNode,
			ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets,
			ServiceStudio.PluginAPI.Model.IObjectWithInputParameters,
			ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>,
			ServiceStudio.Model.Interfaces.IObjectWithCustomCreateForProperty,
			ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
		{
			// DebuggerNonUserCode makes the debugger step over this method and its iterator.
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// Each branch yields its collections and then stops with yield break, so at most
				// one branch ever contributes. The order of the branches does not affect the
				// result, because exact equality lets only one of them match. Within a branch,
				// callers see the collections in the order they are yielded.
				if (typeof(Type) == typeof(AbstractNode))
				{
					// Generic node types, and most query or data related types below, map to the
					// screen data sets and both action collections. That means they are allowed in
					// data sets as well as in flows.
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					// Worked case: calling the method with AbstractNode yields screen data sets,
					// then data actions, then client actions, three entries in all. The same
					// three, in this order, are the answer for many query, data set and abstract
					// node types further down.
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					// Each yield break matters. Without it, control would run on through every
					// later test, none of which can match this type, and finally into the check
					// call at the end, which otherwise runs only when no branch matched.
					yield break;
				}
				// Query records are offered only inside action flows, not in screen data sets,
				// unlike AbstractNode.
				if (typeof(Type) == typeof(AbstractQueryRecord))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Style sheets go only into the style sheet collection. WebStyleSheet below does
				// the same.
				if (typeof(Type) == typeof(AbstractStyleSheet))
				{
					// Worked case: AbstractStyleSheet yields one entry, the style sheet
					// collection, and nothing from the action or widget collections.
					yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
					yield break;
				}
				// Variables may be placed as locals, as screen inputs, inside either action kind,
				// or within widgets.
				if (typeof(Type) == typeof(AbstractVariable))
				{
					// A caller that takes only the first entry for AbstractVariable gets the local
					// variables collection, not screen inputs.
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					// Widgets close the variable list. IObjectWithDefaultValue and
					// IObjectWithTypeProperty copy this list entry for entry, so a change here
					// does not reach them unless it is repeated there.
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// Widgets may be placed in the widget tree or inside either action kind.
				if (typeof(Type) == typeof(AbstractWidget))
				{
					// Widgets come first, so the widget tree is the first entry a caller sees for
					// AbstractWidget. The two action collections follow in data-then-client order.
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Arguments reach every lifecycle event collection as well as widgets, actions and
				// data sets.
				if (typeof(Type) == typeof(Argument))
				{
					// Eight entries. IInputParametersConsumer and IObjectWithTypeConversions copy
					// this list entry for entry, so a change made here does not reach them unless
					// it is repeated.
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					// Wherever the four lifecycle collections appear in this method, they come as
					// one run in initialize, ready, render, destroy order.
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					// Screen data sets close this list, whereas the generic node branches open
					// with them.
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield break;
				}
				// Assignment is offered in the two action collections only, data actions first.
				// Nodes.Assign further down is a separate test with the same result.
				if (typeof(Type) == typeof(Assignment))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// AttributeReference, AttributeSort, DataSetOperations.AddSource, DataSource,
				// Filter and JoinCondition each yield the AbstractNode list of screen data sets,
				// data actions and client actions, in that order.
				if (typeof(Type) == typeof(AttributeReference))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// AttributeSort repeats the AttributeReference branch exactly, so a change meant
				// for both has to be made twice.
				if (typeof(Type) == typeof(AttributeSort))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Widget extension types such as custom handlers, custom properties and extended
				// events and properties go only under widgets.
				if (typeof(Type) == typeof(CustomEventHandler))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(CustomProperty))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(DataSetOperations.AddSource))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(DataSource))
				{
					// For DataSource the first entry is screen data sets, so a caller that uses
					// only the first entry gets the screen data sets collection rather than an
					// action collection.
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ExtendedEvent))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// No branch in this method yields a screen extended properties collection, so
				// ExtendedProperty is offered under widgets alone.
				if (typeof(Type) == typeof(ExtendedProperty))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Filter))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// No branch yields a preparation collection, so a preparation flow is offered only
				// inside the two action collections, data actions first.
				if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Asking for IAction yields only the two action collections. A concrete type that
				// implements IAction gets its own branch's answer, or none, because the test looks
				// at the type argument itself and not at what it implements.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// The client placeholder interface yields widgets alone, the same single entry as
				// IPlaceholderWidget further down.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// A client side destination is listed only under client actions, and the same
				// holds for IWebDestination, Nodes.WebDestination, IExecutableWebDestination and
				// its no-output form. The data actions collection is never offered for these
				// types.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientSideDestination))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Composite widgets are offered only inside actions, not in the widget tree, which
				// differs from IWidget.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// ICustomEventsConsumer and ICustomObject, like the custom handler and custom
				// property classes above, yield the widgets collection and nothing else.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// Client actions are yielded before data actions here, the reverse of most
				// branches. Callers that depend on the order will see the difference.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
				{
					// Worked case: IDestination yields screen data sets, client actions, data
					// actions. IDownloadAndOpenTarget just below yields the same three with the
					// action kinds back in data-then-client order.
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestination))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Execute action targets are offered only under client actions, the same single
				// entry as the web destination types around it.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// HTML element widgets follow the AbstractWidget pattern: the widget tree first,
				// then data actions and client actions.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// The If widget interface is tested apart from the Nodes.If flow node further
				// down. This one includes the widget tree, while Nodes.If gets the two action
				// collections only.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Inline expression widgets are offered under actions only, not under widgets.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Screen inputs come first for this interface. The rest runs data actions, client
				// actions, widgets, which is also the order IParameter uses.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// This branch yields the same four collections as IInputOrOutputParameter but in a
				// different order. A caller that takes the first result gets client actions second
				// here and data actions second there.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield break;
				}
				// This set is identical in content and order to the Argument branch.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield break;
				}
				// Screen data sets come first here, followed by both action kinds and then
				// widgets.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					// This class implements IInputParametersProvider itself, but the answer here
					// concerns children held in the screen's collections, not the screen. The same
					// holds for the other interfaces tested in this method that the class also
					// declares.
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// This is the widest set of all the branches. It is the only one, apart from
				// IObjectWithMetadata, that includes the metadata, permissions or script
				// dependency collections together with links. An element of this kind may sit
				// directly in almost any collection of the screen.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Worked count: this branch yields fifteen entries. It is the only branch in
					// the method that yields the metadata collection, so a caller taking the first
					// entry gets metadata here.
					yield return NRNodes.AbstractContentNode.MetadataCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					// Script dependencies appear in exactly four branches: this one,
					// IObjectWithMetadata, IObjectWithPropertiesReferedByName and
					// IReferenceableElement.
					yield return NRNodes.AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
					// Unlike the other collection metadata in this method, this one has no class
					// qualifier. It resolves from the scope of this class or its bases.
					yield return PermissionsCollectionMetadata;
					// LinksCollectionMetadata is taken from AbstractNode and not from the content
					// node bases. It appears only here, under IObjectWithMetadata, and under
					// Links.Navigation.
					yield return AbstractNode.LinksCollectionMetadata;
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield break;
				}
				// This set leaves out client actions, unlike the IIntermediateObject set above.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
				{
					// A change here is not carried to the AbstractClientSideEvent branch near the
					// end, which repeats these seven entries in the same order.
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield break;
				}
				// The class implements INodeWithFlowInNameUsedInReference as well. For children of
				// this kind the answer is the three-entry AbstractNode list.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Only client actions and widgets are offered here, and data actions are excluded.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// Widgets come first here, then both action kinds, then screen data sets.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield break;
				}
				// This is the variable set with style sheets and screen data sets added.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					// Seven entries, with style sheets second, after local variables. The other
					// variable-style lists in this method carry no style sheet entry.
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// This has the same content and order as the AbstractVariable branch.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// This branch yields lifecycle events first, then data sets, both action kinds and
				// widgets.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					// Eight entries, the same set as the Argument branch but reordered: lifecycle
					// events first, then screen data sets and both action kinds, with widgets
					// last.
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// Licensed cache objects get the three-entry AbstractNode list.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// This set matches IIntermediateObject except that metadata is left out. Both
				// include links, permissions and script dependencies.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					// Fourteen entries, opening with links. A caller taking only the first entry
					// gets links here but metadata for IIntermediateObject.
					yield return AbstractNode.LinksCollectionMetadata;
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
					yield return PermissionsCollectionMetadata;
					yield break;
				}
				// This branch covers locals, widgets, all lifecycle events, inputs, data sets,
				// script dependencies and both action kinds.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					// Eleven entries. Compared with IObjectWithMetadata, this list drops links,
					// style sheets and permissions and keeps the rest.
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// This set is identical in content and order to the Argument branch.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield break;
				}
				// This has the same content and order as the AbstractVariable branch.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// Writable labels are offered only inside action flows, data actions first.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// This has the same content and order as IReferedByName and IWatchable.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					// Six entries. IReferedByName and IWatchable copy this list, so a change here
					// must be repeated in both by hand.
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// This has the same content and order as IInputOrOutputParameter.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// Placeholders, block instances, referable widgets and custom widgets are offered
				// only in the widget tree, never in action flows.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// Record and record list composite widgets follow ICompositeWidget: both action
				// kinds and no widget tree entry.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Local variables are absent here, though most other name-bearing interfaces
				// include them.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					// Eleven entries, style sheets first. Here the lifecycle events follow the
					// action kinds, unlike every other branch that yields both.
					yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield break;
				}
				// IRefreshQueryTarget keeps the three-entry AbstractNode list, even though the
				// Nodes.RefreshQuery node is offered under client actions alone.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// ITableOperation, ITestableObject and ITypeSuggestionsProvider, like
				// IRefreshQueryTarget above, all yield the AbstractNode list unchanged.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// This is the variable set with screen data sets added. It matches
				// IObjectWithChangeTracking but without style sheets.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// This is the only branch that yields screen data sets and data actions without
				// client actions.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// This has the same content and order as the AbstractWidget branch.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(JoinCondition))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// A link condition goes into the two action collections, while Links.Navigation
				// just below goes only into the links collection.
				if (typeof(Type) == typeof(Links.Condition))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Navigation links are placed only in the links collection and never inside
				// actions or widgets.
				if (typeof(Type) == typeof(Links.Navigation))
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield break;
				}
				// The abstract content node kinds share the data set plus actions pattern used for
				// generic nodes.
				if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// AbstractExecuteAction leaves out screen data sets, unlike the abstract node
				// kinds next to it, and is offered only inside actions.
				if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Nodes.AbstractQuery includes screen data sets. SimpleQuery and AdvancedQuery are
				// tested separately and get only the two action collections, so the answer depends
				// on which of these types the caller names.
				if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// The two web content node kinds have their own branches because the test is
				// exact: naming one does not cover the other, though both give the same three
				// entries.
				if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Concrete flow nodes such as AdvancedQuery, Assign, If and End are offered only
				// in the two action collections.
				if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Nodes.Assign is a separate test from Assignment near the top of the method. Both
				// yield data actions, then client actions.
				if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// A Comment node is offered in the two action collections only, not in widgets or
				// screen data sets.
				if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Nodes.DataSet is offered only in actions, whereas Nodes.AbstractDataSet above
				// also allows screen data sets.
				if (typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.End))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.If))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// The two SMS queue nodes are offered inside both action kinds, while
				// Nodes.AbstractSMSContentNode above also allows screen data sets.
				if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// RefreshQuery is offered under client actions only, while the other query nodes
				// are also offered under data actions.
				if (typeof(Type) == typeof(Nodes.RefreshQuery))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// Start and End nodes, like the other concrete flow nodes here, yield data
				// actions, then client actions.
				if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.WebDestination))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// This branch has the same shape as IIntermediateObjectWithCommands: lifecycle
				// events, data actions, widgets and data sets, but no client actions.
				if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
				{
					// Seven entries. As for AbstractLifecycleEvent below, the first entry a caller
					// sees is the initialize collection.
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield break;
				}
				// Lifecycle events appear only in the four On* collections and in no action or
				// widget collection.
				if (typeof(Type) == typeof(NREvents.AbstractLifecycleEvent))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					yield break;
				}
				// The two screen action flow kinds are split. A client flow may sit only under
				// client actions, and a data flow only under data actions. The abstract flow types
				// above are offered under both.
				if (typeof(Type) == typeof(NRFlows.ClientScreenActionFlow))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// The data flow is the counterpart of the client flow above and is offered only
				// under data actions.
				if (typeof(Type) == typeof(NRFlows.DataScreenActionFlow))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield break;
				}
				// JavaScript nodes, trigger event nodes, JS parameters and RefreshQuery are
				// offered only under client actions, never under data actions.
				if (typeof(Type) == typeof(NRNodes.JavascriptNode))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(NRNodes.TriggerEvent))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// A screen data set may live only in the screen data sets collection. The more
				// general Nodes.AbstractDataSet is also offered under both action collections.
				if (typeof(Type) == typeof(NRNodes.WebScreenDataSet))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
				{
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield break;
				}
				// SimpleQueryRecord follows AbstractQueryRecord near the top: both action kinds
				// and no screen data sets.
				if (typeof(Type) == typeof(SimpleQueryRecord))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// The order here matches IInputParameter above, not IParameter.
				if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield break;
				}
				// Output parameters are not offered under screen inputs or widgets, unlike input
				// parameters.
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// The abstract, advanced and simple query parameter types are each tested on their
				// own. All three yield only the two action collections, data actions first.
				if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// JSInputParameter and JSOutputParameter are matched by exact type, so the
				// Variables.AbstractInputParameter branch above does not answer for them, whatever
				// their base types. Each yields client actions alone.
				if (typeof(Type) == typeof(Variables.JSInputParameter))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.JSOutputParameter))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
				{
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield break;
				}
				// This matches AbstractStyleSheet above. Both target only the style sheet
				// collection.
				if (typeof(Type) == typeof(WebStyleSheet))
				{
					// WebStyleSheet is matched on its own. The AbstractStyleSheet branch does not
					// cover it, because each test compares the exact type argument.
					yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
					yield break;
				}
				// Reached only when the type argument matched none of the branches above, so the
				// result is empty apart from whatever this call does with the type. Because the
				// method is an iterator, this call runs only when the caller first moves through
				// the sequence, not when the method is called.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
	}
}
