/*
 * Returns, for a type argument, the list of WebBlock collection-metadata entries tied to that
 * type. A single generic iterator tests the argument against a long chain of exact type
 * comparisons. The first branch that matches yields its fixed entries in the order written and
 * then stops. If no branch matches, the type is passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector and no entries are yielded. The
 * method only reads the *CollectionMetadata members, so calls can come in any order and share no
 * changing state.
 */
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Telemetry;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Versioning;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class WebBlock : AbstractWebInteractiveContentNode,
			BridaNia.Model.IFlowNode,
			BridaNia.Model.IFlowNodeSignature,
			BridaNia.Model.IObjectSignature,
			BridaNia.Model.IObject,
			BridaNia.Model.UI.IUIFlowNode,
			BridaNia.Model.UI.IUIFlowNodeSignature,
			BridaNia.Model.UI.IBlock,
			BridaNia.Model.UI.IBlockSignature,
			BridaNia.Model.IShareable<BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature>,
			BridaNia.Model.IShareable,
			BridaNia.Model.UI.Web.IWebFlowNode,
			BridaNia.Model.UI.Web.IWebFlowNodeSignature,
			BridaNia.Model.UI.Web.IWebBlock,
			BridaNia.Model.UI.Web.IWebBlockSignature,
			BridaNia.Model.IShareable<BridaNia.Model.UI.Web.IWebBlock, BridaNia.Model.UI.Web.IWebBlockSignature>,
			ServiceStudio.Model.Interfaces.IServerWebBlock,
			ServiceStudio.Model.Interfaces.IServerScreenFlowNode,
			ServiceStudio.Model.Interfaces.IScreenFlowNode,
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
			ServiceStudio.Model.Interfaces.IServerPlaceholdersProvider,
			ServiceStudio.Model.Interfaces.IReferedByName,
			ServiceStudio.Model.Interfaces.IWebBlock,
			ServiceStudio.Model.Interfaces.IInputParametersProvider,
			ServiceStudio.Model.Interfaces.IPlaceholdersProvider,
			ServiceStudio.Model.Interfaces.IWebWidgetOwner,
			ServiceStudio.Model.Interfaces.IWidgetOwner,
			ServiceStudio.Model.Interfaces.ITopLevelWidgetParent,
			ServiceStudio.Model.Interfaces.IContentObject,
			ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet,
			ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent,
			ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference,
			ServiceStudio.Model.Interfaces.IReferenceParametersProvider,
			ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
			ServiceStudio.Model.Interfaces.ICustomEventsProvider,
			ServiceStudio.Model.Interfaces.IReferedInScope,
			ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement,
			ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement,
			ServiceStudio.Model.Interfaces.IReferenceableElement,
			ServiceStudio.Model.Interfaces.IObjectWithWritableName,
			ServiceStudio.Model.Interfaces.IObjectWithDescription,
			ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget,
			ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
			ServiceStudio.Model.Interfaces.IAjaxRefreshTarget,
			ServiceStudio.Model.Interfaces.IReferableWidget,
			ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
			ServiceStudio.Model.Interfaces.IValidationWidget,
			ServiceStudio.PluginAPI.Model.UI.IWebBlock,
			ServiceStudio.PluginAPI.Model.UI.IContentNode,
			ServiceStudio.PluginAPI.Model.IModelObjectWithName,
			ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets,
			ServiceStudio.PluginAPI.Model.IObjectWithInputParameters,
			ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>,
			ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
		{
			// The new modifier marks this as hiding any inherited member with the same name.
			// Static calls bind to the type named at the call site, so only calls written as
			// WebBlock.GetCollectionsMetadata<T>() run this body. The type parameter is named
			// Type, so inside the body it shadows System.Type, and every typeof(Type) means the
			// caller's type argument. The body is an iterator, so no comparison runs until
			// enumeration begins. Each new enumeration restarts the chain from the top. The
			// *CollectionMetadata names are read from a static context, so they must be static
			// members or constants.
			public new static IEnumerable<CollectionMetadata> GetCollectionsMetadata<Type>()
			{
				// Every test uses Type equality, which matches only the exact type, not subclasses
				// or implementers. For example, a class derived from AbstractActionSignature gets
				// nothing here and moves on to later branches. Each branch ends in yield break, so
				// at most one branch ever yields, and tests further down never run once an earlier
				// one matches.
				if (typeof(Type) == typeof(AbstractActionSignature))
				{
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				// This branch yields Preparation, ScreenActions and OnSubmitAction, in that order.
				// The same trio appears in many branches below, such as Assignment, Filter, Start
				// and the query parameter types. To change what those types get, each branch has
				// to be edited separately, because nothing shares a list.
				if (typeof(Type) == typeof(AbstractNode)
					|| typeof(Type) == typeof(AbstractQueryRecord))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractStyleSheet))
				{
					yield return StyleSheetCollectionMetadata;
					yield break;
				}
				// Variables get nine entries, but not Widgets, StyleSheet, JavaScript, Links or
				// Metadata. For example, GetCollectionsMetadata<AbstractVariable>() enumerates
				// LocalVariables first and Preparation last, following the order below rather than
				// the order used in other branches.
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return ReferenceParametersCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return ValidRuntimePropertyCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield break;
				}
				// Two unrelated types share this branch through ||. Both get Widgets first,
				// followed by the Preparation, ScreenActions and OnSubmitAction trio, so four
				// entries in total.
				if (typeof(Type) == typeof(AbstractWidget)
					|| typeof(Type) == typeof(Argument))
				{
					yield return WidgetsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Assignment)
					|| typeof(Type) == typeof(AttributeReference)
					|| typeof(Type) == typeof(AttributeSort))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// CustomEventHandler and CustomProperty get Widgets alone, while the nearby
				// CustomEvent-related types get only CustomEvents. A type that needs both has to
				// be listed in a branch that yields both, as IAction does further down, although
				// that one has no Widgets.
				if (typeof(Type) == typeof(CustomEventHandler)
					|| typeof(Type) == typeof(CustomProperty))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(DataSetOperations.AddSource)
					|| typeof(Type) == typeof(DataSource))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ExtendedProperty))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				// Flows.AbstractPreparationFlow is compared exactly, so a concrete preparation
				// flow class passed as the argument does not match here. It would need its own
				// test, or it reaches the fallback call at the end.
				if (typeof(Type) == typeof(Filter)
					|| typeof(Type) == typeof(Flows.AbstractPreparationFlow))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// Screen action flow types get only ScreenActions. Preparation and OnSubmitAction
				// are left out, unlike the many branches that yield the three together.
				if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow)
					|| typeof(Type) == typeof(Flows.WebScreenAction))
				{
					yield return ScreenActionsCollectionMetadata;
					yield break;
				}
				// IAction gets the usual trio plus CustomEvents, so four entries, and no Widgets.
				if (typeof(Type) == typeof(IAction))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IAjaxRefreshTarget))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				// The destination interfaces differ from one another. IClientSideDestination gets
				// CustomEvents only, IDestination gets four entries, and IExecutableWebDestination
				// and IWebDestination get ScreenActions plus CustomEvents.
				if (typeof(Type) == typeof(IClientSideDestination))
				{
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ICompositeWidget))
				{
					yield return WidgetsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ICustomEvent))
				{
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				// ICustomObject here is the using alias for
				// ServiceStudio.Model.Interfaces.ICustomObject, so a type argument from another
				// namespace with the same short name does not match. The aliases for
				// IInputParameter, IPlaceholderWidget and IWidget pin their branches the same way.
				if (typeof(Type) == typeof(ICustomEventsConsumer)
					|| typeof(Type) == typeof(ICustomObject))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				// The yield order here starts with ScreenActions and CustomEvents, then
				// Preparation and OnSubmitAction. IInputParametersProvider, further down, repeats
				// this exact list and order.
				if (typeof(Type) == typeof(IDestination))
				{
					yield return ScreenActionsCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IDownloadAndOpenTarget))
				{
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// Both executable destination interfaces yield just ScreenActions and
				// CustomEvents. The same two appear for IWebDestination, while the class
				// WebDestination gets Preparation and ScreenActions instead.
				if (typeof(Type) == typeof(IExecutableWebDestination)
					|| typeof(Type) == typeof(IExecutableWebDestinationWithNoOutputs))
				{
					yield return ScreenActionsCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IHtmlElementWidget)
					|| typeof(Type) == typeof(IIfWidget)
					|| typeof(Type) == typeof(IInlineExpressionWidget))
				{
					yield return WidgetsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// Parameter types get InputParameters, ScreenActions, CustomEvents, Preparation
				// and OnSubmitAction, in that order. IParameter and
				// Variables.AbstractInputParameter repeat this five-entry list unchanged, while
				// Variables.AbstractOutputParameter gets only ScreenActions.
				if (typeof(Type) == typeof(IInputOrOutputParameter)
					|| typeof(Type) == typeof(IInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParametersConsumer))
				{
					yield return WidgetsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParametersProvider))
				{
					yield return ScreenActionsCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// This is the largest branch, with fourteen entries. It is the only branch that
				// yields MetadataCollectionMetadata, so dropping it from this list removes
				// Metadata from every result.
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield return StyleSheetCollectionMetadata;
					yield return JavaScriptCollectionMetadata;
					yield return OnRenderJavascriptCollectionMetadata;
					yield return LinksCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return ValidRuntimePropertyCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// IObjectThatMayContainJavaScript gets Widgets and JavaScript. Only this branch
				// and the IIntermediateObject, IObjectWithChangeTracking and IObjectWithMetadata
				// branches yield JavaScriptCollectionMetadata.
				if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
				{
					yield return WidgetsCollectionMetadata;
					yield return JavaScriptCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithCalculatedName))
				{
					yield return WidgetsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// The qualified name makes the comparison use the ServiceStudio.Model.Interfaces
				// type. This branch yields eleven entries. Compared with IIntermediateObject, it
				// adds ReferenceParameters and leaves out ValidRuntimeProperty, Links,
				// OnRenderJavascript and Metadata.
				if (typeof(Type) == typeof(Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return StyleSheetCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return JavaScriptCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return ReferenceParametersCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDestinationProperty))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithLicensedCache))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// IObjectWithMetadata yields thirteen entries, including Links and
				// OnRenderJavascript, but not MetadataCollectionMetadata itself, which only
				// IIntermediateObject returns.
				if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return LinksCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return StyleSheetCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return JavaScriptCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return ValidRuntimePropertyCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield return OnRenderJavascriptCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				// This ten-entry list, in the same order, is repeated for IObjectWithTypeProperty
				// and IWatchable. ITreeElementWithTypeHierarchyRoot gets the same entries except
				// Widgets.
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return ReferenceParametersCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return ValidRuntimePropertyCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeConversions))
				{
					yield return WidgetsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return ReferenceParametersCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return ValidRuntimePropertyCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableLabel))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// IObjectWithWritableName and IReferedByName yield identical ten-entry lists in
				// identical order. They contain the same entries as the
				// IObjectWithPropertiesReferedByName list, but ScreenActions comes fourth rather
				// than eighth.
				if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return ReferenceParametersCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return ValidRuntimePropertyCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IPlaceholderWidget))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IRecordCompositeWidget)
					|| typeof(Type) == typeof(IRecordListCompositeWidget))
				{
					yield return WidgetsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferableWidget))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferedByName))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return ReferenceParametersCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return ValidRuntimePropertyCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// IReferenceableElement also yields ten entries, but it has StyleSheet where the
				// writable-name list has LocalVariables, and its action entries are in a different
				// order.
				if (typeof(Type) == typeof(Model.Interfaces.IReferenceableElement))
				{
					yield return StyleSheetCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return ReferenceParametersCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return ValidRuntimePropertyCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// Only this branch yields ReferenceParameters on its own. Every other branch that
				// returns ReferenceParameters also returns at least the variable-related entries
				// next to it.
				if (typeof(Type) == typeof(IReferenceParameter))
				{
					yield return ReferenceParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceParametersConsumer))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IRefreshQueryTarget))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IServerPlaceholderWidget)
					|| typeof(Type) == typeof(IServerWebBlockInstanceWidget))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITableOperation)
					|| typeof(Type) == typeof(ITestableObject))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// The lists for interfaces and for concrete classes differ even when related. For
				// example, GetCollectionsMetadata<IWidget>() yields four entries, while
				// GetCollectionsMetadata<WebWidgets.Button>() yields only Widgets from the branch
				// at the end. The result depends solely on the type argument given, not on any
				// object at run time.
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return ReferenceParametersCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return ValidRuntimePropertyCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITypeSuggestionsProvider))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IValidationWidget))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return ReferenceParametersCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return ValidRuntimePropertyCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWebBlockInstanceWidget))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWebDestination))
				{
					yield return ScreenActionsCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				// IWidget gets Widgets plus the trio, but concrete widget classes listed later get
				// only Widgets. Callers therefore get different results for the interface and for
				// its implementations.
				if (typeof(Type) == typeof(IWidget))
				{
					yield return WidgetsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWidgetWithVariables))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(JoinCondition)
					|| typeof(Type) == typeof(Links.Condition))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// Links.Navigation is the only concrete type that gets LinksCollectionMetadata.
				// Apart from it, only the IIntermediateObject and IObjectWithMetadata branches
				// yield that entry.
				if (typeof(Type) == typeof(Links.Navigation))
				{
					yield return LinksCollectionMetadata;
					yield break;
				}
				// Every abstract base listed here, including AbstractWebInteractiveContentNode,
				// gets the trio only when passed exactly. Their subclasses are matched only if
				// they appear by name somewhere in the chain.
				if (typeof(Type) == typeof(AbstractContentNode)
					|| typeof(Type) == typeof(AbstractDataSet)
					|| typeof(Type) == typeof(AbstractExecuteAction)
					|| typeof(Type) == typeof(AbstractGoToDestinationNode)
					|| typeof(Type) == typeof(AbstractQuery)
					|| typeof(Type) == typeof(AbstractSMSContentNode)
					|| typeof(Type) == typeof(AbstractWebContentNode)
					|| typeof(Type) == typeof(AbstractWebInteractiveContentNode)
					|| typeof(Type) == typeof(AdvancedQuery))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AjaxRefresh))
				{
					yield return ScreenActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Assign)
					|| typeof(Type) == typeof(Comment)
					|| typeof(Type) == typeof(DataSet))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// Download gets Preparation and ScreenActions but not OnSubmitAction, which sets
				// it apart from the node types on either side that get all three.
				if (typeof(Type) == typeof(Download))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield break;
				}
				// Eleven node types share the trio. Adding another node type to this || chain is
				// enough to give it the same three entries.
				if (typeof(Type) == typeof(Nodes.End)
					|| typeof(Type) == typeof(ErrorHandler)
					|| typeof(Type) == typeof(ExcelToRecordList)
					|| typeof(Type) == typeof(ForEach)
					|| typeof(Type) == typeof(If)
					|| typeof(Type) == typeof(JSONDeserialize)
					|| typeof(Type) == typeof(JSONSerialize)
					|| typeof(Type) == typeof(QueueBulkSMS)
					|| typeof(Type) == typeof(QueueInteractiveSMS)
					|| typeof(Type) == typeof(RaiseError)
					|| typeof(Type) == typeof(RecordListToExcel))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(RefreshQuery))
				{
					yield return ScreenActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(SimpleQuery)
					|| typeof(Type) == typeof(Start)
					|| typeof(Type) == typeof(Switch))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// The class WebDestination gets Preparation and ScreenActions. This is a different
				// list from the IWebDestination branch, which returns ScreenActions and
				// CustomEvents.
				if (typeof(Type) == typeof(WebDestination))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield break;
				}
				// TriggerEvent, AjaxRefresh and RefreshQuery each get only ScreenActions.
				if (typeof(Type) == typeof(NRNodes.TriggerEvent))
				{
					yield return ScreenActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ReferenceParameterArgument))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(SimpleQueryRecord))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// This concrete input parameter base class gets the same five entries as the
				// IInputParameter and IParameter branches, in the same order.
				if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
				{
					yield return ScreenActionsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractQueryParameter)
					|| typeof(Type) == typeof(Variables.AdvancedQueryParameter)
					|| typeof(Type) == typeof(Variables.SimpleQueryParameter))
				{
					yield return PreparationCollectionMetadata;
					yield return ScreenActionsCollectionMetadata;
					yield return OnSubmitActionCollectionMetadata;
					yield break;
				}
				// WebBlockCustomEvent gets only CustomEvents, matching AbstractActionSignature,
				// IClientSideDestination and ICustomEvent.
				if (typeof(Type) == typeof(WebBlockCustomEvent))
				{
					yield return CustomEventsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(WebStyleSheet))
				{
					yield return StyleSheetCollectionMetadata;
					yield break;
				}
				// Twenty-two widget and widget-event types get Widgets as their only entry. Each
				// one must be named exactly, so a further widget class is not covered until it is
				// added to this || chain.
				if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)
					|| typeof(Type) == typeof(WebWidgetEvents.OnNotify)
					|| typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)
					|| typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable)
					|| typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget)
					|| typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance)
					|| typeof(Type) == typeof(WebWidgets.Button)
					|| typeof(Type) == typeof(WebWidgets.ComboBox)
					|| typeof(Type) == typeof(WebWidgets.Container)
					|| typeof(Type) == typeof(WebWidgets.CustomWidget)
					|| typeof(Type) == typeof(WebWidgets.EditRecord)
					|| typeof(Type) == typeof(WebWidgets.Image)
					|| typeof(Type) == typeof(WebWidgets.InlineExpression)
					|| typeof(Type) == typeof(WebWidgets.Input)
					|| typeof(Type) == typeof(WebWidgets.InputFilename)
					|| typeof(Type) == typeof(WebWidgets.Link)
					|| typeof(Type) == typeof(WebWidgets.ListBox)
					|| typeof(Type) == typeof(WebWidgets.ListRecords)
					|| typeof(Type) == typeof(WebWidgets.Placeholder)
					|| typeof(Type) == typeof(WebWidgets.ShowRecord)
					|| typeof(Type) == typeof(WebWidgets.TableRecords)
					|| typeof(Type) == typeof(WebWidgets.WebBlockInstance))
				{
					yield return WidgetsCollectionMetadata;
					yield break;
				}
				// The chain reaches this call only when no branch matched. The type argument is
				// handed on to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and
				// the iterator then finishes without yielding anything. Because the method is
				// lazy, the call happens only when enumeration reaches this point, not when
				// GetCollectionsMetadata<T>() is first called.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
	}
}
