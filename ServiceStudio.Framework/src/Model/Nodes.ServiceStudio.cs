/*
 * Reports, for a web screen node, which of its child collections may hold objects of a requested
 * type, so callers can search only those collections instead of all of them. The single generic
 * iterator compares the type argument against a fixed chain of model classes and interfaces. The
 * first exact match yields a fixed, ordered set of collection metadata values. Most are read
 * through the type names of the screen's base classes, and two are named without qualification.
 * When no entry matches, the type is passed to a check on the base object and nothing is yielded.
 * Nothing runs until a caller enumerates the result, and no call order is required.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebScreen : AbstractWebInteractiveContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IScreen, BridaNia.Model.UI.IScreenSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IScreen, BridaNia.Model.UI.IScreenSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Web.IWebScreen, BridaNia.Model.UI.Web.IWebScreenSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Web.IWebScreen, BridaNia.Model.UI.Web.IWebScreenSignature>, ServiceStudio.Model.Interfaces.IWebScreen, ServiceStudio.Model.Interfaces.IWebDestinationWithUrl, ServiceStudio.Model.Interfaces.IDestinationWithUrl, ServiceStudio.Model.Interfaces.IDestination, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IWebDestination, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.PluginAPI.Model.UI.IWebScreen, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
        {
            // Inside this method the generic parameter is named Type, so every typeof(Type) refers
            // to the caller's type argument and not to System.Type. The parameter has no
            // constraint, which lets abstract classes and interfaces be passed as well as concrete
            // classes. The body is an iterator, so the comparison chain and the fallback check at
            // the end only execute when the result is enumerated, not when the method is called.
            // The debugger attribute makes debuggers step over this code by default. The override
            // is sealed, so WebScreen's answer is final for any type that reaches it.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each test is an exact identity comparison of Type objects, not an assignability
                // check. A subclass or implementing class does not match its base entry. For
                // example, calling with Nodes.If skips this AbstractNode branch and is answered by
                // the If branch further down. Calling with a class that derives from AbstractNode
                // but has no branch of its own reaches the final else and yields nothing. The
                // tests run top to bottom, and only the first match is used.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode))
                {
                    // For AbstractNode the sequence has two items, Preparation then ScreenActions,
                    // both read from AbstractWebInteractiveContentNode. This pair is the most
                    // common answer in the chain. Every branch here that yields Preparation also
                    // yields ScreenActions, although the order of the two differs between
                    // branches.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractQueryRecord))
                {
                    // The same Preparation and ScreenActions pair is written out again rather than
                    // shared. To change which collections answer for this type, edit this branch
                    // alone; editing another branch with the same pair has no effect here.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStyleSheet))
                {
                    // StyleSheet is the only collection reported for AbstractStyleSheet. It is
                    // read from AbstractWebContentNode, a different base class from the one that
                    // supplies Preparation and ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    // AbstractVariable gets four items in this order: LocalVariables from
                    // AbstractContentNode, then InputParameters, ScreenActions, and Preparation
                    // last. This reverses the Preparation-then-ScreenActions order used at the top
                    // of the chain, so callers that stop at the first hit see ScreenActions before
                    // Preparation for this type.
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    // AbstractWidget yields a triple: Widgets first, then Preparation and
                    // ScreenActions. Widgets comes from AbstractWebContentNode and the other two
                    // from AbstractWebInteractiveContentNode.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    // Argument repeats the AbstractWidget triple in the same order, Widgets,
                    // Preparation, ScreenActions, as its own independent branch.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Assignment))
                {
                    // Assignment yields the common two-item pair, Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AttributeReference))
                {
                    // AttributeReference gets the same two-item pair as Assignment.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AttributeSort))
                {
                    // AttributeSort also yields only the Preparation and ScreenActions pair.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.CustomEventHandler))
                {
                    // CustomEventHandler is reported only under Widgets, so a caller searching for
                    // it never looks in Preparation or ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.CustomProperty))
                {
                    // CustomProperty, like CustomEventHandler, maps to the single Widgets
                    // collection.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.DataSetOperations.AddSource))
                {
                    // The comparison uses the full type, including the nested DataSetOperations
                    // namespace, so AddSource matches only this exact class. It yields Preparation
                    // then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.DataSource))
                {
                    // DataSource yields the common pair, Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.ExtendedProperty))
                {
                    // ScreenExtendedPropertiesCollectionMetadata is written without a qualifier,
                    // so normal C# name lookup resolves it from WebScreen or one of its bases. For
                    // ExtendedProperty it comes first, and Widgets second.
                    yield return ScreenExtendedPropertiesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Filter))
                {
                    // Filter yields the two-item Preparation and ScreenActions answer.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractPreparationFlow))
                {
                    // AbstractPreparationFlow reports both collections, Preparation and then
                    // ScreenActions, not Preparation alone.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractScreenActionFlow))
                {
                    // AbstractScreenActionFlow is answered by ScreenActions alone, so Preparation
                    // is never searched for it. This differs from AbstractPreparationFlow just
                    // above, which lists both.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.WebScreenAction))
                {
                    // WebScreenAction also maps only to ScreenActions. Because the match is exact,
                    // this branch is separate from the AbstractScreenActionFlow entry above.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    // IAction is an interface, and this branch fires only when IAction itself is
                    // the type argument. A class implementing IAction is matched by its own entry,
                    // or by the else branch if it has none. The answer is Preparation then
                    // ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    // IAjaxRefreshTarget yields only Widgets.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    // ICompositeWidget uses the Widgets, Preparation, ScreenActions triple, in the
                    // same order as AbstractWidget.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    // ICustomEventsConsumer maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    // ICustomObject maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    // IDestination yields ScreenActions before Preparation, the reverse of the
                    // pair order used by most node types in this chain.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    // IDownloadAndOpenTarget uses the same reversed order as IDestination:
                    // ScreenActions, then Preparation.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestination))
                {
                    // IExecutableWebDestination is reported only under ScreenActions, unlike
                    // IDestination, which also lists Preparation.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs))
                {
                    // IExecutableWebDestinationWithNoOutputs has the same single-item answer,
                    // ScreenActions only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    // IHtmlElementWidget yields the widget triple: Widgets, Preparation,
                    // ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    // IIfWidget yields the widget triple in the same order.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    // IInlineExpressionWidget yields the widget triple again.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // IInputOrOutputParameter yields three items: InputParameters first, then
                    // ScreenActions, then Preparation. LocalVariables is not included, unlike the
                    // AbstractVariable branch.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    // IInputParameter repeats the IInputOrOutputParameter answer exactly:
                    // InputParameters, ScreenActions, Preparation.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    // IInputParametersConsumer uses the widget triple, Widgets, Preparation,
                    // ScreenActions, and not the InputParameters collection.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    // IInputParametersProvider yields ScreenActions then Preparation.
                    // InputParameters is not listed for it.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject has the largest answer in the chain, eleven items.
                    // MetadataCollectionMetadata from AbstractContentNode appears only in this
                    // branch. So a caller asking with this exact interface searches every
                    // collection listed anywhere in the method, starting with Metadata and ending
                    // with Widgets.
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    // PermissionsCollectionMetadata is named without a qualifier and is resolved
                    // by name lookup from WebScreen or a base class. It appears only here and in
                    // the IObjectWithMetadata branch.
                    yield return PermissionsCollectionMetadata;
                    yield return ScreenExtendedPropertiesCollectionMetadata;
                    // LinksCollectionMetadata is read from AbstractNode, the only metadata in this
                    // method taken from that class. It appears in three branches: this one,
                    // IObjectWithMetadata and Links.Navigation.
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    // Despite the similar name, IIntermediateObjectWithCommands yields only
                    // Widgets, one item against eleven for IIntermediateObject. This follows from
                    // exact matching: the two names are separate branches.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    // INodeWithFlowInNameUsedInReference yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    // IObjectThatMayContainJavaScript yields three items: Widgets, JavaScript from
                    // AbstractWebInteractiveContentNode, and the unqualified screen extended
                    // properties collection.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return ScreenExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    // IObjectWithCalculatedName yields the widget triple: Widgets, Preparation,
                    // ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // IObjectWithChangeTracking yields seven items: LocalVariables, StyleSheet,
                    // Widgets, InputParameters, JavaScript, Preparation, ScreenActions. Compared
                    // with IIntermediateObject, it leaves out Metadata, Links, Permissions and the
                    // extended properties collection.
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // IObjectWithDefaultValue yields LocalVariables, InputParameters,
                    // ScreenActions, Preparation, the same four items and order as
                    // AbstractVariable.
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    // IObjectWithDestinationProperty puts Widgets last, after Preparation and
                    // ScreenActions. In the widget triple used elsewhere, Widgets comes first.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    // IObjectWithLicensedCache yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata yields ten items, starting with Links. It does not
                    // include MetadataCollectionMetadata, which only the IIntermediateObject
                    // branch returns.
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    // Permissions and the screen extended properties collection close the
                    // IObjectWithMetadata answer. Both names are unqualified, as in the
                    // IIntermediateObject branch.
                    yield return PermissionsCollectionMetadata;
                    yield return ScreenExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // IObjectWithPropertiesReferedByName yields five items: LocalVariables,
                    // Widgets, InputParameters, Preparation, ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    // IObjectWithTypeConversions yields the widget triple: Widgets, Preparation,
                    // ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // IObjectWithTypeProperty yields the same five items, in the same order, as
                    // IObjectWithPropertiesReferedByName.
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    // IObjectWithWritableLabel yields only Preparation and ScreenActions, with no
                    // Widgets or variable collections.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // IObjectWithWritableName yields the same five collections as
                    // IObjectWithPropertiesReferedByName. Here ScreenActions comes before
                    // Preparation, so the two answers differ only in the order of their last two
                    // items.
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    // IParameter yields InputParameters, ScreenActions, Preparation, the same as
                    // IInputParameter and IInputOrOutputParameter.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    // IPlaceholderWidget maps only to Widgets. It does not use the widget triple
                    // that IWidget gets.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    // IRecordCompositeWidget yields Widgets, Preparation, ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    // IRecordListCompositeWidget uses the same triple as IRecordCompositeWidget.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    // IReferableWidget yields Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    // IReferedByName matches IObjectWithWritableName item for item:
                    // LocalVariables, Widgets, InputParameters, ScreenActions, Preparation.
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // IReferenceableElement yields six items: StyleSheet, Widgets,
                    // InputParameters, the screen extended properties collection, ScreenActions,
                    // Preparation. LocalVariables is not among them.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ScreenExtendedPropertiesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
                {
                    // IReferenceParametersConsumer maps to Widgets alone.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    // IRefreshQueryTarget yields Preparation then ScreenActions. The RefreshQuery
                    // class further down yields only ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    // IServerPlaceholderWidget maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    // IServerWebBlockInstanceWidget maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    // ITableOperation yields the common pair, Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    // ITestableObject yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // ITreeElementWithTypeHierarchyRoot yields LocalVariables, InputParameters,
                    // Preparation, ScreenActions. Preparation comes before ScreenActions here,
                    // unlike AbstractVariable.
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    // ITypeSuggestionsProvider yields the common pair.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
                {
                    // IValidationWidget maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    // IWatchable yields five items in the same order as IObjectWithTypeProperty:
                    // LocalVariables, Widgets, InputParameters, Preparation, ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    // IWebBlockInstanceWidget maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination))
                {
                    // IWebDestination yields only ScreenActions, one item fewer than IDestination.
                    // WebScreen itself implements both interfaces, but only the exact type
                    // argument decides which answer is returned.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    // IWidget yields the widget triple, Widgets then Preparation then
                    // ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    // IWidgetWithVariables yields only Widgets. It does not include the
                    // LocalVariables collection.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.JoinCondition))
                {
                    // JoinCondition yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition))
                {
                    // Links.Condition yields the common pair. The sibling Links.Navigation below
                    // returns a different collection.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Links.Navigation))
                {
                    // Links.Navigation is answered by AbstractNode's Links collection alone. This
                    // is the only branch where Links appears without other collections.
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    // AbstractContentNode, which is also an ancestor supplying some of these
                    // metadata values, is itself answered with Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet))
                {
                    // AbstractDataSet yields Preparation then ScreenActions. The concrete DataSet
                    // class has its own identical branch further down.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction))
                {
                    // AbstractExecuteAction yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    // AbstractGoToDestinationNode yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery))
                {
                    // AbstractQuery yields the pair. SimpleQuery and AdvancedQuery each repeat it
                    // in separate branches, because exact matching does not inherit this answer.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    // AbstractSMSContentNode yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode))
                {
                    // AbstractWebContentNode yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                {
                    // AbstractWebInteractiveContentNode, the class that declares most of the
                    // metadata used here, yields the common pair when it is passed as the type
                    // argument.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery))
                {
                    // AdvancedQuery yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AjaxRefresh))
                {
                    // AjaxRefresh yields ScreenActions only, one of the node classes that get no
                    // Preparation entry.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
                {
                    // Assign yields the common pair.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
                {
                    // Comment yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet))
                {
                    // DataSet yields the pair, the same as AbstractDataSet.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Download))
                {
                    // Download yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
                {
                    // End yields the common pair.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    // ErrorHandler yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList))
                {
                    // ExcelToRecordList yields the common pair.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
                {
                    // ForEach yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
                {
                    // If yields Preparation then ScreenActions. For example, enumerating the
                    // result for Nodes.If produces exactly these two items.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize))
                {
                    // JSONDeserialize yields the common pair.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize))
                {
                    // JSONSerialize yields the common pair.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS))
                {
                    // QueueBulkSMS yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                {
                    // QueueInteractiveSMS yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError))
                {
                    // RaiseError yields the common pair.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel))
                {
                    // RecordListToExcel yields the common pair.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RefreshQuery))
                {
                    // RefreshQuery yields ScreenActions only, like AjaxRefresh.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery))
                {
                    // SimpleQuery yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
                {
                    // Start yields the common pair.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
                {
                    // Switch yields the common pair.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.WebDestination))
                {
                    // WebDestination, the node class, yields Preparation then ScreenActions. The
                    // IWebDestination interface above yields only ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.TriggerEvent))
                {
                    // TriggerEvent from the NRNodes namespace yields ScreenActions only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.ReferenceParameterArgument))
                {
                    // ReferenceParameterArgument maps to Widgets only, unlike Argument, which also
                    // lists Preparation and ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.SimpleQueryRecord))
                {
                    // SimpleQueryRecord yields Preparation then ScreenActions, the same as
                    // AbstractQueryRecord.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    // AbstractInputParameter yields InputParameters, ScreenActions, Preparation,
                    // the same answer as IInputParameter.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    // AbstractOutputParameter yields ScreenActions alone; it has no
                    // InputParameters or Preparation entry.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter))
                {
                    // AbstractQueryParameter yields Preparation then ScreenActions, without
                    // InputParameters.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter))
                {
                    // AdvancedQueryParameter repeats the AbstractQueryParameter pair as its own
                    // branch.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter))
                {
                    // SimpleQueryParameter also yields Preparation then ScreenActions.
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebStyleSheet))
                {
                    // WebStyleSheet, like AbstractStyleSheet, is answered by the StyleSheet
                    // collection alone.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    // AbstractSubmitWidgetOnClickEvent maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgetEvents.OnNotify))
                {
                    // OnNotify maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    // IAbstractTable, from the WebWidgetInterfaces namespace, maps to Widgets
                    // only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable))
                {
                    // From here to the end of the chain, each widget class yields Widgets as its
                    // only item. A new widget class that is not added here reaches the else branch
                    // and gets an empty answer, even if its base class is listed.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSubmitWidget))
                {
                    // AbstractSubmitWidget maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance))
                {
                    // AbstractWebBlockInstance maps to Widgets only. WebBlockInstance below is
                    // matched separately.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Button))
                {
                    // Button maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ComboBox))
                {
                    // ComboBox maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Container))
                {
                    // Container maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.CustomWidget))
                {
                    // CustomWidget maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.EditRecord))
                {
                    // EditRecord maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Image))
                {
                    // Image maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InlineExpression))
                {
                    // The InlineExpression class maps to Widgets only, while the
                    // IInlineExpressionWidget interface gets the three-item widget triple.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Input))
                {
                    // Input maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InputFilename))
                {
                    // InputFilename maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Link))
                {
                    // Link, the widget, maps to Widgets. This is separate from Links.Navigation,
                    // which maps to the Links collection.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListBox))
                {
                    // ListBox maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListRecords))
                {
                    // ListRecords maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Placeholder))
                {
                    // The Placeholder class maps to Widgets only, the same as the
                    // IPlaceholderWidget interface.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ShowRecord))
                {
                    // ShowRecord maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.TableRecords))
                {
                    // TableRecords maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.WebBlockInstance))
                {
                    // WebBlockInstance is the last entry in the chain; it maps to Widgets only.
                    yield return ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else
                {
                    // Any type argument not listed above, such as System.Object or an unlisted
                    // subclass, is passed here to the base object's check. The call's result, if
                    // any, is ignored. Because this is an iterator, the check runs only when the
                    // sequence is first enumerated, not when the method is called.
                    ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    // If the check returns normally, the sequence ends with no items, so callers
                    // must handle an empty answer. For example, Count() on the result for an
                    // unlisted type is zero.
                    yield break;
                }
            }
        }
    }
}
