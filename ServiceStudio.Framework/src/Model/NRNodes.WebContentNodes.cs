/*
 * Adds members to two abstract model nodes for web content: a base content node that holds a
 * widget tree and a style sheet, and an interactive subclass that also owns lifecycle events,
 * input parameters, screen data sets, data and client actions, and script dependencies. The base
 * class maps plugin-facing interface members onto the model's own properties and helpers. The
 * subclass shows the model's collection protocol: kind checks decide what a collection accepts,
 * child collections are looked up by CollectionIndex, collections are rebuilt during load,
 * sequence order is merged, and single-valued event slots are presented as one-element sequences.
 * Each property setter registers an undoable change through Operations before it writes its
 * backing field. Adding and removing a lifecycle event runs inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and is followed by collection-update notifications
 * and after-child hooks.
 */
using Newtonsoft.Json.Linq;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.UIProviders;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NRFlows = ServiceStudio.Model.NRFlows;


namespace ServiceStudio.Model {
    public static partial class NRNodes {

        public abstract partial class AbstractWebContentNode : AbstractContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IWebContentNode, ServiceStudio.Model.Interfaces.IScreenFlowNodeWithNavigationLinks, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode> {
            /// <summary>
            /// Creates an input parameter of the node's own parameter type; each content node kind does it.
            /// </summary>
            public abstract ServiceStudio.PluginAPI.Model.IInputParameter CreateInputParameter(string name, ServiceStudio.PluginAPI.Model.IType type, bool isMandatory);

            /// <summary>
            /// Gets a collection with the CSS classes that can be set to the widgets in this local web block instance or in a parent web block instance.
            /// </summary>
            public IEnumerable<string> ApplicableCssClasses {
                // When no style sheet applies, an empty sequence is returned instead of null, so
                // callers can enumerate the result without a null check.
                get { return ApplicableStyleSheet == null ? Enumerable.Empty<string>() : ApplicableStyleSheet.AllCssClasses; }
            }

            /// <summary>
            /// Gets the StyleSheet of this content node
            /// </summary>
            AbstractStyleSheet Model.Interfaces.IObjectWithWebStyleSheet.StyleSheet {
                // Explicit implementation that exposes the node's own StyleSheet property to code
                // that only sees the IObjectWithWebStyleSheet interface.
                get { return StyleSheet; }
            }

            /// <summary>
            /// Gets the theme of this content node
            /// </summary>
            PluginAPI.Model.UI.ITheme PluginAPI.Model.UI.IContentNode.ThemeBeingUsed {
                // Casting this to IWidgetOwner picks that overload of GetThemeBeingUsed, and its
                // result is cast to the plugin ITheme type. The cast throws if the returned theme
                // does not implement that interface.
                get { return (PluginAPI.Model.UI.ITheme)WidgetExtensions.GetThemeBeingUsed((Model.Interfaces.IWidgetOwner)this); }
            }

            /// <summary>
            /// Gets the grid type of this content node
            /// </summary>
            PluginAPI.Model.UI.GridType PluginAPI.Model.UI.IContentNode.GridType {
                // The grid layout helper works out the model's grid type for this node, and
                // AsPlugInGridType converts it to the plugin enumeration.
                get { return AbstractGridLayoutHelper.GetGridType(this).AsPlugInGridType(); }
            }

            /// <summary>
            /// Gets the list of first level widgets of this content node
            /// </summary>
            IEnumerable<PluginAPI.Model.UI.IWidget> PluginAPI.Model.UI.IObjectWithWidgets.Widgets { get { return AllWidgets.Cast<PluginAPI.Model.UI.IWidget>(); } }

            /// <summary>
            /// Creates a new custom widget inside this content node
            /// </summary>
            PluginAPI.Model.UI.ICustomWidget PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) {
                // The custom widget is created with this node as its owner and no name.
                return PluginExtensions.CreateWidget(this, customObjectDescriptor, null);
            }

            /// <summary>
            /// Creates a new builtin widget inside this content node
            /// </summary>
            WidgetType PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>() {
                // The widget is built by the shared WidgetFactory singleton with this node as its
                // parent, and its type is picked by the generic argument.
                return WidgetFactory.Instance.CreateBuiltinWidget<WidgetType>(this);
            }

