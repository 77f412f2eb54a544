/*
 * Implements the Placeholder widget's handling of its three field-backed child collections: child
 * widgets, extended properties and extended events. Two type-keyed lookups report which
 * collections may hold objects of a requested type, either at any depth or as immediate children.
 * The private setters record an undo change before swapping a collection reference. Merge, kind
 * validation, index-to-collection resolution and load-time rebuilding all dispatch on
 * CollectionIndex, with a separate Style index handled in each default branch. The IParent
 * implementations change a collection inside OwnerESpace.DoModelChangeAffectingScopeCaches and
 * then raise the after-child hook and the collection-update notification.
 */
using System;
using C5;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Concurrency;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using C5;
using ServiceStudio.Telemetry;
using BridaNia.Model.UI;
using System.Xml.Schema;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Commands;
using System.Text.RegularExpressions;
using System.Media;
using System.Windows;
using ServiceStudio.Properties;
using System.Xml.XPath;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets {
        public sealed partial class Placeholder: NRWebWidgets.AbstractTopLevelWidget, global::BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget, global::BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature, IClientPlaceholderWidget, IParent<AbstractTopLevelWidget>, IParent<ExtendedProperty> {
            /// <summary>
            /// Maps the type argument to the collections that could contain objects of that type at
            /// any depth, so ChildWidgets appears for nearly every type because nested widgets may
            /// hold them. Each test is exact type equality, not assignability, so a type missing
            /// from this list matches no branch even if it derives from a listed one. The order of
            /// yields differs between branches, and callers see it as is. For example, Type =
            /// ExtendedProperty yields ExtendedProperties first and then ChildWidgets.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // Variables are reachable only through nested widgets; the direct lookup below has
                // no branch for AbstractVariable.
                if ((typeof(Type) == typeof(AbstractVariable))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Arguments may sit under extended events here or anywhere inside nested widgets,
                // so both collections are yielded, with events first.
                if ((typeof(Type) == typeof(Argument))) {
                    yield return ExtendedEventsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(CustomEventHandler))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(CustomProperty))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // ExtendedEvent is the one type whose own collection comes first, followed by
                // ChildWidgets for events owned by nested widgets.
                if ((typeof(Type) == typeof(ExtendedEvent))) {
                    yield return ExtendedEventsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ExtendedProperty))) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IClientPlaceholderWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ICustomEventsConsumer))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ICustomObject))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IHtmlElementWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IIfWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IInputOrOutputParameter))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IInputParameter))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IInputParametersConsumer))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IInputParametersProvider))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Only this branch and its direct counterpart include the metadata collection from
                // AbstractNonReferenceWidget. Four collections are yielded in total.
                if ((typeof(Type) == typeof(IIntermediateObject))) {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IIntermediateObjectWithCommands))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectThatMayContainJavaScript))) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithCalculatedName))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithChangeTracking))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithDefaultValue))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithDestinationProperty))) {
                    yield return ExtendedEventsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Same three collections as IReferenceableElement and in the same order, but a
                // different order from the IIntermediateObject branch above.
                if ((typeof(Type) == typeof(IObjectWithMetadata))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithPropertiesReferedByName))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithTypeConversions))) {
                    yield return ExtendedEventsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithTypeProperty))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithWritableName))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IParameter))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Interfaces.IPlaceholderWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IReferableWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IReferedByName))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IReferenceableElement))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IWatchable))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IWebBlockInstanceWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Interfaces.IWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(NREvents.AbstractClientSideEvent))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(NRWebWidgets.CustomWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Variables.AbstractInputParameter))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // An unmatched type reaches this check, and the enumeration then ends with no
                // collections yielded.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            
            /// <summary>
            /// Narrower form of the lookup above: only collections whose immediate elements may be
            /// of the requested type. Types such as AbstractVariable, Argument or CustomProperty
            /// have no branch here, so they yield nothing directly and fall through to the final
            /// check. ExtendedEvent yields only ExtendedEvents here, while the transitive lookup
            /// also yields ChildWidgets.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if ((typeof(Type) == typeof(AbstractWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ExtendedEvent))) {
                    yield return ExtendedEventsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ExtendedProperty))) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IClientPlaceholderWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ICustomEventsConsumer))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ICustomObject))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IHtmlElementWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IIfWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IInputParametersConsumer))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                    yield break;
                }
                // Unlike the transitive lookup, ChildWidgets is left out: intermediate objects
                // held directly by this widget live only in metadata, extended properties and
                // extended events.
                if ((typeof(Type) == typeof(IIntermediateObject))) {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                    yield break;
                }
                // JavaScript-bearing objects are direct children only through extended properties,
                // although nested widgets may also carry them.
                if ((typeof(Type) == typeof(IObjectThatMayContainJavaScript))) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithCalculatedName))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Objects with a destination property appear directly only in ExtendedEvents.
                if ((typeof(Type) == typeof(IObjectWithDestinationProperty))) {
                    yield return ExtendedEventsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithMetadata))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithPropertiesReferedByName))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithWritableName))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Interfaces.IPlaceholderWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IReferableWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IReferedByName))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Directly referenceable elements come from ChildWidgets and ExtendedProperties
                // only, whereas the transitive version also yields ExtendedEvents.
                if ((typeof(Type) == typeof(IReferenceableElement))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IWatchable))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IWebBlockInstanceWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Interfaces.IWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(NRWebWidgets.CustomWidget))) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Same fallthrough as the transitive lookup, reached for any type not matched
                // above.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// The getter returns the backing field unchanged, which may be null until something
            /// initializes it. The private setter does nothing when given the same reference.
            /// Otherwise it registers an undo field change through the getter and setter delegates
            /// before the assignment, so the old reference can be restored.
            /// </summary>
            public ISSSequence<AbstractTopLevelWidget> ChildWidgets {
                get {
                    return _childWidgets;
                }
                private set {
                    if ((_childWidgets != value)) {
                        Undo.Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }
            /// <summary>
            /// Same undo-recording setter pattern as ChildWidgets. Reassigning the current instance
            /// records no undo entry.
            /// </summary>
            public ISSSequence<ExtendedProperty> ExtendedProperties {
                get {
                    return this._extendedProperties;
                }
                private set {
                    if ((this._extendedProperties != value)) {
                        Undo.Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                        this._extendedProperties = value;
                    }
                }
            }
            /// <summary>
            /// Same undo-recording setter pattern as ChildWidgets, applied to the extended events
            /// sequence.
            /// </summary>
            public ISSSequence<ExtendedEvent> ExtendedEvents {
                get {
                    return this._extendedEvents;
                }
                private set {
                    if ((this._extendedEvents != value)) {
                        Undo.Operations.CreateChangeField(this, _extendedEventsGetter, _extendedEventsSetter);
                        this._extendedEvents = value;
                    }
                }
            }
            /// <summary>
            /// Runs after the base merge and handles each of the three collections in the same way.
            /// The collection is skipped when SkipProperty says so for that index, or when the
            /// local collection is null. A ChildMoved update is raised only when MergeOrderWith
            /// returns true. Because of short-circuiting, MergeOrderWith is never called for a
            /// skipped or null collection.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                // Match.ForeignObject is cast directly, so the matched foreign object must also be
                // a Placeholder or an InvalidCastException is thrown.
                NRWebWidgets.Placeholder otherObject = ((NRWebWidgets.Placeholder)(Match.ForeignObject));
                if (((Merge.MergeExtensions.SkipProperty(Match, CollectionIndex.ChildWidgets) == false) 
                            && ((ChildWidgets != null) 
                            && SSCollectionsExtensions.MergeOrderWith(ChildWidgets, otherObject.ChildWidgets)))) {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
                }
                if (((Merge.MergeExtensions.SkipProperty(Match, CollectionIndex.ExtendedProperties) == false) 
                            && ((this.ExtendedProperties != null) 
                            && SSCollectionsExtensions.MergeOrderWith(this.ExtendedProperties, otherObject.ExtendedProperties)))) {
                    OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
                }
                if (((Merge.MergeExtensions.SkipProperty(Match, CollectionIndex.ExtendedEvents) == false) 
                            && ((ExtendedEvents != null) 
                            && SSCollectionsExtensions.MergeOrderWith(ExtendedEvents, otherObject.ExtendedEvents)))) {
                    OnCollectionUpdate(ExtendedEventsCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
            
            /// <summary>
            /// Lists six collections in a fixed order: the three field-backed ones plus text
            /// resources, metadata and Style, which come from shared metadata rather than fields in
            /// this class.
            /// </summary>
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return StyleCollectionMetadata;
                }
            }
            
            
            /// <summary>
            /// Each accepted case needs both a kind match and IsAllowedIn(this), so passing the
            /// type test alone is not enough. Child widgets accept any AbstractTopLevelWidgetKind
            /// subtype. Extended properties and events compare against their singleton kind
            /// instances by reference.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch (collectionIndex) {
                    case CollectionIndex.ChildWidgets:
                        return ((childKind is AbstractTopLevelWidgetKind) 
                                    && childKind.IsAllowedIn(this));
                    case CollectionIndex.ExtendedProperties:
                        return ((childKind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance) 
                                    && childKind.IsAllowedIn(this));
                    case CollectionIndex.ExtendedEvents:
                        return ((childKind == AbstractObjectKind<ExtendedEvent.Kind>.Instance) 
                                    && childKind.IsAllowedIn(this));
                    default:
                        // The Style index is compared in the default branch and accepts any
                        // expression kind that is also allowed in this widget. Every other index
                        // defers to the base class.
                        if ((collectionIndex == StylePropertyDescriptor.CollectionIndex)) {
                            return ((childKind is Expressions.AbstractExpressionKind) 
                                        && childKind.IsAllowedIn(this));
                        }
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            /// <summary>
            /// Returns the backing fields themselves, not copies, so the result can be null when
            /// the collection was never initialized. The skipUnloadedObjects flag is only passed on
            /// to the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch (collectionIndex) {
                    case CollectionIndex.ChildWidgets:
                        return _childWidgets;
                    case CollectionIndex.ExtendedProperties:
                        return _extendedProperties;
                    case CollectionIndex.ExtendedEvents:
                        return _extendedEvents;
                    default:
                        if ((collectionIndex == StylePropertyDescriptor.CollectionIndex)) {
                            // Style is a single value, so a fresh one-element sequence is built on
                            // every call rather than stored.
                            return Collections.ToSSSequence(Style);
                        }
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            /// <summary>
            /// Called while loading, before children are read into a collection. It asserts that
            /// the current collection is read-only, or, when the feature flag is set, read-only or
            /// at an index that may hold system objects. An empty collection is replaced by a new
            /// sequence sized to capacity. A non-empty one must contain only system-structure
            /// objects, which are carried over into the new sequence.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                switch (collectionIndex) {
                    case CollectionIndex.ChildWidgets:
                        if ((FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false)) {
                            _childWidgets.IsReadOnly.MustBeTrue();
                        }
                        else {
                            (_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        // Collections.IsEmpty is used here, as elsewhere in this class, on a field
                        // that may be empty or null.
                        if (Collections.IsEmpty(_childWidgets)) {
                            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                        }
                        else {
                            // Any existing entry must come from the system structure. MustBeTrue
                            // enforces this before the entries are copied.
                            _childWidgets.All(x => x.FromSystemStructure).MustBeTrue();
                            var oldWidgets = _childWidgets;
                            // The capacity covers both the loaded and the kept entries. For
                            // example, 2 system widgets and capacity 5 give a sequence sized 7,
                            // with the 2 system widgets added first at positions 0 and 1.
                            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, (capacity + oldWidgets.Count));
                            _childWidgets.AddAll(oldWidgets);
                        }
                        break;
                    case CollectionIndex.ExtendedProperties:
                        // Same assertion, sizing and carry-over steps as for ChildWidgets, applied
                        // to the extended properties field.
                        if ((FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false)) {
                            this._extendedProperties.IsReadOnly.MustBeTrue();
                        }
                        else {
                            (this._extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        if (Collections.IsEmpty(this._extendedProperties)) {
                            this._extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                        }
                        else {
                            this._extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();
                            var oldExtendedProperties = _extendedProperties;
                            this._extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, (capacity + oldExtendedProperties.Count));
                            this._extendedProperties.AddAll(oldExtendedProperties);
                        }
                        break;
                    case CollectionIndex.ExtendedEvents:
                        // Same steps again for extended events, including the requirement that
                        // kept entries are from the system structure.
                        if ((FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false)) {
                            _extendedEvents.IsReadOnly.MustBeTrue();
                        }
                        else {
                            (_extendedEvents.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        if (Collections.IsEmpty(_extendedEvents)) {
                            _extendedEvents = Collections.CreateSSSequence<ExtendedEvent>(this, ExtendedEventsCollectionMetadata, capacity);
                        }
                        else {
                            _extendedEvents.All(x => x.FromSystemStructure).MustBeTrue();
                            var oldExtendedEvents = _extendedEvents;
                            _extendedEvents = Collections.CreateSSSequence<ExtendedEvent>(this, ExtendedEventsCollectionMetadata, (capacity + oldExtendedEvents.Count));
                            _extendedEvents.AddAll(oldExtendedEvents);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }
            /// <summary>
            /// For the field-backed collections, emptiness is decided by Collections.IsEmpty. Style
            /// counts as empty only when it is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                    case CollectionIndex.ChildWidgets:
                        return Collections.IsEmpty(ChildWidgets);
                    case CollectionIndex.ExtendedProperties:
                        return Collections.IsEmpty(this.ExtendedProperties);
                    case CollectionIndex.ExtendedEvents:
                        return Collections.IsEmpty(ExtendedEvents);
                    default:
                        if ((collectionIndex == StylePropertyDescriptor.CollectionIndex)) {
                            return (Style == null);
                        }
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            
            /// <summary>
            /// Inside the scope-cache-aware change, Collections.Initialize supplies a collection if
            /// needed, and the result is assigned through the private setter, which records undo
            /// only when the reference changes. The Add result is checked with AndCheckResult. The
            /// after-added hook runs before the ChildCreated notification, and both happen outside
            /// the change delegate.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata);
                    ChildWidgets.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }
            
            void IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child) {
                // The index is looked up and checked before the change, so it can be passed to
                // OnAfterChildRemoved after the child is gone. A child not in ChildWidgets fails
                // this check.
                var indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
                // Removals always pass isLazyLoading: false, unlike AddChild, which forwards the
                // caller's flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => ChildWidgets.RemoveAt(indexInParent));
                // The order is the reverse of AddChild: ChildDeleted is raised first, then the
                // after-removed hook receives the former index.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            
            /// <summary>
            /// A child's change is forwarded as a ChildUpdated notification on the child widgets
            /// collection, carrying the original metadata, its owner and the change-tracking flag.
            /// The after-updated hook runs afterwards.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// Every top-level widget child belongs to the same collection, so the child argument
            /// is not inspected.
            /// </summary>
            CollectionMetadata IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child) {
                return ChildWidgetsCollectionMetadata;
            }
            
            /// <summary>
            /// Returns the current sequence reference, which can be null before the first child is
            /// added.
            /// </summary>
            ISSCollection<AbstractTopLevelWidget> IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child) {
                return this.ChildWidgets;
            }
            
            /// <summary>
            /// Follows the same steps as the top-level widget AddChild: initialize if needed, add
            /// with a checked result, then the after-added hook and the ChildCreated notification,
            /// here on the extended properties collection.
            /// </summary>
            void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    this.ExtendedProperties = Collections.Initialize(this.ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
                    this.ExtendedProperties.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }
        }
    }
}
