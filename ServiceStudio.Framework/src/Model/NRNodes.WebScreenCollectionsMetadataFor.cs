/*
 * Maps a compile-time type argument to a sequence of static collection metadata members. It does
 * this by testing typeof of the argument against a fixed chain of classes and interfaces, and
 * yielding a hand-picked set of members for the first exact match. The method is a lazy iterator,
 * so no comparison runs until a caller starts enumerating, and each fresh enumeration repeats the
 * whole chain. The yielded members are read from AbstractNode, AbstractContentNode,
 * AbstractWebContentNode and AbstractWebInteractiveContentNode, plus
 * PermissionsCollectionMetadata, which is resolved in WebScreen's own scope. Any type argument
 * outside the chain produces an empty sequence, and its Type is passed to AbstractObject for a
 * check instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using Navigation = ServiceStudio.Model.Links.Navigation;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        #region Web Screen

        /// <summary>
        /// Web Screen
        /// </summary>
        public sealed partial class WebScreen : AbstractWebInteractiveContentNode, BridaNia.Model.UI.IScreen
        {
            #region Collections Metadata

            /// <summary>
            /// Gets the metadata of the web screen collections that may hold objects of the given type.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<Type>()
            {
                // Inside this method the generic parameter named Type hides System.Type, so
                // typeof(Type) is the caller's type argument. Each test is an exact Type equality,
                // not an assignability check. A subclass or implementer that is not listed by
                // itself falls through to the final else, even when its base class or interface
                // has a branch here. Only the first matching branch runs. Its yields come out in
                // the written order, which matters to callers that stop early, for example with
                // First or Take.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // AbstractNode gets the three-element sequence shared by many branches below:
                    // screen data sets, data actions, client actions. Passing a concrete node
                    // class does not reach this branch, because the match above is exact.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    // Query records are looked up only in the two action collections. The
                    // AbstractQuery branch further down adds screen data sets ahead of these two.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractStyleSheet))
                {
                    // Gives a one-element sequence. WebStyleSheet near the end of the chain yields
                    // the same single stylesheet member.
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // The same five members in the same order are yielded for
                    // IObjectWithDefaultValue and IObjectWithTypeProperty: local variables, input
                    // parameters, data actions, client actions, widgets.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    // Widgets come last for variables, so a caller that takes only the first four
                    // elements never sees the widgets collection for this type argument.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Widgets lead here, followed by data actions and client actions.
                    // IHtmlElementWidget, IIfWidget and IWidget yield this exact three-element
                    // sequence too.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Arguments yield eight members: widgets, the four lifecycle collections, then
                    // data actions, client actions and screen data sets. IInputParametersConsumer
                    // and IObjectWithTypeConversions yield the identical sequence.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    // In every branch that yields any lifecycle collection, all four appear
                    // together and in this order: OnInitialize, OnReady, OnRender, OnDestroy.
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    // Screen data sets come last for arguments, whereas most three-element
                    // branches put them first. Order is per branch and is kept exactly as written.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    // Assignments are searched only in data actions and client actions, the same
                    // pair that Nodes.Assign yields further down.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeReference))
                {
                    // AttributeReference, AttributeSort, AddSource, DataSource, Filter and
                    // JoinCondition each yield screen data sets, data actions and client actions,
                    // in that order.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeSort))
                {
                    // Same three-element sequence as AttributeReference. Screen data sets are the
                    // first element.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomEventHandler))
                {
                    // Custom event handlers are found only through the widgets collection.
                    // CustomProperty, ExtendedEvent, ExtendedProperty and several widget
                    // interfaces below do the same.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomProperty))
                {
                    // CustomProperty yields a one-element sequence holding the widgets collection.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    // Matches only the type nested in DataSetOperations, and yields the common
                    // screen data sets, data actions, client actions sequence.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    // DataSource yields the same three members in the same order as AddSource and
                    // Filter.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedEvent))
                {
                    // Extended events are looked up in widgets only, like CustomEventHandler.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    // Extended properties give the widgets collection alone, the same as
                    // CustomProperty.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    // Filters yield screen data sets first, then both action collections.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    // Preparation flows are searched in data actions, then client actions. Screen
                    // data sets are not part of this result.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
                {
                    // AbstractScreenActionFlow yields both action collections. The concrete
                    // ClientScreenActionFlow and DataScreenActionFlow near the end each yield just
                    // one of them, and they never match this branch because the test is exact.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    // IAction gives the two action collections, with data actions first.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
                {
                    // Client placeholder widgets map to the widgets collection alone.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientSideDestination))
                {
                    // IClientSideDestination yields only client actions, so data actions are never
                    // enumerated for this type argument.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    // ICompositeWidget yields the two action collections without the widgets
                    // collection. IWidget, by contrast, lists widgets first.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    // Custom event consumers are looked up in widgets only.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    // ICustomObject maps to the widgets collection alone.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    // Like IInputParameter and AbstractInputParameter, this branch puts client
                    // actions ahead of data actions. The other branches that yield both put data
                    // actions first.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    // Download-and-open targets get the common three-element sequence: screen data
                    // sets, data actions, client actions.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestination))
                {
                    // Yields only client actions, like IWebDestination and Nodes.WebDestination
                    // further down.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs))
                {
                    // The no-outputs interface is matched separately from
                    // IExecutableWebDestination and yields the same single member.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
                {
                    // Execute-action targets are looked up only in client actions.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    // HTML element widgets yield widgets, then the two action collections. That is
                    // the same three-element sequence as IWidget.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    // IIfWidget yields the same three members in the same order as IWidget and
                    // AbstractWidget.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    // Inline expression widgets are searched in the action collections only; the
                    // widgets collection is not included.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // IInputOrOutputParameter and IParameter yield the same four members in this
                    // order: input parameters, data actions, client actions, widgets.
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    // IInputParameter yields the same four members as IInputOrOutputParameter, but
                    // with client actions before widgets and data actions last.
                    // AbstractInputParameter repeats this exact order.
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    // Identical eight-element sequence to the Argument and
                    // IObjectWithTypeConversions branches.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    // Input parameter providers put screen data sets first and widgets last; there
                    // are four elements in total.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject yields all fifteen distinct collection members that
                    // appear anywhere in this method, and it is the only branch that yields the
                    // metadata collection. Enumerating it therefore visits every collection the
                    // method refers to. For example, Count() on this sequence gives 15.
                    yield return AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    // Script dependencies are yielded by only four branches: this one,
                    // IObjectWithMetadata, IObjectWithPropertiesReferedByName and
                    // IReferenceableElement.
                    yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
                    // PermissionsCollectionMetadata is unqualified and is resolved in WebScreen's
                    // scope. Only this branch and IObjectWithMetadata yield it.
                    yield return PermissionsCollectionMetadata;
                    // The links collection appears in just three branches: this one,
                    // IObjectWithMetadata and Links.Navigation.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    // Screen data sets close this fifteen-element sequence, so a caller that stops
                    // at the first match may never reach them.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    // IIntermediateObjectWithCommands yields seven members: the four lifecycle
                    // collections, data actions, widgets and screen data sets. Client actions is
                    // not among them, so enumerating this sequence never reaches that collection.
                    // AbstractClientSideEvent yields the identical sequence.
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    // Common three-element sequence: screen data sets, data actions, client
                    // actions.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    // Objects that may contain JavaScript are looked up in client actions, then
                    // widgets. Data actions are not searched for this type argument.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    // Calculated-name objects yield widgets, both action collections, and screen
                    // data sets last, four members in total.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // Change-tracked objects yield seven members. That is the six-member set of
                    // IObjectWithWritableName plus the stylesheet collection, in a different
                    // order.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // Default-value objects yield the same five members in the same order as the
                    // AbstractVariable branch.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    // Destination-property objects yield the same eight members as Argument, but
                    // with the lifecycle four first and widgets last.
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    // Licensed-cache objects get the common screen data sets, data actions, client
                    // actions sequence.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata yields fourteen members. These are every collection in
                    // the IIntermediateObject branch except the metadata collection, in a
                    // different order that starts with links.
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
                    // Permissions close this sequence, while IIntermediateObject yields them in
                    // the middle of its list.
                    yield return PermissionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // Yields eleven members: local variables, widgets, the lifecycle four, input
                    // parameters, screen data sets, script dependencies and the two action
                    // collections. Stylesheets, links, permissions and metadata are left out.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    // Script dependencies sit between screen data sets and data actions here,
                    // which is a different position from the other three branches that yield them.
                    yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    // Same eight-element sequence as Argument and IInputParametersConsumer.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // Same five members in the same order as AbstractVariable and
                    // IObjectWithDefaultValue.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    // Writable labels are looked up only in the two action collections.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // IObjectWithWritableName, IReferedByName and IWatchable all yield this
                    // six-element sequence: local variables, widgets, input parameters, screen
                    // data sets, data actions, client actions.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    // IParameter yields the same four members in the same order as
                    // IInputOrOutputParameter.
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    // Placeholder widgets map to the widgets collection alone.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    // Record composite widgets yield the two action collections, like
                    // ICompositeWidget.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    // Record list composite widgets yield the same two members as
                    // IRecordCompositeWidget.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    // Referable widgets are looked up in widgets only.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    // Same six-element sequence as IObjectWithWritableName and IWatchable.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // Referenceable elements yield eleven members, starting with stylesheets and
                    // ending with screen data sets. Links, permissions, metadata and local
                    // variables are not included.
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    // The lifecycle four come after both action collections here. Every other
                    // branch that yields both the lifecycle four and data actions places the
                    // lifecycle four first.
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    // Refresh-query targets get the common three-element sequence. The concrete
                    // Nodes.RefreshQuery further down yields only client actions and is never
                    // matched by this interface branch.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    // Table operations yield screen data sets, data actions, client actions.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    // Testable objects yield the same common three-element sequence.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // Same six members as IObjectWithWritableName, but ordered with input
                    // parameters second and widgets last.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    // Type suggestion providers yield the common three-element sequence.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus))
                {
                    // Only screen data sets and data actions are yielded for this interface;
                    // client actions are not searched.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    // Same six-element sequence as IObjectWithWritableName and IReferedByName.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    // Web block instance widgets map to the widgets collection alone.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination))
                {
                    // IWebDestination yields only client actions, as Nodes.WebDestination does
                    // further down.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    // IWidget gives widgets first, then both action collections. For example,
                    // Count() on GetCollectionsMetadataFor<IWidget>() is 3. A concrete widget
                    // class passed as the type argument does not match this interface branch.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    // Join conditions yield the common three-element sequence, like Filter.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    // The condition type nested in Links yields the two action collections.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Navigation))
                {
                    // Navigation links are found only in the links collection. The Navigation
                    // alias in the usings names this same type.
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // Nodes.AbstractContentNode, like the other abstract node classes that follow,
                    // yields screen data sets, data actions and client actions.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    // AbstractDataSet includes screen data sets. Nodes.DataSet below yields only
                    // the two action collections, and NRNodes.WebScreenDataSet yields only screen
                    // data sets. The result therefore depends on which of the three is passed.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    // Execute-action nodes yield the two action collections only.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    // Go-to-destination nodes yield the common three-element sequence.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    // AbstractQuery puts screen data sets first. The concrete AdvancedQuery and
                    // SimpleQuery below yield only the two action collections.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    // SMS content nodes yield the common three-element sequence.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    // Nodes.AbstractWebContentNode yields screen data sets, data actions and
                    // client actions.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    // Nodes.AbstractWebInteractiveContentNode yields the same common three members
                    // as the other abstract node classes.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    // From here through Nodes.Switch, each concrete node class yields data
                    // actions, then client actions. RefreshQuery is the exception and yields
                    // client actions alone.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    // Matches the Assignment branch above, which also yields just these two.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    // Nodes.DataSet omits screen data sets, unlike Nodes.AbstractDataSet.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    // For example, GetCollectionsMetadataFor<Nodes.If>() enumerates to two
                    // elements: data actions, then client actions.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RefreshQuery))
                {
                    // RefreshQuery is the one concrete node class in this run that does not yield
                    // data actions.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.WebDestination))
                {
                    // Nodes.WebDestination gives the same single client-actions result as the
                    // IWebDestination branch.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
                {
                    // Client-side events yield the same seven members as
                    // IIntermediateObjectWithCommands. Client actions is not among them.
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NREvents.AbstractLifecycleEvent))
                {
                    // Lifecycle events are looked up only in the four lifecycle collections, with
                    // no action or widget collections.
                    yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRFlows.ClientScreenActionFlow))
                {
                    // The client screen action flow yields only client actions, and the data
                    // screen action flow below only data actions, whereas AbstractScreenActionFlow
                    // yields both.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRFlows.DataScreenActionFlow))
                {
                    // Only data actions are yielded for data screen action flows.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRNodes.JavascriptNode))
                {
                    // JavaScript nodes are searched only in client actions.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRNodes.TriggerEvent))
                {
                    // TriggerEvent yields only client actions, like JavascriptNode.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRNodes.WebScreenDataSet))
                {
                    // WebScreenDataSet yields only screen data sets, unlike Nodes.DataSet and
                    // Nodes.AbstractDataSet.
                    yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
                {
                    // Matches only the CustomWidget nested in NRWebWidgets, which yields widgets
                    // alone.
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    // Simple query records yield the two action collections, like
                    // AbstractQueryRecord.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Same four members in the same order as IInputParameter: input parameters,
                    // client actions, widgets, data actions.
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    // Output parameters are looked up only in the action collections, without
                    // input parameters or widgets.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    // Query parameters yield data actions, then client actions.
                    // AdvancedQueryParameter and SimpleQueryParameter below yield the same pair.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    // Same two-element sequence as AbstractQueryParameter.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.JSInputParameter))
                {
                    // JS input parameters map to client actions alone; JSOutputParameter below
                    // does the same.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.JSOutputParameter))
                {
                    // Same single client-actions member as JSInputParameter.
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    // Same two-element sequence as the other query parameter branches.
                    yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebStyleSheet))
                {
                    // Same single stylesheet member as the AbstractStyleSheet branch.
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                }
                else
                {
                    // Reached for any type argument not listed above. The sequence yields nothing,
                    // and the unmatched Type is passed to
                    // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. Because the
                    // method is an iterator, this call runs only when enumeration starts, not when
                    // GetCollectionsMetadataFor is called, and it runs again on each fresh
                    // enumeration. A new type argument needs its own branch above to produce any
                    // metadata.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            #endregion
        }

        #endregion
    }
}
