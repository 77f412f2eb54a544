/*
 * Tells callers which child collections of a web block can directly hold children of a given type,
 * and keeps undo history for four of its properties. The type lookup compares the generic argument
 * against a fixed chain of types and lazily yields the matching collection metadata entries. Any
 * type not in the chain falls through to a shared check on AbstractObject. The JavaScript,
 * OnRenderJavascript, OnParametersChanged and CustomEvents setters record an undo change-field
 * operation, passing getter/setter pairs, before writing their backing field. ChildCollections
 * lists all nineteen child collection metadata entries in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model {
	public static partial class NRNodes {
	public sealed partial class WebBlock : AbstractWebInteractiveContentNode, IClientWebBlock, IInputParametersProvider, IObjectWithUnusedParametersWarning
	{
        /// <summary>
        /// Marks the method as non-user code, so debuggers set to "Just My Code" step over it
        /// instead of into each type test.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Action signatures are found only in the custom events collection, not among data or
            // client actions.
            if (typeof(Type) == typeof(AbstractActionSignature)) {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // AbstractNode resolves only to screen data sets, even though widgets and variables
            // are nodes too, because lookup is by exact type.
            if (typeof(Type) == typeof(AbstractNode)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractStyleSheet)) {
                yield return StyleSheetCollectionMetadata;
                yield break;
            }
            // Variables may be locals or input parameters, so both collections are returned,
            // locals first.
            if (typeof(Type) == typeof(AbstractVariable)) {
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractWidget)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            // The abstract flow type maps to both action collections. The concrete
            // ClientScreenActionFlow and DataScreenActionFlow branches further down each map to
            // one.
            if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow)) {
                yield return DataActionsCollectionMetadata;
                yield return ClientActionsCollectionMetadata;
                yield break;
            }
            // IAction covers both kinds of screen action plus custom events, three collections in
            // all.
            if (typeof(Type) == typeof(IAction)) {
                yield return DataActionsCollectionMetadata;
                yield return ClientActionsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IClientPlaceholderWidget)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IClientSideDestination)) {
                yield return ClientActionsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ICustomEvent)) {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ICustomEventsConsumer)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ICustomObject)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            // Destinations include screen data sets as well as client actions and custom events,
            // but not data actions.
            if (typeof(Type) == typeof(IDestination)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield return ClientActionsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // Download targets are the only destination-like type here that adds data actions next
            // to data sets and client actions.
            if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield return DataActionsCollectionMetadata;
                yield return ClientActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IExecutableWebDestination)) {
                yield return ClientActionsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // Gives the same two collections as IExecutableWebDestination above.
            if (typeof(Type) == typeof(IExecutableWebDestinationWithNoOutputs)) {
                yield return ClientActionsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // Execute-action targets are limited to client actions.
            if (typeof(Type) == typeof(IExecuteActionTarget)) {
                yield return ClientActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IHtmlElementWidget)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIfWidget)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            // The three parameter-like interfaces (this one, IInputParameter and IParameter below)
            // all resolve only to input parameters, since the block has no output parameter
            // collection.
            if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // Consumers of input parameters are widgets plus the five lifecycle event collections,
            // ordered initialize, ready, render, destroy, parameters-changed.
            if (typeof(Type) == typeof(IInputParametersConsumer)) {
                yield return WidgetsCollectionMetadata;
                yield return OnInitializeCollectionMetadata;
                yield return OnReadyCollectionMetadata;
                yield return OnRenderCollectionMetadata;
                yield return OnDestroyCollectionMetadata;
                yield return OnParametersChangedCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersProvider)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield return DataActionsCollectionMetadata;
                yield return ClientActionsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // Ten entries. Metadata, script dependencies and both JavaScript collections appear
            // with the lifecycle events, but no widgets or actions.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield return StyleSheetCollectionMetadata;
                yield return OnInitializeCollectionMetadata;
                yield return OnReadyCollectionMetadata;
                yield return OnRenderCollectionMetadata;
                yield return OnDestroyCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return JavaScriptCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
                yield return OnParametersChangedCollectionMetadata;
                yield break;
            }
            // Same five lifecycle collections as the consumer branch, without widgets.
            if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) {
                yield return OnInitializeCollectionMetadata;
                yield return OnReadyCollectionMetadata;
                yield return OnRenderCollectionMetadata;
                yield return OnDestroyCollectionMetadata;
                yield return OnParametersChangedCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            // Seven collections track changes. Lifecycle events, widgets and custom events are not
            // among them.
            if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                yield return LocalVariablesCollectionMetadata;
                yield return StyleSheetCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return ScreenDataSetsCollectionMetadata;
                yield return DataActionsCollectionMetadata;
                yield return ClientActionsCollectionMetadata;
                yield return JavaScriptCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // Data sets are inserted between OnDestroy and OnParametersChanged, so callers that
            // rely on order see them fifth of six.
            if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                yield return OnInitializeCollectionMetadata;
                yield return OnReadyCollectionMetadata;
                yield return OnRenderCollectionMetadata;
                yield return OnDestroyCollectionMetadata;
                yield return ScreenDataSetsCollectionMetadata;
                yield return OnParametersChangedCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithLicensedCache)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            // The widest branch, with seventeen collections. It covers every child collection
            // except TextResources and Metadata.
            if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return LinksCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
                yield return StyleSheetCollectionMetadata;
                yield return WidgetsCollectionMetadata;
                yield return OnInitializeCollectionMetadata;
                yield return OnReadyCollectionMetadata;
                yield return OnRenderCollectionMetadata;
                yield return OnDestroyCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return ScreenDataSetsCollectionMetadata;
                yield return DataActionsCollectionMetadata;
                yield return ClientActionsCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return JavaScriptCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
                yield return OnParametersChangedCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // Ten collections whose items can be referred to by name. Actions and custom events
            // are not included, unlike the IReferedByName branch.
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return LocalVariablesCollectionMetadata;
                yield return WidgetsCollectionMetadata;
                yield return OnInitializeCollectionMetadata;
                yield return OnReadyCollectionMetadata;
                yield return OnRenderCollectionMetadata;
                yield return OnDestroyCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return ScreenDataSetsCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return OnParametersChangedCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // Writable names cover variables, widgets, parameters, data sets, both action kinds
            // and custom events, seven in all.
            if (typeof(Type) == typeof(IObjectWithWritableName)) {
                yield return LocalVariablesCollectionMetadata;
                yield return WidgetsCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return ScreenDataSetsCollectionMetadata;
                yield return DataActionsCollectionMetadata;
                yield return ClientActionsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IPlaceholderWidget)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferableWidget)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            // Gives exactly the same seven collections in the same order as
            // IObjectWithWritableName.
            if (typeof(Type) == typeof(IReferedByName)) {
                yield return LocalVariablesCollectionMetadata;
                yield return WidgetsCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return ScreenDataSetsCollectionMetadata;
                yield return DataActionsCollectionMetadata;
                yield return ClientActionsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // Referenceable elements span style sheets, widgets, parameters, script dependencies
            // and custom events.
            if (typeof(Type) == typeof(IReferenceableElement)) {
                yield return StyleSheetCollectionMetadata;
                yield return WidgetsCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // Query refresh targets are data sets or data actions. No client action qualifies.
            if (typeof(Type) == typeof(IRefreshQueryTarget)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield return DataActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITestableObject)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            // Type hierarchy roots are variables, parameters and data sets, the collections whose
            // items carry a data type.
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITypeSuggestionsProvider)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IViewDataSourceWithDataFetchStatus)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield return DataActionsCollectionMetadata;
                yield break;
            }
            // Watchable items include data actions but not client actions.
            if (typeof(Type) == typeof(IWatchable)) {
                yield return LocalVariablesCollectionMetadata;
                yield return WidgetsCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return ScreenDataSetsCollectionMetadata;
                yield return DataActionsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWebDestination)) {
                yield return ClientActionsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWidget)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            // Navigation links are the only type resolved to the links collection, apart from the
            // wide IObjectWithMetadata branch.
            if (typeof(Type) == typeof(Links.Navigation)) {
                yield return LinksCollectionMetadata;
                yield break;
            }
            // Each of the node base classes from here to AbstractWebInteractiveContentNode
            // resolves only to screen data sets.
            if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            // Both event base classes map to the five lifecycle collections. Custom events are not
            // included even though they are client-side.
            if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent)) {
                yield return OnInitializeCollectionMetadata;
                yield return OnReadyCollectionMetadata;
                yield return OnRenderCollectionMetadata;
                yield return OnDestroyCollectionMetadata;
                yield return OnParametersChangedCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(NREvents.AbstractLifecycleEvent)) {
                yield return OnInitializeCollectionMetadata;
                yield return OnReadyCollectionMetadata;
                yield return OnRenderCollectionMetadata;
                yield return OnDestroyCollectionMetadata;
                yield return OnParametersChangedCollectionMetadata;
                yield break;
            }
            // Unlike the abstract flow branch, the concrete client flow lives only in client
            // actions.
            if (typeof(Type) == typeof(NRFlows.ClientScreenActionFlow)) {
                yield return ClientActionsCollectionMetadata;
                yield break;
            }
            // The concrete data flow lives only in data actions.
            if (typeof(Type) == typeof(NRFlows.DataScreenActionFlow)) {
                yield return DataActionsCollectionMetadata;
                yield break;
            }
            // WebScreenDataSet is listed explicitly because a subclass is not matched through its
            // AbstractDataSet base.
            if (typeof(Type) == typeof(NRNodes.WebScreenDataSet)) {
                yield return ScreenDataSetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(NRWebWidgets.CustomWidget)) {
                yield return WidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // The concrete custom event type, listed separately from ICustomEvent and
            // AbstractActionSignature.
            if (typeof(Type) == typeof(WebBlockCustomEvent)) {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // Concrete style sheets share the collection of AbstractStyleSheet.
            if (typeof(Type) == typeof(WebStyleSheet)) {
                yield return StyleSheetCollectionMetadata;
                yield break;
            }
            // Reached only when no branch matched. Because of the lazy iterator, this check runs
            // on the first MoveNext. If it returns normally, the sequence ends with no items.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        /// <summary>
        /// The setter is private, so only code inside the class can replace the JavaScript.
        /// Assigning the same value records no undo step.
        /// </summary>
        public JavaScript JavaScript
        {
            get { return _javaScript; }
            private set
            {
                if (_javaScript != value)
                {
                    // Created before the assignment, while the field still holds the outgoing
                    // value.
                    Undo.Operations.CreateChangeField<WebBlock, JavaScript>(this, _javaScriptGetter, _javaScriptSetter);
                    _javaScript = value;
                }
            }
        }
        /// <summary>
        /// Mirrors the JavaScript property for the on-render script. Each replacement becomes one
        /// undo step through its own getter/setter pair.
        /// </summary>
        public RichJavaScript OnRenderJavascript
        {
            get { return _onRenderJavascript; }
            private set
            {
                if (_onRenderJavascript != value)
                {
                    // The generic arguments name the owner and field type so the change operation
                    // can be typed to this property.
                    Undo.Operations.CreateChangeField<WebBlock, RichJavaScript>(this, _onRenderJavascriptGetter, _onRenderJavascriptSetter);
                    _onRenderJavascript = value;
                }
            }
        }
        /// <summary>
        /// Holds the single parameters-changed event. Any distinct value, including null, is
        /// recorded for undo before it is stored.
        /// </summary>
        public NREvents.OnParametersChanged OnParametersChanged
        {
            get { return _onParametersChanged; }
            private set
            {
                if (_onParametersChanged != value)
                {
                    Undo.Operations.CreateChangeField<WebBlock, NREvents.OnParametersChanged>(this, _onParametersChangedGetter, _onParametersChangedSetter);
                    _onParametersChanged = value;
                }
            }
        }
        /// <summary>
        /// Records replacing the collection object itself. Adding or removing items inside it does
        /// not go through this setter.
        /// </summary>
        public ISSCollection<WebBlockCustomEvent> CustomEvents
        {
            get { return _customEvents; }
            private set
            {
                if (_customEvents != value)
                {
                    Undo.Operations.CreateChangeField<WebBlock, ISSCollection<WebBlockCustomEvent>>(this, _customEventsGetter, _customEventsSetter);
                    _customEvents = value;
                }
            }
        }
			/// <summary>
			/// Lists every child collection of the block, nineteen in all, in a fixed order.
			/// Callers walking children see text resources first and links last. Unlike the type
			/// lookup, this list includes TextResources and Metadata.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					// Text resources appear only here and are never produced by
					// GetCollectionsThatMayHaveChildrenOfTypeDirectly.
					yield return TextResourcesCollectionMetadata;
					yield return JavaScriptCollectionMetadata;
					yield return OnRenderJavascriptCollectionMetadata;
					yield return OnParametersChangedCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					// The four lifecycle collections follow the custom events, so
					// OnParametersChanged sits apart from them in this order.
					yield return OnInitializeCollectionMetadata;
					yield return OnReadyCollectionMetadata;
					yield return OnRenderCollectionMetadata;
					yield return OnDestroyCollectionMetadata;
					// Parameters, data sets and both action kinds come next, ahead of the scripts,
					// style sheets and widgets.
					yield return InputParametersCollectionMetadata;
					yield return ScreenDataSetsCollectionMetadata;
					yield return DataActionsCollectionMetadata;
					yield return ClientActionsCollectionMetadata;
					yield return ScriptDependenciesCollectionMetadata;
					yield return StyleSheetCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					// Metadata and Links close the sequence.
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
				}
			}
		}
	}
}
