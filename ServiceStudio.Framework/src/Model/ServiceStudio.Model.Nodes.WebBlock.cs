/*
 * Models a web block node that owns six child members of its own: reference parameters, custom
 * runtime properties, a valid runtime property, an on-submit action, on-render JavaScript and
 * custom events. Each member sits behind a private setter that records an undo field change before
 * it swaps in a new reference, so every replacement can be rolled back. During a merge,
 * MergeSequencesOrder brings the reference parameter order in line with the matched foreign block
 * and raises a child-moved update only when the order changed. ChildCollections lists every child
 * collection, inherited ones included, and GetCollectionsThatMayHaveChildrenOfTypeDirectly maps a
 * requested child type to the subset of those collections that can hold it directly.
 */
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebBlock : Nodes.AbstractWebInteractiveContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Web.IWebBlock, BridaNia.Model.UI.Web.IWebBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Web.IWebBlock, BridaNia.Model.UI.Web.IWebBlockSignature>, ServiceStudio.Model.Interfaces.IServerWebBlock, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IServerPlaceholdersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWebBlock, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IPlaceholdersProvider, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IReferenceParametersProvider, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.ICustomEventsProvider, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IAjaxRefreshTarget, ServiceStudio.Model.Interfaces.IReferableWidget, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IValidationWidget, ServiceStudio.PluginAPI.Model.UI.IWebBlock, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
        {
            // Starts as the sequence returned by Collections.EmptySequence rather than null, so a
            // new block reads as having no reference parameters. The private setter still accepts
            // any value, null included, which is why MergeSequencesOrder checks for null before
            // merging. This is the only member declared here that is a sequence; the other
            // multi-valued members are collections.
            private ISSSequence<Variables.ReferenceParameter> _referenceParameters = Collections.EmptySequence<Variables.ReferenceParameter>();
            // Begins as the collection returned by Collections.EmptyCollection, so callers can
            // read it on a new block before anything is assigned.
            private ISSCollection<Variables.CustomRuntimeProperty> _customRuntimeProperties = Collections.EmptyCollection<Variables.CustomRuntimeProperty>();
            // Has no initializer, so it stays null until the setter assigns it; readers must allow
            // for a block with no valid runtime property.
            private Variables.ValidRuntimeProperty _validRuntimeProperty;
            // Holds a single action rather than a collection, and is null until assigned.
            private Flows.OnSubmitAction _onSubmitAction;
            // Is null until assigned; it is listed among the block's child collections even though
            // it holds one object.
            private RichJavaScript _onRenderJavascript;
            // Begins as the collection returned by Collections.EmptyCollection, so the block has
            // no custom events without being null.
            private ISSCollection<WebBlockCustomEvent> _customEvents = Collections.EmptyCollection<WebBlockCustomEvent>();
            // The getter returns the field directly. Changes go through the private setter, so
            // they can only come from inside this class.
            public ISSSequence<Variables.ReferenceParameter> ReferenceParameters
            {
                get
                {
                    return _referenceParameters;
                }
                private set
                {
                    // Compares references, not contents: assigning the instance already held
                    // records nothing, but a distinct sequence with equal items still counts as a
                    // change and records an undo step.
                    if (!ReferenceEquals(_referenceParameters, value))
                    {
                        // Runs before the field is assigned, so at this moment the getter delegate
                        // passed in still returns the old sequence. Moving this call after the
                        // assignment would let the undo operation see only the new value.
                        ServiceStudio.Undo.Operations.CreateChangeField<Nodes.WebBlock, ISSSequence<Variables.ReferenceParameter>>(this, _referenceParametersGetter, _referenceParametersSetter);
                        _referenceParameters = value;
                    }
                }
            }

            // Follows the same undo-recording pattern as ReferenceParameters, with its own getter
            // and setter delegates.
            public ISSCollection<Variables.CustomRuntimeProperty> CustomRuntimeProperties
            {
                get
                {
                    return _customRuntimeProperties;
                }
                private set
                {
                    // Skips undo recording when the same collection instance is assigned again.
                    if (!ReferenceEquals(_customRuntimeProperties, value))
                    {
                        // Records the change while the field still holds the old collection, so
                        // the assignment must stay after this call.
                        ServiceStudio.Undo.Operations.CreateChangeField<Nodes.WebBlock, ISSCollection<Variables.CustomRuntimeProperty>>(this, _customRuntimePropertiesGetter, _customRuntimePropertiesSetter);
                        _customRuntimeProperties = value;
                    }
                }
            }

            // Exposes a single object that may be null. A null-to-null assignment passes
            // ReferenceEquals and records nothing.
            public Variables.ValidRuntimeProperty ValidRuntimeProperty
            {
                get
                {
                    return _validRuntimeProperty;
                }
                private set
                {
                    // Two distinct objects always count as a change here, even when they describe
                    // the same property.
                    if (!ReferenceEquals(_validRuntimeProperty, value))
                    {
                        // Records the undo field change before the swap, as the other setters in
                        // this class do.
                        ServiceStudio.Undo.Operations.CreateChangeField<Nodes.WebBlock, Variables.ValidRuntimeProperty>(this, _validRuntimePropertyGetter, _validRuntimePropertySetter);
                        _validRuntimeProperty = value;
                    }
                }
            }

            // Holds one action. The setter allows null, which lets the action be cleared, and
            // clearing it records an undo step like any other replacement.
            public Flows.OnSubmitAction OnSubmitAction
            {
                get
                {
                    return _onSubmitAction;
                }
                private set
                {
                    // Replacing one non-null action with another records one undo step;
                    // re-assigning the current action records none.
                    if (!ReferenceEquals(_onSubmitAction, value))
                    {
                        // Passes the getter and setter delegates for this field so the undo
                        // operation can read and restore the pre-change action.
                        ServiceStudio.Undo.Operations.CreateChangeField<Nodes.WebBlock, Flows.OnSubmitAction>(this, _onSubmitActionGetter, _onSubmitActionSetter);
                        _onSubmitAction = value;
                    }
                }
            }

            // Follows the same pattern: the getter returns the field, and the private setter
            // records undo before replacing the reference.
            public RichJavaScript OnRenderJavascript
            {
                get
                {
                    return _onRenderJavascript;
                }
                private set
                {
                    // An unchanged reference leaves the undo history untouched.
                    if (!ReferenceEquals(_onRenderJavascript, value))
                    {
                        // Must run while the field still holds the previous script object.
                        ServiceStudio.Undo.Operations.CreateChangeField<Nodes.WebBlock, RichJavaScript>(this, _onRenderJavascriptGetter, _onRenderJavascriptSetter);
                        _onRenderJavascript = value;
                    }
                }
            }

            // Custom events live in a collection, not a sequence, so MergeSequencesOrder does not
            // reorder them.
            public ISSCollection<WebBlockCustomEvent> CustomEvents
            {
                get
                {
                    return _customEvents;
                }
                private set
                {
                    // Assigning the same collection instance is a no-op for both the field and the
                    // undo history.
                    if (!ReferenceEquals(_customEvents, value))
                    {
                        // Captures the old collection through the getter delegate before the
                        // assignment.
                        ServiceStudio.Undo.Operations.CreateChangeField<Nodes.WebBlock, ISSCollection<WebBlockCustomEvent>>(this, _customEventsGetter, _customEventsSetter);
                        _customEvents = value;
                    }
                }
            }

            // Runs the base order merge first, so inherited sequences are reordered before this
            // block's own reference parameters.
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // Match.ForeignObject is cast directly, so a foreign object that is not a WebBlock
                // throws InvalidCastException here, and a null Match throws before any reordering
                // is done.
                WebBlock originalWebBlock = ((WebBlock)Match.ForeignObject);

                // Honours the skip rule for the reference parameters index; when it is skipped,
                // this block keeps its own order and raises no update.
                if (!Merge.MergeExtensions.SkipProperty(Match, (BridaNia.Model.Implementation.CollectionIndex.ReferenceParameters)))
                {
                    // The null check short-circuits, so the merge call never sees a null local
                    // sequence; the foreign block's sequence is passed on unchecked. The update
                    // below fires only when MergeOrderWith returns true. For example, if both
                    // blocks already hold the same order, no child-moved update is raised.
                    if ((ReferenceParameters != null) && (SSCollectionsExtensions.MergeOrderWith<ServiceStudio.Model.Variables.ReferenceParameter>(ReferenceParameters, originalWebBlock.ReferenceParameters)))
                    {
                        // Reports the reorder to listeners as a child move on the reference
                        // parameters collection, not as items being added or removed.
                        OnCollectionUpdate(ReferenceParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }

            }

            // Yields sixteen collection descriptors in a fixed order: text resources, then the six
            // members declared in this class, then those inherited from the web interactive
            // content node, web content node, content node and node bases. Because this is an
            // iterator, each enumeration starts over from the first yield. A new child member
            // added to this class needs a yield here, and usually entries in the method below as
            // well.
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Text resources come first; the type lookup below never returns this
                    // collection for any type.
                    yield return global::ServiceStudio.Model.AbstractObject.TextResourcesCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return OnRenderJavascriptCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    // From here on, the descriptors belong to base classes and appear after this
                    // class's own members.
                    yield return global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    yield return global::ServiceStudio.Model.Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return global::ServiceStudio.Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return global::ServiceStudio.Model.Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                }
            }

            // The debugger treats this iterator as non-user code, so stepping passes over its long
            // chain of type tests.
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // The generic parameter is named Type, so every typeof(Type) here is the requested
                // type argument, not System.Type. Each test uses exact equality: a type derived
                // from a listed type matches no branch unless it is listed too. Every branch ends
                // with yield break, so at most one list is returned. For AbstractActionSignature,
                // that list is just the custom events collection.
                if (typeof(Type) == typeof(AbstractActionSignature)) {
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // Style sheets can be found directly only in the inherited style sheet collection.
                if (typeof(Type) == typeof(AbstractStyleSheet)) {
                    yield return StyleSheetCollectionMetadata;
                    yield break;
                }
                // Variables can sit in five collections: locals, inputs, reference parameters,
                // custom runtime properties and the single valid runtime property. A caller asking
                // for AbstractVariable therefore gets five descriptors, in that order.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield break;
                }
                // Every widget-related request resolves to the widgets collection alone.
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Preparation flows are found only in the preparation collection.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // The abstract screen action flow and the concrete web screen action below both
                // map to the same screen actions collection.
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow)) {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.WebScreenAction)) {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Asking for IAction yields four collections: preparation, screen actions,
                // on-submit action and custom events, so the on-submit action and custom events
                // are searched together with the ordinary flows.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return OnSubmitActionCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // The many widget interfaces and widget classes that follow each yield only the
                // widgets collection; adding a widget type means adding another branch of this
                // form.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Client-side destinations come only from custom events, not from screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientSideDestination)) {
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Custom events map to their own collection, the same as the concrete
                // WebBlockCustomEvent branch further down.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent)) {
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Destinations may be screen actions or custom events, so both collections are
                // returned, screen actions first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // Download-and-open targets are looked for only among screen actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Executable web destinations, with or without outputs, resolve to the same two
                // collections as IDestination.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestination)) {
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs)) {
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Input-or-output parameters appear only among the inherited input parameters;
                // reference parameters are not included for this type.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                // Input parameter consumers are widgets, while input parameter providers in the
                // next branch are screen actions and custom events.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // Returns metadata, style sheet, JavaScript and the on-render JavaScript member,
                // in that order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield return OnRenderJavascriptCollectionMetadata;
                    yield break;
                }
                // JavaScript may sit in widgets or in the inherited JavaScript collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return WidgetsCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Returns ten collections. The valid runtime property, the on-render JavaScript
                // and the custom events are not among them.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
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
                    yield break;
                }
                // Default values are looked for only among locals and input parameters.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                // Returns thirteen collections, starting with links. Reference parameters, the
                // metadata collection itself and text resources are not returned for this type.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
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
                // This branch and the next return the same six collections in the same order,
                // ending with the valid runtime property.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield break;
                }
                // Writable names cover eight collections, adding screen actions and custom events
                // to the six named-property collections; IReferedByName below returns the same
                // eight.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // Returns seven collections, including style sheets but not locals or screen
                // actions.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return StyleSheetCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // Reference parameters map only to the member declared in this class.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParameter)) {
                    yield return ReferenceParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Returns the same five collections, in the same order, as the AbstractVariable
                // branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Watchable children come from the five variable collections plus widgets, with
                // widgets second.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination)) {
                    yield return ScreenActionsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Navigation links are found only in the links collection inherited from the node
                // base.
                if (typeof(Type) == typeof(Links.Navigation)) {
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                // The abstract input parameter class maps to inputs alone, like the input
                // parameter interface above.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                // The concrete custom event class is listed separately because the type tests use
                // exact equality.
                if (typeof(Type) == typeof(WebBlockCustomEvent)) {
                    yield return CustomEventsCollectionMetadata;
                    yield break;
                }
                // The concrete web style sheet needs its own branch even though AbstractStyleSheet
                // is also listed.
                if (typeof(Type) == typeof(WebStyleSheet)) {
                    yield return StyleSheetCollectionMetadata;
                    yield break;
                }
                // From here on, table interfaces and concrete web widget classes each map to the
                // widgets collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Button)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ComboBox)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Container)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.CustomWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.EditRecord)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Image)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InlineExpression)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Input)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InputFilename)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Link)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListBox)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListRecords)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Placeholder)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ShowRecord)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.TableRecords)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // This is the last listed type; any type not matched above yields no collections.
                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, after which the sequence ends empty.
                // Because this method is an iterator, this call and every type test above run only
                // once enumeration starts, not when the method is called.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