            /// <summary>
            /// Gets a widget contained in the content node
            /// </summary>
            PluginAPI.Model.UI.IWidget PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index) {
                // An out-of-range index returns null instead of throwing. For example, with three
                // widgets, indexes -1 and 3 both give null, while 0 to 2 give the widgets in
                // order.
                return index < 0 || index >= Widgets.Count ? null : Widgets[index];
            }

            /// <summary>
            /// Gets and sets the StyleSheet of this content node, only if it is local.
            /// </summary>
            string PluginAPI.Model.UI.IContentNode.StyleSheet {
                // Reads EffectiveValue without a null check, so StyleSheet must be set before this
                // getter is used.
                get { return StyleSheet.EffectiveValue; }
                // Writes through EffectiveValue on the existing style sheet object and does not
                // replace the StyleSheet reference.
                set { StyleSheet.EffectiveValue = value; }
            }

            /// <summary>
            /// Gets and sets the name of the content node
            /// </summary>
            string PluginAPI.Model.IModelObjectWithName.Name {
                get { return Name; }
                // Goes through SetName instead of assigning, so whatever SetName does to check or
                // record the rename also applies to plugin callers.
                set { SetName(value); }
            }

            // Collection accessors return the backing stores for the node's collections. Widgets
            // and AllWidgets both return the same _widgets field, so those views share one store.
            private IEnumerable<AbstractMetadata> CollectionAccessor_Metadata() { return Metadata; }
            private ISSCollection CollectionAccessor_Widgets() { return _widgets; }
            private ISSCollection CollectionAccessor_AllWidgets() { return _widgets; }
            // Returns the same _widgets store as a typed sequence of top-level widgets, with no
            // copy.
            private IEnumerable<NRWebWidgets.AbstractTopLevelWidget> CollectionAccessor_TopLevelWidgets() { return _widgets; }
            // The debug check requires a style sheet to be present, so calling this on a node
            // whose style sheet is already null trips the assertion.
            private void ResetStyleSheet() { DebugExtensions.MustBeSet(StyleSheet); StyleSheet = null; }
        }


        public abstract partial class AbstractWebInteractiveContentNode : AbstractWebContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, ServiceStudio.Model.Interfaces.IViewWithModel, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IViewWithController, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.INodeWithScreenActions, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithJsMvc, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IParent<NREvents.OnInitialize>, ServiceStudio.Model.Interfaces.IParent<NREvents.OnReady> {
            // Wraps the node's Metadata in a sequence typed as IMetadata. A lambda supplies the
            // source, and an identity conversion turns each AbstractMetadata into IMetadata.
            ISequence<IMetadata> IFlowNode.Metadata { get {return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);} }
            // A missing TextResources object or a null Resources list both give an empty sequence.
            IEnumerable<ITextResource> IFlowNode.TextResources {get {var resources = TextResources?.Resources; return resources ?? Enumerable.Empty<ITextResource>();}}
            // The factory gets this node as owner and null for its second argument, along with the
            // caller's name and managedBy values.
            T IFlowNode.CreateMetadata<T> (string name, string managedBy) {return ModelFactory.Create<T>(this, null, name, managedBy);}
            // Converts the Culture into a CultureInfo before calling the node's own translation
            // method.
            void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value) {CreateOrUpdateTranslation(culture.ToCultureInfo(),id,value);}
            void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior) {CreateOrUpdateTranslationBehavior(id,behavior);}

            // Each concrete interactive node supplies its kind here. The base content-node kind is
            // derived from it below.
            public abstract AbstractWebInteractiveContentNodeKind AbstractWebInteractiveContentNodeKind { get; }

            // Sealed so subclasses cannot return a different base kind: the content-node kind is
            // always the interactive kind.
            public sealed override AbstractWebContentNodeKind AbstractWebContentNodeKind { get { return AbstractWebInteractiveContentNodeKind; } }

            /// <summary>
            /// Gets the OnInitialize event
            /// </summary>
            public NREvents.OnInitialize OnInitialize {
                get { return _onInitialize; }
                private set {
                    if(! ReferenceEquals(_onInitialize, value)){
                        // The change is registered with the getter and setter delegates while the
                        // field still holds the old value, and only then is the field overwritten.
                        // Setting the same instance again records nothing.
                        Operations.CreateChangeField<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnInitialize>(this, _onInitializeGetter, _onInitializeSetter);
                        _onInitialize = value;
                    }
                }
            }

            /// <summary>
            /// Gets the OnReady event
            /// </summary>
            public NREvents.OnReady OnReady {
                get { return _onReady; }
                private set {
                    if(! ReferenceEquals(_onReady, value)){
                        // Same pattern as OnInitialize: register the change only when the
                        // reference differs, then assign.
                        Operations.CreateChangeField<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnReady>(this, _onReadyGetter, _onReadySetter);
                        _onReady = value;
                    }
                }
            }

            /// <summary>
            /// Gets the OnRender event
            /// </summary>
            public NREvents.OnRender OnRender {
                get { return _onRender; }
                private set {
                    if(! ReferenceEquals(_onRender, value)){
                        // Same reference check and change registration as the other lifecycle
                        // events.
                        Operations.CreateChangeField<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnRender>(this, _onRenderGetter, _onRenderSetter);
                        _onRender = value;
                    }
                }
            }

            /// <summary>
            /// Gets the OnDestroy event
            /// </summary>
            public NREvents.OnDestroy OnDestroy {
                get { return _onDestroy; }
                private set {
                    if(! ReferenceEquals(_onDestroy, value)){
                        // Same reference check and change registration as the other lifecycle
                        // events.
                        Operations.CreateChangeField<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnDestroy>(this, _onDestroyGetter, _onDestroySetter);
                        _onDestroy = value;
                    }
                }
            }

            /// <summary>
            /// Gets the input parameters
            /// </summary>
            public ISSSequence<Variables.SerializableInputParameter> InputParameters {
                get { return _inputParameters;}
                private set {
                    if(! ReferenceEquals(_inputParameters, value)){
                        // The setter is private, so the collection reference can only be replaced
                        // inside this class. InitializeCollectionDuringLoad writes the backing
                        // field directly, which skips this change registration.
                        Operations.CreateChangeField<NRNodes.AbstractWebInteractiveContentNode, ISSSequence<Variables.SerializableInputParameter>>(this, _inputParametersGetter, _inputParametersSetter);
                        _inputParameters = value;
                    }
                }
            }

            /// <summary>
            /// Gets the screen data sets
            /// </summary>
            public ISSCollection<AbstractNode> ScreenDataSets {
                get { return _screenDataSets;}
                private set {
                    if(! ReferenceEquals(_screenDataSets, value)){
                        // Screen data sets are typed as AbstractNode, so any node kind can be
                        // stored here as long as AcceptsKindInCollection allows it.
                        Operations.CreateChangeField<NRNodes.AbstractWebInteractiveContentNode, ISSCollection<AbstractNode>>(this, _screenDataSetsGetter, _screenDataSetsSetter);
                        _screenDataSets = value;
                    }
                }
            }

            /// <summary>
            /// Gets the data actions
            /// </summary>
            public ISSCollection<NRFlows.DataScreenActionFlow> DataActions {
                get { return _dataActions;}
                private set {
                    if(! ReferenceEquals(_dataActions, value)){
                        // Same private, change-tracked replacement as the other collection
                        // properties.
                        Operations.CreateChangeField<NRNodes.AbstractWebInteractiveContentNode, ISSCollection<NRFlows.DataScreenActionFlow>>(this, _dataActionsGetter, _dataActionsSetter);
                        _dataActions = value;
                    }
                }
            }

            /// <summary>
            /// Gets the client actions
            /// </summary>
            public ISSCollection<NRFlows.ClientScreenActionFlow> ClientActions {
                get { return _clientActions;}
                private set {
                    if(! ReferenceEquals(_clientActions, value)){
                        // Same private, change-tracked replacement as the other collection
                        // properties.
                        Operations.CreateChangeField<NRNodes.AbstractWebInteractiveContentNode, ISSCollection<NRFlows.ClientScreenActionFlow>>(this, _clientActionsGetter, _clientActionsSetter);
                        _clientActions = value;
                    }
                }
            }

            /// <summary>
            /// Gets the script dependencies
            /// </summary>
            public ISSSequence<ScriptDependency> ScriptDependencies {
                get { return _scriptDependencies;}
                private set {
                    if(! ReferenceEquals(_scriptDependencies, value)){
                        // Same private, change-tracked replacement as the other collection
                        // properties.
                        Operations.CreateChangeField<NRNodes.AbstractWebInteractiveContentNode, ISSSequence<ScriptDependency>>(this, _scriptDependenciesGetter, _scriptDependenciesSetter);
                        _scriptDependencies = value;
                    }
                }
            }

            // The base ordering merge runs first, then this class merges its own ordered sequences
            // against the matched foreign node.
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                // Match.ForeignObject must be an AbstractWebInteractiveContentNode, or this cast
                // throws InvalidCastException.
                var foreignScreen = (AbstractWebInteractiveContentNode)Match.ForeignObject;

                // Only InputParameters and ScriptDependencies are merged here, because they are
                // the two sequences. The other collections are unordered ISSCollection types.
                // ChildMoved is raised only when MergeOrderWith reports that the order changed,
                // and a skipped property or a null local sequence is left alone.
                if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null && InputParameters.MergeOrderWith(foreignScreen.InputParameters)) {
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
                }

                // Same guarded merge for script dependencies, with its own skip check and
                // notification.
                if (!Match.SkipProperty(CollectionIndex.ScriptDependencies) && ScriptDependencies != null && ScriptDependencies.MergeOrderWith(foreignScreen.ScriptDependencies)) {
                    OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            // Each known collection accepts only the matching kind singleton, compared by
            // reference, and the kind must also pass IsAllowedIn for this node. Unknown indexes
            // are passed to the base class.
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch (collectionIndex) {
                    case CollectionIndex.OnInitialize: return childKind == NREvents.AbstractLifecycleEventKind<NREvents.OnInitialize.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.OnReady: return childKind == NREvents.AbstractLifecycleEventKind<NREvents.OnReady.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.OnRender: return childKind == NREvents.AbstractLifecycleEventKind<NREvents.OnRender.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.OnDestroy: return childKind == NREvents.AbstractLifecycleEventKind<NREvents.OnDestroy.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.InputParameters: return childKind == Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
                    // Screen data sets are the only collection here checked by type instead of by
                    // a single kind instance, so any AbstractNodeKind subtype qualifies if it is
                    // allowed in this node.
                    case CollectionIndex.ScreenDataSets: return childKind is AbstractNodeKind && childKind.IsAllowedIn(this);
                    case CollectionIndex.DataActions: return childKind == NRFlows.AbstractServerScreenActionFlowKind<NRFlows.DataScreenActionFlow.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.ClientActions: return childKind == NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.ScriptDependencies: return childKind == AbstractScriptDependencyKind<ScriptDependency.Kind>.Instance && childKind.IsAllowedIn(this);
                    default: return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            // Lifecycle events are single fields, so ToSSSequence wraps each one to fit the
            // collection-based interface. skipUnloadedObjects only matters for the collections
            // handled by the base class.
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch (collectionIndex) {
                    case CollectionIndex.OnInitialize: return _onInitialize.ToSSSequence();
                    case CollectionIndex.OnReady: return _onReady.ToSSSequence();
                    case CollectionIndex.OnRender: return _onRender.ToSSSequence();
                    case CollectionIndex.OnDestroy: return _onDestroy.ToSSSequence();
                    case CollectionIndex.InputParameters: return _inputParameters;
                    case CollectionIndex.ScreenDataSets: return _screenDataSets;
                    case CollectionIndex.DataActions: return _dataActions;
                    case CollectionIndex.ClientActions: return _clientActions;
                    case CollectionIndex.ScriptDependencies: return _scriptDependencies;
                    default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            // During load each collection is recreated with the capacity the loader asks for. The
            // debug checks require that, before this point, the collection is read-only or, when
            // the feature flag allows it, of a kind that may hold system objects.
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                switch (collectionIndex) {
                    case CollectionIndex.InputParameters:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                        } else {
                            DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // With nothing already present, a fresh sequence of exactly the requested
                        // capacity replaces the placeholder.
                        if (_inputParameters.IsEmpty()) {
                            _inputParameters = Collections.CreateSSSequence<Variables.SerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
                        } else {
                            // Objects that are already present must all come from the system
                            // structure. They are copied into a sequence sized for both. For
                            // example, a capacity of 4 with 2 system parameters gives capacity 6,
                            // with the 2 system parameters placed first.
                            DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                            var inputParametersCollection = _inputParameters;
                            _inputParameters = Collections.CreateSSSequence<Variables.SerializableInputParameter>(this, InputParametersCollectionMetadata, capacity + inputParametersCollection.Count);
                            _inputParameters.AddAll(inputParametersCollection);
                        }
                        break;
                    case CollectionIndex.ScreenDataSets:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_screenDataSets.IsReadOnly);
                        } else {
                            DebugExtensions.MustBeTrue(_screenDataSets.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // Same rebuild as input parameters, but as an unordered collection, using
                        // the screen data sets metadata.
                        if (_screenDataSets.IsEmpty()) {
                            _screenDataSets = Collections.CreateSSCollection<AbstractNode>(this, ScreenDataSetsCollectionMetadata, capacity);
                        } else {
                            // Existing system-structure data sets are kept by copying them into
                            // the enlarged collection.
                            DebugExtensions.MustBeTrue(_screenDataSets.All(x => x.FromSystemStructure));
                            var screenDataSetsCollection = _screenDataSets;
                            _screenDataSets = Collections.CreateSSCollection<AbstractNode>(this, ScreenDataSetsCollectionMetadata, capacity + screenDataSetsCollection.Count);
                            _screenDataSets.AddAll(screenDataSetsCollection);
                        }
                        break;
                    case CollectionIndex.DataActions:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_dataActions.IsReadOnly);
                        } else {
                            DebugExtensions.MustBeTrue(_dataActions.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // Data actions follow the same empty-or-keep-system-objects rebuild.
                        if (_dataActions.IsEmpty()) {
                            _dataActions = Collections.CreateSSCollection<NRFlows.DataScreenActionFlow>(this, DataActionsCollectionMetadata, capacity);
                        } else {
                            DebugExtensions.MustBeTrue(_dataActions.All(x => x.FromSystemStructure));
                            var dataActionsCollection = _dataActions;
                            _dataActions = Collections.CreateSSCollection<NRFlows.DataScreenActionFlow>(this, DataActionsCollectionMetadata, capacity + dataActionsCollection.Count);
                            _dataActions.AddAll(dataActionsCollection);
                        }
                        break;
                    case CollectionIndex.ClientActions:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_clientActions.IsReadOnly);
                        } else {
                            DebugExtensions.MustBeTrue(_clientActions.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // Client actions follow the same empty-or-keep-system-objects rebuild.
                        if (_clientActions.IsEmpty()) {
                            _clientActions = Collections.CreateSSCollection<NRFlows.ClientScreenActionFlow>(this, ClientActionsCollectionMetadata, capacity);
                        } else {
                            DebugExtensions.MustBeTrue(_clientActions.All(x => x.FromSystemStructure));
                            var clientActionsCollection = _clientActions;
                            _clientActions = Collections.CreateSSCollection<NRFlows.ClientScreenActionFlow>(this, ClientActionsCollectionMetadata, capacity + clientActionsCollection.Count);
                            _clientActions.AddAll(clientActionsCollection);
                        }
                        break;
                    case CollectionIndex.ScriptDependencies:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_scriptDependencies.IsReadOnly);
                        } else {
                            DebugExtensions.MustBeTrue(_scriptDependencies.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // Script dependencies are rebuilt as an ordered sequence, like input
                        // parameters, so MergeSequencesOrder can reorder them later.
                        if (_scriptDependencies.IsEmpty()) {
                            _scriptDependencies = Collections.CreateSSSequence<ScriptDependency>(this, ScriptDependenciesCollectionMetadata, capacity);
                        } else {
                            DebugExtensions.MustBeTrue(_scriptDependencies.All(x => x.FromSystemStructure));
                            var scriptDependenciesCollection = _scriptDependencies;
                            _scriptDependencies = Collections.CreateSSSequence<ScriptDependency>(this, ScriptDependenciesCollectionMetadata, capacity + scriptDependenciesCollection.Count);
                            _scriptDependencies.AddAll(scriptDependenciesCollection);
                        }
                        break;
                    // Collection indexes not owned by this class are initialized by the base
                    // class.
                    default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
                }
            }

            // An event slot counts as empty when its field is null. The collections use IsEmpty,
            // and any other index is answered by the base class.
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                    case CollectionIndex.OnInitialize: return OnInitialize == null;
                    case CollectionIndex.OnReady: return OnReady == null;
                    case CollectionIndex.OnRender: return OnRender == null;
                    case CollectionIndex.OnDestroy: return OnDestroy == null;
                    case CollectionIndex.InputParameters: return InputParameters.IsEmpty();
                    case CollectionIndex.ScreenDataSets: return ScreenDataSets.IsEmpty();
                    case CollectionIndex.DataActions: return DataActions.IsEmpty();
                    case CollectionIndex.ClientActions: return ClientActions.IsEmpty();
                    case CollectionIndex.ScriptDependencies: return ScriptDependencies.IsEmpty();
                    default: return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            // The current instance is captured in a local and used inside the lambda run by
            // DoModelChangeAffectingScopeCaches. isLazyLoading is passed through so the eSpace can
            // treat loading differently from an edit.
            void ServiceStudio.Model.Interfaces.IParent<NREvents.OnInitialize>.AddChild(NREvents.OnInitialize child, bool isLazyLoading) {
                 var model = this;
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    // The debug check requires the slot to be empty, because this collection can
                    // hold only one OnInitialize.
                    DebugExtensions.MustNotBeSet(model.OnInitialize);
                    model.OnInitialize = child;
                });
                // The after-added hook runs before the ChildCreated notification is raised for the
                // OnInitialize collection.
                OnAfterChildAdded(child);
                OnCollectionUpdate(OnInitializeCollectionMetadata, UpdateReason.ChildCreated);
            }

            // The event is not held at a position in a list, so -1 is passed as the old index to
            // OnAfterChildRemoved.
            void ServiceStudio.Model.Interfaces.IParent<NREvents.OnInitialize>.RemoveChild(NREvents.OnInitialize child) {
                var oldIndex = -1;
                // Removal always runs as a non-lazy model change. The debug check requires an
                // event to be present before the slot is cleared.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    DebugExtensions.MustBeSet(OnInitialize);
                    OnInitialize = null;
                });
                // Unlike adding, the ChildDeleted notification is raised before the after-removed
                // hook.
                OnCollectionUpdate(OnInitializeCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, oldIndex);
            }

            // A change inside the OnInitialize event is reported to this node as a ChildUpdated on
            // that collection, with the original change metadata and tracking flag passed along,
            // and then the after-updated hook runs.
            void ServiceStudio.Model.Interfaces.IParent<NREvents.OnInitialize>.OnChildUpdate(NREvents.OnInitialize child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(OnInitializeCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            // There is only one OnInitialize collection, so the same metadata is returned whatever
            // child is passed.
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<NREvents.OnInitialize>.GetChildCollectionMetadata(NREvents.OnInitialize child) {
                return OnInitializeCollectionMetadata;
            }

            // Wraps the current OnInitialize field as a sequence. The child argument is not used
            // to choose it.
            ISSCollection<NREvents.OnInitialize> ServiceStudio.Model.Interfaces.IParent<NREvents.OnInitialize>.GetChildCollection(NREvents.OnInitialize child) {
                return OnInitialize.ToSSSequence();
            }
            // Mirrors the OnInitialize add: the slot must be empty, the assignment runs inside the
            // scope-cache change, and then the hook and the ChildCreated notification follow.
            void ServiceStudio.Model.Interfaces.IParent<NREvents.OnReady>.AddChild(NREvents.OnReady child, bool isLazyLoading) {
                 var model = this;
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    DebugExtensions.MustNotBeSet(model.OnReady);
                    model.OnReady = child;
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(OnReadyCollectionMetadata, UpdateReason.ChildCreated);
            }

            // Mirrors the OnInitialize removal, passing -1 as the old index because the event has
            // no list position.
            void ServiceStudio.Model.Interfaces.IParent<NREvents.OnReady>.RemoveChild(NREvents.OnReady child) {
                var oldIndex = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    DebugExtensions.MustBeSet(OnReady);
                    OnReady = null;
                });
                OnCollectionUpdate(OnReadyCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, oldIndex);
            }

            // Reports a change inside OnReady as a ChildUpdated on the OnReady collection, then
            // runs the after-updated hook.
            void ServiceStudio.Model.Interfaces.IParent<NREvents.OnReady>.OnChildUpdate(NREvents.OnReady child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(OnReadyCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
        }
    }
}
